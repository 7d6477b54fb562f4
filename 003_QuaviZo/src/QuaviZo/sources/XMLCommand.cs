using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Reflection;  

namespace QuaviZo.sources
  {
     
	// commande à piloter dans le serveur
    [XmlRoot("COMMAND")]
    [Obfuscation(Exclude = true)]
    public class XMLCommand
    {
        /// <summary>
        /// The TYPE and NAME attributes must stay first in the stored text, because loadFromString
        /// rebuilds the COMMAND opening tag from the first occurrence of "TYPE".
        /// </summary>
        [XmlAttribute("TYPE")]
        public string TYPE;             // Type de la commande, pour identifier quoi est piloté
        [XmlAttribute("NAME")]
        public string NAME;             // nom du composant piloté
        /// <summary>
        /// Holds the parameters. On load its VALUE0, VALUE1... tags are renamed to VALUE, and on
        /// save they are numbered again from num.
        /// </summary>
        public XMLCommandPart VALUES;	// parametres de commande ou parametres du compsant piloté
        public XMLCommand () {}

        // chargement de la commande
        // aprse load+save, l'enregistrement n'est souvent pas le meme, il y a des tags supplementaires, les serializations sont differentes, pourquoi ??
        public XMLCommand load (string filename)
        {
            try
            {
                // Encoding.Default is the machine's ANSI code page, so files keep their local
                // characters only if load and save run on machines with the same code page.
                StreamReader f = new StreamReader(filename, Encoding.Default); // respecter le chinois, ne pas utliser ecriture directe string en dur !!!
                string s = f.ReadToEnd();
                f.Close ();f.Dispose();

                // Any read failure, such as a missing file, is swallowed and gives null, the same
                // result as a string that will not parse.
                return loadFromString(s);
            }
            catch (Exception) 
            {
            }
            return null;
        }

        // chargement de la commande
        // aprse load+save, l'enregistrement n'est souvent pas le meme, il y a des tags supplementaires, les serializations sont differentes, pourquoi ??
        public XMLCommand loadFromString (string s)
        {
            XMLCommand cmd = null;
            try
            {
                // attention, tres tres mauvais comme choix pour R/W, on
                // dépend de la position
                int indDeb = s.IndexOf("TYPE");
                if (indDeb != -1)
                {
                    s = "<?xml version=\"1.0\" encoding=\"Windows-1252\"?>" +
                      "<COMMAND xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                      "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" " + s.Substring(indDeb);
                }

                string s2 = null;
                // The SERIAL_CONFIG, PARAMS, DATAS and VARS blocks are cut out, tags and all,
                // before deserializing. They are therefore never in the object and are not written
                // back by save.
                indDeb = s.IndexOf("<SERIAL_CONFIG>");
                if (indDeb != -1)
                {
                    s2 = s.Substring(0, indDeb);
                    s = s.Substring(indDeb);
                    indDeb = s.IndexOf("</SERIAL_CONFIG>");
                    if (indDeb != -1)
                    {
                        // 16 is the length of "</SERIAL_CONFIG>", so the text resumes just after
                        // the closing tag. When the closing tag is missing, s keeps only the tail
                        // from the opening tag.
                        s2 = s2 + s.Substring(indDeb + 16);
                        s = s2;
                    }
                }

                indDeb = s.IndexOf("<PARAMS>");
                if (indDeb != -1)
                {
                    s2 = s.Substring(0, indDeb);
                    s = s.Substring(indDeb);
                    indDeb = s.IndexOf("</PARAMS>");
                    if (indDeb != -1)
                    {
                        // 9 is the length of "</PARAMS>".
                        s2 = s2 + s.Substring(indDeb + 9);
                        s = s2;
                    }
                }

                indDeb = s.IndexOf("<DATAS>");
                if (indDeb != -1)
                {
                    s2 = s.Substring(0, indDeb);
                    s = s.Substring(indDeb);
                    indDeb = s.IndexOf("</DATAS>");
                    if (indDeb != -1)
                    {
                        // 8 is the length of "</DATAS>".
                        s2 = s2 + s.Substring(indDeb + 8);
                        s = s2;
                    }
                }

                indDeb = s.IndexOf("<VARS>");
                if (indDeb != -1)
                {
                    s2 = s.Substring(0, indDeb);
                    s = s.Substring(indDeb);
                    indDeb = s.IndexOf("</VARS>");
                    if (indDeb != -1)
                    {
                        // 7 is the length of "</VARS>".
                        s2 = s2 + s.Substring(indDeb + 7);
                        s = s2;
                    }
                }
                // The list items are wrapped in an Items element, opened after DURATION and closed
                // before VALUES, so that XmlSerializer can read them as a collection. The file
                // therefore has to contain a DURATION element just before the values.
                s = s.Replace("</DURATION>", "</DURATION><Items>");
                s = s.Replace("</VALUES>", "</Items></VALUES>");
                // XmlSerializer accepts only lowercase booleans, while the file stores TRUE and
                // FALSE.
                s = s.Replace(">TRUE<", ">true<");
                s = s.Replace(">FALSE<", ">false<");

                // on recherche les valeurs de commande
                // VALUE0...
                int nbVal = 0;
                // Only VALUE0 to VALUE19 are renamed, and the scan stops at the first missing
                // index. With VALUE0, VALUE1 and VALUE3 present, nbVal is 2 and VALUE3 stays
                // unrenamed.
                for (int ct = 0; ct<20;ct++)
                    {
                    indDeb = s.IndexOf("<VALUE" + ct.ToString() + ">");
                    if (indDeb == -1) break;
                    s = s.Replace("<VALUE" + ct.ToString() + ">","<VALUE>");
                    s = s.Replace("</VALUE" + ct.ToString() + ">","</VALUE>");
                    nbVal++;
                    }

                XmlSerializer serializeur = new XmlSerializer (typeof(XMLCommand));

                // The bytes use Encoding.Default to match the Windows-1252 declaration prepended
                // above. The two agree only when the ANSI code page is 1252.
                MemoryStream ms = new MemoryStream(StringToByteArray(s));
                cmd = (XMLCommand) serializeur.Deserialize (ms);
                // num records how many numbered values were found, and save relies on it to
                // rebuild VALUE0 to VALUEn-1.
                if ((cmd != null)&& (cmd.VALUES != null)) cmd.VALUES.num = nbVal;
            }
            catch (Exception) 
            {
            }
            return cmd;
        }

        public void save(string filename) // enregistre la commande au format CMF
        {
            try
            {
                String s = null;
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer serializeur = new XmlSerializer(typeof(XMLCommand));
                System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, Encoding.Default);
                xmlTextWriter.Formatting = System.Xml.Formatting.Indented;

                serializeur.Serialize(xmlTextWriter, this);
                // The writer is not flushed before ToArray, so the buffer holds only what
                // XmlTextWriter has already pushed to the stream.
                memoryStream = (System.IO.MemoryStream)xmlTextWriter.BaseStream;
                s = Encoding.Default.GetString(memoryStream.ToArray());
                // Undoes the load-time rewrites by removing the Items wrapper and restoring
                // uppercase booleans.
                s = s.Replace("<Items>", "");
                s = s.Replace("</Items>", "");
                s = s.Replace(">true<", ">TRUE<");
                s = s.Replace(">false<", ">FALSE<");

                {
                    int p = 0;
                    string s3 = "";
                    // Strips the declaration and the namespace attributes up to `XMLSchema"` plus
                    // the following space (10+1 characters), then reopens with a bare "<COMMAND ".
                    // If the marker is absent, the header is kept as serialized.
                    p = s.IndexOf("XMLSchema\"");
                    if (p != -1)
                    {
                        s3 = "<COMMAND ";
                        s = s.Substring(p + 11);
                    }

                    if (VALUES != null)
                    {
                        // Each plain VALUE pair is renumbered in order. If num is lower than the
                        // actual count, the remaining ones stay as VALUE.
                        for (int ct = 0; ct < VALUES.num; ct++) {
                            p = s.IndexOf("<VALUE>");
                            if (p != -1) {
                                s3 = s3 + s.Substring(0, p) + "<VALUE" + ct + ">";
                                s = s.Substring(p + 7);
                            }
                            p = s.IndexOf("</VALUE>");
                            if (p != -1) {
                                s3 = s3 + s.Substring(0, p) + "</VALUE" + ct + ">";
                                s = s.Substring(p + 8);
                            }
                        }
                    }
                    s3 = s3 + s;
                    s = s3;
                }
                
                // avant enregistrement, creation des directory au moins jusque la structure d'accueil
                creeTousDirectory(filename);

                // The file is written with Encoding.Default, the same encoding load reads it with.
                System.IO.File.WriteAllBytes(filename, StringToByteArray(s));
            }
            catch (Exception) 
            {
                throw;
            }
            return;
        }

        /// <summary>
        /// Encoding helper kept next to StringToByteArray. load and save use StringToByteArray
        /// (ANSI), not this one.
        /// </summary>
        public byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);

            return byteArray;
        }

        public byte[] StringToByteArray(string pXmlString) 
        {
            return (Encoding.Default.GetBytes(pXmlString));
        }

        /// <summary>
        /// Errors from CreateDirectory are ignored, and any failure only shows up later when the
        /// file is written.
        /// </summary>
        public void TELREVEXCreateDirectory(string dir)
        {
            try
            {
                // normalement le dernier existe
		        if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);
            }
            catch { } // exception sur erreur CreateDirectory
	    }

        // creation complete d'une structure en dur
        public void creeTousDirectory (String filename)
        {
            try
            {
                // Creates each parent folder of filename in order, root first. For a UNC path the
                // server part "\\server" is kept as the root.
                String s = filename; // pour pas changer filename...
                String s2;
                int pos;
                // cest la pour les UNC(ie \\)
                if (s.StartsWith("\\\\", StringComparison.OrdinalIgnoreCase))
			        pos = s.IndexOf('\\',2);
                else
			        pos = s.IndexOf('\\');
                // When there is no backslash, pos is -1 and Substring throws. The catch then
                // leaves the method without creating anything.
                s2 = s.Substring(0,pos);
                s = s.Substring(pos+1);
                if (pos != -1)
                {
                    // The segment after the root (a drive's first folder, or a UNC share) is
                    // appended and passed to TELREVEXCreateDirectory, like the deeper folders.
                    pos = s.IndexOf('\\');
                    s2 += "\\" + s.Substring(0,pos);
                    TELREVEXCreateDirectory(s2);
                    s = s.Substring(pos+1);                            

                    pos = s.IndexOf('\\');
                    while (pos != -1)
                    {
                        s2 += "\\" + s.Substring(0,pos);
                        s = s.Substring(pos+1);
                        TELREVEXCreateDirectory(s2);
                        pos = s.IndexOf('\\');
                    }
                }
            }
            catch (Exception)
            {
            }
        }
	}
}
