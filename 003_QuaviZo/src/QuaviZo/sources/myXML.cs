/*
 * Holds one table in memory and stores it in a custom XML layout rooted at TELREVEXDatabase.
 * Header values sit in plain fields. Each myField in fields describes one column and owns that
 * column's records, so row a of the table is records[a] of every field. A field with sub-fields
 * keeps, for each row, a list of myRecordL entries, each with one value per sub-field.
 * saveMyXMLToString writes the headers, then FIELDS, then ITEMS, and loadMyXMLFromString builds a
 * new myXML from them; it needs FIELDS to be read before ITEMS. Errors are not thrown but kept as
 * a message in error on the instance whose method ran.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml; 
using System.IO;
using System.Reflection;

namespace QuaviZo.sources
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class myXML
    {
        /// <summary>
        /// Header values. Each is written as its own element by saveMyXMLToString and read back by
        /// element name in loadMyXMLFromString.
        /// </summary>
        public int previewDesignID = 0;
        public string previewDesign = "";
        public string title = "";
        public string var1 = "";
        public string var2 = "";
        public string var3 = "";
        public string var4 = "";
        public string var5 = "";

        public int flag1 = 0;
        public string param1 = "";
        public string param2 = "";

        public int id = 0;
        public int typeBDD = 0;
        public int typeVue = 0;
        public int rowHeight = 0;
        public int maxWidth = 0;
        public int index = 0;

        /// <summary>
        /// Column definitions in output order. For saving to succeed, every field must hold at
        /// least as many records as fields[0].
        /// </summary>
        public List<myField> fields = new List<myField>();
        /// <summary>
        /// Message of the last exception caught by a save or load on this instance. None of these
        /// methods reset it to empty.
        /// </summary>
        public string error = "";


        public myXML()
		{
        }

        /// <summary>
        /// Copies every header value, and each field through myField.copie, into a new object. id
        /// and error are not copied, so the copy keeps their defaults.
        /// </summary>
        public myXML copie()
        {
            myXML res = new myXML();
            res.previewDesignID = this.previewDesignID;
            res.previewDesign = this.previewDesign;
            res.typeBDD = this.typeBDD;
            res.typeVue = this.typeVue;
            res.title = this.title;
            res.rowHeight = this.rowHeight;
            res.maxWidth = this.maxWidth;
            res.index = this.index;
            res.var1 = this.var1;
            res.flag1 = this.flag1;
            res.var2 = this.var2;
            res.var3 = this.var3;
            res.var4 = this.var4;
            res.var5 = this.var5;
            res.param1 = this.param1;
            res.param2 = this.param2;

            if (this.fields.Count > 0)
            {
                for (int i = 0; i < this.fields.Count; i++)
                {
                    myField fi = this.fields[i].copie();
                    res.fields.Add(fi);
                }


            }


            return res;
        }

        /// <summary>
        /// Builds the whole table as indented XML under a TELREVEXDatabase root: the header
        /// elements, then FIELDS, then ITEMS. Any exception stores its message in error and the
        /// method returns "", so callers must treat "" as failure.
        /// </summary>
        public string saveMyXMLToString(bool forPreview)
        {
            try
            {
                // The document is built in a StringWriter in memory and returned as one string
                // when it is complete.
                using (StringWriter stringWriter = new StringWriter())
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    XmlWriter xmlWriter = XmlWriter.Create(stringWriter, settings);
                    // WriteStartDocument writes the XML declaration, which loadMyXMLFromString
                    // requires as the first node.
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("TELREVEXDatabase");
                    // Header elements are written in a fixed order, but the loader matches them by
                    // name, so their order does not affect reading.
                    xmlWriter.WriteElementString("previewDesignID", this.previewDesignID.ToString());
                    xmlWriter.WriteElementString("previewDesign", this.previewDesign.ToString());
                    xmlWriter.WriteElementString("typeBDD", this.typeBDD.ToString());
                    xmlWriter.WriteElementString("typeVue", this.typeVue.ToString());
                    xmlWriter.WriteElementString("title", this.title);
                    xmlWriter.WriteElementString("rowHeight", this.rowHeight.ToString());
                    xmlWriter.WriteElementString("maxWidth", this.maxWidth.ToString());
                    xmlWriter.WriteElementString("index", this.index.ToString());
                    xmlWriter.WriteElementString("Var1", this.var1);
                    xmlWriter.WriteElementString("Var2", this.var2);
                    xmlWriter.WriteElementString("Var3", this.var3);
                    xmlWriter.WriteElementString("Var4", this.var4);
                    xmlWriter.WriteElementString("Var5", this.var5);
                    xmlWriter.WriteElementString("Flag1", this.flag1.ToString());
                    xmlWriter.WriteElementString("Param1", this.param1);
                    xmlWriter.WriteElementString("Param2", this.param2);

                    // Each field becomes an element named after the field. A name that is not a
                    // valid XML name makes the writer throw, and the method then returns "".
                    xmlWriter.WriteStartElement("FIELDS");
                    if (this.fields.Count > 0)
                    {
                        for (int a=0;a<this.fields.Count;a++)
                        {
                            xmlWriter.WriteStartElement(this.fields[a].name);
                            // Flags and settings are written only when they differ from their
                            // defaults (true, non-empty or non-zero), so an omitted attribute
                            // reads back as the default.
                            if (this.fields[a].notVisibleTELREVEX) xmlWriter.WriteAttributeString("notVisibleTELREVEX", "true");
                            if (this.fields[a].notVisibleWEB) xmlWriter.WriteAttributeString("notVisibleWEB", "true");
                            if (this.fields[a].hideColumnWEB) xmlWriter.WriteAttributeString("hideColumnWEB", "true");
                            if (this.fields[a].notEditWEB) xmlWriter.WriteAttributeString("notEditWEB", "true");
                            if (this.fields[a].heritage) xmlWriter.WriteAttributeString("heritage", "true");

                            if (this.fields[a].columnTitle != "") xmlWriter.WriteAttributeString("columnTitle", this.fields[a].columnTitle);
                            if (this.fields[a].columnWidth != 0) xmlWriter.WriteAttributeString("columnWidth", this.fields[a].columnWidth.ToString());
                            if (this.fields[a].columnMinWidth != 0) xmlWriter.WriteAttributeString("columnMinWidth", this.fields[a].columnMinWidth.ToString());
                            if (this.fields[a].defaultValue != "") xmlWriter.WriteAttributeString("defaultValue", this.fields[a].defaultValue);
                            if (this.fields[a].numList != 0) xmlWriter.WriteAttributeString("numList", this.fields[a].numList.ToString());
                            if (this.fields[a].tableID != 0) xmlWriter.WriteAttributeString("tableID", this.fields[a].tableID.ToString());
                            if (this.fields[a].tableName != "") xmlWriter.WriteAttributeString("tableName", this.fields[a].tableName);
                            if (this.fields[a].tableField != "") xmlWriter.WriteAttributeString("tableField", this.fields[a].tableField);

                            // The type is written as text directly inside the field element,
                            // before any sfields child; the loader recovers it from the text node
                            // that precedes sfields.
                            xmlWriter.WriteString(this.fields[a].type);

                            if (this.fields[a].fields.Count > 0)
                            {
                                // Sub-field definitions carry only their name and type; none of
                                // their attributes are written.
                                xmlWriter.WriteStartElement("sfields");

                                for (int b = 0; b < this.fields[a].fields.Count; b++)
                                {
                                    xmlWriter.WriteStartElement(this.fields[a].fields[b].name);
                                    xmlWriter.WriteString(this.fields[a].fields[b].type);
                                    xmlWriter.WriteEndElement();
                                }


                                xmlWriter.WriteEndElement();
                            }

                            xmlWriter.WriteEndElement();




                        }
                    }
                    xmlWriter.WriteEndElement();

                    // Rows are written column by column from each field's records, all indexed by
                    // the same row number a.
                    xmlWriter.WriteStartElement("ITEMS");
                    // section ITEMS
                    if (this.fields.Count > 0)
                    {
                        // The row count comes from fields[0]. Every other field is indexed with
                        // the same row number, so a shorter records list throws
                        // ArgumentOutOfRangeException and the whole save returns "".
                        if (this.fields[0].records.Count > 0)
                        {
                            for (int a = 0; a < this.fields[0].records.Count; a++)
                            {
                                // One ITEM is written per row. Inside it there is one child per
                                // field, in field order.
                                xmlWriter.WriteStartElement("ITEM");

                                for (int k = 0; k < this.fields.Count; k++)
                                {
                                    // A field with sub-fields gets a wrapper element that holds
                                    // one SITEM per entry in that row's recordls; each SITEM holds
                                    // one element per sub-field.
                                    if (this.fields[k].fields.Count > 0)
                                    {
                                        xmlWriter.WriteStartElement(this.fields[k].name);
                                        if (this.fields[k].fields.Count>0)
                                        {
                                            if (this.fields[k].records[a].recordls.Count > 0)
                                            {
                                                for (int b = 0; b < this.fields[k].records[a].recordls.Count; b++)
                                                {
                                                    xmlWriter.WriteStartElement("SITEM");
                                                    for (int c=0;c<this.fields[k].fields.Count;c++)
                                                    {
                                                        // records[c] pairs with sub-field c, so each
                                                        // myRecordL must hold at least as many records as
                                                        // the field has sub-fields. A non-zero id is written
                                                        // as an id attribute, so id 7 with val x gives <name
                                                        // id="7">x</name>; id 0 writes the value alone.
                                                        if (this.fields[k].records[a].recordls[b].records[c].id != 0)
                                                        {
                                                            xmlWriter.WriteStartElement(this.fields[k].fields[c].name);
                                                            xmlWriter.WriteAttributeString("id", this.fields[k].records[a].recordls[b].records[c].id.ToString());

                                                            xmlWriter.WriteString(this.fields[k].records[a].recordls[b].records[c].val);
                                                            xmlWriter.WriteEndElement();
                                                        }


                                                        else
                                                        {
                                                            xmlWriter.WriteElementString(this.fields[k].fields[c].name, this.fields[k].records[a].recordls[b].records[c].val);
                                                        }
                                                       

                                                    }

                                                    xmlWriter.WriteEndElement();
                                                }
                                            }
                                        }
                                        xmlWriter.WriteEndElement();
                                    }
                                    else
                                    {
                                        // Plain fields follow the same rule: id 0 means no id
                                        // attribute, only the value as text.
                                        if(this.fields[k].records[a].id != 0)
                                        {
                                            xmlWriter.WriteStartElement(this.fields[k].name);
                                            xmlWriter.WriteAttributeString("id", this.fields[k].records[a].id.ToString());
                                            xmlWriter.WriteString(this.fields[k].records[a].val);
                                            xmlWriter.WriteEndElement();
                                        }
                                        else
                                        {
                                            xmlWriter.WriteElementString(this.fields[k].name, this.fields[k].records[a].val);
                                        }
                                   
                                    }
                                }

                                xmlWriter.WriteEndElement();
                            }
                        }
                    }
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteEndDocument();
                    // Flush and Close push all pending output into the StringWriter before
                    // ToString reads it.
                    xmlWriter.Flush();
                    xmlWriter.Close();
                    // Returning inside the using block disposes the StringWriter only after its
                    // text has been taken.
                    return stringWriter.ToString();
                }




            }
            catch (Exception e)
            {
                // Any writer or indexing exception ends here. The message is kept in error and the
                // caller gets "".
                this.error = e.Message.ToString();
            }
            return "";
        }

        /// <summary>
        /// Overwrites the file, or creates it, as UTF-8. When serialization failed, the string is
        /// "" and the file is left as it was. The reason is then in error.
        /// </summary>
        public void saveMyXML(string filename)
        {
            try
            {
                string str = this.saveMyXMLToString(false);
                if (str == "") return;
                // StreamWriter with Encoding.UTF8 writes a byte order mark before the text, and
                // the false argument makes it overwrite an existing file.
                StreamWriter writer = new StreamWriter(filename, false, Encoding.UTF8);
                writer.Write(str);
                writer.Flush();
                writer.Close();
                writer.Dispose();
            }
            catch (Exception e)
            {
                this.error = e.Message.ToString();
            }
        }

        /// <summary>
        /// Builds one myRecordL from the children of a SITEM element. It walks the sub-field
        /// definitions in order and adds a record for each child whose name matches. A sub-field
        /// missing from the SITEM adds nothing, and a repeated one adds one record per occurrence,
        /// so records[c] lines up with sub-field c only when each appears exactly once. With
        /// sub-fields a and b and children &lt;b&gt;2&lt;/b&gt;&lt;a&gt;1&lt;/a&gt;, the records
        /// come out as 1, then 2.
        /// </summary>
        public myRecordL loadSRecord(myField f, XmlNodeList nodel)
        {
            myRecordL res = new myRecordL();

            for (int i = 0; i < f.fields.Count; i++)
            {
                for (int j = 0; j < nodel.Count; j++) 
                { 
                    if (nodel[j].Name == f.fields[i].name)
                    {
                        XmlNode n1 = nodel[j];
                        myRecord r = new myRecord();
                        // InnerText is the element's text. The id and thumb attributes are read
                        // separately below.
                        r.val = nodel[j].InnerText;
                        foreach (XmlAttribute x in n1.Attributes)
                        {

                            if (x.Name == "id")
                            {
                                try
                                {
                                    // An id that is not a valid integer leaves id at 0, which
                                    // saving treats as having no id.
                                    r.id = int.Parse(x.Value);
                                }
                                catch
                                {

                                }
                            }

                            // thumb is read into vign; saveMyXMLToString never writes a thumb
                            // attribute.
                            if (x.Name == "thumb")
                            {
                                try
                                {
                                    r.vign = x.Value;
                                }
                                catch
                                {

                                }
                            }

                        }

                        res.records.Add(r);
                    }

                }
        }
        return res;

        }

        /// <summary>
        /// Adds one row: each field of res gets exactly one record from the ITEM children in nodel,
        /// which keeps all columns the same length. The fields come from res, not from this
        /// instance.
        /// </summary>
        public void loadRecord(myXML res, XmlNodeList nodel)
        {
            for (int i = 0; i < res.fields.Count; i++)
            {
                this.loadField(res.fields[i], nodel);
            }





        }

        /// <summary>
        /// Appends exactly one record to f for the row in nodel. The first child whose name matches
        /// the field is used, and any later ones are ignored. If none matches, an empty record is
        /// appended so the columns stay aligned.
        /// </summary>
        public void loadField(myField f, XmlNodeList nodel)
        {
            myRecord r;

            // For a field with sub-fields the value stays empty. Each SITEM child that has
            // children of its own adds one myRecordL; an empty SITEM is skipped.
            if (f.fields.Count > 0)
            {
                for (int j = 0; j < nodel.Count; j++)
                {
                    if (nodel[j].Name == f.name)
                    {
                        r = new myRecord();
                        r.val = "";
                        XmlNode n1 = nodel[j];
                        if (n1.ChildNodes != null && n1.ChildNodes.Count>0)
                        {
                            for (int k=0;k<n1.ChildNodes.Count;k++)
                            {
                                XmlNode n2 = n1.ChildNodes[k];
                                if (n2.Name == "SITEM" && n2.HasChildNodes == true && n2.ChildNodes.Count > 0)
                                {
                                    r.recordls.Add(loadSRecord(f, n2.ChildNodes));
                                }
                            }

                        }
                        // The return after the first match means a repeated element for this field
                        // in the same ITEM is ignored.
                        f.records.Add(r);
                        return;
                    }
                }
            }
            else
            {
                for (int j = 0; j < nodel.Count; j++)
                {
                    if (nodel[j].Name == f.name)
                    {
                        XmlNode n1 = nodel[j];
                        r = new myRecord();
                        // For a plain field the value is the element's whole text. An id that does
                        // not parse leaves id at 0.
                        r.val = nodel[j].InnerText;
                        foreach (XmlAttribute x in n1.Attributes)
                        {
                            
                            if (x.Name == "id")
                            {
                                try
                                {
                                    r.id = int.Parse(x.Value);
                                }
                                catch
                                {

                                }
                            }

                            if (x.Name == "thumb")
                            {
                                try
                                {
                                    r.vign = x.Value;
                                }
                                catch
                                {

                                }
                            }
                        }

                        f.records.Add(r);

                        return;
                    }
                }
            }
            // This is reached only when no child matched, in either branch. The empty record keeps
            // this field's records index equal to the row number.
            r = new myRecord();
            r.val = "";
            f.records.Add(r);

        }


        /// <summary>
        /// Parses a table saved by saveMyXMLToString. Returns null if parsing throws, if the first
        /// child is not an XML declaration, if the second is not TELREVEXDatabase, or if no known
        /// element is present. Unknown elements are ignored.
        /// </summary>
        public myXML loadMyXMLFromString(string strData)
        {
            // res stays null until a recognised child is seen, which is why a document with no
            // known element returns null.
            myXML res = null;

            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(strData);
                // The declaration must be the very first node, with the root right after it. A
                // document with no declaration, or with a comment or processing instruction
                // between the two, fails this check and yields null.
                if (((document.ChildNodes != null) && (document.ChildNodes.Count > 0)) && ((document.ChildNodes[0].NodeType == XmlNodeType.XmlDeclaration) && (document.ChildNodes[1].Name == "TELREVEXDatabase")))
                {
                    XmlNode node = document.ChildNodes[1];
                    if ((node.HasChildNodes) && (node.ChildNodes.Count > 0))
                    {
                        // Children are handled in document order. A repeated header element
                        // overwrites the earlier value, and each FIELDS element appends its
                        // fields.
                        for (int i = 0; i < node.ChildNodes.Count; i++)
                        {
                           
                             XmlNode node2 = node.ChildNodes[i];
                            if (node2.Name == "previewDesignID")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    // res is created before the number is parsed, so non-numeric
                                    // text still yields an object with the value left at 0; for
                                    // example, <rowHeight>abc</rowHeight> keeps rowHeight at 0.
                                    if (res == null) res = new myXML();
                                    res.previewDesignID = int.Parse(str2);
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "previewDesign")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.previewDesign = str2;
                                }
                                catch
                                {
                                }
                            }
                            if (node2.Name == "typeBDD")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.typeBDD = int.Parse(str2);
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "typeVue")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.typeVue = int.Parse(str2);
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "rowHeight")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.rowHeight = int.Parse(str2);
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "maxWidth")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.maxWidth = int.Parse(str2);
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "title")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.title = str2;
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "index")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.index = int.Parse(str2);
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "Var1")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.var1= str2;
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "Var2")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.var2 = str2;
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "Var3")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.var3 = str2;
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "Var4")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.var4 = str2;
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "Var5")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.var5 = str2;
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "Flag1")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    try
                                    {
                                        res.flag1 = int.Parse(str2);
                                    }
                                    catch
                                    {
                                    }
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "Param1")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.param1 = str2;
                                }
                                catch
                                {
                                }
                            }

                            if (node2.Name == "Param2")
                            {
                                string str2 = node2.InnerText;
                                try
                                {
                                    if (res == null) res = new myXML();
                                    res.param2 = str2;
                                }
                                catch
                                {
                                }
                            }


                            // Each child of FIELDS becomes one myField, and the fields list
                            // follows document order.
                            if (node2.Name == "FIELDS" && node2.HasChildNodes && node2.ChildNodes.Count > 0)
                            {
                                for (int j = 0; j < node2.ChildNodes.Count; j++)
                                {
                                    XmlNode field = node2.ChildNodes[j];
                                    myField f = new myField();
                                    // The element name becomes the field name and its text the
                                    // type. The type is corrected further down when sub-fields
                                    // follow.
                                    f.name = field.Name;
                                    f.type = field.InnerText;
                                    if (field.Attributes.Count > 0)
                                    {
                                        for (int k = 0; k < field.Attributes.Count; k++)
                                        {
                                            // Flag attributes count by their presence alone:
                                            // notVisibleWEB="false" still sets the flag to true.
                                            if (field.Attributes[k].Name == "notVisibleTELREVEX") f.notVisibleTELREVEX = true;
                                            if (field.Attributes[k].Name == "notVisibleWEB") f.notVisibleWEB = true;
                                            if (field.Attributes[k].Name == "notEditWEB") f.notEditWEB = true;
                                            if (field.Attributes[k].Name == "hideColumnWEB") f.hideColumnWEB = true;
                                            if (field.Attributes[k].Name == "heritage") f.heritage = true;
                                            if (field.Attributes[k].Name == "columnTitle") f.columnTitle = field.Attributes[k].Value;
                                            // A value that is not an integer leaves the number at
                                            // 0, the same as an omitted attribute.
                                            if (field.Attributes[k].Name == "columnWidth")
                                                try
                                                {
                                                    f.columnWidth = int.Parse(field.Attributes[k].Value);
                                                }
                                                catch
                                                {
                                                }
                                            if (field.Attributes[k].Name == "columnMinWidth")
                                                try
                                                {
                                                    f.columnMinWidth = int.Parse(field.Attributes[k].Value);
                                                }
                                                catch
                                                {
                                                }
                                            if (field.Attributes[k].Name == "defaultValue") f.defaultValue = field.Attributes[k].Value;
                                            if (field.Attributes[k].Name == "numList")
                                                try
                                                {
                                                    f.numList = int.Parse(field.Attributes[k].Value);
                                                }
                                                catch
                                                {
                                                }
                                            if (field.Attributes[k].Name == "tableID")
                                                try
                                                {
                                                    f.tableID = int.Parse(field.Attributes[k].Value);
                                                }
                                                catch
                                                {
                                                }
                                            if (field.Attributes[k].Name == "tableName") f.tableName = field.Attributes[k].Value;
                                            if (field.Attributes[k].Name == "tableField") f.tableField = field.Attributes[k].Value;
                                            

                                        }
                                    }
                                    // Sub-fields are read only when the field has an sfields child
                                    // element. The type is then the text that precedes it.
                                    XmlNode sfields = field["sfields"];
                                    // InnerText of <p>img<sfields><a>txt</a></sfields></p> is
                                    // imgtxt, so the text node before sfields supplies img. When
                                    // no text comes before sfields, the type becomes "".
                                    if (sfields != null) f.type = (sfields.PreviousSibling != null) ? sfields.PreviousSibling.InnerText : "";
                                    if (sfields != null && sfields.Name=="sfields")
                                    {
                                        // Each child of sfields defines one sub-field, and their
                                        // order sets the index c used for each row's sub-records.
                                        for (int k = 0; k < sfields.ChildNodes.Count; k++)
                                        {
                                            XmlNode sfield = sfields.ChildNodes[k];
                                            myField f2 = new myField();
                                            f2.name = sfield.Name;
                                            f2.type = sfield.InnerText;
                                            if (sfield.Attributes.Count > 0)
                                            {
                                                for (int k2 = 0; k2 < sfield.Attributes.Count; k2++)
                                                {
                                                    // Only these three flags are read on sub-fields; any
                                                    // other sub-field attribute is ignored.
                                                    if (sfield.Attributes[k2].Name == "notVisibleTELREVEX") f2.notVisibleTELREVEX = true;
                                                    if (sfield.Attributes[k2].Name == "notVisibleWEB") f2.notVisibleWEB = true;
                                                    if (sfield.Attributes[k2].Name == "heritage") f2.heritage = true;
                                                }
                                            }
                                            f.fields.Add(f2);
                                        }
                                    }


                                    // A FIELDS element alone is enough to create the result
                                    // object.
                                    if (res == null) res = new myXML();
                                    res.fields.Add(f);

                                }
                            }
                            // ITEMS is read only once res exists, and its rows are matched against
                            // the fields already loaded, so ITEMS placed before FIELDS loads no
                            // rows.
                            if (res != null && node2.Name == "ITEMS" && node2.HasChildNodes && node2.ChildNodes.Count > 0)
                            {
                                for (int k = 0; k < node2.ChildNodes.Count; k++)
                                {
                                    XmlNode nITM = node2.ChildNodes[k];
                                    // Each ITEM that has children adds one row through loadRecord;
                                    // an empty ITEM adds no row.
                                    if (nITM.Name == "ITEM" && nITM.HasChildNodes && nITM.ChildNodes.Count > 0)
                                    {
                                        this.loadRecord(res, nITM.ChildNodes);
                                    }
                                }
                            }

                        }


                    }



                     
                }
            }
            catch (Exception e)
            {
                // Malformed XML from LoadXml, or any other exception, ends here: the message goes
                // to this instance's error and null is returned.
                this.error = e.Message.ToString();
                res = null;
            }

            return res;
        }

        /// <summary>
        /// Reads the file as UTF-8 and parses it with loadMyXMLFromString. A missing or unreadable
        /// file sets error and returns null. The result is a new object, not this instance.
        /// </summary>
        public myXML loadMyXML(string filename)
        {

            myXML res = null;
            try
            {
                StreamReader sreader = new StreamReader(filename, Encoding.UTF8);
                string strData = sreader.ReadToEnd();
                sreader.Close();
                sreader.Dispose();
                // The parse runs on this instance, so a failure inside it is also recorded in this
                // instance's error.
                res = this.loadMyXMLFromString(strData);
            }
            catch (Exception e)
            {
                this.error = e.Message.ToString();
                res = null;
            }

            return res;
        }

        /// <summary>
        /// Returns 0 for null, empty, non-numeric or out-of-range text. "12" gives 12, while "1.5"
        /// and "3000000000" give 0, the same result as "0".
        /// </summary>
        public int convertInt(string source)
        {
            try
            {
                return int.Parse(source);
            }
            catch
            {

            }
            return 0;

        }

        /// <summary>
        /// Accepts only a four-digit year, two-digit month and two-digit day joined by hyphens,
        /// read with the fr-FR culture. Any other form, including one with a time part, or a null
        /// source gives null.
        /// </summary>
        public DateTime? convertDate(string source)
        {
            try
            {
                System.Globalization.CultureInfo MyCultureInfo = new System.Globalization.CultureInfo("fr-FR");
                return DateTime.ParseExact(source, "yyyy-MM-dd", MyCultureInfo);
            }
            catch
            {

            }
            return null;
        }



    }
}
