/*
 * Turns saved search criteria into comma-separated text and back. Each
 * RechercheElementInfoPresetElt writes ten fields in a fixed order in faitArgument and reads them
 * in the same order in metArgument. RechercheElementInfoPreset stores its name at position 1, the
 * element count at position 2 and each element's line from position 3, through the argument
 * helpers of basicParametersClass. Reading never throws to the caller: errors are either caught
 * silently or kept in error, and fields not reached keep their earlier values.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace QuaviZo.sources
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RechercheElementInfoPresetElt : basicParametersClass
    {
        /// <summary>
        /// _dt starts at construction time, so a line without a date field leaves the current
        /// moment in place.
        /// </summary>
        public DateTime _dt = System.DateTime.Now;
        public string _textToSearch = "";
        public int _CompteurNomsChamps = 0,_critere = 0,_type = 0,_categorie = 0,_compteurRens = 0;
        public string presetName = "";
        public int _numToSearch = 0;
        public int _sort = 0;
        public int _andOr = 0;
        /// <summary>
        /// error keeps only the last exception message, and nothing here clears it between calls.
        /// </summary>
        public string error="";

        /// <summary>
        /// Builds the line in the order metArgument reads it. Example:
        /// 3,0,-1,2,0,news,5/3/2024,0,-1,0. Commas inside _textToSearch are not escaped; on reading,
        /// the extra fields of a line longer than ten fields are joined back into the text.
        /// </summary>
        public string faitArgument()
        {
            string s = "";
            try
            {
                s = _CompteurNomsChamps.ToString(); s = s + "," + _critere;
                s = s + "," + _type;
                s = s + "," + _categorie;
                s = s + "," + _compteurRens;
                s = s + "," + _textToSearch;
                // Day and month are written without padding, for example 5/3/2024, which the
                // "d/M/yyyy" parse in metArgument accepts. The time of day is dropped, so after a
                // round trip _dt is midnight.
                s = s + "," + _dt.Day + "/" + _dt.Month + "/" + _dt.Year;
                s = s + "," + _numToSearch;
                s = s + "," + _sort;
                s = s + "," + _andOr;
            }
            catch(Exception ez)
            {
                // If building the line fails, the message is recorded and the part built so far is
                // returned.
                error = ez.Message;
            }
            return s;
        }


        public void metArgument(string param)
        {
            // An empty param leaves every field untouched.
            if (param != "")
            {
                try
                {
                    int n = getNumberOfArgument(param);
                    if (n > 0)
                    {
                        // numEnCours is the index of the next field to read. Each block below
                        // checks it against n, so a line with only, say, four fields sets the
                        // first four values and leaves the rest as they were.
                        int numEnCours = 0;
                        if (numEnCours < n)
                        {
                            //  compteurNomChamps
                            string s = getSubArgument(param, numEnCours, n);
                            numEnCours = numEnCours + 1;
                            // An empty field keeps the current value. A non-numeric one makes
                            // int.Parse throw to the outer catch, which stops the read there with
                            // earlier fields already set.
                            if (s != "")
                                _CompteurNomsChamps = int.Parse(s);
                        }
                        if (numEnCours < n)
                        {
                            //  critere
                            string s = getSubArgument(param, numEnCours, n);
                            numEnCours = numEnCours + 1;
                            if (s != "")
                                _critere = int.Parse(s);
                        }
                        if (numEnCours < n)
                        {
                            //  type
                            string s = getSubArgument(param, numEnCours, n);
                            numEnCours = numEnCours + 1;
                            if (s != "")
                                _type = int.Parse(s);
                        }
                        if (numEnCours < n)
                        {
                            //  categorie
                            string s = getSubArgument(param, numEnCours, n);
                            numEnCours = numEnCours + 1;
                            if (s != "")
                                _categorie = int.Parse(s);
                        }
                        if (numEnCours < n)
                        {
                            //  compteurRens
                            string s = getSubArgument(param, numEnCours, n);
                            numEnCours = numEnCours + 1;
                            if (s != "")
                                _compteurRens = int.Parse(s);
                        }
                        if (numEnCours < n)
                        {
                            //  textToSearch
                            string s = getSubArgument(param, numEnCours, n);
                            numEnCours = numEnCours + 1;
                            // A line with more than ten fields has commas in its text: the text
                            // runs up to the four fields that follow it.
                            while (n > 10 && numEnCours < n - 4)
                            {
                                // Example: the text "news,sport" makes an 11-field line, so the
                                // text starts at field 5 and the loop appends field 6 once. That
                                // leaves fields 7 to 10 for the date and the three ints.
                                s = s + "," + getSubArgument(param, numEnCours, n);
                                numEnCours = numEnCours + 1;
                            }
                            _textToSearch = s;
                        }
                        if (numEnCours < n)
                        {
                            //  date
                            string s = getSubArgument(param, numEnCours, n);
                            numEnCours = numEnCours + 1;
                            if (s != "")
                            {
                                try
                                {
                                    // The explicit format and culture tie the parse to the
                                    // day/month/year order that faitArgument writes. A bad date
                                    // keeps the old _dt, records the message and lets the read go
                                    // on.
                                    System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("fr-FR");
                                    _dt = DateTime.ParseExact(s, "d/M/yyyy", provider);
                                }
                                catch (System.Exception e7)
                                {
                                    error = e7.Message;
                                }
                            }
                        }
                        if (numEnCours < n)
                        {
                            //  numToSearch
                            string s = getSubArgument(param, numEnCours, n);
                            numEnCours = numEnCours + 1;
                            // Unlike the first five ints, these three have no empty check and each
                            // has its own catch. An empty or bad field records an error, keeps the
                            // old value and moves on to the next field.
                            try
                            {
                                _numToSearch = int.Parse(s);
                            }
                            catch (System.Exception e30)
                            {
                                error = e30.Message;
                            }
                        }
                        if (numEnCours < n)
                        {
                            //  mtri
                            string s = getSubArgument(param, numEnCours, n);
                            numEnCours = numEnCours + 1;
                            try
                            {
                                _sort = int.Parse(s);
                            }
                            catch (System.Exception e30)
                            {
                                error = e30.Message;
                            }
                        }
                        if (numEnCours < n)
                        {
                            //  andOr
                            string s = getSubArgument(param, numEnCours, n);
                            numEnCours = numEnCours + 1;
                            try
                            {
                                _andOr = int.Parse(s);
                            }
                            catch (System.Exception e30)
                            {
                                error = e30.Message;
                            }
                        }
                    }
                }
                catch (System.Exception e7)
                {
                    error = e7.Message;
                }
            }
        }
    }

    /// <summary>
    /// A named list of criteria lines; the count at position 2 tells metArgument how many element
    /// positions to read.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RechercheElementInfoPreset : basicParametersClass
    {
        public List<RechercheElementInfoPresetElt> elt = new List<RechercheElementInfoPresetElt>();
        public string presetName = "";

        public string faitArgument()
        {
            string s = "";
            try
            {
                // Position 1 is the name, position 2 the count, and element i goes at position 3 +
                // i. For two elements, the positions are 1, 2, 3 and 4.
                s = addArgument(s, 1, presetName);
                s = addArgument(s, 2, elt.Count.ToString());
                for (int i = 0; i < elt.Count; i++)
                {
                    s = addArgument(s, 3 + i, elt[i].faitArgument());
                }
            }
            catch
            {
            }
            // A failure inside the loop is swallowed, and the argument built so far is returned.
            return s;
        }

        public void metArgument(string param)
        {
            try
            {
                string s = "";

                if (param != "")
                {
                    s = getArgument(param, 1);
                    if (s != "")
                    {
                        presetName = s;
                    }

                    int n = 0;
                    s = getArgument(param, 2);
                    if (s != "")
                    {
                        // If the count is not a number, the throw happens before elt is replaced,
                        // so the old list stays with only presetName updated.
                        n = int.Parse(s);
                    }
                    // The list is replaced even when the count is 0, so a preset with no elements
                    // ends with an empty list.
                    elt = new List<RechercheElementInfoPresetElt>();

                    for (int i = 0; i < n; i++)
                    {
                        s = getArgument(param, 3 + i);
                        // An empty element position is skipped, so elt can end up shorter than the
                        // stored count.
                        if (s !="")
                        {
                            RechercheElementInfoPresetElt _elt = new RechercheElementInfoPresetElt();
                            _elt.metArgument(s);
                            elt.Add(_elt);
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
