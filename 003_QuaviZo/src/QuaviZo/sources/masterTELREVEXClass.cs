using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace QuaviZo.sources
{
    /// <summary>
    /// What the database layer and the engine share once connected (built by helper.connectToDatabases):
    /// the database (telrevexEVW) and its kind (typeDB, BraraLinTypeDatabase), the company, the company options
    /// (telrevex.tvto), the data folders, the trace file.
    /// </summary>
    public class masterTELREVEXClass
    {
        public int typeDB;
        /// <summary>Extension of the database backup files (SQL Server "bak", Compact "sdf", Access "mdb").</summary>
        public string extDB;
        /// <summary>When true the database layer also traces the duration of each query.</summary>
        public bool traceDuration;
        public string BraraLinDir;
        public string BraraLinLocalDirectory;
        public int myCompanyID;
        public int selectedCompaniesLevel;
        public BraraLinLocalDatabase telrevexEVW;
        public telrevexClass telrevex = new telrevexClass();
        /// <summary>Texts of the interface by number (getMessage); this code loads none.</summary>
        public string[] messages = new string[0];
        public string debugFilename;

        public masterTELREVEXClass(int typeDB, string BraraLinDir, string BraraLinLocalDirectory, string debugFilename)
        {
            this.typeDB = typeDB;
            extDB = typeDB == BraraLinTypeDatabase.eOleDSQLServer ? "bak" : typeDB == BraraLinTypeDatabase.eOleDCE ? "sdf" : "mdb";
            this.BraraLinDir = BraraLinDir;
            this.BraraLinLocalDirectory = BraraLinLocalDirectory;
            this.debugFilename = debugFilename;
        }

        /// <summary>Appends a timestamped line to the trace file; a failure to write is ignored.</summary>
        public void AjouteDebug(string mes)
        {
            try
            {
                lock (this)
                    File.AppendAllText(debugFilename, DateTime.Now.ToString() + ":" + mes + Environment.NewLine);
            }
            catch
            {
            }
        }

        public bool isFileExist(string filename)
        {
            try { return File.Exists(filename); }
            catch { return false; }
        }

        /// <summary>Creates the folders leading to filename (the last segment is the file name).</summary>
        public void creeTousDirectory(string filename)
        {
            int last = filename.LastIndexOfAny(new[] { '\\', '/' });
            if (last > 0) Directory.CreateDirectory(filename.Substring(0, last));
        }

        public string getMessage(int num)
        {
            return num >= 0 && num < messages.Length ? messages[num] : "";
        }

        public string SerializeObject(object pObject)
        {
            using (StringWriter sw = new StringWriter())
            {
                new XmlSerializer(pObject.GetType()).Serialize(sw, pObject);
                return sw.ToString();
            }
        }

        /// <summary>Reads back what SerializeObject wrote, as an object of the type of model.</summary>
        public object DeserializeObjectString(string pXmlizedString, object model)
        {
            using (StringReader sr = new StringReader(pXmlizedString))
                return new XmlSerializer(model.GetType()).Deserialize(sr);
        }

        /// <summary>Minutes in the period of the demand.</summary>
        public int getRoomStatsTotalMinutes(roomStatsDemand d)
        {
            return (int)(d.dtEnd - d.dtStart).TotalMinutes;
        }

        /// <summary>Booked minutes of the room in the period: each stored booking (d.rsl) counted inside it.</summary>
        public roomStatsResult makeRoomStats(roomStatsDemand d)
        {
            roomStatsResult res = new roomStatsResult();
            if (d.rsl == null)
            {
                res.error = "no statistics for room " + d.idRoom;
                return res;
            }
            foreach (RoomStat rs in d.rsl)
            {
                DateTime s = rs.startDate > d.dtStart ? rs.startDate : d.dtStart;
                DateTime e = rs.endDate < d.dtEnd ? rs.endDate : d.dtEnd;
                if (e > s) res.totalMinutes += (int)(e - s).TotalMinutes;
            }
            return res;
        }
    }
}
