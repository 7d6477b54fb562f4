/*
 * Holds a template made of fields whose record lists run side by side, so entry i of every field's
 * enregs forms record i, and loads and saves it as XML. load deserializes, sorts the fields, maps
 * stored c:\braralin paths onto a working directory through translateHead, makes sure one record
 * exists and selects the first. save maps paths back with translateInvHead, writes the file, then
 * maps them forward again. The record methods (add, insert, delete, navigation) change nbreEnreg
 * and curEnreg here and copy them into every field. The clipboard methods copy a record together
 * with the records whose second-field value names its first-field value, and renumber those
 * copies.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;

namespace QuaviZo.sources
{
    /// <summary>
    /// The XmlRoot name must stay equal to the literal tag that load patches with the xsi
    /// namespace, or files without that namespace are no longer patched.
    /// </summary>
    [XmlRoot("TELREVEXTemplateDef")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXTemplateDef : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string name;
        public string title;
        /// <summary>
        /// design is a file path that translateHead and translateInvHead map between the
        /// c:\braralin root and the working directory.
        /// </summary>
        public string design;

        public int pageThumbnailNum;
        public int scrx;
        public int scry;

        /// <summary>
        /// Number of records. Every field's enregs list and nbreEnreg are expected to match it,
        /// which the record methods keep by changing all fields together.
        /// </summary>
        public int nbreEnreg;
        /// <summary>
        /// Index of the current record, from 0 to nbreEnreg-1; setCurEnreg rejects values outside
        /// that range.
        /// </summary>
        public int curEnreg;

        public int var1;
        public int var2;
        public int var3;
        public int var4;
        public int var5;
        public int var6;
        public int var7;
        public int var8;
        public int var9;
        public int var10;
        public string vars1;
        public string vars2;
        public string vars3;
        public string vars4;
        public string vars5;
        public string vars6;
        public string vars7;
        public string vars8;
        public string vars9;
        public string vars10;

        /// <summary>
        /// Each field carries its own enregs list, and record i of the template is the i-th entry
        /// of every field's list.
        /// </summary>
        [XmlArray("Fields")]
        [XmlArrayItem("Field")]
        public List<TELREVEXTemplateDefField> fields;

        /// <summary>
        /// Working directory set by translateHead or translateInvHead and read by translate and
        /// translateInv. It is private, so the XmlSerializer does not write it.
        /// </summary>
        [XmlIgnore]
        private string braralinDir = "";

        /// <summary>
        /// Starts with no fields and no records; createDefautEnreg or addEnreg must run before
        /// record navigation has anything to point at.
        /// </summary>
        public TELREVEXTemplateDef()
        {
            fields = new List<TELREVEXTemplateDefField>();

            name = "";
            title = "";
            pageThumbnailNum = 0;
            design = "";

            nbreEnreg = 0;
            curEnreg = 0;

            var1 = 0;
            var2 = 0;
            var3 = 0;
            var4 = 0;
            var5 = 0;
            var6 = 0;
            var7 = 0;
            var8 = 0;
            var9 = 0;
            var10 = 0;
            vars1 = "";
            vars2 = "";
            vars3 = "";
            vars4 = "";
            vars5 = "";
            vars6 = "";
            vars7 = "";
            vars8 = "";
            vars9 = "";
            vars10 = "";
        }


        /// <summary>
        /// Appends record num of every field to that field's copyEnregs. It then treats field 0's
        /// content as an id and recurses into every record whose field 1 content equals that id, so
        /// a record is followed by all its descendants, depth first. Example: if record 3 has id 5
        /// and records 7 and 9 hold 5 in field 1, the copies come out as 3, then 7 and its
        /// children, then 9 and its children.
        /// </summary>
        public void clipboardCopy1(int num)
        {
            for (int i = 0; i < fields.Count; i++)
            {
                fields[i].copyEnregs.Add(fields[i].enregs[num].copie());
            }

            // A content that is not a number leaves num2 at 0, and an id of 0 copies no children.
            // Once an id is non-zero the method reads fields[1], so at least two fields are
            // expected.
            int num2 = 0;
            try
            {
                num2 = int.Parse(fields[0].enregs[num].content);
            }
            catch { }
            if (num2 != 0)
            {
                for (int i = 0; i < fields[0].enregs.Count; i++)
                {
                    int num3= 0;
                    try
                    {
                        num3 = int.Parse(fields[1].enregs[i].content);
                    }
                    catch { }
                    if (num3 == num2)
                    {
                        clipboardCopy1(i);
                    }
                }

            }

        }
        /// <summary>
        /// Clears every field's copyEnregs before copying, so each call replaces the previous
        /// clipboard instead of adding to it.
        /// </summary>
        public void clipboardCopy(int num)
        {

            for (int i = 0; i < fields.Count; i++)
            {
                fields[i].copyEnregs = new List<TELREVEXTemplateEnreg>();
            }

            clipboardCopy1(num);
        }

        /// <summary>
        /// Gives copied record cur the id newIndex and rewrites field 1 of later copies that
        /// pointed to its old id. Only records after cur are scanned because clipboardCopy1 places
        /// children after their parent. Example: cur 0 with id 5 and newIndex 12 turns every later
        /// field-1 value of 5 into 12.
        /// </summary>
        public void refaitIndexCopie(int cur, int newIndex)
        {

            // The old id has to be read before it is overwritten, since it is the key for finding
            // the children; a non-numeric id gives 0.
            int curf1 = 0;
            try
            {
                curf1 = int.Parse(fields[0].copyEnregs[cur].content);
            }
            catch { }

            fields[0].copyEnregs[cur].content = newIndex.ToString();

            if (cur+1 < fields[0].copyEnregs.Count)
            {
                for (int i = cur+1; i < fields[0].copyEnregs.Count; i++)
                {
                    int num3 = 0;
                    try
                    {
                        num3 = int.Parse(fields[1].copyEnregs[i].content);
                    }
                    catch { }
                    if (num3 == curf1)
                    {
                        fields[1].copyEnregs[i].content = newIndex.ToString();
                    }
                }
            }


        }

        /// <summary>
        /// Removes several records by index from all fields at once. l is sorted in place, so the
        /// caller's list is reordered.
        /// </summary>
        public void deleteItems(List<int> l)
        {
            if (l.Count == 0) return;

            l.Sort();

            // Removing from the highest index down keeps the lower indices valid. For {2, 5},
            // record 5 goes first and record 2 still sits at index 2.
            for (int i = l.Count - 1; i >= 0; i--)
            {
                for (int j = 0; j < fields.Count; j++)
                {
                    fields[j].enregs.RemoveAt(l[i]);
                }
            }
            // The template's nbreEnreg is lowered with the field counts, and curEnreg is moved
            // back inside the remaining records.
            nbreEnreg -= l.Count;
            for (int j = 0; j < fields.Count; j++)
            {
                fields[j].nbreEnreg -= l.Count;
            }
            // If every record is removed, nbreEnreg is 0 and setCurEnreg(-1) fails its range
            // check, so curEnreg keeps its old value.
            if (curEnreg >= nbreEnreg) setCurEnreg(nbreEnreg - 1);

        }

        /// <summary>
        /// Maps a path under the fixed c:\braralin root onto the configured directory. Substring(11)
        /// drops exactly the eleven characters of that root. The whole result is lowercased, including
        /// paths that are not remapped.
        /// </summary>
        public string translate(string source)
        {
            source = source.ToLower();
            if (source.StartsWith("c:\\braralin"))
            {
                // Example: with braralinDir d:\work, c:\braralin\img\a.png becomes
                // d:\work\img\a.png.
                return braralinDir + source.Substring(11);
            }
            else
            {
                return source;
            }
        }

        /// <summary>
        /// Reverse of translate. Replaces a leading braralinDir, compared case-insensitively by
        /// lowercasing both, with the fixed root. An empty braralinDir matches every path and
        /// prefixes the root.
        /// </summary>
        public string translateInv(string source)
        {
            source = source.ToLower();
            string braralinDirt = braralinDir;
            braralinDirt = braralinDirt.ToLower();
            if (source.StartsWith(braralinDirt))
            {
                // Example: with braralinDir d:\work, d:\work\img\a.png becomes
                // c:\braralin\img\a.png; a path outside that directory comes back only lowercased.
                return "c:\\braralin" + source.Substring(braralinDirt.Length);
            }
            else
            {
                return source;
            }
        }
        /// <summary>
        /// Moves every stored path from the c:\braralin form to the working directory. It covers
        /// design, the default source and each record source of file-image fields, and vars1 of
        /// directory-image fields; other field kinds are left alone.
        /// </summary>
        public void translateHead(string tvtdir)
        {
            braralinDir = tvtdir;
            design = translate(design);

            if (fields.Count > 0)
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    int type = fields[i].type;
                    if (type == TELREVEXTemplateDefField.C_KIND_FILE_IMAGE) // translation dans les definitions
                    {
                        if (fields[i].source != null && fields[i].source != "")
                        {
                            fields[i].source = translate(fields[i].source);
                        }

                        // Walks the field's nbreEnreg records rather than enregs.Count, so the
                        // list must hold at least that many entries. Null records and empty
                        // sources are skipped.
                        for (int j = 0; j < fields[i].nbreEnreg; j++)
                        {
                            TELREVEXTemplateEnreg enreg = fields[i].enregs[j];
                            if (enreg != null)
                            {
                                if (enreg.source != null && enreg.source != "")
                                {
                                    enreg.source = translate(enreg.source);
                                }
                            }
                        }
                    }
                    else if (type == TELREVEXTemplateDefField.C_KIND_DIRECTORY_IMAGE)
                    {
                        if (fields[i].vars1 != null && fields[i].vars1 != "")
                        {
                            fields[i].vars1 = translate(fields[i].vars1);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Reverse of translateHead, run before saving so that files hold c:\braralin paths. Unlike
        /// the forward pass, it also blanks record sources that only repeat the field default.
        /// </summary>
        public void translateInvHead(string tvtdir)
        {
            braralinDir = tvtdir;
            design = translateInv(design);

            if (fields.Count > 0)
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    //   translation dans les definitions
                    int type = fields[i].type;
                    switch (type)
                    {
                        case TELREVEXTemplateDefField.C_KIND_FILE_IMAGE:
                            {
                                // s keeps the field's default source from before it is mapped
                                // back, so it is compared with record sources that are still in
                                // working-directory form.
                                string s = "";
                                if (fields[i].source != null && fields[i].source != "")
                                {
                                    s = fields[i].source;
                                    fields[i].source = translateInv(fields[i].source);
                                }

                                for (int j = 0; j < fields[i].nbreEnreg; j++)
                                {
                                    TELREVEXTemplateEnreg enreg = fields[i].enregs[j];
                                    // A record whose source equals the default, ignoring case, is
                                    // emptied rather than mapped, so only sources that differ from
                                    // the default are stored per record.
                                    if (enreg != null && enreg.source != null && enreg.source != "" && string.Compare(enreg.source, s, StringComparison.OrdinalIgnoreCase) != 0)
                                    {
                                        enreg.source = translateInv(enreg.source);
                                    }
                                    else
                                    {
                                        enreg.source = "";
                                    }
                                }
                                break;
                            }
                        case TELREVEXTemplateDefField.C_KIND_DIRECTORY_IMAGE:
                            if (fields[i].vars1 != null && fields[i].vars1 != "")
                            {
                                fields[i].vars1 = translateInv(fields[i].vars1);
                            }


                            break;
                        default:
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Runs only on a template with no records. It gives every field one record seeded with the
        /// field's default source, so a loaded template has at least one record.
        /// </summary>
        public void createDefautEnreg()
        {
            if (nbreEnreg > 0) return;

            nbreEnreg = 1;

            if (fields.Count > 0)
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    TELREVEXTemplateDefField f = (TELREVEXTemplateDefField)fields[i];

                    f.nbreEnreg = 1;
                    TELREVEXTemplateEnreg tte = new TELREVEXTemplateEnreg();
                    tte.source = f.source;
                    f.enregs.Add(tte);
                }
            }
        }
        /// <summary>
        /// Appends one record to every field, seeded with that field's default source, and makes it
        /// current; setCurEnreg also copies the new count into each field.
        /// </summary>
        public void addEnreg()
        {
            nbreEnreg++;
            if (fields.Count > 0)
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    TELREVEXTemplateDefField f = (TELREVEXTemplateDefField)fields[i];

                    f.nbreEnreg = f.nbreEnreg + 1;
                    TELREVEXTemplateEnreg tte = new TELREVEXTemplateEnreg();
                    tte.source = f.source;
                    f.enregs.Add(tte);
                }
            }

            setCurEnreg(nbreEnreg - 1);
        }

        /// <summary>
        /// Inserts the new record at curEnreg in every field. curEnreg does not move, so it now
        /// points at the inserted record and the former current record shifts one place down.
        /// </summary>
        public void insertEnreg()
        {
            nbreEnreg++;
            if (fields.Count > 0)
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    TELREVEXTemplateDefField f = (TELREVEXTemplateDefField)fields[i];
                    f.nbreEnreg = f.nbreEnreg + 1;
                    TELREVEXTemplateEnreg tte = new TELREVEXTemplateEnreg();
                    tte.source = f.source;
                    f.enregs.Insert(curEnreg, tte);
                }
            }
        }

        /// <summary>
        /// Removes the current record from every field but never the only remaining one. When the
        /// removed record was the last, current moves back to the new last index.
        /// </summary>
        public void deleteEnreg()
        {
            if (nbreEnreg <= 1) return;

            nbreEnreg--;
            if (fields.Count > 0)
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    TELREVEXTemplateDefField f = (TELREVEXTemplateDefField)fields[i];
                    f.nbreEnreg = f.nbreEnreg - 1;
                    f.enregs.RemoveAt(curEnreg);
                }
            }
            if (curEnreg >= nbreEnreg) setCurEnreg(nbreEnreg - 1);
        }

        public void firstEnreg()
        {
            setCurEnreg(0);
        }
        public void previousEnreg()
        {
            if (curEnreg > 0)
                setCurEnreg(curEnreg - 1);
        }
        /// <summary>
        /// At the last record, setCurEnreg is still called with the same index, which copies
        /// curEnreg and nbreEnreg into the fields again.
        /// </summary>
        public void nextEnreg()
        {
            if (curEnreg < nbreEnreg-1)
                setCurEnreg(curEnreg + 1);
            else
                setCurEnreg(curEnreg);
        }
        public void lastEnreg()
        {
            setCurEnreg(nbreEnreg - 1);
        }

        /// <summary>
        /// Out-of-range indices are ignored. On success, both the index and the template's count
        /// are copied to every field, which is how fields pick up a changed count after addEnreg.
        /// </summary>
        public void setCurEnreg(int cur)
        {
            if (cur >= 0 && cur < nbreEnreg)

            {
                curEnreg = cur;
                if (fields.Count > 0)
                {
                    for (int i = 0; i < fields.Count; i++)
                    {
                        fields[i].curEnreg = cur;
                        fields[i].nbreEnreg = nbreEnreg;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new template read from filename and leaves this instance unchanged. Any read
        /// or XML error yields null. On success, paths are mapped to tvtdir when one is given, a
        /// default record is made if the file had none, and record 0 is selected.
        /// </summary>
        public TELREVEXTemplateDef load(string filename, string tvtdir)
        {
            TELREVEXTemplateDef r = null;
            try
            {
                StreamReader fich = new StreamReader(filename);
                string s = fich.ReadToEnd();
                fich.Close();
                fich.Dispose();

                // Files without the xsi namespace get it added on the root element before
                // deserializing. Only a bare <TELREVEXTemplateDef> tag is matched.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"",StringComparison.OrdinalIgnoreCase)==-1)
                {
                    s = s.Replace("<TELREVEXTemplateDef>", "<TELREVEXTemplateDef xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                XmlSerializer sFich = new XmlSerializer(typeof(TELREVEXTemplateDef));
                MemoryStream menMem = new MemoryStream(StringToUTF8ByteArray(s));

                r = (TELREVEXTemplateDef)sFich.Deserialize(menMem);           
                // Relies on TELREVEXTemplateDefField's ordering to put fields in a fixed order after
                // loading.
                r.fields.Sort();
            }
            catch
            {
            }

            if (r != null && tvtdir != null && tvtdir != "")

            {
                r.translateHead(tvtdir);
            }

            if (r != null)
            {
                r.createDefautEnreg();
                r.setCurEnreg(0);
            }

            return r;
        }

        /// <summary>
        /// Decodes the whole array as UTF-8; save uses it to turn the serializer's bytes into text.
        /// </summary>
        public string UTF8ByteArrayToString(byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters, 0, characters.Length);
            return (constructedString);
        }
        public byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// Creates dir if it is missing and ignores any failure, so a directory that cannot be made
        /// shows up later when the file write fails.
        /// </summary>
        public void TELREVEXCreateDirectory(string dir)
        {
            try
            {
                // Determine whether the directory exists.
                if (!Directory.Exists(dir))
                {
                    // Create the directory it does not exist.
                    Directory.CreateDirectory(dir);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates every parent directory of filename, one level at a time. The drive or UNC server
        /// part and the first folder are taken together, and each folder from there down is created; the final
        /// segment is treated as the file name. A path with no backslash throws in Substring, and
        /// the exception is swallowed.
        /// </summary>
        public void creeTousDirectory(string filename)
        {
            try
            {
                string dir;
                string a = filename;

                int n;
                if (a.StartsWith("\\\\",StringComparison.OrdinalIgnoreCase))
                {
                    n = a.IndexOf("\\", 2);
                }
                else
                {
                    n = a.IndexOf("\\");
                }

                // Example: for c:\a\b\f.xml, dir becomes c:, then c:\a is created, the loop
                // creates c:\a\b, and f.xml is left as the file name.
                dir = a.Substring(0, n);
                a = a.Substring(n + 1);

                if (n != -1)
                {
                    n = a.IndexOf("\\");
                    dir = dir + "\\" + a.Substring(0, n);
                    TELREVEXCreateDirectory(dir);
                    a = a.Substring(n + 1);
                    n = a.IndexOf("\\");
                }
                while (n != -1)
                {
                    dir = dir + "\\" + a.Substring(0, n);
                    a = a.Substring(n + 1);
                    TELREVEXCreateDirectory(dir);
                    n = a.IndexOf("\\");
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Paths are mapped back to the c:\braralin form for the file and mapped forward again
        /// afterwards, so the in-memory template keeps its working paths. On any failure
        /// translateHead runs before the exception is rethrown.
        /// </summary>
        public void save(string filename, string tvtdir)
        {
            try
            {
                if (tvtdir != null && tvtdir != "")

                {
                    translateInvHead(tvtdir);
                }
                string res = null;
                MemoryStream ms = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(typeof(TELREVEXTemplateDef));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(ms, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, this);

                // BaseStream is the MemoryStream handed to the writer, so its bytes are the
                // serialized XML.
                ms = (MemoryStream)xmlTextWriter.BaseStream;
                res = UTF8ByteArrayToString(ms.ToArray());
                // Parent directories are created first because File.CreateText does not create
                // them.
                creeTousDirectory(filename);

                StreamWriter f = File.CreateText(filename);
                f.Write(res);
                f.Close();
                f.Dispose();

                if (tvtdir != null && tvtdir != "")

                {
                    translateHead(tvtdir);
                }
            }
            catch
            {
                translateHead(tvtdir);
                throw;
            }

        }

        /// <summary>
        /// Returns a new template whose fields list is rebuilt from each field's own copie result.
        /// When this.fields is null, the copy keeps the empty list from its constructor.
        /// PropertyChanged subscribers are not carried over.
        /// </summary>
        public TELREVEXTemplateDef copie()
        {
            TELREVEXTemplateDef d = new TELREVEXTemplateDef();

            d.name = this.name;
            d.title = this.title;
            d.design = this.design;
            d.pageThumbnailNum = this.pageThumbnailNum;
            d.scrx = this.scrx;
            d.scry = this.scry;

            d.nbreEnreg = this.nbreEnreg;
            d.curEnreg = this.curEnreg;

            d.var1 = this.var1;
            d.var2 = this.var2;
            d.var3 = this.var3;
            d.var4 = this.var4;
            d.var5 = this.var5;
            d.var6 = this.var6;
            d.var7 = this.var7;
            d.var8 = this.var8;
            d.var9 = this.var9;
            d.var10 = this.var10;

            d.vars1 = this.vars1;
            d.vars2 = this.vars2;
            d.vars3 = this.vars3;
            d.vars4 = this.vars4;
            d.vars5 = this.vars5;
            d.vars6 = this.vars6;
            d.vars7 = this.vars7;
            d.vars8 = this.vars8;
            d.vars9 = this.vars9;
            d.vars10 = this.vars10;

            // braralinDir is copied too, so translate on the copy maps to the same directory.
            d.braralinDir = this.braralinDir;

            d.curEnreg = this.curEnreg;
            d.nbreEnreg = this.nbreEnreg;

            if (this.fields != null)
            {
                d.fields = new List<TELREVEXTemplateDefField>();
                if (this.fields.Count > 0)
                {
                    for (int i = 0; i < this.fields.Count; i++)
                    {
                        d.fields.Add(this.fields[i].copie());
                    }
                }
            }
            return d;
        }

    }

}
