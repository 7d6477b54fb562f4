/*
 * Defines an XML-serialized template description: a root object with ten integer and ten string
 * slots plus a list of Field entries, each with a templateNum and its own ten and ten slots.
 * XmlSerializer reads and writes the public lowercase fields. The capitalized properties are
 * XmlIgnore wrappers that raise PropertyChanged for data binding, so assigning the fields directly
 * sends no notification. load deserializes a file or falls back to a default with one Field. save
 * writes indented UTF-8 XML after creating missing directories, and copie on both classes
 * deep-copies the fields list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

using System.Xml;
using System.IO; // for StreamReader 

using System.ComponentModel; // for INotifyPropertyChangedc

namespace QuaviZo.sources2
{
    /// <summary>
    /// One configuration entry; sorting a list of these orders them by templateNum through the
    /// explicit IComparable implementation.
    /// </summary>
    public class TELREVEXTemplateDefField : INotifyPropertyChanged, IComparable
    {
        public int templateNum;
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
        /// Each setter stores the value and then raises PropertyChanged with the property's own
        /// name, even when the value is unchanged.
        /// </summary>
        [XmlIgnore]
        public int Var1
        {
            get { return var1; }
            set { var1 = value; this.OnPropertyChanged("Var1"); }
        }
        [XmlIgnore]
        public int Var2
        {
            get { return var2; }
            set { var2 = value; this.OnPropertyChanged("Var2"); }
        }
        [XmlIgnore]
        public int Var3
        {
            get { return var3; }
            set { var3 = value; this.OnPropertyChanged("Var3"); }
        }
        [XmlIgnore]
        public int Var4
        {
            get { return var4; }
            set { var4 = value; this.OnPropertyChanged("Var4"); }
        }
        [XmlIgnore]
        public int Var5
        {
            get { return var5; }
            set { var5 = value; this.OnPropertyChanged("Var5"); }
        }
        [XmlIgnore]
        public int Var6
        {
            get { return var6; }
            set { var6 = value; this.OnPropertyChanged("Var6"); }
        }
        [XmlIgnore]
        public int Var7
        {
            get { return var7; }
            set { var7 = value; this.OnPropertyChanged("Var7"); }
        }
        [XmlIgnore]
        public int Var8
        {
            get { return var8; }
            set { var8 = value; this.OnPropertyChanged("Var8"); }
        }
        [XmlIgnore]
        public int Var9
        {
            get { return var9; }
            set { var9 = value; this.OnPropertyChanged("Var9"); }
        }
        [XmlIgnore]
        public int Var10
        {
            get { return var10; }
            set { var10 = value; this.OnPropertyChanged("Var10"); }
        }
        [XmlIgnore]
        public string Vars1
        {
            get { return vars1; }
            set { vars1 = value; this.OnPropertyChanged("Vars1"); }
        }
        [XmlIgnore]
        public string Vars2
        {
            get { return vars2; }
            set { vars2 = value; this.OnPropertyChanged("Vars2"); }
        }
        [XmlIgnore]
        public string Vars3
        {
            get { return vars3; }
            set { vars3 = value; this.OnPropertyChanged("Vars3"); }
        }
        [XmlIgnore]
        public string Vars4
        {
            get { return vars4; }
            set { vars4 = value; this.OnPropertyChanged("Vars4"); }
        }
        [XmlIgnore]
        public string Vars5
        {
            get { return vars5; }
            set { vars5 = value; this.OnPropertyChanged("Vars5"); }
        }
        [XmlIgnore]
        public string Vars6
        {
            get { return vars6; }
            set { vars6 = value; this.OnPropertyChanged("Vars6"); }
        }
        [XmlIgnore]
        public string Vars7
        {
            get { return vars7; }
            set { vars7 = value; this.OnPropertyChanged("Vars7"); }
        }
        [XmlIgnore]
        public string Vars8
        {
            get { return vars8; }
            set { vars8 = value; this.OnPropertyChanged("Vars8"); }
        }
        [XmlIgnore]
        public string Vars9
        {
            get { return vars9; }
            set { vars9 = value; this.OnPropertyChanged("Vars9"); }
        }
        [XmlIgnore]
        public string Vars10
        {
            get { return vars10; }
            set { vars10 = value; this.OnPropertyChanged("Vars10"); }
        }

        // conuration du prptoptype de ObservableObject 
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Nothing is raised when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Defaults: var1 is 1, every other number is 0 and every string is empty, so the fallback
        /// template built by load starts with var1 = 1.
        /// </summary>
        public TELREVEXTemplateDefField()
        {
            templateNum = 0;
            var1 = 1;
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
        /// Orders fields by templateNum, ascending. Passing anything other than a
        /// TELREVEXTemplateDefField throws InvalidCastException.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            // A null argument passes the cast and then throws NullReferenceException when the
            // field is read.
            TELREVEXTemplateDefField ec = (TELREVEXTemplateDefField)obj;
            if (ec.templateNum > this.templateNum)
            {
                return -1;
            }
            else if (ec.templateNum < this.templateNum)
            {
                return 1;
            }
            // they are the same
            return 0;

        }
        /// <summary>
        /// Copies every serialized field; strings are shared references, and PropertyChanged
        /// handlers are not carried over.
        /// </summary>
        public TELREVEXTemplateDefField copie()
        {
            return new TELREVEXTemplateDefField
            {
                templateNum = this.templateNum,
                var1 = this.var1,
                var2 = this.var2,
                var3 = this.var3,
                var4 = this.var4,
                var5 = this.var5,
                var6 = this.var6,
                var7 = this.var7,
                var8 = this.var8,
                var9 = this.var9,
                var10 = this.var10,
                vars1 = this.vars1,
                vars2 = this.vars2,
                vars3 = this.vars3,
                vars4 = this.vars4,
                vars5 = this.vars5,
                vars6 = this.vars6,
                vars7 = this.vars7,
                vars8 = this.vars8,
                vars9 = this.vars9,
                vars10 = this.vars10,
            };
        }
    }

    /// <summary>
    /// Root of the template XML file. The Fields array holds one TELREVEXTemplateDefField per
    /// configuration.
    /// </summary>
    [XmlRoot("TELREVEXTemplateDef")]
    public class TELREVEXTemplateDef : INotifyPropertyChanged
    {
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
        /// Serialized as a Fields element holding one Field element per entry.
        /// </summary>
        [XmlArray("Fields"), XmlArrayItem("Field")]
        public List<TELREVEXTemplateDefField> fields;

        /// <summary>
        /// curConfig and numConfig are not stored in the XML; load sets them to 0 and to the number
        /// of entries.
        /// </summary>
        [XmlIgnore]
        public int curConfig;
        [XmlIgnore]
        public int numConfig;

        // conuration du prptoptype de ObservableObject 
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// fields starts as an empty list, so load's fallback and copie can add to it without a
        /// null check.
        /// </summary>
        public TELREVEXTemplateDef()
        {
            fields = new List<TELREVEXTemplateDefField>();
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
        /// Returns a new object rather than filling this one. Any exception while reading or
        /// deserializing is caught, and a default template holding one default Field, with
        /// numConfig 1, is returned instead, so the result is never null.
        /// </summary>
        public TELREVEXTemplateDef load(string filename)
        {
            TELREVEXTemplateDef td = null;
            try
            {
                StreamReader sr = new StreamReader(filename);
                String xmlstring = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();

                XmlSerializer mSerializer = new XmlSerializer(typeof(TELREVEXTemplateDef));
                // The file text is re-encoded as UTF-8 bytes, and the serializer reads from this
                // memory buffer rather than from the file.
                MemoryStream stream = new MemoryStream(StringToUTF8ByteArray(xmlstring));
                td = (TELREVEXTemplateDef)mSerializer.Deserialize(stream);
                td.curConfig = 0;
                td.numConfig = td.fields.Count;
            }
            catch (Exception e)
            {
                String error = "fail to load " + filename + " error:" + e.Message;
            }
            if (td == null)
            {
                td = new TELREVEXTemplateDef();
                TELREVEXTemplateDefField tdef = new TELREVEXTemplateDefField();
                td.fields.Add(tdef);
                td.curConfig = 0;
                td.numConfig = 1;
            }
            return td;
        }

        public string UTF8ByteArrayToString(byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            String constructedString = encoding.GetString(characters, 0, characters.Length);
            return (constructedString);
        }

        public byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// Failures to create the directory are ignored, and an existing directory is left alone.
        /// </summary>
        public void TELREVEXCreateDirectory(string dir)
        {
            try
            {
                if (!(Directory.Exists(dir)))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Creates every directory along the path except the root, and treats the last segment as a
        /// file name. Example: "c:\a\b\f.xml" creates "c:\a" and then "c:\a\b". For
        /// "\\srv\share\d\f.xml" it creates "\\srv\share\d".
        /// </summary>
        public void creeTousDirectory(string filename)
        {
            try
            {
                string file = filename;
                int begin;
                if (file.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
                {
                    begin = file.IndexOf('\\', 2);
                }
                else
                {
                    begin = file.IndexOf('\\');
                }

                // begin is the separator that ends the root segment, such as "c:" or "\\srv". If
                // the path has no backslash at all, Substring throws here and the catch ends the
                // method without creating anything.
                string name = file.Substring(0, begin);
                file = file.Substring(begin + 1);
                if (begin != -1)
                {
                    begin = file.IndexOf('\\');
                    name = name + "\\" + file.Substring(0, begin);
                    TELREVEXCreateDirectory(name);
                    file = file.Substring(begin + 1);
                    begin = file.IndexOf('\\');
                    // Each pass extends name by one segment and creates it, stopping when only the
                    // file name remains.
                    while (begin != -1)
                    {
                        name = name + "\\" + file.Substring(0, begin);
                        file = file.Substring(begin + 1);
                        TELREVEXCreateDirectory(name);
                        begin = file.IndexOf('\\');
                    }
                }
            }
            catch (Exception e)
            {
                string error = "error in creeTousDirectory1: " + e.Message;
            }
        }


        /// <summary>
        /// Serializes to indented XML in memory first, so a serialization failure throws before the
        /// file is touched. It then creates missing directories and overwrites the file through
        /// File.CreateText. Unlike load, any exception is rethrown to the caller.
        /// </summary>
        public void save(string filename)
        {
            try
            {
                String XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer mSerializer = new XmlSerializer(typeof(TELREVEXTemplateDef));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream,
                Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                mSerializer.Serialize(xmlTextWriter, this);
                // BaseStream is the MemoryStream handed to the writer, so this keeps the same
                // buffer.
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
                // patch: create the directory if necessary
                creeTousDirectory(filename);

                StreamWriter sw = File.CreateText(filename);
                sw.Write(XmlizedString);
                sw.Close();
            }
            catch (Exception e)
            {
                String error = "fail to save " + filename + " error:" + e.Message;
                throw;
            }
        }
        /// <summary>
        /// Deep-copies the slots and each Field; curConfig and numConfig are not copied and stay 0.
        /// When fields is null, the copy keeps the empty list from its constructor.
        /// </summary>
        public TELREVEXTemplateDef copie()
        {
            TELREVEXTemplateDef source = new TELREVEXTemplateDef();
            source.var1 = this.var1;
            source.var2 = this.var2;
            source.var3 = this.var3;
            source.var4 = this.var4;
            source.var5 = this.var5;
            source.var6 = this.var6;
            source.var7 = this.var7;
            source.var8 = this.var8;
            source.var9 = this.var9;
            source.var10 = this.var10;
            source.vars1 = this.vars1;
            source.vars2 = this.vars2;
            source.vars3 = this.vars3;
            source.vars4 = this.vars4;
            source.vars5 = this.vars5;
            source.vars6 = this.vars6;
            source.vars7 = this.vars7;
            source.vars8 = this.vars8;
            source.vars9 = this.vars9;
            source.vars10 = this.vars10;
            if (this.fields != null)
            {
                source.fields = new List<TELREVEXTemplateDefField>();
                if (this.fields.Count > 0)
                {
                    for (int i = 0; i < this.fields.Count; i++)
                    {
                        source.fields.Add(this.fields[i].copie());
                    }
                }
            }
            return source;
        }
    }
}
