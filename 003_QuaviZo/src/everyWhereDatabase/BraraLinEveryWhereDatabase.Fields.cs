using System;
using System.Data.OleDb;

namespace everyWhereDatabase
{
    /// <summary>
    /// The fields every part of the class works with: which store (typeDB: 0 Access/OLE DB, 1 SQL Server
    /// Compact, 2 SQL Server), its connection string, the general options loaded by chargeOptions() (which
    /// sets ok to 1; the other calls do nothing until then), and the last error message.
    /// </summary>
    public partial class BraraLinEveryWhereDatabase
    {
        public int typeDB;
        public string myConnectionString;
        public int ok;
        public string error;

        public int optionsNumber = 30;
        public int[] bufVX;
        public string[] bufSX;

        public BraraLinEveryWhereDatabase(int typeDB, string connectionString)
        {
            this.typeDB = typeDB;
            myConnectionString = connectionString;
            bufVX = new int[optionsNumber];
            bufSX = new string[optionsNumber];
            for (int i = 0; i < optionsNumber; i++) bufSX[i] = "";
        }

        /// <summary>The company's licence key (Companies.key), "0" when there is none or the options are not loaded.</summary>
        public string searchKey(int id)
        {
            if (typeDB == 1) return searchKeyCE(id);
            if (typeDB == 2) return searchKeySQL(id);

            string result = "0";
            if (ok != 1) return result;
            OleDbConnection cnn = null;
            try
            {
                cnn = new OleDbConnection(myConnectionString);
                cnn.Open();
                OleDbCommand cmd = new OleDbCommand("SELECT * FROM Companies WHERE Companies.companyID=?;", cnn);
                cmd.Parameters.Add("@id", OleDbType.Integer).Value = id;
                OleDbDataReader rd = cmd.ExecuteReader();
                if (rd.Read()) result = rd["key"].ToString();
                rd.Close();
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                if (cnn != null) cnn.Close();
            }
            return result;
        }

        /// <summary>Value number num of a "num,value¤num,value" list (same format as the device records).</summary>
        public string getArgument(string source, int num)
        {
            return new BraraLinResponseComputersEVW().getArgument(source, num);
        }
    }
}
