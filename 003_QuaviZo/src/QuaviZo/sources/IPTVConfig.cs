/*
 * Holds an IPTV setup (channels, radios, channel groups, tariffs, genres, languages, locations,
 * devices and groups) and moves it to and from XML with XmlSerializer. After deserializing,
 * loadFromString turns stored IDs back into objects in a fixed order: genre names onto channels,
 * then channels into groups, then groups into tariffs. Because of that order, a tariff's groups
 * already hold their channels when refaitListeChannels flattens them and fabriqueM3u writes them
 * out as an M3U playlist. Failures are recorded in the error string instead of being thrown.
 * IPTVClientHead repeats the same save and load pattern for a flat list of client records.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web.Mvc.Filters;
using System.Xml;
using System.Xml.Serialization;

namespace QuaviZo.sources
{
    [Obfuscation(Exclude = true)]
    public class IPTVConfig: INotifyPropertyChanged
    {
        // for XMLTV control
        [XmlIgnore]
        public List<XMLTVChannel> XMLTVChannels;
        /// <summary>
        /// Raised only through OnPropertyChanged; no shown member calls it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Public fields without XmlIgnore, such as this one, are written and read by
        /// XmlSerializer. Elements are matched to each other elsewhere by their compteur values,
        /// not by list position.
        /// </summary>
        public ObservableCollection<IPTVChannel> IPTVChannels = new ObservableCollection<IPTVChannel>();
        /// <summary>
        /// Uses the same element type as IPTVChannels but is kept apart, so
        /// saveTVTIPTVConfigToString writes it to Radios and compare and copy check it on its own.
        /// </summary>
        public ObservableCollection<IPTVChannel> IPTVRadios = new ObservableCollection<IPTVChannel>();
        /// <summary>
        /// Each group stores only channelIDs in XML; its IPTVChannels list is filled in by
        /// putChannelsInGroup after loading.
        /// </summary>
        public ObservableCollection<IPTVChannelGroup> IPTVChannelGroups = new ObservableCollection<IPTVChannelGroup>();
        public ObservableCollection<IPTVGenre> IPTVGenres = new ObservableCollection<IPTVGenre>();
        public ObservableCollection<IPTVLangue> IPTVLangues = new ObservableCollection<IPTVLangue>();
        public ObservableCollection<IPTVLocation> IPTVLocations = new ObservableCollection<IPTVLocation>();
        public ObservableCollection<IPTVDevice> IPTVDevices = new ObservableCollection<IPTVDevice>();
        /// <summary>
        /// Each tariff stores channelGroupIDs in XML and is linked to actual groups by
        /// putChannelGroupsInTariff.
        /// </summary>
        public ObservableCollection<IPTVTariff> IPTVTariffs = new ObservableCollection<IPTVTariff>();
        public ObservableCollection<IPTVGroup> IPTVGroups = new ObservableCollection<IPTVGroup>();
        /// <summary>
        /// Serialized with the config; among the shown members only saveTVTIPTVConfigToString reads
        /// it.
        /// </summary>
        public string debutMessageBienvenue = "";
        /// <summary>
        /// The initializer gives the default; XmlSerializer overwrites it when the loaded XML has
        /// this element. copy does not carry it over.
        /// </summary>
        public string finMessageBienvenue = "Please subscribe to one of our products, for further information, please give a call to: Europe: +490305360370 North America: +1 2025090653 Asia: +639124391273";
        /// <summary>
        /// These counters are serialized and copied as plain integers; no shown member increments
        /// them.
        /// </summary>
        public int uniqueID = 1;
        public int uniqueIDGroup = 1;
        public int uniqueIDGroup1 = 1;
        public int uniqueIDGenre = 1;
        public int uniqueIDLangue = 1;
        public int uniqueIDLocation = 1;
        public int uniqueIDDevice = 1;
        public int uniqueIDTariff = 1;

        /// <summary>
        /// Left out of the XML and rebuilt from the system's culture data by the constructor
        /// instead.
        /// </summary>
        [XmlIgnore]
        public List<IPTVCountry> IPTVCountrys = new List<IPTVCountry>();
        /// <summary>
        /// Excluded from the XML, and neither copy nor compare touches it.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<IPTVClient> IPTVClients= new ObservableCollection<IPTVClient>();
        /// <summary>
        /// Excluded from the XML and filled by putKodiLanguages, which loadFromString calls on each
        /// config it returns.
        /// </summary>
        [XmlIgnore]
        public List<string> kodiLanguages = new List<string>();
        /// <summary>
        /// Keeps the last failure message. Successful calls never clear it, so an old message can
        /// remain after a later call succeeds. load and loadFromString set it on the instance they
        /// are called on, not on the config they return.
        /// </summary>
        [XmlIgnore]
        public string error = "";

        #region countrys
        /// <summary>
        /// XmlSerializer also runs this parameterless constructor when it deserializes, so every
        /// loaded config starts with its country list filled.
        /// </summary>
        public IPTVConfig()
        {
            putCountrys();
        }

        /// <summary>
        /// Each specific culture gives one RegionInfo, and grouping by the two-letter region code
        /// removes duplicates. For example, en-US and es-US both map to region US and produce one
        /// entry. The query is lazy and only runs when putCountrys calls ToList.
        /// </summary>
        private static IEnumerable<IPTVCountry> GetCountries()
        {
            return
                from ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                select new RegionInfo(ci.Name)
                into ri
                group ri by ri.TwoLetterISORegionName into g
                select new IPTVCountry()
                {
                    // Every culture in a group shares the same region, so the first element's
                    // GeoId and DisplayName stand for the whole group.
                    compteur = g.First().GeoId,
                    name = g.First().DisplayName
                };
        }

        /// <summary>
        /// Replaces the list outright instead of appending to it, so calling this again does not
        /// create duplicates. Sort relies on the ordering that IPTVCountry defines.
        /// </summary>
        public void putCountrys()
        {
            IPTVCountrys = GetCountries().ToList();
            IPTVCountrys.Sort();
        }
        #endregion

        #region Directory concern
        /// <summary>
        /// A new UTF8Encoding writes no byte-order mark from GetBytes, so the array holds only the
        /// encoded text.
        /// </summary>
        public byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// Decodes the whole array. A null array throws when characters.Length is read.
        /// </summary>
        public string UTF8ByteArrayToString(byte[] characters)
        {
            
            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters,0,characters.Length);
            return (constructedString);
        }
        /// <summary>
        /// All exceptions are swallowed here. A folder that cannot be created only shows up later,
        /// when File.CreateText fails in save and that failure is stored in error.
        /// </summary>
        public void TELREVEXCreateDirectory(string dir)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates every folder leading up to filename, one level at a time, and never a folder for
        /// the last segment, which is the file name. For "C:\a\b\f.xml" the root and first folder
        /// are set aside as "C:\a", which is created, and the loop then creates "C:\a\b". For
        /// "\\srv\share\d\f.xml" the search starts after the leading "\\", so "\\srv\share" is kept
        /// whole as the first folder and "\\srv\share\d" is then created.
        /// </summary>
        public void creeTousDirectory(string filename)
        {
            string dir = "";
            try
            {
                string fn = filename;
                // idf always holds the position of the next backslash in fn. fn shrinks after each
                // step, so searches start fresh on the rest of the path.
                int idf;
                if (fn.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
                    idf = fn.IndexOf(@"\", 2);
                else
                    idf = fn.IndexOf(@"\");
                dir = fn.Substring(0, idf);
                fn = fn.Substring(idf + 1);
                if (idf != -1)
                {
                    // The second segment is joined to the first before anything is created. The
                    // bare root (a drive such as "C:", or the "\\srv\share" pair) is therefore
                    // never passed to TELREVEXCreateDirectory.
                    idf = fn.IndexOf(@"\");
                    dir = dir + @"\" + fn.Substring(0, idf);
                    TELREVEXCreateDirectory(dir);
                    fn = fn.Substring(idf + 1);
                    idf = fn.IndexOf(@"\");
                }
                // Each pass adds one more segment to dir and creates it. The loop stops when fn
                // has no backslash left, so the text after the last backslash is treated as the
                // file name.
                while (idf != -1)
                {
                    dir = dir + @"\" + fn.Substring(0, idf);
                    fn = fn.Substring(idf + 1);
                    TELREVEXCreateDirectory(dir);
                    idf = fn.IndexOf(@"\");
                }
            }
            catch (Exception ex)
            {
                // The message is stored but not rethrown. save goes on to File.CreateText either
                // way.
                error = "error in creeTousDirectory1: " + ex.Message;
            }
        }
        #endregion

        /// <summary>
        /// Appends to kodiLanguages without clearing it first, so calling this twice on the same
        /// instance lists each language twice.
        /// </summary>
        public void putKodiLanguages()
        {
            string language;
            string languages = "Afrikaans,Albanian,Amharic,Arabic,Armenian,Azerbaijani,Basque,Belarusian,Bosnian,Bulgarian,Burmese,Catalan,Chinese (Simple),Chinese (Traditional),Croatian,Czech,Danish,Dutch,English,English (Australia),English (New Zealand),English (US),Esperanto,Estonian,Faroese,Finnish,French,French (Canada),Galician,German,Greek,Hebrew,Hindi (Devanagiri),Hungarian,Icelandic,Indonesian,Italian,Japanese,Korean,Latvian,Lithuanian,Macedonian,Malay,Malayalam,Maltese,Maori,Mongolian (Mongolia),Norwegian,Ossetic,Persian,Persian (Iran),Polish,Portuguese,Portuguese (Brazil),Romanian,Russian,Serbian,Serbian (Cyrillic),Sinhala,Slovak,Slovenian,Spanish,Spanish (Argentina),Spanish (Mexico),Swedish,Tajik,Tamil (India),Telugu,Thai,Turkish,Ukrainian,Uzbek,Vietnamese,Welsh";

            // Splits at commas only, so a name such as "Chinese (Simple)" stays one entry. The
            // last name has no trailing comma and is taken by the else branch, which empties the
            // string and ends the loop.
            while (languages != "")
            {
                int id = languages.IndexOf(',');
                if (id != -1)
                {
                    language = languages.Substring(0, id);
                    languages = languages.Substring(id + 1);
                }
                else
                {
                    language = languages;
                    languages = "";
                }
                kodiLanguages.Add(language);
            }
        }

        #region maj IPTV

        /// <summary>
        /// Looks up the genre whose compteur equals the channel's category and copies its name into
        /// categoryC. A null channel or an empty genre list leaves the channel unchanged.
        /// </summary>
        public void putGenre(IPTVChannel iptv)
        {
            // in order to get category name and not id
            if (iptv != null)
            {
                if (IPTVGenres.Count > 0)
                {
                    iptv.categoryC = "";
                    for (int i = 0; i < IPTVGenres.Count; i++)
                    {
                        if (iptv.category == IPTVGenres[i].compteur)
                        {
                            iptv.categoryC = IPTVGenres[i].name;
                            break;
                        }
                    }
                    // Used both when no genre matches and when the matching genre's name is "".
                    // For example, category 9 with genres compteur 1 "News" and 2 "Sport" gives
                    // categoryC "News".
                    if (iptv.categoryC == "")
                        iptv.categoryC = IPTVGenres[0].name;
                }
            }
        }

        /// <summary>
        /// Appends to the group's IPTVChannels without clearing it, so running this twice on the
        /// same group repeats every channel. IDs with no matching channel are skipped silently, and
        /// an ID listed twice adds that channel twice.
        /// </summary>
        public void putChannelsInGroup(IPTVChannelGroup group)
        {
            // in order to get IPTV in channelgroup and not ids            
            if (group.channelIDs.Count > 0)
            {
                if (IPTVChannels.Count > 0)
                {
                    for (int i = 0; i < group.channelIDs.Count; i++)
                    {
                        int num = group.channelIDs[i];
                        for (int j = 0; j < IPTVChannels.Count; j++)
                        {
                            if (IPTVChannels[j].compteur == num)
                            {
                                // The break stops at the first channel with that compteur, so if
                                // two channels share an ID, only the first one is ever linked.
                                group.IPTVChannels.Add(IPTVChannels[j]);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the name of the first location whose compteur matches. If none matches, it
        /// returns a message for a nonzero ID and "" for ID 0.
        /// </summary>
        public string getLocationName(int location)
        {
            if (IPTVLocations != null)
            {
                if (IPTVLocations.Count > 0)
                {
                    for (int i = 0; i < IPTVLocations.Count; i++)
                    {
                        if (IPTVLocations[i].compteur == location)
                            return IPTVLocations[i].name;
                    }
                }
            }
            // Example: with no location numbered 7, getLocationName(7) returns "Location ID: 7 not
            // there...", while getLocationName(0) returns "".
            if (location != 0) return "Location ID: " + location + " not there...";
            return "";
        }

        /// <summary>
        /// Works the same way as getLocationName but searches IPTVTariffs. Tariff 0 with no match
        /// returns "", and any other unmatched ID returns a message naming that ID.
        /// </summary>
        public string getTariffName(int tariff)
        {
            if (IPTVTariffs != null)
            {
                if (IPTVTariffs.Count > 0)
                {
                    for (int i = 0; i < IPTVTariffs.Count; i++)
                    {
                        if (IPTVTariffs[i].compteur == tariff)
                            return IPTVTariffs[i].name;
                    }
                }
            }
            if (tariff != 0) return "Tariff ID: " + tariff + " not there...";
            return "";
        }

        /// <summary>
        /// The tariff's list is named IPTVChannels but receives IPTVChannelGroup entries;
        /// refaitListeChannels reads it as a list of groups. As with channels, entries are
        /// appended, unknown IDs are skipped, and repeated IDs give repeated entries.
        /// </summary>
        public void putChannelGroupsInTariff(IPTVTariff group)
        {
            // in order to get channel groups in tariff and not ids            
            if (group.channelGroupIDs.Count > 0)
            {
                // loadFromString fills the groups before calling this, so the entries taken from
                // IPTVChannelGroups already carry their channels.
                if (IPTVChannelGroups.Count > 0)
                {
                    for (int i = 0; i < group.channelGroupIDs.Count; i++)
                    {
                        int num = group.channelGroupIDs[i];
                        for (int j = 0; j < IPTVChannelGroups.Count; j++)
                        {
                            if (IPTVChannelGroups[j].compteur == num)
                            {
                                group.IPTVChannels.Add(IPTVChannelGroups[j]);
                                break;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the sid of the XMLTV channel matching the name, or "" when nothing matches or
        /// XMLTVChannels has not been set.
        /// </summary>
        public string getXMLId(string name)
        {
            XMLTVChannel xMLTVChannel = getXMLTVChannel(name);
            if (xMLTVChannel != null) return xMLTVChannel.sid;
            return "";
        }

        /// <summary>
        /// Scans every XMLTV entry in list order, along with each entry's list of alternative
        /// names, and returns the first entry that has the given name.
        /// </summary>
        public XMLTVChannel getXMLTVChannel(string name)
        {
            if (XMLTVChannels != null)
            {
                if (XMLTVChannels.Count > 0)
                {
                    for (int i = 0;  i < XMLTVChannels.Count; i++)
                    {
                        if (XMLTVChannels[i].channels.Count>0)
                        {
                            for (int j = 0; j < XMLTVChannels[i].channels.Count; j++)
                            {
                                // The match is ordinal and ignores case, so "news" and "NEWS" find
                                // the same entry. A null name matches only a null alias, because
                                // String.Compare puts null before every string.
                                if (String.Compare(XMLTVChannels[i].channels[j], name, StringComparison.OrdinalIgnoreCase) == 0)
                                    return XMLTVChannels[i];
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Flattens tariff → groups → channels into one numbered list. A null tariff, or a tariff
        /// with no groups or channels, gives an empty list.
        /// </summary>
        public List<IPTVChannelList> refaitListeChannels(IPTVTariff curGroupe)
        {
            List<IPTVChannelList> l = new List<IPTVChannelList>();
            if (curGroupe != null)
            {
                if (curGroupe.IPTVChannels != null)
                {
                    if (curGroupe.IPTVChannels.Count > 0)
                    {
                        // Numbering starts at 1 and runs on across groups instead of restarting in
                        // each group. A channel that appears in two groups is listed twice, with
                        // two numbers.
                        int i = 1;
                        for (int j = 0; j < curGroupe.IPTVChannels.Count; j++)
                        {
                            IPTVChannelGroup channelGroup = curGroupe.IPTVChannels[j];
                            if (channelGroup.IPTVChannels != null)
                            {
                                if (channelGroup.IPTVChannels.Count > 0)
                                {
                                    for (int k = 0; k < channelGroup.IPTVChannels.Count; k++)
                                    {
                                        IPTVChannelList e = new IPTVChannelList();
                                        // Example: groups A (channels X, Y) and B (channel Z) give
                                        // "1 - X", "2 - Y" and "3 - Z".
                                        e.name = i.ToString() + " - " + channelGroup.IPTVChannels[k].name;
                                        e.iptv = channelGroup.IPTVChannels[k];
                                        l.Add(e);
                                        i++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The numbers are set before sorting, so each number shows the channel's position in
            // tariff order, whatever order IPTVChannelList's comparison then puts the entries in.
            l.Sort();
            return l;
        }

        /// <summary>
        /// Writes an extended M3U playlist for the tariff's channels in the order
        /// refaitListeChannels returns them. Each channel takes an #EXTINF line followed by its URL
        /// line, and lines end with "\n".
        /// </summary>
        public string fabriqueM3u(IPTVTariff myTariff)
        {
            string retVal = "";
            try
            {
                // A null tariff, or a tariff with no channels, returns "" with no #EXTM3U header.
                if (myTariff == null) return "";
                List<IPTVChannelList> l = refaitListeChannels(myTariff);
                if (l.Count > 0)
                {
                    retVal = "#EXTM3U" + "\n";
                    for (int i = 0; i < l.Count; i++)
                    {
                        IPTVChannelList e = l[i];
                        // The name written out is the channel's own name, not the numbered entry
                        // name, so the numbers from refaitListeChannels never appear in the
                        // playlist.
                        if (e.iptv.XMLId == "")
                        {
                            retVal = retVal + "#EXTINF:-1," + e.iptv.name + "\n";
                            retVal = retVal + e.iptv.url + "\n";
                        }
                        else
                        {
                            // Example: XMLId "news.1", name "News" and url "u" give the line
                            // "#EXTINF:-1 tvg-id=\"news.1\",News" and then "u". With an empty
                            // XMLId the line is just "#EXTINF:-1,News".
                            retVal = retVal + "#EXTINF:-1 tvg-id=\"" + e.iptv.XMLId + "\"," + e.iptv.name + "\n";
                            retVal = retVal + e.iptv.url + "\n";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            return retVal;
        }

        #region nouveau
        /// <summary>
        /// Builds a smaller TVTIPTVConfig that holds only the two welcome messages plus name,
        /// number, uri and logo for each channel and radio, then serializes it. Groups, tariffs,
        /// genres and the other lists are not included.
        /// </summary>
        public string saveTVTIPTVConfigToString()
        {
            TVTIPTVConfig telrevex = new TVTIPTVConfig();
            telrevex.debutMessageBienvenue = debutMessageBienvenue;
            telrevex.finMessageBienvenue = finMessageBienvenue;
            // Channels go to Channels and radios go to Radios, each in its original order. url is
            // copied into the field named uri.
            if (IPTVChannels.Count > 0)
            {
                for (int i = 0; i < IPTVChannels.Count; i++)
                {
                    TVTIPTVChannel channel = new TVTIPTVChannel();
                    channel.name = IPTVChannels[i].name;
                    channel.number = IPTVChannels[i].number;
                    channel.uri = IPTVChannels[i].url;
                    channel.logo = IPTVChannels[i].logo;
                    telrevex.Channels.Add(channel);
                }
            }
            if (IPTVRadios.Count > 0)
            {
                for (int i = 0; i < IPTVRadios.Count; i++)
                {
                    TVTIPTVChannel channel = new TVTIPTVChannel();
                    channel.name = IPTVRadios[i].name;
                    channel.number = IPTVRadios[i].number;
                    channel.uri = IPTVRadios[i].url;
                    channel.logo = IPTVRadios[i].logo;
                    telrevex.Radios.Add(channel);
                }
            }
            // On a serialization failure, error is set and "" is returned, the same way
            // saveToString signals failure.
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(TVTIPTVConfig));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xmlSerializer.Serialize(xmlTextWriter, telrevex);
                // BaseStream is the same MemoryStream that was handed to the writer. ToArray
                // returns every byte written, whatever the stream's current position.
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                return UTF8ByteArrayToString(memoryStream.ToArray());

            }
            catch (Exception ex)
            {
                error = "IPTVConfig::saveToString fail to serialize error:" + ex.Message;
            }
            return "";
        }
        #endregion

        #region inchange
        /// <summary>
        /// Serializes this whole object. Fields marked XmlIgnore (countries, clients, Kodi
        /// languages, XMLTV channels, error) are left out, and so are the object links that
        /// loadFromString rebuilds from IDs.
        /// </summary>
        public string saveToString()
        {
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                // The XmlSerializer constructor can throw if a serialized type can't be handled.
                // That failure is caught below like any other and ends up as "".
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(IPTVConfig));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xmlSerializer.Serialize(xmlTextWriter, this);
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                return UTF8ByteArrayToString(memoryStream.ToArray());

            }
            catch (Exception ex)
            {
                error = "IPTVConfig::saveToString fail to serialize error:" + ex.Message;
            }
            return "";
        }

        /// <summary>
        /// Returns a new config and leaves this instance unchanged except for error. Null or empty
        /// input returns null without setting error.
        /// </summary>
        public IPTVConfig loadFromString(string s)
        {
            if (s == null || s == "") return null;
            IPTVConfig ipc = null;
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(IPTVConfig));

                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(s));

                // If Deserialize throws, ipc stays null and null is returned. If a later linking
                // step throws, the config is returned only partly linked, and error is still set
                // here.
                ipc = (IPTVConfig)xmlSerializer.Deserialize(memoryStream);

                // récupération des genres
                if (ipc.IPTVChannels.Count > 0)
                {
                    for (int i = 0; i < ipc.IPTVChannels.Count; i++)
                    {
                        // obtention du nom du genre
                        ipc.putGenre(ipc.IPTVChannels[i]);
                    }
                }

                // Groups must be filled before tariffs are linked in the next block; otherwise the
                // tariffs would point at groups with no channels and the playlist would come out
                // empty.
                if (ipc.IPTVChannelGroups.Count > 0)
                {
                    for (int i = 0; i < ipc.IPTVChannelGroups.Count; i++)
                    {
                        ipc.putChannelsInGroup(ipc.IPTVChannelGroups[i]);
                    }
                }
                // Each tariff gets its group list from IPTVChannelGroups, which the previous block
                // has just filled.
                if (ipc.IPTVTariffs.Count > 0)
                {
                    for (int i = 0; i < ipc.IPTVTariffs.Count; i++)
                    {
                        ipc.putChannelGroupsInTariff(ipc.IPTVTariffs[i]);
                    }
                }
                // The constructor that XmlSerializer ran has already filled the countries, so this
                // only reruns when that produced nothing.
                if (ipc.IPTVCountrys.Count == 0) ipc.putCountrys();
                // ipc is a fresh object whose language list starts empty, so this call fills it
                // once.
                ipc.putKodiLanguages();
            }
            catch (Exception ex)
            {
                // The message goes to this instance's error, not to the returned config.
                error = "IPTVConfi::loadFromString fail to deserialize error:" + ex.Message;
            }
            return ipc;
        }

        /// <summary>
        /// Reads the whole file as UTF-8 and hands it to loadFromString. An empty file therefore
        /// returns null without an error message.
        /// </summary>
        public IPTVConfig load(string filename)
        {
            try
            {
                // Failures such as a missing file or denied access are caught below and return
                // null. Failures inside loadFromString are recorded by loadFromString.
                StreamReader streamReader= new StreamReader(filename, Encoding.UTF8);
                string xmlstring = streamReader.ReadToEnd();
                streamReader.Close();
                streamReader.Dispose();
                return loadFromString(xmlstring);
            }
            catch (Exception ex)
            {
                // If ReadToEnd throws, the reader opened above is not closed on this path.
                error = "IPTVConfig fail to load " + filename + " error:" + ex.Message;
            }
            return null;
        }

        /// <summary>
        /// The XML is built before any folder or file is touched. If serializing fails, xml is ""
        /// and the file is left as it was.
        /// </summary>
        public void save(string filename)
        {
            try
            {
                string xml = saveToString();
                if (xml == "") return;
                creeTousDirectory(filename);
                StreamWriter streamWriter = File.CreateText(filename);
                streamWriter.Write(xml);
                streamWriter.Close();
                streamWriter.Dispose();
            }
            catch (Exception ex)
            {
                error = "IPTVConfig fail to save " + filename + " error:" + ex.Message;
            }
        }

        /// <summary>
        /// Compares the lists pair by pair at the same index. The same items in a different order
        /// count as different. The welcome messages and ID counters are not compared, and a null
        /// ipc throws NullReferenceException.
        /// </summary>
        public bool compare(IPTVConfig ipc)
        {
            // Each count check comes before its loop, so the index this.IPTVChannels[i] cannot go
            // out of range. The same holds for every list below.
            if (ipc.IPTVChannels.Count != IPTVChannels.Count) return false;
            if (ipc.IPTVChannels.Count > 0)
            {
                for (int i = 0; i < ipc.IPTVChannels.Count; i++)
                {
                    if (!ipc.IPTVChannels[i].compare(this.IPTVChannels[i])) return false;
                }
            }
            if (ipc.IPTVRadios.Count != IPTVRadios.Count) return false;
            if (ipc.IPTVRadios.Count > 0)
            {
                for (int i = 0; i < ipc.IPTVRadios.Count; i++)
                {
                    if (!ipc.IPTVRadios[i].compare(this.IPTVRadios[i])) return false;
                }
            }
            if (ipc.IPTVChannelGroups.Count != IPTVChannelGroups.Count) return false;
            if (ipc.IPTVChannelGroups.Count > 0)
            {
                for (int i = 0; i < ipc.IPTVChannelGroups.Count; i++)
                {
                    if (!ipc.IPTVChannelGroups[i].compare(IPTVChannelGroups[i])) return false;
                }
            }
            if (ipc.IPTVGroups.Count != IPTVGroups.Count) return false;
            if (ipc.IPTVGroups.Count > 0)
            {
                for (int i = 0; i < ipc.IPTVGroups.Count; i++)
                {
                    if (!ipc.IPTVGroups[i].compare(IPTVGroups[i])) return false;
                }
            }
            if (ipc.IPTVGenres.Count != IPTVGenres.Count) return false;
            if (ipc.IPTVGenres.Count > 0)
            {
                for (int i = 0; i < ipc.IPTVGenres.Count; i++)
                {
                    if (!ipc.IPTVGenres[i].compare(this.IPTVGenres[i])) return false;
                }
            }
            if (ipc.IPTVLangues.Count != IPTVLangues.Count) return false;
            if (ipc.IPTVLangues.Count > 0)
            {
                for (int i = 0; i < ipc.IPTVLangues.Count; i++)
                {
                    if (!ipc.IPTVLangues[i].compare(this.IPTVLangues[i])) return false;
                }
            }
            if (ipc.IPTVLocations.Count != IPTVLocations.Count) return false;
            if (ipc.IPTVLocations.Count > 0)
            {
                for (int i = 0; i < ipc.IPTVLocations.Count; i++)
                {
                    if (!ipc.IPTVLocations[i].compare(this.IPTVLocations[i])) return false;
                }
            }
            if (ipc.IPTVDevices.Count != IPTVDevices.Count) return false;
            if (ipc.IPTVDevices.Count > 0)
            {
                for (int i = 0; i < ipc.IPTVDevices.Count; i++)
                {
                    if (!ipc.IPTVDevices[i].compare(this.IPTVDevices[i])) return false;
                }
            }
            if (ipc.IPTVTariffs.Count != IPTVTariffs.Count) return false;
            if (ipc.IPTVTariffs.Count > 0)
            {
                for (int i = 0; i < ipc.IPTVTariffs.Count; i++)
                {
                    if (!ipc.IPTVTariffs[i].compare(this.IPTVTariffs[i])) return false;
                }
            }

            // All nine lists matched in count and item by item.
            return true;
        }

        /// <summary>
        /// Builds a new config from each element's own copy(). The result starts with freshly built
        /// country data from its constructor.
        /// </summary>
        public IPTVConfig copy()
        {
            // The welcome messages, XMLTV channels, clients and Kodi languages are not copied. The
            // copy keeps their initial values, so copy().compare(this) can be true even when the
            // messages differ.
            IPTVConfig retVal = new IPTVConfig();
            if (IPTVChannels.Count > 0)
            {
                for (int i = 0; i < IPTVChannels.Count; i++)
                    retVal.IPTVChannels.Add(IPTVChannels[i].copy());
            }
            if (IPTVRadios.Count > 0)
            {
                for (int i = 0; i < IPTVRadios.Count; i++)
                    retVal.IPTVRadios.Add(IPTVRadios[i].copy());
            }
            if (IPTVChannelGroups.Count > 0)
            {
                for (int i = 0; i < IPTVChannelGroups.Count; i++)
                    retVal.IPTVChannelGroups.Add(IPTVChannelGroups[i].copy());
            }
            if (IPTVGroups.Count > 0)
            {
                for (int i = 0; i < IPTVGroups.Count; i++)
                    retVal.IPTVGroups.Add(IPTVGroups[i].copy());
            }
            if (IPTVGenres.Count > 0)
            {
                for (int i = 0; i < IPTVGenres.Count; i++)
                    retVal.IPTVGenres.Add(IPTVGenres[i].copy());
            }
            if (IPTVLangues.Count > 0)
            {
                for (int i = 0; i < IPTVLangues.Count; i++)
                    retVal.IPTVLangues.Add(IPTVLangues[i].copy());
            }
            if (IPTVLocations.Count > 0)
            {
                for (int i = 0; i < IPTVLocations.Count; i++)
                    retVal.IPTVLocations.Add(IPTVLocations[i].copy());
            }
            if (IPTVDevices.Count > 0)
            {
                for (int i = 0; i < IPTVDevices.Count; i++)
                    retVal.IPTVDevices.Add(IPTVDevices[i].copy());
            }
            if (IPTVTariffs.Count > 0)
            {
                for (int i = 0; i < IPTVTariffs.Count; i++)
                    retVal.IPTVTariffs.Add(IPTVTariffs[i].copy());
            }

            // The counters are carried over so the copy continues from the same values as the
            // original.
            retVal.uniqueID = uniqueID;
            retVal.uniqueIDGroup = uniqueIDGroup;
            retVal.uniqueIDGroup1 = uniqueIDGroup1;
            retVal.uniqueIDGenre = uniqueIDGenre;
            retVal.uniqueIDLangue = uniqueIDLangue;
            retVal.uniqueIDLocation = uniqueIDLocation;
            retVal.uniqueIDDevice = uniqueIDDevice;
            retVal.uniqueIDTariff = uniqueIDTariff;
            return retVal;
        }
        #endregion
    }

    /// <summary>
    /// A wrapper whose only serialized content is a list of IPTVClient3 records. It repeats
    /// IPTVConfig's helper methods and its save/load pattern, but has no linking step after
    /// loading.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVClientHead:INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// The only serialized member; error is excluded below.
        /// </summary>
        public List<IPTVClient3> iptvClients = new List<IPTVClient3>();

        /// <summary>
        /// Holds the last failure message and is not cleared when a later call succeeds.
        /// </summary>
        [XmlIgnore]
        public string error = "";
        #region serialize a IPTVConfig
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances when
        /// deserializing.
        /// </summary>
        public IPTVClientHead()
        {

        }

        public byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        public string UTF8ByteArrayToString(byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters, 0, characters.Length);
            return (constructedString);
        }
        public void TELREVEXCreateDirectory(string dir)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same folder walk as IPTVConfig.creeTousDirectory: every folder before the last backslash
        /// is created and the file-name segment is skipped. Failures go to this class's own error.
        /// </summary>
        public void creeTousDirectory(string filename)
        {
            string dir = "";
            try
            {
                string fn = filename;
                int idf;
                if (fn.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
                    idf = fn.IndexOf(@"\", 2);
                else
                    idf = fn.IndexOf(@"\");
                dir = fn.Substring(0, idf);
                fn = fn.Substring(idf + 1);
                if (idf != -1)
                {
                    idf = fn.IndexOf(@"\");
                    dir = dir + @"\" + fn.Substring(0, idf);
                    TELREVEXCreateDirectory(dir);
                    fn = fn.Substring(idf + 1);
                    idf = fn.IndexOf(@"\");
                }
                while (idf != -1)
                {
                    dir = dir + @"\" + fn.Substring(0, idf);
                    fn = fn.Substring(idf + 1);
                    TELREVEXCreateDirectory(dir);
                    idf = fn.IndexOf(@"\");
                }
            }
            catch (Exception ex)
            {
                error = "error in creeTousDirectory1: " + ex.Message;
            }
        }

        /// <summary>
        /// Writes iptvClients as indented UTF-8 XML and returns it as a string, or "" on failure.
        /// </summary>
        public string saveToString()
        {
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(IPTVClientHead));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xmlSerializer.Serialize(xmlTextWriter, this);
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                return UTF8ByteArrayToString(memoryStream.ToArray());

            }
            catch (Exception ex)
            {
                error = "IPTVClientHead::saveToString fail to serialize error:" + ex.Message;
            }
            return "";
        }

        /// <summary>
        /// Returns a new IPTVClientHead, or null for null or empty input, or null when
        /// deserializing fails.
        /// </summary>
        public IPTVClientHead loadFromString(string s)
        {
            if (s == null || s == "") return null;
            IPTVClientHead ipc = null;
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(IPTVClientHead));

                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(s));

                // The records are used exactly as deserialized, with no follow-up steps like the
                // linking IPTVConfig does.
                ipc = (IPTVClientHead)xmlSerializer.Deserialize(memoryStream);

            }
            catch (Exception ex)
            {
                error = "IPTVClientHead::loadFromString fail to deserialize error:" + ex.Message;
            }
            return ipc;
        }

        /// <summary>
        /// Reads the file as UTF-8 and passes the text to loadFromString. Open or read failures
        /// return null and set error.
        /// </summary>
        public IPTVClientHead load(string filename)
        {
            try
            {
                StreamReader streamReader = new StreamReader(filename, Encoding.UTF8);
                string xmlstring = streamReader.ReadToEnd();
                streamReader.Close();
                streamReader.Dispose();
                return loadFromString(xmlstring);
            }
            catch (Exception ex)
            {
                error = "IPTVClientHead fail to load " + filename + " error:" + ex.Message;
            }
            return null;
        }

        /// <summary>
        /// The XML is built before the folders are made; a failed serialize leaves the file as it
        /// was.
        /// </summary>
        public void save(string filename)
        {
            try
            {
                string xml = saveToString();
                if (xml == "") return;
                // Only runs once the XML exists, so a failed serialize never creates folders or
                // truncates the file.
                creeTousDirectory(filename);
                StreamWriter streamWriter = File.CreateText(filename);
                streamWriter.Write(xml);
                streamWriter.Close();
                streamWriter.Dispose();
            }
            catch (Exception ex)
            {
                // This message does not name the class, unlike the others in this file.
                error = "fail to save " + filename + " error:" + ex.Message;
            }
        }
        #endregion
    }
}
