/*
 * Downloads a feed into a per-feed cache directory and turns it into a flatter RSS document saved
 * as recordset1.xml. When a previous download exists, the new copy goes to a temporary file and is
 * compared from the first item onward; if nothing changed, the method returns without rewriting
 * the output. Otherwise each item loses its link and guid, its enclosure is replaced by a cached
 * URL, and the fields in its description become child elements. Remote files named by enclosures
 * or field values are cached once, each new download taking the next number from a counter seeded
 * by chercheMaxNumber.
 */
using System;
using System.IO;
using System.Xml;
using QuaviZo.sources;

namespace QuaviZo.booking
{
    internal partial class bookingSystem
    {
        private static string ClientId = "YOUR_CLIENT_ID";

        /// <summary>
        /// mode is not read here; it is only passed on to downloadSharePointFile and
        /// downloadDCFile.
        /// </summary>
        public void gereSharePoint1(TVTRSSElt elt, int mode)
        {
            string cacheDir = myTELREVEXHelper.TELREVEX.BraraLinDir + "\\misc\\cache\\RSS\\" + elt.name;
            string recordsetFile = cacheDir + "\\recordset.xml";
            // The rewritten feed goes to a separate file so that recordset.xml keeps the raw
            // download for the next comparison.
            string outputFile = cacheDir + "\\recordset1.xml";

            myTELREVEXHelper.creeTousDirectory(recordsetFile);
            // fileNumber is incremented before each new download below, so if chercheMaxNumber
            // returns 7, the next two downloaded files get 8 and 9.
            int fileNumber = chercheMaxNumber(cacheDir);

            if (p.modeDebug)
                AjouteDebug("gereSharePoint1 dest= " + recordsetFile + " source= " + elt.url + " user= " + elt.user);

            // With a cached copy present, the new download goes to a temporary file so the two can
            // be compared before anything is replaced.
            if (File.Exists(recordsetFile))
            {
                string tempFile = cacheDir + "\\recordset_temp.xml";
                downloadSharePointFile(elt.url, elt.user, elt.password, tempFile, mode);
                if (p.modeDebug)
                    AjouteDebug("après download");

                // If no temporary file was produced, the existing recordset.xml is processed again
                // as it stands.
                if (File.Exists(tempFile))
                {
                    string newContent;
                    using (StreamReader reader = new StreamReader(tempFile))
                        newContent = reader.ReadToEnd();

                    string oldContent;
                    using (StreamReader reader = new StreamReader(recordsetFile))
                        oldContent = reader.ReadToEnd();

                    // only the items are compared, the channel header may change on each download
                    int pos = oldContent.IndexOf("<item>");
                    if (pos != -1)
                        oldContent = oldContent.Substring(pos);
                    pos = newContent.IndexOf("<item>");
                    if (pos != -1)
                        newContent = newContent.Substring(pos);

                    // An unchanged feed returns here, so recordset1.xml keeps its previous content
                    // and no files are downloaded.
                    if (oldContent == newContent)
                    {
                        if (p.modeDebug)
                            AjouteDebug("same document");
                        return;
                    }

                    if (p.modeDebug)
                        AjouteDebug("new document");
                    // The old file is deleted first because File.Move throws when the destination
                    // already exists.
                    File.Delete(recordsetFile);
                    File.Move(tempFile, recordsetFile);
                }
            }
            else
            {
                // On the first run there is nothing to compare with, so the download goes straight
                // to recordset.xml.
                downloadSharePointFile(elt.url, elt.user, elt.password, recordsetFile, mode);
            }

            if (File.Exists(recordsetFile))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // With a null resolver, external resources such as DTDs referenced by the
                    // document are not fetched while loading.
                    doc.XmlResolver = null;
                    doc.Load(recordsetFile);
                    XmlNodeList items = doc.DocumentElement.SelectNodes("/rss/channel/item");

                    foreach (XmlNode item in items)
                    {
                        XmlNode node;
                        // Both removals share one try, so if removing link throws, guid stays in
                        // the item; any exception is ignored.
                        try
                        {
                            node = item.SelectSingleNode("link");
                            item.RemoveChild(node);
                            node = item.SelectSingleNode("guid");
                            item.RemoveChild(node);
                        }
                        catch
                        {
                        }

                        try
                        {
                            node = item.SelectSingleNode("enclosure");
                            if (node != null)
                            {
                                XmlAttribute urlAttribute = node.Attributes["url"];
                                // Only URLs starting with "http" are cached; any other enclosure
                                // is removed with no replacement.
                                if (urlAttribute != null && urlAttribute.Value.StartsWith("http"))
                                {
                                    // Spaces are encoded before the cache lookup so the lookup and
                                    // the download use the same form of the URL.
                                    string url = urlAttribute.Value.Replace(" ", "%20");
                                    string cachedFile = chercheDCFile(cacheDir, url);
                                    // An empty string from chercheDCFile means the URL has not
                                    // been cached yet.
                                    if (cachedFile == "")
                                    {
                                        if (p.modeDebug)
                                            AjouteDebug("downloading " + url);
                                        fileNumber++;
                                        url = downloadDCFile(elt, cacheDir, url, fileNumber, mode);
                                    }
                                    else
                                    {
                                        if (p.modeDebug)
                                            AjouteDebug("allready downloaded " + cachedFile + " from " + url);
                                        // Already cached files are referenced by a path under
                                        // bufSX[10] built from the feed name and the cached file
                                        // name.
                                        url = myTELREVEXHelper.TELREVEX.telrevex.tvto.bufSX[10] + "/misc/cache/RSS/" + elt.name + "/" + cachedFile;
                                    }

                                    // The enclosure and its url attribute are replaced by a plain
                                    // element whose text is the resolved URL.
                                    item.RemoveChild(node);
                                    XmlElement enclosure = doc.CreateElement("enclosure");
                                    enclosure.InnerText = url;
                                    item.AppendChild(enclosure);
                                }
                                else
                                {
                                    item.RemoveChild(node);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message != null)
                                AjouteDebug("enclosure exception error:" + ex.Message);
                        }

                        // the description holds the list fields as <div><b>name:</b> value</div>
                        node = item.SelectSingleNode("description");
                        // An item without a description has no fields to extract and is kept as
                        // it is.
                        if (node == null)
                            continue;
                        // InnerText gives the description as text, so entity-encoded markup
                        // appears as literal tags that the searches below can match.
                        string text = node.InnerText;

                        // Example: "<div><b>Title:</b> Meeting</div>" yields the field name
                        // "Title" after skipping 8 characters and the value "Meeting" after
                        // skipping 6 more; a missing marker ends extraction for this item.
                        while (text.Contains("<div><b>"))
                        {
                            int pos = text.IndexOf("<div><b>");
                            text = text.Substring(pos + 8);

                            pos = text.IndexOf(":</b> ");
                            if (pos == -1)
                                break;
                            string fieldName = text.Substring(0, pos);
                            text = text.Substring(pos + 6);

                            pos = text.IndexOf("</div>");
                            if (pos == -1)
                                break;
                            string fieldValue = text.Substring(0, pos);

                            // For a link value only the anchor text is kept, so "<a
                            // href=\"x\">Doc</a>" becomes "Doc".
                            if (fieldValue.Contains("<a href="))
                            {
                                fieldValue = fieldValue.Substring(fieldValue.IndexOf("<a href="));
                                pos = fieldValue.IndexOf(">");
                                if (pos == -1)
                                    break;
                                fieldValue = fieldValue.Substring(pos + 1);
                                pos = fieldValue.IndexOf("</a>");
                                if (pos == -1)
                                    break;
                                fieldValue = fieldValue.Substring(0, pos);
                            }
                            text = text.Substring(pos + 6);

                            // The field name passes through valideNom before it becomes an element
                            // name; an exception from CreateElement would be caught by the outer
                            // catch, which skips the remaining items and the save.
                            fieldName = valideNom(fieldName);

                            // Field values that are http or https URLs are cached the same way as
                            // enclosures.
                            if (fieldValue.StartsWith("http://") || fieldValue.StartsWith("https://"))
                            {
                                fieldValue = fieldValue.Replace(" ", "%20");
                                string cachedFile = chercheDCFile(cacheDir, fieldValue);
                                if (cachedFile == "")
                                {
                                    if (p.modeDebug)
                                        AjouteDebug("downloading " + fieldValue);
                                    fileNumber++;
                                    fieldValue = downloadDCFile(elt, cacheDir, fieldValue, fileNumber, mode);
                                }
                                else
                                {
                                    if (p.modeDebug)
                                        AjouteDebug("allready downloaded " + cachedFile + " from " + fieldValue);
                                    fieldValue = myTELREVEXHelper.TELREVEX.telrevex.tvto.bufSX[10] + "/misc/cache/RSS/" + elt.name + "/" + cachedFile;
                                }
                            }

                            // Repeated field names produce repeated sibling elements, one for each
                            // occurrence.
                            XmlElement field = doc.CreateElement(fieldName);
                            field.InnerText = fieldValue;
                            item.AppendChild(field);
                        }

                        // The description is removed after its fields have been copied into
                        // separate elements.
                        item.RemoveChild(node);
                    }

                    // The output file is written only when every item has been processed without
                    // reaching the outer catch.
                    doc.Save(outputFile);
                }
                catch (Exception ex)
                {
                    if (ex.Message != null)
                        AjouteDebug("gereSharePoint1 exception error:" + ex.Message);
                }
            }
            else
            {
                // Reached when neither the first download nor an earlier run left a recordset.xml
                // in the cache directory.
                AjouteDebug("!!! gereSharePoint doesn't file exists");
            }

            if (p.modeDebug)
                AjouteDebug("gereSharePoint1 fin");
        }
    }
}
