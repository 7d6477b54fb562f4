/*
 * Holds one room's name, id, place count, visio flag, login fields and exchangeID as public
 * fields.
 */
namespace TORRIDOR.Models
{
    public class Room1
    {
        public string name = "";
        public int id;
        public int nombrePlaces;
        public bool visio;
        public string user = "";
        public string password = "";
        public string cryptedPassword = "";
        public string exchangeID = "";

    }
}
