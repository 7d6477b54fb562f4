/*
 * Carries a company list as three index-aligned lists: id, master and name. error starts empty.
 */
using System;
using System.Collections.Generic;

namespace everyWhereDatabase
{
    [Serializable]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class BraraLinResponseGetCompaniesEVW
    {
        public BraraLinResponseGetCompaniesEVW()
        {
        }

        public List<int> id = new List<int>();

        public List<int> master = new List<int>();
        public List<string> name = new List<string>();

        public string error = "";
    }
}
