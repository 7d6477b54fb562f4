using System.Xml.Serialization;
using System.Web;
using System.Web.Security;

namespace QuaviZo.sources
{
    /// <summary>
    /// complement of basicParametersClass
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class myparams
    {
        //detect the last state of the presentation cycle
		//- equal 0 when it has not been started 
        [XmlElement("CYCLEMODE")]
		public int cycleMode;
        //detect the last state of the pilot
		//- 0 No signal
		//- 1 Signal start sent
		//- 2 Signal end received
        [XmlElement("SIGNAL")]
        public int signal;
        //
        // Default Group of the System
        // 
        [XmlElement("STARTINGGROUP")]
        public string startingGroup="";

        [XmlElement("ENDGROUP")]
        public string endGroup = "";

        //
        // Encrypted password for the future Access
        // 
        [XmlElement("Encrypted")]
        public string encrypted = "";
        //
        // Hour of the start of the day
        // 
		[XmlElement("STARTDAY")]
		public int				heureDebutJournee;
    }
}
