using System;
using System.Collections.Generic;

namespace TORRIDOR.Models
{
    /// <summary>Model of one room's calendar page (HomeController.QuaviZo).</summary>
    public class roomSchedule
    {
        public Product r;
        public List<Appointment> appointments;
        public List<RecurringAppointmentsResource> Resources;
        public DateTime desiredDate;
        public DateTime startDate;
        public DateTime endDate;
        public string parameter;
        public string modeAdmin;
    }

    /// <summary>A colour an appointment can take on the room's calendar.</summary>
    public class RecurringAppointmentsResource
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public string Color { get; set; }
    }
}
