namespace QuaviZo.booking
{
    /// <summary>Calendar systems of a booking configuration (TELREVEXBookingElt.mode; 1 is Office 365/Exchange, bookingSystem.cs).</summary>
    public static class Settings
    {
        public const int mode_GOOGLE = 0;
        public const int mode_EwsExchangeOutLook = 1;
        public const int mode_Requea = 2;
        public const int mode_GestionRessourceRequea = 3;
    }
}
