/*
 * A ConnectionBuilder whose channels come from dialing a phone number over a named TAPI line;
 * Reconfigure leaves the channel unchanged.
 */
namespace Obtanix.Servlink.Serial
{
    internal class TelephoneConnectionBuilder : ConnectionBuilder
    {
        public TelephoneConnectionBuilder(string lineName, string phoneNumber, SessionStatusDispatcher statusDispatcher)
            : base(new TelephonePortBuilder(lineName, phoneNumber, statusDispatcher), statusDispatcher)
        {
        }

        protected override void Reconfigure(IChannel channel)
        {
        }
    }
}
