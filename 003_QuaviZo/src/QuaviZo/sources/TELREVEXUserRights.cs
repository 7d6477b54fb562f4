/*
 * Keeps 540 integer rights indexed by number and converts them to and from a text of
 * "number,value" pairs joined by '¤'. chargeRights clears the table, then fills it from such a
 * text; saveRights writes back only the nonzero entries, in ascending index order.
 */
using System;
using System.Reflection;  
using System.Xml.Serialization;
using System.ComponentModel; // For INotifyPropertyChanged

namespace QuaviZo.sources
  {
    [Obfuscation(Exclude = true)]
    public class TELREVEXUserRights : INotifyPropertyChanged
    {
        // INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public int[] rights = new int[540];
        
        public TELREVEXUserRights()
        {
            for (int i = 0; i < 540; i++)
            {
                rights[i] = 0;
            }
        }

        // chargement des rights
        public void chargeRights(String source)
        {
            int pos = -1;
            int pos2 = -1;
            string s2;
            int nu;
            int val;

            // Clearing first means a null or empty source leaves every right at 0, and a loaded
            // text fully replaces earlier values.
            for (int kc = 0; kc < 540; kc++) rights[kc] = 0;

            if ((source == null) || (source == ""))
                return;

            do
            {
                // For "3,7¤10,2", the comma at 1 gives nu 3 and the '¤' at 3 gives value "7". The
                // next pass reads 10, finds no '¤', takes the rest, "2", and returns. Numbers
                // outside 1 to 539 and empty values are skipped. Non-numeric text makes
                // Int32.Parse throw, and entries stored before it are kept.
                pos2 = source.IndexOf(',', pos + 1);
                if (pos2 == -1) return;
                nu = Int32.Parse(source.Substring(pos + 1, pos2 - pos - 1));
                pos = source.IndexOf('¤', pos2 + 1);
                if (pos == -1)
                    s2 = source.Substring(pos2 + 1);
                else
                    s2 = source.Substring(pos2 + 1, pos - pos2 - 1);
                if (s2 != null && s2 != "")
                {
                    val = Int32.Parse(s2);
                    if (nu > 0 && nu < 540)
                        rights[nu] = val;
                }
                if (pos == -1) return;
            }
            while (pos != -1);
        }

        // sauvegarde des rights
        public string saveRights()
        {
            string res = "";
            // Zero entries are omitted, so rights[3]=7 and rights[10]=2 give "3,7¤10,2".
            for (int i = 0; i < 540; i++)
            {
                if (rights[i] != 0)
                {
                    if (res != "")
                        res += "¤";
                    res = res + i.ToString() + "," + rights[i].ToString();
                }
            }

            return res;
        }
    }
}
