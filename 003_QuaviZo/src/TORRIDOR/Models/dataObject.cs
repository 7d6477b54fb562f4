/*
 * Data containers for a scheduler: one pairs lists of custom appointments and resources, the other
 * holds an appointment's text, time range, all-day flag, recurrence rule and exceptions, room id
 * and a string identifier.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace TORRIDOR.Models {
	public class SchedulerDataObject {
		public List<CustomAppointment> Appointments { get; set; }
		public List<CustomResource> Resources { get; set; }
	}


	public class Appointment {
		public int AppointmentId { get; set; }
		public string Text { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public string description { get; set; }
		public Boolean AllDay { get; set; }
		public string RecurrenceRule { get; set; }
		public string RecurrenceException { get; set; }
		public int RoomId { get; set; }

		public string AppointmentRealId { get; set; }
	}
}
