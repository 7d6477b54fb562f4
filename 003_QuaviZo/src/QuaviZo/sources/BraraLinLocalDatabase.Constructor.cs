using System;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>Who uses this connection (written at the head of its traces).</summary>
        public string fromWho;

        /// <summary>
        /// A database of the kind TELREVEX.typeDB reached through connectionString (reads and writes use the
        /// same one). fromWho names the user of the connection in the traces.
        /// </summary>
        public BraraLinLocalDatabase(masterTELREVEXClass TELREVEX, string connectionString, string fromWho)
        {
            this.TELREVEX = TELREVEX;
            myConnectionString = connectionString;
            myConnectionStringRead = connectionString;
            this.fromWho = fromWho;
        }

        public int myIntParse(string source)
        {
            return everyWhereDatabase.BraraLinEveryWhereDatabase.myIntParse(source);
        }
    }
}
