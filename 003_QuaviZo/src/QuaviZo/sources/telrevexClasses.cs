/*
 * Holds the program's settings and data holders, plus string helpers for packed argument lists.
 * The option classes are plain field containers shaped for XmlSerializer by their XmlRoot and
 * XmlElement attributes, and TELREVEXOptions.copie duplicates most of its fields into a new
 * instance. EWSTraceListener gathers Exchange Web Services trace output into one growing string.
 * basicParametersClass reads and writes two text formats: plain comma-separated fields
 * (getNumberOfArgument, getSubArgument), and numbered "num,value" records joined by '¤'
 * (addArgument, getArgument). getArgument stops at the first record numbered above the one
 * requested, so records must be added in ascending number order to stay reachable.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;
using QuaviZo.sources;
using everyWhereDatabase;
using System.Xml;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using Chilkat;
using Newtonsoft.Json;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Microsoft.Graph;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Http;

namespace QuaviZo.sources
{
    /// <summary>
    /// Trace appends every call to report under lock(this), so concurrent trace calls cannot
    /// interleave their text. Dispose does nothing, so report keeps growing until the caller reads
    /// and clears it.
    /// </summary>
    public class EWSTraceListener : Microsoft.Exchange.WebServices.Data.ITraceListener, IDisposable
    {
        public string report = "";

        public EWSTraceListener()
        {
        }

        public void Dispose()
        {
        }

        public void Trace(string traceType, string traceMessage)
        {

            lock (this)
            {
                try
                {
                    // Only the header line ends in CRLF; the message is appended as is, so the
                    // next header follows it directly unless the message ends in a newline.
                    report += "EWS Trace type:" + traceType + "\r\n"; ;
                    report += traceMessage;
                }
                catch
                {
                }
            }
        }
    }

    [Obfuscation(Exclude = true)]
    public class TELREVEXOptionsSecure
    {
       public string serverPassword = "";
       public string serverCompany = "";
       public string EVWserverPassword = "";
       public string EVWserverCompany = "";
       public string EVWVNCPassword = "";
       public string EVWTeamViewerPassword = "";
        public string EVWChunkPassword = "";
       public string proxyUser = "";
       public string proxyPassword = "";
       public string serviceUser = "";
       public string servicePassword = "";
       public string sqlName = "";
       public string sqlOptions = "";
        public TELREVEXOptionsSecure()
        {

        }
    }


    /// <summary>
    /// XmlSerializer writes fields that have XmlElement under the given name, for example langue as
    /// Language and modeServer as serverMode. Public fields without the attribute use their own
    /// field names. Elements missing on read keep the initializer values below.
    /// </summary>
    [XmlRoot("TELREVEXOptions")]
    [Obfuscation(Exclude = true)]
    public class TELREVEXOptions
    {
       [XmlElement("Language")]
       public int langue = 0;
       [XmlElement("serverMode")]
       public int modeServer = 0;
       [XmlElement("serverURL")]
       public string serverURL = "";
       [XmlElement("serverPassword")]
       public string serverPassword = "";
       [XmlElement("serverCompany")]
       public string serverCompany = "";
       [XmlElement("serverCertificate")]
       public string serverCertificate = "";
       [XmlElement("dataDirectory")]
       public string dataDirectory = @"c:\braralin";
       [XmlElement("AutoConnect")]
       public int autoConnect = 0;
       [XmlElement("serverLAN")]
       public string serverLAN = "";
       [XmlElement("typeBase")]
       public int typeBase = 0;

       public string EVWserverURL = "";
        public string EVWserverPassword = "";
        public string EVWserverCompany = "";
        public int    EVWautoConnect = 0;
        public int    EVWType = 0;
        public string EVWVNCDir = "";
        public string EVWVNCPassword = "<remote-password>";
        public string EVWTeamViewerDir = "";
        public string EVWVNCPort = "5900";
        public int EVWMaintenanceType = 0;
        public string EVWTeamViewerPassword = "<remote-password>";
        public bool EVWDoubleClick = false;
        public bool startEVW = false;
        public bool startEVW1 = false;
        public bool startEVW2 = false;
        public string EVWMessageU = "";
        public string EVWChromeDir = "";
        public string EVWChunkVNCDir = "";
        public string EVWChunkPassword = "<chunk-password>";
        public string EVWChunkNumber = "200000";

        public bool proxyUse = false;
        public bool defaultProxyUse = false;
        public string proxyName = "";
        public string proxyPort = "";
        public string proxyUser = "";
        public string proxyPassword = "";
        public bool remembered = false;
        public string user = "";
        public string password = "";
        [XmlElement("serviceUser")]
        public string serviceUser = "";
        [XmlElement("servicePassword")]
        public string servicePassword = "";
        [XmlElement("encrypted")]
        public string encrypted = "";
        public string sqlName = "";
        public string sqlOptions = "";
        public string theme = "";
        public int RDPWidth = 0;
        public int RDPHeight = 0;
        public TELREVEXOptions()
        {

        }

        /// <summary>
        /// Copies field by field into a fresh instance. encrypted, sqlName, sqlOptions, RDPWidth
        /// and RDPHeight are not assigned here, so the copy keeps their defaults. A new field must
        /// be added to this list to be carried over.
        /// </summary>
        public TELREVEXOptions copie()
        {
            TELREVEXOptions tvtp = new TELREVEXOptions();
            tvtp.langue = langue;
            tvtp.modeServer = modeServer;
            tvtp.serverURL = serverURL;
            tvtp.serverPassword = serverPassword;
            tvtp.serverCompany = serverCompany;
            tvtp.serverCertificate = serverCertificate;
            tvtp.dataDirectory = dataDirectory;
            tvtp.autoConnect = autoConnect;
            tvtp.serverLAN = serverLAN;
            tvtp.typeBase = typeBase;

            tvtp.EVWserverURL = EVWserverURL;
            tvtp.EVWserverPassword = EVWserverPassword;
            tvtp.EVWserverCompany = EVWserverCompany;
            tvtp.EVWautoConnect = EVWautoConnect;
            tvtp.EVWType = EVWType;
            tvtp.EVWVNCDir = EVWVNCDir;
            tvtp.EVWVNCPassword = EVWVNCPassword;
            tvtp.EVWTeamViewerDir = EVWTeamViewerDir;
            tvtp.EVWVNCPort = EVWVNCPort;
            tvtp.EVWMaintenanceType = EVWMaintenanceType;
            tvtp.EVWTeamViewerPassword = EVWTeamViewerPassword;
            tvtp.EVWDoubleClick = EVWDoubleClick;
            tvtp.startEVW = startEVW;
            tvtp.startEVW1 = startEVW1;
            tvtp.startEVW2 = startEVW2;
            tvtp.EVWMessageU = EVWMessageU;
            tvtp.EVWChromeDir = EVWChromeDir;
            tvtp.EVWChunkVNCDir = EVWChunkVNCDir;
            tvtp.EVWChunkPassword = EVWChunkPassword;
            tvtp.EVWChunkNumber = EVWChunkNumber;

            tvtp.proxyUse = proxyUse;
            tvtp.defaultProxyUse = defaultProxyUse;
            tvtp.proxyName = proxyName;
            tvtp.proxyPort = proxyPort;
            tvtp.proxyUser = proxyUser;
            tvtp.proxyPassword = proxyPassword;
            tvtp.remembered = remembered;
            tvtp.user = user;
            tvtp.password = password;
            tvtp.serviceUser = serviceUser;
            tvtp.servicePassword = servicePassword;
            tvtp.theme = theme;
            return tvtp;
        }
    }

    /// <summary>
    /// Fields have no XmlElement attributes, so XmlSerializer uses the field names, uppercase ones
    /// included, as element names.
    /// </summary>
    [XmlRoot("WEBSERVICECONFIG")]
    [Obfuscation(Exclude = true)]
    public class WEBSERVICECONFIG
    {
        public string SERVER = "";
        public string CERTIFICATE = "";
        public string PASSWORD1 = "";
        public string COMPANY = "";
        public string serviceUser = "";
        public string servicePassword = "";
        public int webServiceClient = 0;
        public int NUMID = 0;
        public int DELAY = 0;

        public WEBSERVICECONFIG()
        {

        }
    }

    [XmlRoot("TELREVEXLayoutOptions")]
    [Obfuscation(Exclude = true)]
    public class TELREVEXLayoutOptions
    {
        /// <summary>
        /// Set to 30 in the constructor to match the array sizes below; any loop bounded by it must
        /// stay within those arrays.
        /// </summary>
        public int optionsNumber = 0;
        public int[] bufVX = new int[30];
        public int[] bufVX1 = new int[30];
        public int[] bufVX2 = new int[30];
        public string[] bufSX = new string[30];
        public string[] bufSX1 = new string[30];

    public TELREVEXLayoutOptions()
        {

            // The loop sets every string slot to "" so no element starts as null; the int slots
            // are already 0 by default.
            optionsNumber = 30;
            for (int i=0;i<optionsNumber; i++)
            {
                bufSX[i] = "";
                bufSX1[i] = "";
                bufVX[i] = 0;
                bufVX1[i] = 0;
                bufVX2[i] = 0;
            }
        }
    }

    [XmlRoot("SilverlightOptions")]
    [Obfuscation(Exclude = true)]
    public class SilverlightOptions
    {
       [XmlElement("Language")]
       public int langue = 0;
       [XmlElement("serverPassword")]
       public string serverPassword = "";
       [XmlElement("serverCompany")]
       public string serverCompany = "";
       [XmlElement("Messages")]
       public string Messages = "";

        public SilverlightOptions()
        {

        }
    }

    [Obfuscation(Exclude = true)]
    public class TemplateListElement : IComparable
    {
        public int level = 0;
        public int id = 0;
        public string name = "";
        public int type = 0;
        public string fullName = "";

        /// <summary>
        /// Orders by name only, with culture-sensitive String.Compare, so sorting ignores level, id
        /// and type. A null name sorts before any text. A non-TemplateListElement argument throws
        /// InvalidCastException at the cast, and a null argument fails when reading listE.name.
        /// </summary>
        int IComparable.CompareTo(Object obj)
        {
            TemplateListElement listE = (TemplateListElement)obj;

            return String.Compare(name, listE.name);
        }
    }


    /// <summary>
    /// Only list_langues is created here; every other list stays null until assigned elsewhere.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class telrevexClass
    {
        public TELREVEXOptionsEVW tvto;
        public List<Schedule> sl;
        public List<List<Schedule>> slMaster;
        public HeadTELREVEXLangue list_langues = new HeadTELREVEXLangue();
        public List<ScheduleLevels> list_sll;
        public List<CompaniesLevels> list_cll;
        public List<ScheduleGroups> list_sgl;
        public List<MediaItems> list_mil;
        public List<TELREVEXUser> TELREVEXUserL;
        public List<TELREVEXUserGroup> TELREVEXUserGroupL;
        public List<Champs> m_nomsChamps;
        public List<rensCategory> m_rensCategory;
        public List<RensListeDef> m_RensListeDef;
        public List<String> templateList;
        public List<TELREVEXDashboard> list_tvapl;
        public List<TELREVEXMessage> list_tvmpl;
        public List<ScheduledJobs> list_jobs;

        public telrevexClass()
        {
        }
    }

    [Obfuscation(Exclude = true)]
    public class upmi
    {
        public int type = 0;
        public int id = 0;
        public string name;
        public int duration = 0;
        public int found = 0;

    }

    [Obfuscation(Exclude = true)]
    public class CompaniesLevels
    {
        public int compteur = 0;
        public int level = 0;
        public string name;
        public string password;
        public string passwordforRegister;
        public CompaniesLevels()
        {
            compteur = 0;
        }
    }

    [Obfuscation(Exclude = true)]
    public class basicParametersClass
    {
        /// <summary>
        /// Counts commas plus one, so "a,b,c" gives 3, "a," gives 2 and "," gives 2. Null or empty
        /// input gives 0.
        /// </summary>
        public static int getNumberOfArgument(string instance)
        {
            if (instance == null || instance == "")
            {
                return 0;
            }
            char look = ',';
            int nb = 0;
            foreach (char car in instance)
            {
                if (look == car)
                {
                    nb++;
                }
            }
            return nb + 1;
        }

        /// <summary>
        /// num is zero-based. The loop moves start past num commas. max is the field count, and the
        /// last field (num == max - 1) returns the rest of the string, commas included. Any other
        /// field needs a comma after it. For "a,bb,c", num 1 and max 3: the comma is at index 1,
        /// start becomes 2, end is 4, and the result is "bb". num 2 gives "c" only if max is 3;
        /// with another max, no comma follows and the result is "". An empty field or an index past
        /// the end also gives "".
        /// </summary>
        public static string getSubArgument(string source, int num, int max)
        {
            if (source == null || source == "")
            {
                return "";
            }

            int start = 0;
            int end;
            if (num != 0)
            {

                for (int i = 0; i < num; i++)
                {

                    start = source.IndexOf(',', start);

                    if (start == -1)
                    {
                        return "";
                    }
                    start++;
                }
            }

            if (start >= source.Length || source[start] == ',')
            {
                return "";
            }
            if (num == max - 1)
            {
                return source.Substring(start);
            }
            end = source.IndexOf(',', start);
            if (end == -1)
            {
                return "";
            }
            return source.Substring(start, end - start);
        }


        public static string getArgument(string source, int num)
        {
            // start begins at -1 so the first comma search starts at index 0 and the first number
            // is read from index 0.
            int start = -1;
            int end = -1;
            int numb = -1;
            try
            {
                if (source == null || source == "")
                {
                    return "";
                }
                do
                {
                    end = source.IndexOf(',', start + 1);
                    if (end == -1)
                    {
                        return "";
                    }

                    // A non-numeric record number throws here and is caught below, so the call
                    // returns "".
                    numb = Int32.Parse(source.Substring(start + 1, end - start - 1));
                    // Records must be in ascending order. For "1,a¤3,b¤2,c", asking for 2 stops at
                    // record 3 and returns "".
                    if (numb > num)
                    {
                        return "";
                    }
                    // Only the first comma of a record splits number from value, so the value may
                    // hold commas but not '¤'. For "1,abc¤3,x,y" and num 3: record 1 is passed,
                    // start moves to the '¤' at 5, end is 7, numb is 3, no later '¤' exists, and
                    // Substring(8) returns "x,y".
                    if (numb == num)
                    {
                        start = source.IndexOf('¤', end + 1);
                        if (start == -1)
                        {
                            return source.Substring(end + 1);
                        }
                        return source.Substring(end + 1, start - end - 1);
                    }
                    // Moves start to the '¤' that opens the next record. When there is none, the
                    // loop ends and the number was not found.
                    start = source.IndexOf('¤', end + 1);
                } while (start != -1);
                return "";
            }
            catch
            {

            }
            return "";

        }
        /// <summary>
        /// Appends a "num,arg" record, joined with '¤' unless source is empty;
        /// addArgument(addArgument("", 1, "a"), 2, "b") gives "1,a¤2,b". Nothing is sorted or
        /// deduplicated, so getArgument returns the first record with a number and cannot reach one
        /// added after a higher number.
        /// </summary>
        public static string addArgument(string source, int num, string arg)
        {
            if (source == null)
            {
                source = "";
            }
            // An empty or null value adds no record; getArgument then returns "" for that number,
            // as it would for an empty value.
            if (arg == null || arg =="")
            {
                return source;
            }
            if (source == "")
            {
                return source + num.ToString() + "," + arg;
            }
            return source + "¤" + num.ToString() + "," + arg;
        }
    }
}
