/*
 * Nested records: a myRecordL holds a list of myRecord, and each myRecord holds an id, two strings
 * and a list of myRecordL, so the two types nest to any depth.
 */
using System.Collections.Generic;
using System.Reflection;

namespace QuaviZo.sources
{
    [Obfuscation(Exclude = true)]
    public class myRecordL
    {
        public List<myRecord> records = new List<myRecord>();

        /// <summary>
        /// Calls myRecord.copie on each entry, which calls back into this method, giving a deep
        /// copy of the whole nesting.
        /// </summary>
        public myRecordL copie()
        {
            myRecordL a = new myRecordL();
            if (records.Count > 0)
            {
                for (int i = 0; i < records.Count; i++)
                {
                    a.records.Add(records[i].copie());
                }
            }
            return (a);
        }
    }

    [Obfuscation(Exclude = true)]
    public class myRecord
    {
        public int id;
        public string val = "";
        public string vign = "";
        public List<myRecordL> recordls = new List<myRecordL>();

        /// <summary>
        /// Copies id, val and vign and deep-copies every nested list; a structure that loops back
        /// on itself would recurse without end.
        /// </summary>
        public myRecord copie()
        {
            myRecord a = new myRecord();
            a.val = this.val;
            a.id = this.id;
            a.vign = this.vign;
            if (this.recordls.Count > 0)
            {
                for (int i = 0; i < this.recordls.Count; i++)
                {
                    a.recordls.Add(this.recordls[i].copie());
                }
            }
            return (a);
        }
    }
}
