/*
 * Holds IPTV configuration: channel and radio lists of the same entry type, a language list, and
 * the two welcome message strings. The lists start empty rather than null.
 */
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;


namespace QuaviZo.sources
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TVTIPTVLanguage
    {
        public string name = "";
        /// <summary>
        /// ext has no initializer, so it stays null until set, while name starts empty.
        /// </summary>
        public string ext;


    }


    [System.Reflection.Obfuscation(Exclude = true)]
    public class TVTIPTVChannel
    {
        public string name = "";
        public string uri = "";
        public string logo = "";
        public int number;

    }


    [System.Reflection.Obfuscation(Exclude = true)]
    public class TVTIPTVConfig
    {
        public List<TVTIPTVChannel> Channels = new List<TVTIPTVChannel>();
        public List<TVTIPTVChannel> Radios = new List<TVTIPTVChannel>();
        public List<TVTIPTVLanguage> Languages = new List<TVTIPTVLanguage>();
        public string debutMessageBienvenue = "";
        public string finMessageBienvenue = "";
    }

}
