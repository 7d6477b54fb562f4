/*
 * Holds one element's state as public underscore fields, of which the four with properties raise
 * PropertyChanged when set through them. Because every property carries XmlIgnore, XmlSerializer
 * writes the fields, so the XML uses the underscore names. _numeroZone and the _tx, _ty, _maxx and
 * _maxy group have no notifying property at all.
 */
using System.Web;
using System.ComponentModel;
using System.Xml.Serialization;

namespace QuaviZo.sources
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class MZElementInfo : INotifyPropertyChanged
    {
        public int _mid;
        public int _typed;
        public int _numeroZone;
        public int _tx = 0, _ty = 0, _maxx = 0, _maxy = 0;
        public string _text = "";
        public string _nomZone = "";
        /// <summary>
        /// modeSpecial is kept out of XML, so after deserialization it holds its initializer value
        /// false.
        /// </summary>
        [XmlIgnoreAttribute]
        public bool modeSpecial = false;

        [System.Xml.Serialization.XmlIgnore]
        public int mid { get { return _mid; } set { _mid = value; OnPropertyChanged("mid"); } }

        [System.Xml.Serialization.XmlIgnore]
        public int typed { get { return _typed; } set { _typed = value; OnPropertyChanged("typed"); } }

        [System.Xml.Serialization.XmlIgnore]
        public string text { get { return _text; } set { _text = value; OnPropertyChanged("text"); } }

        [System.Xml.Serialization.XmlIgnore]
        public string nomZone { get { return _nomZone; } set { _nomZone = value; OnPropertyChanged("nomZone"); } }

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
