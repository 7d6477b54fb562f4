using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using everyWhereDatabase;
using QuaviZo.sources;

namespace QuaviZo.Helper
{
    /// <summary>
    /// Start-up and common services of the engine and the web site: the connection options
    /// (prive\QuaviZoOptions.xml), the database connection (TELREVEX), the trace file, folders, passwords.
    /// </summary>
    public class helper
    {
        public string debugFilename;
        public string BraraLinDir;
        public string BraraLinOptionsDir;
        public TELREVEXOptions myTELREVEXOptions;
        public masterTELREVEXClass TELREVEX;
        public string error = "";
        /// <summary>Name of this installation in the mails it sends: the company it signs in as.</summary>
        public string QuaviZoName = "";

        /// <summary>Traces go to &lt;dir&gt;\&lt;name&gt;.txt.</summary>
        public helper(string dir, string name)
        {
            debugFilename = dir + "\\" + name + ".txt";
        }

        /// <summary>
        /// Loads the options file; its "encrypted" element, when set, holds the secret part (TELREVEXOptionsSecure
        /// as XML, CryptorEngine) that overrides the plain fields. On failure myTELREVEXOptions is null and error says why.
        /// </summary>
        public void loadConnexionOptions(string BraraLinDir, string BraraLinOptionsDir, string fileName)
        {
            this.BraraLinDir = BraraLinDir;
            this.BraraLinOptionsDir = BraraLinOptionsDir;
            myTELREVEXOptions = null;
            try
            {
                TELREVEXOptions o;
                using (StreamReader sr = new StreamReader(fileName))
                    o = (TELREVEXOptions)new XmlSerializer(typeof(TELREVEXOptions)).Deserialize(sr);
                if (!string.IsNullOrEmpty(o.encrypted))
                {
                    TELREVEXOptionsSecure s;
                    using (StringReader sr = new StringReader(CryptorEngine.Decrypt(o.encrypted, true)))
                        s = (TELREVEXOptionsSecure)new XmlSerializer(typeof(TELREVEXOptionsSecure)).Deserialize(sr);
                    o.serverPassword = s.serverPassword;
                    o.serverCompany = s.serverCompany;
                    o.EVWserverPassword = s.EVWserverPassword;
                    o.EVWserverCompany = s.EVWserverCompany;
                    o.EVWVNCPassword = s.EVWVNCPassword;
                    o.EVWTeamViewerPassword = s.EVWTeamViewerPassword;
                    o.EVWChunkPassword = s.EVWChunkPassword;
                    o.proxyUser = s.proxyUser;
                    o.proxyPassword = s.proxyPassword;
                    o.serviceUser = s.serviceUser;
                    o.servicePassword = s.servicePassword;
                    o.sqlName = s.sqlName;
                    o.sqlOptions = s.sqlOptions;
                }
                myTELREVEXOptions = o;
                QuaviZoName = o.serverCompany;
            }
            catch (Exception e)
            {
                error = e.Message;
                AjouteDebug("loadConnexionOptions " + fileName + " error: " + e.Message);
            }
        }

        /// <summary>
        /// Connects to the database of the options (SQL Server: Data Source=sqlName, then sqlOptions, e.g.
        /// "Initial Catalog=...", then serviceUser/servicePassword as the SQL login when set), signs in as the
        /// company serverCompany/serverPassword and loads its options. True when the company was found.
        /// </summary>
        public bool connectToDatabases()
        {
            error = "";
            TELREVEXOptions o = myTELREVEXOptions;
            if (o == null) return false;
            TELREVEX = new masterTELREVEXClass(o.typeBase, BraraLinDir, BraraLinOptionsDir, debugFilename);
            string cs = "Data Source=" + o.sqlName + ";" + (o.sqlOptions ?? "");
            if (!string.IsNullOrEmpty(o.serviceUser))
                cs = cs.TrimEnd(';') + ";User ID=" + o.serviceUser + ";Password=" + o.servicePassword;
            TELREVEX.telrevexEVW = new BraraLinLocalDatabase(TELREVEX, cs, Path.GetFileNameWithoutExtension(debugFilename));

            int BDDID = 0, prot = 0;
            string codeServer = "";
            string company = TELREVEX.telrevexEVW.Connect(o.serverPassword, o.serverCompany, ref BDDID, o.user, ref codeServer, ref prot);
            int id = BraraLinEveryWhereDatabase.myIntParse(company);
            if (id == 0)
            {
                error = TELREVEX.telrevexEVW.error ?? ("unknown company " + o.serverCompany);
                AjouteDebug("connectToDatabases: " + error);
                return false;
            }
            TELREVEX.myCompanyID = id;
            TELREVEX.selectedCompaniesLevel = id;
            TELREVEX.telrevex.tvto = TELREVEX.telrevexEVW.chargeOptions(id, false) ?? new TELREVEXOptionsEVW();
            return true;
        }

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

        /// <summary>Keeps a trace file from growing without end: past 10 MB it becomes &lt;name&gt;.old.</summary>
        public void verifieDebug(string fileName)
        {
            try
            {
                FileInfo fi = new FileInfo(fileName);
                if (fi.Exists && fi.Length > 10 * 1024 * 1024)
                {
                    string old = fileName + ".old";
                    if (File.Exists(old)) File.Delete(old);
                    File.Move(fileName, old);
                }
            }
            catch
            {
            }
        }

        /// <summary>Creates the folders leading to filename (the last segment is the file name).</summary>
        public void creeTousDirectory(string filename)
        {
            try
            {
                int last = filename.LastIndexOfAny(new[] { '\\', '/' });
                if (last > 0) Directory.CreateDirectory(filename.Substring(0, last));
            }
            catch (Exception e)
            {
                AjouteDebug("creeTousDirectory " + filename + " error: " + e.Message);
            }
        }

        public bool getBitFromValue(int val, int numBit)
        {
            return (val & (1 << numBit)) != 0;
        }

        /// <summary>A stored password (CryptorEngine's form; "" and the "melusine" mark pass through).</summary>
        public string Decrypt(string cipher)
        {
            return CryptorEngine.TELREVEXDecrypt(cipher);
        }

        /// <summary>
        /// True when the stored hash is the SHA-256 of the password (UTF-8, hex, any case).
        /// An empty stored hash matches nothing.
        /// </summary>
        public bool verifieHash(string password, string hash)
        {
            if (string.IsNullOrEmpty(hash) || password == null) return false;
            using (SHA256 sha = SHA256.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(password))) sb.Append(b.ToString("x2"));
                return string.Equals(sb.ToString(), hash.Trim(), StringComparison.OrdinalIgnoreCase);
            }
        }

        public string SerializeObject(object pObject)
        {
            using (StringWriter sw = new StringWriter())
            {
                new XmlSerializer(pObject.GetType()).Serialize(sw, pObject);
                return sw.ToString();
            }
        }
    }
}
