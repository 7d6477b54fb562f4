/*
 * Holds one log line as its title, date, time and combined dateTime in public fields. The
 * properties only read those fields, because their setters are empty, so values must be written to
 * the underscore fields directly.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using System.ComponentModel;

namespace QuaviZo.sources
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class logFileLine : INotifyPropertyChanged
    {

        public string _title;
        public DateTime _date;
        public DateTime _time;
        public DateTime _dateTime;

        /// <summary>
        /// XmlIgnore on these read-only views leaves XmlSerializer writing the fields, and
        /// assignments made through the views are dropped.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string title { get { return _title; } set { } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime date { get { return _date; } set { } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime time { get { return _time; } set { } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime dateTime { get { return _dateTime; } set { } }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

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
