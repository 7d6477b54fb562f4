/*
 * Holds player settings as public fields and turns them into indented UTF-8 XML and back with
 * XmlSerializer, which writes each public field as an element named after it. load parses a string
 * into a new instance and leaves the instance it is called on unchanged; save writes the current
 * instance. Both catch their own exceptions, so load reports failure with null and save with an
 * empty string.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;

using System.Xml.Serialization;

using System.Xml;


namespace QuaviZo.sources
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXConfig
    {
        public bool showLogger = false;
        public bool useLFDPlayer = false;
        public bool skipMD5Check = false;
        public bool forceHTML5ImageViewer = false;
        public bool forceHTML5VideoPlayer = false;
        public bool audioMute = false;
        public int orientation = 0;

        public string WebServiceURL = "";
        public string WebServiceCompany = "";
        public string WebServicePassword = "";
        public string WebServiceName = "";
        public int WebServiceSendStateInterval = 10000;
        public int WebServiceSendCaptureInterval = 10000;

        public string DatasRootURL = "";
        public string ScheduleLevel = "";
        public bool logger = true;
        public int displayLogs = 120;
        public int maxLogs = 500;

        public int downloadRetry = 2;
        public bool useStorageInternal = true;
        public bool useSEFPlayer = true;
        public int checkFlagInterval = 10;
        public int timezone = 2;
        public int preloadDays = 1;
        public int width = 1920;
        public int height = 1080;
        public string TELREVEXVar0 = "";
        public string TELREVEXVar1 = "";
        public string TELREVEXVar2 = "";
        public string TELREVEXVar3 = "";
        public string TELREVEXVar4 = "";
        public string TELREVEXVar5 = "";
        public string TELREVEXVar6 = "";
        public string TELREVEXVar7 = "";
        public string TELREVEXVar8 = "";
        public string TELREVEXVar9 = "";

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. Because the serializer creates the
        /// object through it, a field missing from the parsed XML keeps its initializer; for
        /// example, a document without width still yields 1920.
        /// </summary>
        public TELREVEXConfig()
        {
        }

        public TELREVEXConfig load(string res)
        {
            TELREVEXConfig telrevexCfg = null;
            try
            {
                // The result is a separate object built by the serializer, so the settings in this
                // instance are never overwritten by load.
                XmlSerializer xs = new XmlSerializer(typeof(TELREVEXConfig));
                // The text is turned back into UTF-8 bytes so the serializer can read it as a
                // stream. A null res throws here and ends in the catch, so load returns null.
                MemoryStream inStream = new MemoryStream(this.StringToUTF8ByteArray(res));
                telrevexCfg = (TELREVEXConfig)xs.Deserialize(inStream);
            }
            catch (Exception e)
            {
                string err = "fail to load error:" + e.Message;
            }
            return telrevexCfg;
        }

        public string UTF8ByteArrayToString(Byte[] characters)
        {
            return new UTF8Encoding().GetString(characters, 0, characters.Length);
        }

        public Byte[] StringToUTF8ByteArray(string pXmlString)
        { 
            return new UTF8Encoding().GetBytes(pXmlString);
        }

        public string save()
        {
            string original="";
            try
            {
                MemoryStream outStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(typeof(TELREVEXConfig));

                // Formatting.Indented puts each field element on its own line.
                XmlTextWriter writer = new XmlTextWriter(outStream, Encoding.UTF8) { Formatting = Formatting.Indented };
                xs.Serialize(writer, this);
                // BaseStream is the MemoryStream handed to the writer, so its bytes hold the
                // serialized document.
                outStream = (MemoryStream)writer.BaseStream;
                original = this.UTF8ByteArrayToString(outStream.ToArray());
            }
            catch (Exception e)
            {
                string err = "fail to save error:" + e.Message;
            }

            return original;
        }



    }
}
