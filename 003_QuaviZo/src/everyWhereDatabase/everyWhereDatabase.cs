using System;
using System.IO;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Reflection;
using System.ComponentModel;


namespace everyWhereDatabase {
    // **********************************************************************
        // BraraLinResponseComputersEVW
        // **********************************************************************
    [System.Serializable]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class BraraLinResponseComputersEVW {
        public int counterID = 0;
        public string PCName = "";
        public int type = 0;
        public int company_ID = 0;
        /// <summary>
        /// Description has no initializer, so it starts as null while the other strings here start
        /// empty.
        /// </summary>
        public string Description;
        public int MaintenanceType = 0;
        public string machineCode = "";
        public string MaintenanceLogin = "";
        public string MaintenancePassword = "";
        public string MaintenanceName = "";
        public int level = 0;
        /// <summary>
        /// XmlSerializer skips every XmlIgnore field. Those that faitArgument or faitArgument1 pack
        /// still travel inside S4 or S5. dureeMedia, heure1 to heure6 and listeMedia are not
        /// packed, and alarm is recomputed by metArgument instead.
        /// </summary>
        [XmlIgnore]
        public int doNotSendAlarm = 0;
        [XmlIgnore]
        public int picture = 0;
        [XmlIgnore]
        public int flag1 = 0;
        /// <summary>
        /// S4 and S5 hold the packed entries. S1, S2, S3 and S6 are carried as they are and never
        /// parsed here.
        /// </summary>
        public string S1 = "";
        public string S2 = "";
        public string S3 = "";
        public string S4 = "";
        public string S5 = "";
        public string S6 = "";
        [XmlIgnore]
        public int dureeMedia = 0;
        [XmlIgnore]
        public int heure1 = 0;
        [XmlIgnore]
        public int heure2 = 0;
        [XmlIgnore]
        public int heure3 = 0;
        [XmlIgnore]
        public int heure4 = 0;
        [XmlIgnore]
        public int heure5 = 0;
        [XmlIgnore]
        public int heure6 = 0;
        public string levelName = "";
        [XmlIgnore]
        public int freeSpace = 0;

        [XmlIgnore]
        public string IP = "";
        [XmlIgnore]
        public string infoIP = "";
        [XmlIgnore]
        public string lat = "";
        [XmlIgnore]
        public string lon = "";
        [XmlIgnore]
        public string var0 = "";
        [XmlIgnore]
        public string var1 = "";
        [XmlIgnore]
        public string var2 = "";
        [XmlIgnore]
        public bool alarm = false;
        [XmlIgnore]
        public string listeMedia = "";
        [XmlIgnore]
        public int RDPWidth = 0;
        [XmlIgnore]
        public int RDPHeight = 0;
        [XmlIgnore]
        public string MAC = "";
        [XmlIgnore]
        public string ipLocal = "";
        [XmlIgnore]
        public int licencePb = 0;

        /// <summary>
        /// Appends one timestamped line to a fixed log file, creating the file if needed. Any
        /// exception, such as a missing folder, is swallowed, so logging can never interrupt the
        /// caller.
        /// </summary>
        public void AjouteDebug(string mes) {
            try {
                StreamWriter sw;
                string NomFichier = @"c:\braralin\log.txt";
                if (File.Exists(NomFichier)) {
                    sw = File.AppendText(NomFichier);
                } else {
                    sw = File.CreateText(NomFichier);
                }
                sw.WriteLine(System.DateTime.Now.ToString() + ":" + mes);
                sw.Flush();
                sw.Close();
            } catch {

            }
        }

        /// <summary>
        /// Rebuilds the packed fields from S4 and S5, which is the reverse of faitArgument and
        /// faitArgument1.
        /// </summary>
        public void metArgument() {
            // Every unpacked field is reset first, so an entry missing from S4 or S5 leaves its
            // default rather than a stale value from an earlier call.
            doNotSendAlarm = 0;
            picture = 0;
            flag1 = 0;
            IP = "";
            infoIP = "";
            var0 = "";
            var1 = "";
            var2 = "";
            lat = "";
            lon = "";
            MAC = "";
            freeSpace = 0;
            ipLocal = "";
            alarm = false;
            licencePb = 0;
            RDPWidth = 0;
            RDPHeight = 0;

            // S4 keys 1 to 9 map to doNotSendAlarm, picture, flag1, IP, infoIP, lat, lon, RDPWidth
            // and RDPHeight. Numeric values that fail to parse quietly stay 0.
            if (S4 != null && S4 != "") {
                string temp1 = getArgument(S4, 1);
                if (temp1 != "") {
                    try {
                        doNotSendAlarm = Int32.Parse(temp1);
                    }catch {
                    }
                }
                
                temp1 = getArgument(S4, 2);
                if (temp1 != "") {
                    try {
                        picture = Int32.Parse(temp1);
                    }catch {
                    }
                }
                
                temp1 = getArgument(S4, 3);
                if (temp1 != "") {
                    try {
                        flag1 = Int32.Parse(temp1);
                    }catch {
                    }
                }
                
                IP = getArgument(S4, 4);
                infoIP = getArgument(S4, 5);
                lat = getArgument(S4, 6);
                lon = getArgument(S4, 7);
                temp1 = getArgument(S4, 8);
                if (temp1 != "") {
                    try {
                        RDPWidth = Int32.Parse(temp1);
                    }catch {
                    }
                }
                
                temp1 = getArgument(S4, 9);
                if (temp1 != "") {
                    try {
                        RDPHeight = Int32.Parse(temp1);
                    }catch {
                    }
                }
            }
            
            // S5 keys 1 to 7 map to MAC, freeSpace, ipLocal, licencePb, var0, var1 and var2.
            if (S5 != null && S5 != "") {
                MAC = getArgument(S5, 1);
                string temp2 = getArgument(S5, 2);
                if (temp2 != "") {
                    try {
                        freeSpace = Int32.Parse(temp2);
                        // alarm exists only as this derived value. An entry "2,12" gives freeSpace
                        // 12 and sets alarm. A freeSpace of 0 is never packed, so after a round
                        // trip it reads as absent and leaves alarm false.
                        if (freeSpace < 15) {
                            alarm = true;
                        }
                    }catch {
                    }
                }
                
                ipLocal = getArgument(S5, 3);
                temp2 = getArgument(S5, 4);
                if (temp2 != "") {
                    try {
                        licencePb = Int32.Parse(temp2);
                    }catch {
                    }
                }
                var0 = getArgument(S5, 5);
                var1 = getArgument(S5, 6);
                var2 = getArgument(S5, 7);
            }
        }

        public string getArgument(string source, int num) {

            int posStart = -1;
            int posVirgule = -1;
            int temp1 = -1;
            try {
                if (source == null || source == "") return "";
                do {
                    // Only the first comma after a key is a delimiter, so a value may itself
                    // contain commas, but not the ¤ separator.
                    posVirgule = source.IndexOf(',', posStart + 1);
                    if (posVirgule == -1) return "";
                    // A key that is not an integer throws, and the catch turns that into "".
                    temp1 = Int32.Parse(source.Substring(posStart + 1, posVirgule - posStart - 1));
                    // Stopping at the first larger key assumes keys are in ascending order, which
                    // addArgument keeps when called in increasing key order as the pack methods
                    // do.
                    if (temp1 > num) return "";
                    if (temp1 == num) {
                        posStart = source.IndexOf('¤', posVirgule + 1);
                        // The last entry has no trailing ¤, so its value runs to the end of the
                        // string.
                        if (posStart == -1) return source.Substring(posVirgule + 1);
                        return source.Substring(posVirgule + 1, posStart - posVirgule - 1);
                    }
                    // When no ¤ follows, the loop ends and the key is reported as absent.
                    posStart = source.IndexOf('¤', posVirgule + 1);
                } while (posStart != -1);
                return "";
            }catch {

            }
            return "";
        }

        /// <summary>
        /// Rebuilds S4 from scratch in ascending key order. Zero numbers and empty strings are left
        /// out, and metArgument restores them as the same defaults.
        /// </summary>
        public void faitArgument() {
            S4 = "";
            if (doNotSendAlarm != 0)
                S4 = addArgument(S4, 1, doNotSendAlarm.ToString());
            if (picture != 0)
                S4 = addArgument(S4, 2, picture.ToString());
            if (flag1 != 0)
                S4 = addArgument(S4, 3, flag1.ToString());
            if (IP != "")
                S4 = addArgument(S4, 4, IP);
            if (infoIP != "")
                S4 = addArgument(S4, 5, infoIP);
            if (lat != "")
                S4 = addArgument(S4, 6, lat);
            if (lon != "")
                S4 = addArgument(S4, 7, lon);
            if (RDPWidth !=0)
                S4 = addArgument(S4, 8, RDPWidth.ToString());
            if (RDPHeight != 0)
                S4 = addArgument(S4, 9, RDPHeight.ToString());
        }

        /// <summary>
        /// Packs the S5 fields the same way, keys 1 to 7 in ascending order, skipping zero and
        /// empty values.
        /// </summary>
        public void faitArgument1() {
            S5 = "";
            if (MAC != "")
                S5 = addArgument(S5, 1, MAC);
            if (freeSpace != 0)
                S5 = addArgument(S5, 2, freeSpace.ToString());
            if (ipLocal != "")
                S5 = addArgument(S5, 3, ipLocal);
            if (licencePb !=0)
                S5 = addArgument(S5, 4, licencePb.ToString());
            if (var0 != "")
                S5 = addArgument(S5, 5, var0);
            if (var1 != "")
                S5 = addArgument(S5, 6, var1);
            if (var2 != "")
                S5 = addArgument(S5, 7, var2);
        }

        public string addArgument(string source, int num, string arg) {
            if (source == null) source = "";
            if (arg == null || arg == "") return source;
            if (source == "") return source + num.ToString() + "," + arg;
            return source + "¤" + num.ToString() + "," + arg;
        }
    } // class BraraLinResponseComputersEVW
    // **********************************************************************
    // BraraLinResponseCustomerEVW
    // **********************************************************************
    [System.Serializable]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class BraraLinResponseCustomerEVW {
        /// <summary>
        /// Plain customer record with no logic. Integer fields default to 0 and strings to empty.
        /// </summary>
        public int counter = 0;
        public int Title = 0;
        public string FirstName = "";
        public string LastName = "";
        public string Address1 = "";
        public string Address2 = "";
        public string Town = "";
        public string Zip = "";
        public string State = "";
        public int Country = 0;
        public int Language = 0;
        public int Location = 0;
        public int Tariff = 0;
        /// <summary>
        /// RightStart and RightEnd are nullable and both start as null, so an unset period stays
        /// distinguishable from any real date.
        /// </summary>
        public DateTime? RightStart = null;
        public DateTime? RightEnd;
        public int Status = 0;
        public string LocationName = "";
        public string TariffName = "";
        public string PIN = "";
        public int customerGroup = 0;
        public string customerGroupName = "";
        public int company = 0;
        public string companyName = "";
        public int kodiLanguage = 0;
    }    // BraraLinResponseCustomerEVW
    // **********************************************************************
    // BraraLinResponseMediasIEVW
    // **********************************************************************
    [System.Serializable]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class BraraLinResponseMediasIEVW {
        /// <summary>
        /// Plain media record whose optional start and end dates are nullable and default to null.
        /// The four param strings start empty.
        /// </summary>
        public int compteur;
        public string Title = "";
        public string filename = "";
        public int idTELREVEX;
        public DateTime? startD, endD;
        public int maxCount;
        public string param1 = "", param2 = "", param3 = "", param4 = "";
    }
    // **********************************************************************
    // BraraLinResponseSubMediasIEVW
    // **********************************************************************
    [System.Serializable]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class BraraLinResponseSubMediasIEVW {
        /// <summary>
        /// Plain per-computer media record. idMediasI and idComputer hold integer references, and
        /// both dates default to null.
        /// </summary>
        public int compteur;
        public int idMediasI;
        public int idComputer;
        public DateTime? startD, endD;
        public int maxCount;
        public int curCount;
        public string param1 = "", param2 = "", param3 = "", param4 = "";
    }// class BraraLinResponseSubMediasIEVW
    // **********************************************************************
    // besatResult
    // **********************************************************************
    [System.Serializable]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class besatResult {
        /// <summary>
        /// Three public integers with no logic, all defaulting to 0.
        /// </summary>
        public int idME;
        public int nbreP;
        public int nbreR;
    }
}
