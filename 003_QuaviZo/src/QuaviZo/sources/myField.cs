/*
 * A node in a tree of field definitions: each field holds display and table settings, child fields
 * and a list of records. Name and Type wrap their fields and raise PropertyChanged so bound views
 * can refresh. copie builds an independent deep copy of the whole subtree, children and records
 * included.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

namespace QuaviZo.sources
{
    [Obfuscation(Exclude = true)]
    public class myField : INotifyPropertyChanged
    {
        public string name = "";
        public string type = "";
        public bool notVisibleTELREVEX;
        public bool notVisibleWEB;
        public bool notEditWEB;
        public bool hideColumnWEB;
        public bool heritage;
        public string columnTitle = "";
        public string defaultValue = "";
        public int columnWidth;
        public int columnMinWidth;
        public int numList;
        public int tableID = 0;
        public string tableName = "";
        public string tableField = "";
        public List<myRecord> records = new List<myRecord>();

        public List<myField> fields = new List<myField>();

        /// <summary>
        /// Setting this property raises PropertyChanged on every set, even when the value is
        /// unchanged; writing the name field directly raises nothing.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
        public string Type
        {
            get { return type; }
            set
            {
                type = value;
                OnPropertyChanged("Type");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check skips raising the event when nothing is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Copies every data field and recursively copies each child field and record, so changing
        /// the copy's lists never touches the original. Subscribers to PropertyChanged are not
        /// carried over. The fields tree must contain no cycle, or the recursion never ends.
        /// </summary>
        public myField copie()
        {
            myField a = new myField();
            a.name = name;
            a.type = type;
            a.notVisibleTELREVEX = notVisibleTELREVEX;
            a.notVisibleWEB = notVisibleWEB;
            a.notEditWEB = notEditWEB;
            a.hideColumnWEB = hideColumnWEB;
            a.heritage = heritage;
            a.columnTitle = columnTitle;
            a.defaultValue = defaultValue;
            a.columnWidth = columnWidth;
            a.columnMinWidth = columnMinWidth;
            a.numList = numList;
            a.tableID = tableID;
            a.tableName = tableName;
            a.tableField = tableField;
            if (fields.Count > 0)
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    a.fields.Add(fields[i].copie());
                }
            }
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
}
