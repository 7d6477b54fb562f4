/*
 * Plain data models: a form with room, title, start and end dates, description, a list of
 * name-and-email entries and two Skype settings; the entry type, which orders by Name; and an
 * order record with a date, text fields and an integer colour.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace TORRIDOR.Models
{
    public class FormViewModel
    {
        public int ID { get; set; }
        public string room { get; set; }
        public string titre { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public string description { get; set; }
        public List<FormViewModel1> liste { get; set; }
        public string skype_clientID { get; set; }
        public string skype_redirectUri { get; set; }

    }
    public class FormViewModel1 : IComparable // must implement icomparable for sort
    {
        public int ID { get; set; }
        public string Name{ get; set; }
        public string email { get; set; }


        /// <summary>
        /// Casts obj directly, so comparing with another type throws InvalidCastException and a
        /// null obj throws on p1.Name; String.Compare is culture-sensitive and sorts a null Name
        /// first.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            FormViewModel1 p1 = (FormViewModel1)obj;
            return String.Compare(this.Name, p1.Name);
        }


    }



    public class Order
    {
        public int OrderID { get; set; }
        public DateTime Date { get; set; }
        public string Nom { get; set; }
        public string Unite { get; set; }
        public string Objet { get; set; }
        public int Color { get; set; }
    }



}
