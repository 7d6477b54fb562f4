/*
 * Represents a design made of parameters, pages and database entries, loaded from and saved to
 * UTF-8 XML with XmlSerializer. load works in three guarded stages. First it reads and patches the
 * file text and deserializes the outer object. Then it walks each page's objects, decoding their
 * base64 Core into XML and deserializing it into a concrete type chosen by typeObjet, and finally
 * it does the same for each xmlBDD entry. save serializes the instance in memory, creates the
 * missing folders of the target path with creeTousDirectory, and writes the file. Failures never
 * escape; they are recorded as text in error on the instance whose method was called.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Xml;

namespace QuaviZo.sources
{
    [XmlRootAttribute("XMLDesign")]
    [Obfuscation(Exclude = true)]
    public class XMLDesign
    {
        /// <summary>
        /// The PARAMS element holds a single parameter object; the initializer gives a new instance
        /// a non-null default.
        /// </summary>
        [XmlElement("PARAMS")]
        public XMLDesignParam myparam = new XMLDesignParam();

        /// <summary>
        /// Pages are written as a PAGES wrapper with one PAGE element each; load later fills each
        /// page's objects from their encoded Core text.
        /// </summary>
        [XmlArray("PAGES")]
        [XmlArrayItem("PAGE")]
        public List<XMLDesignPages> page = new List<XMLDesignPages>();

        /// <summary>
        /// Database entries use an XMLBDDS wrapper with XMLBDD items; each carries base64 XML that
        /// load turns into an XMLDesignBDD.
        /// </summary>
        [XmlArray("XMLBDDS")]
        [XmlArrayItem("XMLBDD")]
        public List<XMLBDD> xmlBDD = new List<XMLBDD>();


        /// <summary>
        /// Kept out of the XML. Holds only the latest failure message: each failing step overwrites
        /// it, and nothing here resets it, so a message can outlive the call that set it.
        /// </summary>
        [XmlIgnore]
        public String error = "";



        /// <summary>
        /// GetBytes emits no byte order mark; the result feeds the serializers from in-memory
        /// strings.
        /// </summary>
        public byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(pXmlString);
        }
        /// <summary>
        /// Creates one folder if it is absent and swallows every error; Directory.CreateDirectory
        /// also builds any missing parent folders.
        /// </summary>
        public void TELREVEXCreateDirectory(String dir)
        {
            try
            {
                if (Directory.Exists(dir) == false)
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch { }
        }

        /// <summary>
        /// Creates each folder along a backslash-separated file path. It leaves out the first
        /// segment, treated as the drive or server root, and the last, treated as the file name.
        /// For C:\a\b\f.xml, path starts as C:, then C:\a and C:\a\b are created in turn, and f.xml
        /// ends the loop. Forward slashes are not split, so a path written with them creates
        /// nothing.
        /// </summary>
        public void creeTousDirectory(String filename)
        {
            try
            {
                String s = filename;
                Int32 k;

                // A UNC path starts with two backslashes, so the search for the end of the root
                // begins at index 2; for \\srv\share\f.xml the root becomes \\srv.
                if (s.StartsWith("\\\\", StringComparison.OrdinalIgnoreCase) == true)
                {
                    k = s.IndexOf('\\', 2);
                }
                else
                {
                    k = s.IndexOf('\\');
                }
                // If there is no backslash, k is -1 and there is no folder to create.
                String path = (k != -1) ? s.Substring(0, k) : s;
                // When k is -1 this keeps the whole string, but the k check below then skips all
                // further work.
                s = s.Substring(k + 1);


                if (k != -1)
                {
                    // With a single backslash, as in C:\f.xml, this IndexOf returns -1 and there
                    // is no folder to create.
                    k = s.IndexOf('\\');
                    // This step and the loop below do the same work: each appends the next segment
                    // to path, creates that folder and moves s past it.
                    if (k != -1)
                    {
                        path = path + "\\" + s.Substring(0, k);
                        s = s.Substring(k + 1);
                        TELREVEXCreateDirectory(path);
                        k = s.IndexOf('\\');
                    }

                    while (k != -1)
                    {
                        path = path + "\\" + s.Substring(0, k);
                        s = s.Substring(k + 1);
                        TELREVEXCreateDirectory(path);
                        k = s.IndexOf('\\');
                    }
                }
            }
            catch (Exception E)
            {
                // Errors from the string handling land here, such as a null filename failing at
                // StartsWith; errors while creating a folder are already swallowed by
                // TELREVEXCreateDirectory.
                this.error = "error in creeTousDirectory1: " + E.Message;
            }
        }


        /// <summary>
        /// Returns a new XMLDesign and leaves the instance it is called on unchanged, except for
        /// its error field. If the first stage fails the result is null; if a later stage fails,
        /// the partly decoded object is still returned.
        /// </summary>
        public XMLDesign load(String filename)
        {
            XMLDesign a = null;
            try
            {
                System.IO.StreamReader file = new System.IO.StreamReader(filename, System.Text.Encoding.UTF8);
                String s = file.ReadToEnd();
                file.Close();
                file.Dispose();

                // When no xsi namespace appears anywhere in the text, the exact bare <XMLDesign>
                // tag gains the xsi and xsd declarations; no XML declaration is added here.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<XMLDesign>", "<XMLDesign xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                s = s.Replace("\u00a4.", "\u00a4");

                System.Xml.Serialization.XmlSerializer s1 =
                    new System.Xml.Serialization.XmlSerializer(typeof(XMLDesign));
                System.IO.MemoryStream memStream = new System.IO.MemoryStream(StringToUTF8ByteArray(s));
                a = (XMLDesign)s1.Deserialize(memStream);
            }
            catch (Exception E)
            {
                // A read or parse failure leaves a null, so the two later stages do nothing and
                // load returns null.
                this.error = "fail to load " + filename + " error:" + E.Message;
            }

            try
            {
                // Second stage. A single exception here ends it for all remaining objects and
                // pages, but the third stage still runs.
                if (a != null)
                {
                    if (a.page != null)
                    {
                        if (a.page.Count > 0)
                        {
                            for (int i1 = 0; i1 < a.page.Count; i1++)
                            {
                                XMLDesignPages tp = a.page[i1];

                                if (tp != null)
                                {
                                    // Only the first nbreObjet entries of objets are visited, so
                                    // that count must not exceed the number of entries, or the
                                    // index throws and ends the stage; a count of zero or less
                                    // skips the page.
                                    if (tp.nbreObjet > 0)
                                    {
                                        for (int i = 0; i < tp.nbreObjet; i++)
                                        {
                                            XMLDesignObject to = tp.objets[i];
                                            if (to != null)
                                            {
                                                // An empty Core leaves decodedCore and objg as they
                                                // were. Otherwise Core is base64 text whose bytes
                                                // are the UTF-8 XML of the object's concrete type.
                                                if (to.Core != "")
                                                {
                                                    // Invalid base64 throws a FormatException, which
                                                    // ends the stage.
                                                    Byte[] tbs = System.Convert.FromBase64String(to.Core);
                                                    to.decodedCore = System.Text.Encoding.UTF8.GetString(tbs);
                                                    int tto = to.typeObjet;
                                                    // typeObjet picks the concrete type: 1
                                                    // XMLDesignFond, 2 XMLDesignImage, 3 XMLDesignAnim,
                                                    // 4 XMLDesignVideo, 5 XMLDesignSon, 6
                                                    // XMLDesignTexte. Any other value keeps decodedCore
                                                    // but leaves objg unchanged. Each case patches the
                                                    // bare root tag with the xsi/xsd declarations and
                                                    // deserializes the patched text, which stays in
                                                    // decodedCore.
                                                    switch (tto)
                                                    {
                                                        case 1:
                                                            {

                                                                // Only the exact bare <XMLDesignFond> tag is
                                                                // rewritten, and only when the decoded text has no
                                                                // xsi namespace.
                                                                if (
                                                                    to.decodedCore.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"",
                                                                    StringComparison.OrdinalIgnoreCase) == -1)
                                                                {
                                                                    to.decodedCore =
                                                                        to.decodedCore.Replace("<XMLDesignFond>", "<XMLDesignFond xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                                                                }

                                                                System.Xml.Serialization.XmlSerializer s1 =
                                                                    new System.Xml.Serialization.XmlSerializer(typeof(XMLDesignFond));
                                                                System.IO.MemoryStream memStream =
                                                                    new System.IO.MemoryStream(
                                                                        StringToUTF8ByteArray(to.decodedCore));
                                                                XMLDesignFond tf = (XMLDesignFond)s1.Deserialize(memStream);
                                                                if (tf == null)
                                                                {
                                                                    tf = new XMLDesignFond();
                                                                    // The message names object index i, page index i1
                                                                    // and the full decoded XML; the catch after the walk
                                                                    // stores it in error.
                                                                    throw new Exception("error in deserialize objet fond " + i + " in page " + i1 + " XML:" + to.decodedCore);
                                                                }
                                                                // objg holds the typed result as an object, so
                                                                // callers cast it according to typeObjet.
                                                                to.objg = tf;
                                                                break;
                                                            }
                                                        // Same steps as case 1, with XMLDesignImage as the
                                                        // tag and type.
                                                        case 2:
                                                            {

                                                                if (
                                                                    to.decodedCore.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"",
                                                                    StringComparison.OrdinalIgnoreCase) == -1)
                                                                {
                                                                    to.decodedCore =
                                                                        to.decodedCore.Replace("<XMLDesignImage>", "<XMLDesignImage xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                                                                }

                                                                System.Xml.Serialization.XmlSerializer s1 =
                                                                    new System.Xml.Serialization.XmlSerializer(typeof(XMLDesignImage));
                                                                System.IO.MemoryStream memStream =
                                                                    new System.IO.MemoryStream(
                                                                        StringToUTF8ByteArray(to.decodedCore));
                                                                XMLDesignImage ti = (XMLDesignImage)s1.Deserialize(memStream);
                                                                if (ti == null)
                                                                {
                                                                    ti = new XMLDesignImage();
                                                                    throw new Exception("error in deserialize objet image " + i + " in page " + i1 + " XML:" + to.decodedCore);
                                                                }
                                                                to.objg = ti;
                                                                break;
                                                            }
                                                        // Same steps as case 1, with XMLDesignAnim.
                                                        case 3:
                                                            {

                                                                if (
                                                                    to.decodedCore.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"",
                                                                    StringComparison.OrdinalIgnoreCase) == -1)
                                                                {
                                                                    to.decodedCore =
                                                                        to.decodedCore.Replace("<XMLDesignAnim>", "<XMLDesignAnim xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                                                                }

                                                                System.Xml.Serialization.XmlSerializer s1 =
                                                                    new System.Xml.Serialization.XmlSerializer(typeof(XMLDesignAnim));
                                                                System.IO.MemoryStream memStream =
                                                                    new System.IO.MemoryStream(
                                                                        StringToUTF8ByteArray(to.decodedCore));
                                                                XMLDesignAnim ti = (XMLDesignAnim)s1.Deserialize(memStream);
                                                                if (ti == null)
                                                                {
                                                                    ti = new XMLDesignAnim();
                                                                    throw new Exception("error in deserialize objet Anim " + i + " in page " + i1 + " XML:" + to.decodedCore);
                                                                }
                                                                to.objg = ti;
                                                                break;
                                                            }
                                                        // Same steps as case 1, with XMLDesignVideo.
                                                        case 4:
                                                            {

                                                                if (
                                                                    to.decodedCore.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"",
                                                                    StringComparison.OrdinalIgnoreCase) == -1)
                                                                {
                                                                    to.decodedCore =
                                                                        to.decodedCore.Replace("<XMLDesignVideo>", "<XMLDesignVideo xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                                                                }

                                                                System.Xml.Serialization.XmlSerializer s1 =
                                                                    new System.Xml.Serialization.XmlSerializer(typeof(XMLDesignVideo));
                                                                System.IO.MemoryStream memStream =
                                                                    new System.IO.MemoryStream(
                                                                        StringToUTF8ByteArray(to.decodedCore));
                                                                XMLDesignVideo ti = (XMLDesignVideo)s1.Deserialize(memStream);
                                                                if (ti == null)
                                                                {
                                                                    ti = new XMLDesignVideo();
                                                                    throw new Exception("error in deserialize objet Video " + i + " in page " + i1 + " XML:" + to.decodedCore);
                                                                }
                                                                to.objg = ti;
                                                                break;
                                                            }
                                                        // Same steps as case 1, with XMLDesignSon.
                                                        case 5:
                                                            {

                                                                if (
                                                                    to.decodedCore.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"",
                                                                    StringComparison.OrdinalIgnoreCase) == -1)
                                                                {
                                                                    to.decodedCore =
                                                                        to.decodedCore.Replace("<XMLDesignSon>", "<XMLDesignSon xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                                                                }

                                                                System.Xml.Serialization.XmlSerializer s1 =
                                                                    new System.Xml.Serialization.XmlSerializer(typeof(XMLDesignSon));
                                                                System.IO.MemoryStream memStream =
                                                                    new System.IO.MemoryStream(
                                                                        StringToUTF8ByteArray(to.decodedCore));
                                                                XMLDesignSon ti = (XMLDesignSon)s1.Deserialize(memStream);
                                                                if (ti == null)
                                                                {
                                                                    ti = new XMLDesignSon();
                                                                    throw new Exception("error in deserialize objet Son " + i + " in page " + i1 + " XML:" + to.decodedCore);
                                                                }
                                                                to.objg = ti;
                                                                break;
                                                            }
                                                        // Same steps as case 1, with XMLDesignTexte, plus
                                                        // the decoding of three inner text fields below.
                                                        case 6:
                                                            {

                                                                if (
                                                                    to.decodedCore.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"",
                                                                    StringComparison.OrdinalIgnoreCase) == -1)
                                                                {
                                                                    to.decodedCore =
                                                                        to.decodedCore.Replace("<XMLDesignTexte>", "<XMLDesignTexte xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                                                                }

                                                                System.Xml.Serialization.XmlSerializer s1 =
                                                                    new System.Xml.Serialization.XmlSerializer(typeof(XMLDesignTexte));
                                                                System.IO.MemoryStream memStream =
                                                                    new System.IO.MemoryStream(
                                                                        StringToUTF8ByteArray(to.decodedCore));
                                                                XMLDesignTexte tt = (XMLDesignTexte)s1.Deserialize(memStream);
                                                                if (tt == null)
                                                                {
                                                                    tt = new XMLDesignTexte();
                                                                    throw new Exception("error in deserialize objet texte " + i + " in page " + i1 + " XML:" + to.decodedCore);
                                                                }
                                                                // Text objects carry three more base64 fields. Each
                                                                // one that is neither null nor empty is decoded as
                                                                // UTF-8 into its decoded counterpart, and invalid
                                                                // base64 throws and ends the stage.
                                                                if (tt.RTF != null)
                                                                {
                                                                    if (tt.RTF != "")
                                                                    {
                                                                        Byte[] tb2 = System.Convert.FromBase64String(tt.RTF);
                                                                        tt.decodedRTF = System.Text.Encoding.UTF8.GetString(tb2);
                                                                    }
                                                                }
                                                                if (tt.HTML != null)
                                                                {
                                                                    if (tt.HTML != "")
                                                                    {
                                                                        Byte[] tb3 = System.Convert.FromBase64String(tt.HTML);
                                                                        tt.decodedHTML = System.Text.Encoding.UTF8.GetString(tb3);
                                                                    }
                                                                }
                                                                if (tt.CTXT != null)
                                                                {
                                                                    if (tt.CTXT != "")
                                                                    {
                                                                        Byte[] tb4 = System.Convert.FromBase64String(tt.CTXT);
                                                                        tt.decodedCTXT = System.Text.Encoding.UTF8.GetString(tb4);
                                                                    }
                                                                }
                                                                // objg is set only after all three text fields
                                                                // decode, so a failure there leaves this object's
                                                                // objg unchanged.
                                                                to.objg = tt;
                                                                break;
                                                            }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception E)
            {
                // Overwrites any message from the first stage.
                this.error = "fail to load " + filename + " error:" + E.Message;
            }

            // Third stage: each xmlBDD entry's base64 Core is decoded as UTF-8 XML, a bare
            // <XMLDesignBDD> root is patched with the xsi/xsd declarations, and the result is
            // deserialized and attached as xmlDesignBDD. Entries with an empty Core are skipped,
            // and the first failure stops the remaining entries.
            try
            {
                if (a != null)
                {
                    if (a.xmlBDD != null)
                    {
                        if (a.xmlBDD.Count > 0)
                        {
                            for (int i1 = 0; i1 < a.xmlBDD.Count; i1++)
                            {
                                XMLBDD tp = a.xmlBDD[i1];
                                if (tp != null)
                                {
                                    if (tp.Core != "")
                                    {
                                        Byte[] tbs = System.Convert.FromBase64String(tp.Core);
                                        tp.decodedCore = System.Text.Encoding.UTF8.GetString(tbs);
                                        if (tp.decodedCore.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"",
                                            StringComparison.OrdinalIgnoreCase) == -1)
                                        {
                                            tp.decodedCore =
                                                tp.decodedCore.Replace("<XMLDesignBDD>", "<XMLDesignBDD xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                                        }

                                        System.Xml.Serialization.XmlSerializer s1 =
                                            new System.Xml.Serialization.XmlSerializer(typeof(XMLDesignBDD));
                                        System.IO.MemoryStream memStream =
                                            new System.IO.MemoryStream(
                                                StringToUTF8ByteArray(tp.decodedCore));
                                        XMLDesignBDD tD = (XMLDesignBDD)s1.Deserialize(memStream);
                                        if (tD == null)
                                        {
                                            tD = new XMLDesignBDD();
                                            // The message gives the entry index i1 and the decoded
                                            // XML.
                                            throw new Exception("error in deserialize XMLDesignBDD " + i1 + " XML:" + tp.decodedCore);
                                        }
                                        tp.xmlDesignBDD = tD;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception E)
            {
                // The distinct fail to load1 prefix tells a failure in this stage apart from one
                // in the earlier stages.
                this.error = "fail to load1 " + filename + " error:" + E.Message;
            }
            return (a);
        }

        /// <summary>
        /// Serializes to memory first, so a serialization failure leaves the disk untouched. Then
        /// the folders of filename are created and the file is created or overwritten. Any failure
        /// is stored in error, not thrown.
        /// </summary>
        public void save(String filename)
        {
            try
            {
                String tmp = null;

                System.Xml.Serialization.XmlSerializer s1 = new System.Xml.Serialization.XmlSerializer(typeof(XMLDesign));
                MemoryStream mem = new MemoryStream();
                XmlTextWriter xtw = new XmlTextWriter(mem, System.Text.Encoding.UTF8);
                xtw.Formatting = Formatting.Indented;

                s1.Serialize(xtw, this);


                // BaseStream is the memory stream handed to the writer, so its bytes are the
                // serialized XML.
                mem = (MemoryStream)xtw.BaseStream;
                tmp = UTF8ByteArrayToString(mem.ToArray());

                // Must run before CreateText, which cannot create missing folders.
                this.creeTousDirectory(filename);
                System.IO.StreamWriter file = System.IO.File.CreateText(filename);
                file.Write(tmp);
                file.Close();
                file.Dispose();
            }

            catch (Exception E)
            {
                this.error = "fail to save " + filename + " error:" + E.Message;
            }
        }
        /// <summary>
        /// Decodes UTF-8, replacing invalid sequences with U+FFFD; a null array fails when Length
        /// is read.
        /// </summary>
        public String UTF8ByteArrayToString(Byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            String constructedString = encoding.GetString(characters, 0, characters.Length);
            return (constructedString);
        }
    }
}
