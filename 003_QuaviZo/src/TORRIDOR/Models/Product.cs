using System;

namespace TORRIDOR.Models
{
    /// <summary>
    /// One room line of the booking grid (myModel.getCachedDatas, HomeController.QuaviZo): the room, its
    /// equipment ("checked" or empty), its picture, and one value per hour h0..h23 from _StartDate
    /// (myModel.searchAppointmentsHeure: 1 the whole hour is busy, else bits 2/4/8/16 for busy quarters).
    /// </summary>
    public class Product
    {
        public int Id { get; set; }
        public string batiment_name { get; set; }
        public string room_name { get; set; }
        public int nbrePlaces { get; set; }
        public string description { get; set; }
        public string visio { get; set; }
        public string projector { get; set; }
        public string IWhiteboard { get; set; }
        public string Screen { get; set; }
        public string Computer { get; set; }
        public int mustReserve { get; set; }
        public string imageURL { get; set; }
        public DateTime lastModifed { get; set; }
        public string path { get; set; }
        public DateTime _StartDate { get; set; }
        public DateTime _EndDate { get; set; }
        public int h0 { get; set; }
        public int h1 { get; set; }
        public int h2 { get; set; }
        public int h3 { get; set; }
        public int h4 { get; set; }
        public int h5 { get; set; }
        public int h6 { get; set; }
        public int h7 { get; set; }
        public int h8 { get; set; }
        public int h9 { get; set; }
        public int h10 { get; set; }
        public int h11 { get; set; }
        public int h12 { get; set; }
        public int h13 { get; set; }
        public int h14 { get; set; }
        public int h15 { get; set; }
        public int h16 { get; set; }
        public int h17 { get; set; }
        public int h18 { get; set; }
        public int h19 { get; set; }
        public int h20 { get; set; }
        public int h21 { get; set; }
        public int h22 { get; set; }
        public int h23 { get; set; }
    }
}
