/*
 * Holds one appointment's data: its time range, id, modification info, booking file location,
 * related booking, site and scheduler objects, and attached files. It has no behaviour, and
 * callers set its public fields directly.
 */
using System;
using System.Collections.Generic;
using QuaviZo.sources;

namespace TORRIDOR.Models
{
    public class RDV
    {
        public DateTime startDate;
        public DateTime endDate;
        public int id;
        public DateTime lastModified;
        public string lastUpdate = "";
        public string bookingFileName = "";
        public string path = "";
        public TELREVEXBookingElt Be;
        public List<RDVFile> rdfFiles = new List<RDVFile>();
        public SchedulerDataObject sdo = new SchedulerDataObject();
        public TELREVEXBooking b;
        public TELREVEXSiteParam telrevexSiteParam;
        public int batiment;
    }
}
