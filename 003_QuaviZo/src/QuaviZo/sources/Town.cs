/*
 * Holds one town's weather values as public fields that XmlSerializer writes as child elements of
 * each Town item under Towns in TELREVEXMeteoClass. Only the Name property raises PropertyChanged,
 * so assigning the name field directly changes the value without notifying listeners.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Reflection;

namespace QuaviZo.sources
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class Town : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Strings start empty, so a new Town writes empty elements rather than leaving them out,
        /// and an element missing from a file leaves this default in place.
        /// </summary>
        public String name = "";
        public String desc = "";
        public int temp;
        public String winddir = "";
        public int windspeed;
        public float precip;
        public float humidity;
        public int visibility;
        public int pressure;
        public int cloudcover;
        public int weatherCode;
        public String img = "";
        public String currentTime = "";
        public String sunrise = "";
        public String sunset = "";
        public String hourly = "";
        public int FeelsLikeC;
        /// <summary>
        /// The suffixes J and J1 to J4 repeat the same five fields, so a group is chosen by field
        /// name, not by index.
        /// </summary>
        public int tempMaxJ;
        public int tempMinJ;
        public String hourlyJ = "";
        public int wCJ;
        public String imgJ = "";
        public int tempMaxJ1;
        public int tempMinJ1;
        public String hourlyJ1 = "";
        public int wCJ1;
        public String imgJ1 = "";
        public int tempMaxJ2;
        public int tempMinJ2;
        public String hourlyJ2 = "";
        public int wCJ2;
        public String imgJ2 = "";
        public int tempMaxJ3;
        public int tempMinJ3;
        public String hourlyJ3 = "";
        public int wCJ3;
        public String imgJ3 = "";
        public int tempMaxJ4;
        public int tempMinJ4;
        public String hourlyJ4 = "";
        public int wCJ4;
        public String imgJ4 = "";

        /// <summary>
        /// XmlIgnore keeps Name out of the XML, so the value is stored once, under name.
        /// </summary>
        [XmlIgnore]
        public String Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
