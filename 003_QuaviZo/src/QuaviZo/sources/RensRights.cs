/*
 * Holds one named entry with a counter, a value, a type and an order, and raises PropertyChanged
 * whenever one of them is set through its property. Each property reads and writes a public
 * underscore field. The properties carry XmlIgnore, so XmlSerializer reads and writes the fields
 * themselves.
 */
using System.Reflection;
using System.Xml.Serialization;
using System.ComponentModel; // For INotifyPropertyChanged

namespace QuaviZo.sources
{
    [Obfuscation(Exclude = true)]
    public class RensRights : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigning these fields directly, as XML deserialization does, changes the value without
        /// any PropertyChanged notification.
        /// </summary>
        public int _compteur;
        public int _val;
        public int _type;
        public int _order;
        public string _Nom;

        // INotifyPropertyChanged
        [XmlIgnore]
        public int compteur
        {
            get { return _compteur; }
            set
            {
                _compteur = value;
                OnPropertyChanged("compteur");
            }
        }
        [XmlIgnore]

        public int type
        {
            get { return _type; }
            set
            {
                _type = value;
                OnPropertyChanged("type");
            }
        }
        [XmlIgnore]

        public int order
        {
            get { return _order; }
            set
            {
                _order = value;
                OnPropertyChanged("order");
            }
        }
        [XmlIgnore]

        public int val
        {
            get { return _val; }
            set
            {
                _val = value;
                OnPropertyChanged("val");
            }
        }
        [XmlIgnore]

        public string Nom
        {
            get { return _Nom; }
            set
            {
                _Nom = value;
                OnPropertyChanged("Nom");
            }
        }

        // évenements
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Nom starts as an empty string rather than null, and compteur and val are set to 0; type
        /// and order keep their default of 0.
        /// </summary>
        public RensRights()
        {
            _Nom = "";
            _compteur = 0;
            _val = 0;
        }
    }
}
