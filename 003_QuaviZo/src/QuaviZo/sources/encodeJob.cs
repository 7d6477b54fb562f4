/*
 * Holds one job record as public underscore fields, each mirrored by a property that raises
 * PropertyChanged under its own name. The properties are XmlIgnore, so XmlSerializer writes the
 * fields and the XML uses the underscore names. The record carries a counter, a type, a done
 * value, an id, a user, an error text, two dates, and eight int and eight string slots. No member
 * enforces rules between these values.
 */
using System;
using System.Web;
using System.ComponentModel;
using System.Xml.Serialization;

namespace QuaviZo.sources
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class encodeJob : INotifyPropertyChanged
    {
        /// <summary>
        /// The int fields default to 0, and a deserialized job lacking an element keeps that 0.
        /// </summary>
        public int _compteur;
        public int _typeJob;
        public int _doneJob;
        public int _numID;
        public int _v1;
        public int _v2;
        public int _v3;
        public int _v4;
        public int _v5;
        public int _v6;
        public int _v7;
        public int _v8;
        /// <summary>
        /// _errorJob and _user start as the empty string rather than null, so a new job binds
        /// without null text.
        /// </summary>
        public string _errorJob = "";
        public string _user = "";
        /// <summary>
        /// Both dates start at 1 January 1900 instead of DateTime.MinValue, so a job that is never
        /// given a date shows that value.
        /// </summary>
        public DateTime _creationDate = new DateTime(1900,1,1);
        public DateTime _effectiveDate = new DateTime(1900,1,1);
        public string _s1 = "";
        public string _s2 = "";
        public string _s3 = "";
        public string _s4 = "";
        public string _s5 = "";
        public string _s6 = "";
        public string _s7 = "";
        public string _s8 = "";
        //----------------------------
        [System.Xml.Serialization.XmlIgnore]
        public int compteur { get { return _compteur; } set { _compteur = value; OnPropertyChanged("compteur"); } }

        [System.Xml.Serialization.XmlIgnore]
        public int typeJob { get { return _typeJob; } set { _typeJob = value; OnPropertyChanged("typeJob"); } }
        [System.Xml.Serialization.XmlIgnore]
        public int doneJob { get { return _doneJob; } set { _doneJob = value; OnPropertyChanged("doneJob"); } }
        [System.Xml.Serialization.XmlIgnore]
        public int numID { get { return _numID; } set { _numID = value; OnPropertyChanged("numID"); } }
        [System.Xml.Serialization.XmlIgnore]
        public string user { get { return _user; } set { _user = value; OnPropertyChanged("user"); } }
        [System.Xml.Serialization.XmlIgnore]
        public string errorJob { get { return _errorJob; } set { _errorJob = value; OnPropertyChanged("errorJob"); } }
        /// <summary>
        /// v1 to v8 and s1 to s8 follow the same pattern: each setter stores into the matching
        /// underscore field and raises an event named after the property.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int v1 { get { return _v1; } set { _v1 = value; OnPropertyChanged("v1"); } }
        [System.Xml.Serialization.XmlIgnore]
        public int v2 { get { return _v2; } set { _v2 = value; OnPropertyChanged("v2"); } }
        [System.Xml.Serialization.XmlIgnore]
        public int v3 { get { return _v3; } set { _v3 = value; OnPropertyChanged("v3"); } }
        [System.Xml.Serialization.XmlIgnore]
        public int v4 { get { return _v4; } set { _v4 = value; OnPropertyChanged("v4"); } }
        [System.Xml.Serialization.XmlIgnore]
        public int v5 { get { return _v5; } set { _v5 = value; OnPropertyChanged("v5"); } }
        [System.Xml.Serialization.XmlIgnore]
        public int v6 { get { return _v6; } set { _v6 = value; OnPropertyChanged("v6"); } }
        [System.Xml.Serialization.XmlIgnore]
        public int v7 { get { return _v7; } set { _v7 = value; OnPropertyChanged("v7"); } }
        [System.Xml.Serialization.XmlIgnore]
        public int v8 { get { return _v8; } set { _v8 = value; OnPropertyChanged("v8"); } }
        [System.Xml.Serialization.XmlIgnore]
        public string s1 { get { return _s1; } set { _s1 = value; OnPropertyChanged("s1"); } }
        [System.Xml.Serialization.XmlIgnore]
        public string s2 { get { return _s2; } set { _s2 = value; OnPropertyChanged("s2"); } }
        [System.Xml.Serialization.XmlIgnore]
        public string s3 { get { return _s3; } set { _s3 = value; OnPropertyChanged("s3"); } }
        [System.Xml.Serialization.XmlIgnore]
        public string s4 { get { return _s4; } set { _s4 = value; OnPropertyChanged("s4"); } }
        [System.Xml.Serialization.XmlIgnore]
        public string s5 { get { return _s5; } set { _s5 = value; OnPropertyChanged("s5"); } }
        [System.Xml.Serialization.XmlIgnore]
        public string s6 { get { return _s6; } set { _s6 = value; OnPropertyChanged("s6"); } }
        [System.Xml.Serialization.XmlIgnore]
        public string s7 { get { return _s7; } set { _s7 = value; OnPropertyChanged("s7"); } }
        [System.Xml.Serialization.XmlIgnore]
        public string s8 { get { return _s8; } set { _s8 = value; OnPropertyChanged("s8"); } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime creationDate { get { return _creationDate; } set { _creationDate = value; OnPropertyChanged("creationDate"); } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime effectiveDate { get { return _effectiveDate; } set { _effectiveDate = value; OnPropertyChanged("effectiveDate"); } }

        //-----------------
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invokes the subscribers with this job as sender, and does nothing when no one has
        /// subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
