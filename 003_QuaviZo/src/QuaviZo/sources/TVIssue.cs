/*
 * Holds one poll question with up to ten answer texts. It turns the per-answer counts in an
 * attached totals object into whole-number percentages, and it prints the poll as a plain-text
 * report or as semicolon-separated rows. The public fields are what XmlSerializer saves and loads;
 * the per-event records and the totals are attached at runtime and are never serialized.
 * traiteStats must run after the totals are filled and before any exporter, because exporte and
 * exporte1 only format the stat1 to stat10 values it leaves behind. For a table, prepareExporte
 * writes the header once and exporte1 writes one row per call, picking columns by the same type,
 * snumber and non-empty answer tests so the two line up.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;
using System.IO.Compression;
using System.Web;

// this class manages polls (or inquiries)


namespace QuaviZo.sources {
    /// <summary>
    /// XmlSerializer maps the public fields below to child elements of a TVIssue root and skips
    /// XmlIgnore fields on both save and load. After loading, stats and total are therefore null
    /// until the caller attaches them, and until then the exporters print empty percentage cells.
    /// </summary>
    [XmlRoot("TVIssue")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TVIssue {

        /// <summary>
        /// Printed as the number in every "Question N: name" title line and carried over by copie.
        /// </summary>
        public int id;
        /// <summary>
        /// Only type 1 has snumber recounted from the answer texts in traiteStats. The exporters
        /// treat 0 as the fixed-label scale and every other value like 1, listing the answer texts.
        /// </summary>
        public int type; // 0=satisfaction inquiry, 1= one issue
        public int flagAnswer; // 0=good/yes, 1=bad/no

        /// <summary>
        /// One record per received event. bonneQuestion picks the records whose valN for an answer
        /// is nonzero, chercheAnswers reads their answer text, and exporte with mode 1 prints their
        /// original field.
        /// </summary>
        [XmlIgnore]
        public List<TELREVEXStats> stats;
        /// <summary>
        /// Holds the aggregated counts (total and val1 to val10) and the stat1 to stat10
        /// percentages that traiteStats overwrites. When this is null, traiteStats stops early and
        /// the exporters print empty percentage cells.
        /// </summary>
        [XmlIgnore]
        public TELREVEXStatsTotal total;

        /// <summary>
        /// Number of answer choices, driving both the switch in traiteStats and the type 0 label
        /// sets. Type 0 keeps whatever value was loaded (default 2) while type 1 recomputes it.
        /// Only values 2 to 10 produce percentages, and only 2 to 5 produce type 0 labels.
        /// </summary>
        public int snumber=2;
        /// <summary>
        /// Question text shown after the id in every title line.
        /// </summary>
        public string name = "";
        /// <summary>
        /// An empty string marks an unused slot. Each exporter tests every slot for "" on its own,
        /// so a blank slot in the middle is skipped without shifting the slots after it.
        /// </summary>
        public string answer1 = "";
        public string answer2 = "";
        public string answer3 = "";
        public string answer4 = "";
        public string answer5 = "";
        public string answer6 = "";
        public string answer7 = "";
        public string answer8 = "";
        public string answer9 = "";
        public string answer10 = "";

        [XmlIgnore]
        public string traduc5 = "";
        [XmlIgnore]
        public string traduc6 = "";

        //-------------------------------------------------
        // stats computing for type==1 polls in %
        //-------------------------------------------------
        public void traiteStats() {

            // For type 1 the choice count is rebuilt from the answer texts: it starts at 2 for
            // answer1 and answer2 and adds one per other non-empty slot. With answer1, answer2 and
            // answer5 filled, snumber becomes 3.
            if (type == 1) {
                // If either of the first two answers is missing, the method returns before
                // touching total, leaving snumber and any earlier stat values as they were.
                if (answer1 == "") { return; }
                if (answer2 == "") { return; }
                // Reset before counting so that calling the method again does not add to an
                // earlier count.
                snumber = 2;
                if (answer3 != "") { snumber++; }
                if (answer4 != "") { snumber++; }
                if (answer5 != "") { snumber++; }
                if (answer6 != "") { snumber++; }
                if (answer7 != "") { snumber++; }
                if (answer8 != "") { snumber++; }
                if (answer9 != "") { snumber++; }
                if (answer10 != "") { snumber++; }
            }

            // With no totals attached there is nothing to write percentages into.
            if (total == null) { return; }

            // Cleared first so that slots beyond snumber read as 0 instead of a previous result.
            // The same applies to every slot when there are no events or snumber is outside 2 to
            // 10, since no case then assigns them.
            total.stat1 = 0;
            total.stat2 = 0;
            total.stat3 = 0;
            total.stat4 = 0;
            total.stat5 = 0;
            total.stat6 = 0;
            total.stat7 = 0;
            total.stat8 = 0;
            total.stat9 = 0;
            total.stat10 = 0;

            // Returning here avoids a division by zero; every percentage stays 0.
            if (total.total == 0) { return; }

            // Every case works the same way. stat2 to statN are truncated percentages of val2 to
            // valN over total, and stat1 takes 100 minus their sum. So val1 itself is never read,
            // and the loss from truncation lands on the first answer.
            switch (snumber) {
                case 2:
                    if (total != null && total.total != 0) {
                        double a;
                        // The double cast makes the division fractional. Example: with total 3 and
                        // val2 1, 1 * 100 / 3.0 = 33.33, which truncates to 33, so stat1 becomes
                        // 67.
                        a = total.val2 * 100 / (double)total.total;
                        // The int cast truncates toward zero rather than rounding, so 66.67
                        // becomes 66.
                        total.stat2 = (int)a;
                        total.stat1 = 100 - total.stat2;
                    }
                    break;
                case 3:
                    if (total != null && total.total != 0) {
                        double a1, a2;
                        a1 = total.val2 * 100 / ((double)total.total);
                        total.stat2 = (int)a1;
                        a2 = total.val3 * 100 / ((double)total.total);
                        total.stat3 = (int)a2;
                        // Example: with total 3, val2 1 and val3 1, stat2 and stat3 are 33 each
                        // and stat1 is 100 - 33 - 33 = 34, so the printed shares add up to exactly
                        // 100.
                        total.stat1 = 100 - total.stat2 - total.stat3;
                    }
                    break;
                case 4:
                    if (total != null && total.total != 0) {
                        double a1, a2, a3;
                        a1 = total.val2 * 100 / ((double)total.total);
                        total.stat2 = (int)a1;
                        a2 = total.val3 * 100 / ((double)total.total);
                        total.stat3 = (int)a2;
                        a3 = total.val4 * 100 / ((double)total.total);
                        total.stat4 = (int)a3;
                        total.stat1 = 100 - total.stat2 - total.stat3 - total.stat4;
                    }
                    break;
                case 5:
                    if (total != null && total.total != 0) {
                        double a1, a2, a3, a4;
                        a1 = total.val2 * 100 / ((double)total.total);
                        total.stat2 = (int)a1;
                        a2 = total.val3 * 100 / ((double)total.total);
                        total.stat3 = (int)a2;
                        a3 = total.val4 * 100 / ((double)total.total);
                        total.stat4 = (int)a3;
                        a4 = total.val5 * 100 / ((double)total.total);
                        total.stat5 = (int)a4;
                        // The pattern continues up to ten choices: each extra case adds one more
                        // truncated share, and stat1 always absorbs the remainder.
                        total.stat1 = 100 - total.stat2 - total.stat3 - total.stat4 - total.stat5;
                    }
                    break;
                case 6:
                    if (total != null && total.total != 0) {
                        double a1, a2, a3, a4, a5;
                        a1 = total.val2 * 100 / ((double)total.total);
                        total.stat2 = (int)a1;
                        a2 = total.val3 * 100 / ((double)total.total);
                        total.stat3 = (int)a2;
                        a3 = total.val4 * 100 / ((double)total.total);
                        total.stat4 = (int)a3;
                        a4 = total.val5 * 100 / ((double)total.total);
                        total.stat5 = (int)a4;
                        a5 = total.val6 * 100 / ((double)total.total);
                        total.stat6 = (int)a5;
                        total.stat1 = 100 - total.stat2 - total.stat3 - total.stat4 - total.stat5 - total.stat6;
                    }
                    break;
                case 7:
                    if (total != null && total.total != 0) {
                        double a1, a2, a3, a4, a5, a6;
                        a1 = total.val2 * 100 / ((double)total.total);
                        total.stat2 = (int)a1;
                        a2 = total.val3 * 100 / ((double)total.total);
                        total.stat3 = (int)a2;
                        a3 = total.val4 * 100 / ((double)total.total);
                        total.stat4 = (int)a3;
                        a4 = total.val5 * 100 / ((double)total.total);
                        total.stat5 = (int)a4;
                        a5 = total.val6 * 100 / ((double)total.total);
                        total.stat6 = (int)a5;
                        a6 = total.val7 * 100 / ((double)total.total);
                        total.stat7 = (int)a6;
                        total.stat1 = 100 - total.stat2 - total.stat3 - total.stat4 - total.stat5 - total.stat6 - total.stat7;
                    }
                    break;
                case 8:
                    if (total != null && total.total != 0) {
                        double a1, a2, a3, a4, a5, a6, a7;
                        a1 = total.val2 * 100 / ((double)total.total);
                        total.stat2 = (int)a1;
                        a2 = total.val3 * 100 / ((double)total.total);
                        total.stat3 = (int)a2;
                        a3 = total.val4 * 100 / ((double)total.total);
                        total.stat4 = (int)a3;
                        a4 = total.val5 * 100 / ((double)total.total);
                        total.stat5 = (int)a4;
                        a5 = total.val6 * 100 / ((double)total.total);
                        total.stat6 = (int)a5;
                        a6 = total.val7 * 100 / ((double)total.total);
                        total.stat7 = (int)a6;
                        a7 = total.val8 * 100 / ((double)total.total);
                        total.stat8 = (int)a7;
                        total.stat1 = 100 - total.stat2 - total.stat3 - total.stat4 - total.stat5 - total.stat6 - total.stat7 - total.stat8;
                    }
                    break;
                case 9:
                    if (total != null && total.total != 0) {
                        double a1, a2, a3, a4, a5, a6, a7, a8;
                        a1 = total.val2 * 100 / ((double)total.total);
                        total.stat2 = (int)a1;
                        a2 = total.val3 * 100 / ((double)total.total);
                        total.stat3 = (int)a2;
                        a3 = total.val4 * 100 / ((double)total.total);
                        total.stat4 = (int)a3;
                        a4 = total.val5 * 100 / ((double)total.total);
                        total.stat5 = (int)a4;
                        a5 = total.val6 * 100 / ((double)total.total);
                        total.stat6 = (int)a5;
                        a6 = total.val7 * 100 / ((double)total.total);
                        total.stat7 = (int)a6;
                        a7 = total.val8 * 100 / ((double)total.total);
                        total.stat8 = (int)a7;
                        a8 = total.val9 * 100 / ((double)total.total);
                        total.stat9 = (int)a8;
                        total.stat1 = 100 - total.stat2 - total.stat3 - total.stat4 - total.stat5 - total.stat6 - total.stat7 - total.stat8 - total.stat9;
                    }
                    break;
                case 10:
                    if (total != null && total.total != 0) {
                        double a1, a2, a3, a4, a5, a6, a7, a8, a9;
                        a1 = total.val2 * 100 / ((double)total.total);
                        total.stat2 = (int)a1;
                        a2 = total.val3 * 100 / ((double)total.total);
                        total.stat3 = (int)a2;
                        a3 = total.val4 * 100 / ((double)total.total);
                        total.stat4 = (int)a3;
                        a4 = total.val5 * 100 / ((double)total.total);
                        total.stat5 = (int)a4;
                        a5 = total.val6 * 100 / ((double)total.total);
                        total.stat6 = (int)a5;
                        a6 = total.val7 * 100 / ((double)total.total);
                        total.stat7 = (int)a6;
                        a7 = total.val8 * 100 / ((double)total.total);
                        total.stat8 = (int)a7;
                        a8 = total.val9 * 100 / ((double)total.total);
                        total.stat9 = (int)a8;
                        a9 = total.val10 * 100 / ((double)total.total);
                        total.stat10 = (int)a9;
                        total.stat1 = 100 - total.stat2 - total.stat3 - total.stat4 - total.stat5 - total.stat6 - total.stat7 - total.stat8 - total.stat9 - total.stat10;
                    }
                    break;
            }
        }

        //--------------------------------------------
        // alignment xxx% in string with 3 figures 
        //--------------------------------------------
        public string mf(int total) {
            // Pads a percentage to three characters so the report columns line up: 100 stays
            // "100", 42 becomes " 42" and 7 becomes "  7". The parameter shadows the total field.
            // The width is three only for values 0 to 100; for example, 150 gives " 150".
            string ret = "";

            if (total == 100) { ret = "100"; }
            else if (total < 10) { ret = "  "+total.ToString(); }
            else { ret=" "+total.ToString(); }

            return ret;
        }

        /// <summary>
        /// Tells whether event record s counted answer q, by testing the matching valq field for
        /// nonzero. Any q outside 1 to 10 matches no case and yields false. s is dereferenced, so
        /// it must not be null.
        /// </summary>
        public bool bonneQuestion(int q, TELREVEXStats s) {

            switch (q) {
                case 1: if (s.val1 != 0) { return true; } break;
                case 2: if (s.val2 != 0) { return true; } break;
                case 3: if (s.val3 != 0) { return true; } break;
                case 4: if (s.val4 != 0) { return true; } break;
                case 5: if (s.val5 != 0) { return true; } break;
                case 6: if (s.val6 != 0) { return true; } break;
                case 7: if (s.val7 != 0) { return true; } break;
                case 8: if (s.val8 != 0) { return true; } break;
                case 9: if (s.val9 != 0) { return true; } break;
                case 10: if (s.val10 != 0) { return true; } break;
            }

            return false;
        }

        // add in the text the association between question and the written answers provided
        // by the client on his phone
        public string chercheAnswers(string res, int question) {

            // Returns res unchanged when there are no records, or when no record for this answer
            // carries text. The "answers:" heading is therefore added only when at least one text
            // exists.
            string ret = res;
            if (this.stats != null && this.stats.Count > 0) {
                bool trouve = false;
                // The first pass only checks that some text exists, stopping at the first match.
                for (int k=0;k<this.stats.Count;k++) {
                    if (bonneQuestion(question, this.stats[k])) {
                        if (this.stats[k].answer != "") {
                            trouve = true;
                            break;
                        }
                    }
                }
                if (trouve == true) {
                    // construction liste des reponses sans tenir compte des valeurs vides
                    List<statAnswer> liste = new List<statAnswer>();
                    // The second pass groups identical texts. Each text is compared, with exact
                    // case-sensitive string equality, against the list built so far; a match
                    // increments fois, otherwise a new entry with count 1 is appended. The work
                    // grows with the number of distinct texts times the number of records.
                    for (int k=0;k<this.stats.Count;k++) {
                        if (bonneQuestion(question, this.stats[k])) {
                            if (this.stats[k].answer != "") {
                                int j;
                                for (j=0;j<liste.Count;j++) {
                                    if (this.stats[k].answer==liste[j].ans) {
                                        liste[j].fois++;
                                        break;
                                    }
                                }
                                // j reaches liste.Count only when the inner loop finished without
                                // a break, meaning the text was not listed yet.
                                if (j>=liste.Count) {
                                    statAnswer li=new statAnswer();
                                    li.ans = this.stats[k].answer;
                                    li.fois = 1;
                                    liste.Add(li);
                                }
                            }
                        }
                    }
                    // Sort with no argument uses statAnswer's default comparison, so the listing
                    // order is whatever that type defines.
                    liste.Sort();
                    ret += "\t\tanswers:\r\n";
                    for (int k = 0; k < liste.Count; k++) {
                        // Example: replies "late", "late" and "ok" print as "late (2 times)" and
                        // "ok"; a text seen once gets no count.
                        if (liste[k].fois>1) {
                            ret+="\t\t" + liste[k].ans+" ("+liste[k].fois+" times)\r\n";
                        } else {
                            ret += "\t\t" + liste[k].ans + "\r\n";
                        }
                    }
                }                
            }           

            return ret;
        }


        // export in 'esm' ESM format and print
        // first line:   question objet
        // second lines: statistics for each answer
        //---------------------------------------
        public string exporte(int mode, int esm) {

            // The percent strings stay empty when no totals are attached, so each line then starts
            // with a bare "%". Values are taken as traiteStats last left them; nothing is
            // recomputed here.
            string out1 = "";
            string out2 = "";
            string out3 = "";
            string out4 = "";
            string out5 = "";
            string out6 = "";
            string out7 = "";
            string out8 = "";
            string out9 = "";
            string out10 = "";

            if (total != null) {
                out1 = mf(total.stat1);
                out2 = mf(total.stat2);
                out3 = mf(total.stat3);
                out4 = mf(total.stat4);
                out5 = mf(total.stat5);
                out6 = mf(total.stat6);
                out7 = mf(total.stat7);
                out8 = mf(total.stat8);
                out9 = mf(total.stat9);
                out10 = mf(total.stat10);
            }

            // Same title line as prepareExporte, e.g. "Question 5: " plus the name; every line in
            // these outputs ends with \r\n.
            string writer = "Question " + this.id + ": " + this.name + "\r\n";

            // Type 0 prints a fixed scale whose labels depend on snumber, and any snumber outside
            // 2 to 5 prints no answer lines at all. The first label receives stat1, the share that
            // took the remainder in traiteStats.
            if (this.type == 0) {
                switch (snumber) {
                    case 2:
                        writer += out1 + "% \tgood/yes\r\n";
                        writer += out2 + "% \tbad/no\r\n";
                        break;
                    case 3:
                        writer += out1 + "% \tgood\r\n";
                        writer += out2 + "% \tmedium\r\n";
                        writer += out3 + "% \tbad\r\n";
                        break;
                    case 4:
                        writer += out1 + "% \tvery good\r\n";
                        writer += out2 + "% \tgood\r\n";
                        writer += out3 + "% \tbad\r\n";
                        writer += out4 + "% \tvery bad\r\n";
                        break;
                    case 5:
                        writer += out1 + "% \tvery good\r\n";
                        writer += out2 + "% \tgood\r\n";
                        writer += out3 + "% \tmedium\r\n";
                        writer += out4 + "% \tbad\r\n";
                        writer += out5 + "% \tvery bad\r\n";
                        break;
                }
            } else {
                // Other types list each filled answer with its percentage, followed by the grouped
                // text replies for that same answer number. The report therefore interleaves
                // percentages and replies.
                if (answer1 != "") {
                    writer = writer + out1 + "% \t" + answer1 + "\r\n";
                    writer = chercheAnswers(writer, 1);
                }
                if (answer2 != "") {
                    writer = writer + out2 + "% \t" + answer2 + "\r\n";
                    writer = chercheAnswers(writer, 2);
                }
                if (answer3 != "") {
                    writer = writer + out3 + "% \t" + answer3 + "\r\n";
                    writer = chercheAnswers(writer, 3);
                }
                if (answer4 != "") {
                    writer = writer + out4 + "% \t" + answer4 + "\r\n";
                    writer = chercheAnswers(writer, 4);
                }
                if (answer5 != "") {
                    writer = writer + out5 + "% \t" + answer5 + "\r\n";
                    writer = chercheAnswers(writer, 5);
                }
                if (answer6 != "") {
                    writer = writer + out6 + "% \t" + answer6 + "\r\n";
                    writer = chercheAnswers(writer, 6);
                }
                if (answer7 != "") {
                    writer = writer + out7 + "% \t" + answer7 + "\r\n";
                    writer = chercheAnswers(writer, 7);
                }
                if (answer8 != "") {
                    writer = writer + out8 + "% \t" + answer8 + "\r\n";
                    writer = chercheAnswers(writer, 8);
                }
                if (answer9 != "") {
                    writer = writer + out9 + "% \t" + answer9 + "\r\n";
                    writer = chercheAnswers(writer, 9);
                }
                if (answer10 != "") {
                    writer = writer + out10 + "% \t" + answer10 + "\r\n";
                    writer = chercheAnswers(writer, 10);
                }
            }

            // esm selects the wording of the event count line: 0 gives the French wording and any
            // other value gives English. Both fall back to a no-event line when total is null.
            if (esm == 0) {
                if (total != null) {
                    writer += "Nbre d'événements=" + total.total.ToString() + "\r\n";
                } else {
                    writer += "No event\r\n";
                }
            } else {
                if (total != null) {
                    writer += "Events number=" + total.total.ToString() + "\r\n";
                } else {
                    writer += "No Event\r\n";
                }
            }

            // export also the raw datas
            if (mode == 1) {
                // Only mode 1 appends the raw records, one original line each, under a Datas
                // heading after a blank line. Nothing is added when stats is null or empty.
                if (this.stats != null) {
                    if (this.stats.Count>0) {
                        writer += "\r\n";
                        writer += "Datas\r\n";
                        for (int i = 0; i < this.stats.Count; i++) {
                            writer = writer + this.stats[i].original + "\r\n";
                        }
                    }
                }
            }

            return writer;
        }

        // header of the export:
        // first line:   question objet
        // next lines:   answers and column titles
        //---------------------------------------
        public string prepareExporte() {

            // Header for the semicolon table that exporte1 fills row by row. Its columns must stay
            // in the same order, and under the same conditions, as the cells exporte1 writes.
            string writer = "Question " + this.id + ": " + this.name + "\r\n";

            // For type 0 the column titles are the scale labels. If snumber is outside 2 to 5, the
            // title row ends after "events number" without a line break.
            if (this.type == 0) {
                writer += "date;events number";
                switch (snumber) {
                    case 2:
                        writer += ";good/yes";
                        writer += ";bad/no\r\n";
                        break;
                    case 3:
                        writer += ";good";
                        writer += ";medium";
                        writer += ";bad\r\n";
                        break;
                    case 4:
                        writer += ";very good";
                        writer += ";good";
                        writer += ";bad";
                        writer += ";very bad\r\n";
                        break;
                    case 5:
                        writer += ";very good";
                        writer += ";good";
                        writer += ";medium";
                        writer += ";bad";
                        writer += ";very bad\r\n";
                        break;
                }
            } else {
                // Other types first print a legend mapping R1 to R10 to the answer texts, then a
                // title row with one R column per filled answer. With answers 1, 2 and 4 filled,
                // the row is date;events number;R1;R2;R4.
                if (answer1 != "") {
                    writer = writer + "R1:" + answer1 + "\r\n";
                }
                if (answer2 != "") {
                    writer = writer + "R2:" + answer2 + "\r\n";
                }
                if (answer3 != "") {
                    writer = writer + "R3:" + answer3 + "\r\n";
                }
                if (answer4 != "") {
                    writer = writer + "R4:" + answer4 + "\r\n";
                }
                if (answer5 != "") {
                    writer = writer + "R5:" + answer5 + "\r\n";
                }
                if (answer6 != "") {
                    writer = writer + "R6:" + answer6 + "\r\n";
                }
                if (answer7 != "") {
                    writer = writer + "R7:" + answer7 + "\r\n";
                }
                if (answer8 != "") {
                    writer = writer + "R8:" + answer8 + "\r\n";
                }
                if (answer9 != "") {
                    writer = writer + "R9:" + answer9 + "\r\n";
                }
                if (answer10 != "") {
                    writer = writer + "R10:" + answer10 + "\r\n";
                }
                writer += "date;events number";
                if (answer1 != "") {
                    writer += ";R1";
                }
                if (answer2 != "") {
                    writer += ";R2";
                }
                if (answer3 != "") {
                    writer += ";R3";
                }
                if (answer4 != "") {
                    writer += ";R4";
                }
                if (answer5 != "") {
                    writer += ";R5";
                }
                if (answer6 != "") {
                    writer += ";R6";
                }
                if (answer7 != "") {
                    writer += ";R7";
                }
                if (answer8 != "") {
                    writer += ";R8";
                }
                if (answer9 != "") {
                    writer += ";R9";
                }
                if (answer10 != "") {
                    writer += ";R10";
                }
                writer += "\r\n";
            }

            return writer;
        }

        // export in 'esm' ESM format and print - date + la reponse evt + issues concernees
        //---------------------------------------
        public string exporte1(DateTime dt, ref printIssue pi) {

            // Cells built by mf keep their leading spaces, so a 7 percent share is written as "
            // 7%" inside its field.
            string out1 = "";
            string out2 = "";
            string out3 = "";
            string out4 = "";
            string out5 = "";
            string out6 = "";
            string out7 = "";
            string out8 = "";
            string out9 = "";
            string out10 = "";

            if (total != null) {
                out1 = mf(total.stat1);
                out2 = mf(total.stat2);
                out3 = mf(total.stat3);
                out4 = mf(total.stat4);
                out5 = mf(total.stat5);
                out6 = mf(total.stat6);
                out7 = mf(total.stat7);
                out8 = mf(total.stat8);
                out9 = mf(total.stat9);
                out10 = mf(total.stat10);
            }

            // pi is passed by ref and always receives the date. It receives the event count and
            // the ten percentages only when totals exist; otherwise it keeps its earlier values.
            pi.dt = dt;

            // A fixed fr-FR culture with the dd/MM/yyyy pattern keeps the date column the same,
            // with slashes, whatever the machine's culture settings are.
            System.Globalization.CultureInfo fr = new System.Globalization.CultureInfo("fr-FR");
            string writer = dt.ToString("dd/MM/yyyy", fr);
            if (total!=null) {
                pi.nbreEvent = total.total;
                writer += ";" + total.total;
                pi.total1 = total.stat1;
                pi.total2 = total.stat2;
                pi.total3 = total.stat3;
                pi.total4 = total.stat4;
                pi.total5 = total.stat5;
                pi.total6 = total.stat6;
                pi.total7 = total.stat7;
                pi.total8 = total.stat8;
                pi.total9 = total.stat9;
                pi.total10 = total.stat10;
            } else {
                // Without totals the count cell is 0 and the percentage cells written below are
                // bare "%".
                writer += ";0";
            }

            // Cell selection mirrors prepareExporte: scale cells for type 0 with snumber 2 to 5,
            // otherwise one cell per filled answer. Header and rows thus keep the same column
            // count.
            if (this.type == 0) {
                switch (snumber) {
                    case 2:
                        writer = writer + ";" + out1+"%";
                        writer = writer + ";" + out2 + "%";
                        break;
                    case 3:
                        writer = writer + ";" + out1 + "%";
                        writer = writer + ";" + out2 + "%";
                        writer = writer + ";" + out3 + "%";
                        break;
                    case 4:
                        writer = writer + ";" + out1 + "%";
                        writer = writer + ";" + out2 + "%";
                        writer = writer + ";" + out3 + "%";
                        writer = writer + ";" + out4 + "%";
                        break;
                    case 5:
                        writer = writer + ";" + out1 + "%";
                        writer = writer + ";" + out2 + "%";
                        writer = writer + ";" + out3 + "%";
                        writer = writer + ";" + out4 + "%";
                        writer = writer + ";" + out5 + "%";
                        break;
                }
            } else {
                if (answer1 != "") {
                    writer = writer + ";" + out1 + "%";
                }
                if (answer2 != "") {
                    writer = writer + ";" + out2 + "%";
                }
                if (answer3 != "") {
                    writer = writer + ";" + out3 + "%";
                }
                if (answer4 != "") {
                    writer = writer + ";" + out4 + "%";
                }
                if (answer5 != "") {
                    writer = writer + ";" + out5 + "%";
                }
                if (answer6 != "") {
                    writer = writer + ";" + out6 + "%";
                }
                if (answer7 != "") {
                    writer = writer + ";" + out7 + "%";
                }
                if (answer8 != "") {
                    writer = writer + ";" + out8 + "%";
                }
                if (answer9 != "") {
                    writer = writer + ";" + out9 + "%";
                }
                if (answer10 != "") {
                    writer = writer + ";" + out10 + "%";
                }
            }

            // Each call yields exactly one row terminated by \r\n.
            writer += "\r\n";

            return writer;
        }

        //---------------------------------
        public TVIssue copie() {

            // Copies only the fields that are serialized. stats, total and the other
            // non-serialized fields stay at their defaults, so the copy needs totals attached
            // before traiteStats or the exporters can show figures.
            TVIssue p = new TVIssue();

            p.id = this.id;
            p.type = this.type;
            p.flagAnswer = this.flagAnswer;
            p.snumber = this.snumber;
            p.name = this.name;

            p.answer1 = answer1;
            p.answer2 = answer2;
            p.answer3 = answer3;
            p.answer4 = answer4;
            p.answer5 = answer5;
            p.answer6 = answer6;
            p.answer7 = answer7;
            p.answer8 = answer8;
            p.answer9 = answer9;
            p.answer10 = answer10;

            return p;
        }

    }
}
