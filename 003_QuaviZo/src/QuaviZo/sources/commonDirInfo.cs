/*
 * Holds one directory entry for a bound list: a name, a checked flag and a save flag, each raising
 * PropertyChanged when set through its property. Entries sort by name through the explicit
 * IComparable implementation, which a default sort uses. The XmlIgnore marks leave XmlSerializer
 * writing only the underscore fields.
 */
using System;
using System.Web;
using System.ComponentModel;
using System.Xml.Serialization;

namespace QuaviZo.sources
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class CommonDirInfo : INotifyPropertyChanged, IComparable
    {
        public bool _checked = false;
        public bool _canSave = false;
        public string _dirName = "", _idt = "", _rens = "";
        public int _id;
        /// <summary>
        /// done and r are XmlIgnore, so they are not written and read back as false and null.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool done;
        [System.Xml.Serialization.XmlIgnore]
        public Room r;

        /// <summary>
        /// myBool exposes _checked and myBool1 exposes _canSave, and each raises an event under its
        /// own property name.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool myBool
        {
            get { return _checked; }
            set
            {
                _checked = false;
                try
                {
                    var local = (bool)(value);
                    _checked = local;
                }
                catch
                {

                }
                OnPropertyChanged("myBool");
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public bool myBool1
        {
            get { return _canSave; }
            set
            {
                _canSave = false;
                try
                {
                    var local = (bool)(value);
                    _canSave = local;
                }
                catch
                {

                }
                OnPropertyChanged("myBool1");
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string dirName { get { return _dirName; } set { _dirName = value; OnPropertyChanged("dirName"); } }

        //------------------------------------------------
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        //-------------------------------
        int IComparable.CompareTo(object obj)
        {
            CommonDirInfo C = (CommonDirInfo)obj;
            return String.Compare(_dirName, C._dirName);      
        }

        //-------------------------------

        #endregion
    }
}
