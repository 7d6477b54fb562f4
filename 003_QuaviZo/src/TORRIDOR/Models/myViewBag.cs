using QuaviZo.sources;

namespace TORRIDOR.Models
{
    /// <summary>
    /// What a session keeps between requests (Session["myViewBag"]): the database access opened on the root
    /// folder, the signed-in TELREVEX user, the booking configuration chosen for him and the grid model.
    /// </summary>
    public class myViewBag
    {
        public braralinAccess tvta;
        public TELREVEXUser telrevexUser;
        public myModel m;
        public int idBooking;
        public bool modeAdmin;
        public string userEmail = "";
        public string userName = "";
        public string userTenantId = "";
        public string userTELREVEXName = "";
        public string cb_bookingName = "";
        public string localPath = "";

        public myViewBag(string dir)
        {
            localPath = dir;
            tvta = new braralinAccess(dir);
        }
    }
}
