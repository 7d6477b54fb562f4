/*
 * Tallies comma-separated survey answer lines into per-question counts, filtered by a date window
 * and a device, and turns those counts into text reports. It also holds XML-serialized settings
 * and some plain data records. Survey must get its input through traiteFile, which keeps the split
 * lines. retraiteFile then replays those lines for a new window. exporte relies on that replay to
 * build day-by-day sections and then replays again with the caller's saved window. GeneralParams
 * writes itself to, and reads itself from, indented UTF-8 XML through XmlSerializer, using a file
 * or a string. TELREVEXRoomEvent can copy its fields and can compare itself field by field,
 * logging the first difference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace QuaviZo.sources
{
    /// <summary>
    /// XmlSerializer writes each public field that lacks XmlIgnore. The XmlIgnore fields hold
    /// per-run state (window, mode, device, raw lines, poll) and are rebuilt by each traiteFile or
    /// retraiteFile call.
    /// </summary>
    [XmlRoot("Survey")]
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class Survey
    {
        public string title = "";
        public string guid = "";
        public string designName = "";
        public int maxid = 0;
        public string thanks = "";
        public int designID;
        public bool showStats;
        public bool showPie;
        public int defaultStats = 0;
        /// <summary>
        /// Session parameter names. exporte pairs myParams[i] with a session's paramsList[i] and
        /// stops at the shorter of the two lists. When this list is empty, the whole poll part of
        /// the report is skipped.
        /// </summary>
        public List<string> myParams = new List<string>();
        /// <summary>
        /// Questions that traiteLigne tallies into. A line lands on every issue whose id equals the
        /// line's question id, so duplicate ids count the same line more than once.
        /// </summary>
        public List<TVIssue> issues = new List<TVIssue>();
        public string users = "";
        public int rapportEvery = 0;
        public string jobDescription = "";
        [XmlIgnore]
        public int oldRapportEvery = 0;
        public int rapportType = 0;
		public int rapportType1 = 0;
        public string excelFilename = "";
        public int logoID;
        public int jobID;
        [XmlIgnore]
        public ScheduledJobs curGroup = null;
        //traduc
        [XmlIgnore]
        public string traduc1 = "";
        public string traduc2 = "";
        public string traduc3 = "";
        public string traduc4 = "";
        public string traduc5 = "";
        public string traduc6 = "";
        public string traduc7 = "";
        public string traduc8 = "";
        public string traduc9 = "";


		[XmlIgnore]
		public string[] lines;
        [XmlIgnore]
        public DateTime dateFrom = DateTime.Now;
        [XmlIgnore]
        public DateTime dateTo = DateTime.Now;
        [XmlIgnore]
        public int mode = 0;
        [XmlIgnore]
        public int deviceID = 0; //0: tous
        [XmlIgnore]
        public string deviceName = "";
        [XmlIgnore]
        public poll myPoll = null;

        /// <summary>
        /// Gives every issue a new stats list and total so that a replay starts from zero. Without
        /// this, retraiteFile would add onto the previous window's counts.
        /// </summary>
        public void resetStats()
        {
            if (issues.Count > 0)
            {
                for (int a = 0; a < issues.Count; a++)
                {
                    issues[a].stats = new List<TELREVEXStats>();
                    issues[a].total = new TELREVEXStatsTotal();
                }
            }
        }
        /// <summary>
        /// Runs after all lines are tallied. It hands traduc5 and traduc6 to each issue before that
        /// issue summarizes its own stats.
        /// </summary>
        public void traiteStats()
        {
            if (issues.Count > 0)
            {
                for (int a = 0; a < issues.Count; a++)
                {
                    issues[a].traduc5 = this.traduc5;
                    issues[a].traduc6 = this.traduc6;
                    issues[a].traiteStats();
                }
            }
        }
        /// <summary>
        /// Rebuilds the tallies from the kept lines for a new window, mode and device. exporte uses
        /// it with mode 5 and a one-day window for each day, then again to restore the caller's
        /// window. Any exception is printed and swallowed, which leaves the tallies only partly
        /// rebuilt.
        /// </summary>
        public void retraiteFile(DateTime from, DateTime dateto, int _mode, int _deviceID, string deviceNameT)
        {
            try
            {
                this.dateTo = dateto;
                this.dateFrom = from;
                this.mode = _mode;
                this.deviceID = _deviceID;
                this.deviceName = deviceNameT;
                resetStats();
                if (this.lines.Length > 0)
                {
                    for (int a = 0; a < lines.Length; a++)
                    {
                        traiteLigne(lines[a], this.deviceID);
                    }
                }
                traiteStats();

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("error: " + ex.Message.ToString());
            }
        }


		/// <summary>
		/// Stores the window, strips every '\r' from xml, splits it on '\n' and tallies each line.
		/// It does not call resetStats, so counts already in the issues are added to. An empty xml
		/// gives one empty line, which traiteLigne skips.
		/// </summary>
		public void traiteFile(string xml, DateTime from, DateTime dateto, int _mode, int _deviceID, string deviceNameT)
		{
			try
			{
                this.dateTo = dateto;
                this.dateFrom = from;
                this.mode = _mode;
                this.deviceID = _deviceID;
                this.deviceName = deviceNameT;
                lines = xml.Replace("\r", "").Split('\n');
				if (lines.Length > 0)
				{
					for (int a = 0; a < lines.Length; a++)
					{
						traiteLigne(lines[a], this.deviceID);
					}
				}
				traiteStats();
                
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("error: " + ex.Message.ToString());
			}
		}
		/// <summary>
		/// Expects "device,timestamp,question,answer[,free text]". For example,
		/// "7,&lt;timestamp&gt;,12,2,nice, thanks" gives device 7, question 12, answer 2 and free
		/// text "nice, thanks". The device filter uses the deviceID parameter, not the field; both
		/// callers pass the field's value. Lines that are malformed, use an unknown question, or
		/// fall outside the window or device are dropped without any message.
		/// </summary>
		public void traiteLigne(string ligne1, int deviceID)
		{
            // ParseExact treats '/' in the format as the culture's date separator. fr-FR uses '/',
            // so the dotted timestamps, once dots become slashes, match the format.
            System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("fr-FR");
			string ligne = ligne1;
			// Empty lines, such as the one a trailing newline leaves after Split, are ignored.
			if (ligne == null || ligne == "")
				return;
			// Each of the first three commas is consumed in turn. A line with fewer than three
			// commas matches no branch and is ignored.
			int virgule = ligne.IndexOf(',');
			if (virgule != -1)
			{
				string valueID = ligne.Substring(0, virgule);
				ligne = ligne.Substring(virgule + 1);
				virgule = ligne.IndexOf(',');
				if (virgule != -1)
				{
					string val = ligne.Substring(0, virgule);
					ligne = ligne.Substring(virgule + 1);

					virgule = ligne.IndexOf(',');
					if (virgule != -1)
					{
                        string freetext = "";
						string issue = ligne.Substring(0, virgule);
                        string reponse = ligne.Substring(virgule + 1);

						// Only the first comma after the answer splits it off, so the free text
						// can itself contain commas.
						if (reponse.Contains(','))
						{
							virgule = reponse.IndexOf(',');
							if (virgule != -1)
							{
								freetext = reponse.Substring(virgule + 1);
								reponse = reponse.Substring(0, virgule);
							}
						}

						// A question id that cannot be parsed stays 0. The issueID > 0 test then
						// rejects the line.
						int issueID = 0;
						try
						{
							issueID = int.Parse(issue);
						}
						catch { }
						if (issueID > 0)
						{
							for (int a = 0; a < this.issues.Count; a++)
							{
								if (this.issues[a].id == issueID)
								{
									// A device field that cannot be parsed becomes 0. That never
									// equals a nonzero filter, so such lines survive only when
									// deviceID is 0.
									int id = 0;
									try
									{
										id = int.Parse(valueID);
									}
									catch { }
									// An answer that cannot be parsed becomes 0 and is counted as
									// the first choice (val1).
									int rep = 0;
									try
									{
										rep = int.Parse(reponse);
									}
									catch { }
 
									DateTime dt = DateTime.Now;
									bool opkDate1 = false;
									try
									{
										val = val.Replace('.', '/');
										// Month and day may have one or two digits, but the time
										// must be two-digit 24-hour. A parse failure leaves
										// opkDate1 false, and the line is dropped.
										dt = DateTime.ParseExact(val, "yyyy/M/d HH:mm:ss", provider);
										opkDate1 = true;
									}
									catch
									{
                                    }

									if (opkDate1)
									{
                                        opkDate1 = false;
										int _mode = this.mode;
										// Both bounds are inclusive, so in the one-day windows
										// built by exporte, a line stamped exactly at midnight
										// counts for the day before and for that day.
										switch (_mode)
										{
											case 5:
											case 6:
                                                {
                                                    if (dt >= this.dateFrom && dt <= this.dateTo)
                                                        opkDate1 = true;
                                                    break;
                                                }
											default:
                                                {
                                                    if (dt >= this.dateFrom)
                                                    {
                                                        opkDate1 = true;
                                                    }
                                                    break;
                                                }
										}
										if (opkDate1 && deviceID != 0 && id != deviceID)
										{
											opkDate1 = false;
										}
										if (opkDate1)
										{
											TELREVEXStats ts = new TELREVEXStats();
                                            ts.original = ligne1;
											ts.deviceID = id;
											ts.dt = dt;
                                            ts.answer = freetext;
											// Answers 0–9 map to val1–val10 and each also raises
											// total.total. Any other answer still adds ts to stats
											// but with no value set and no total change.
											switch (rep)
											{
												case 0: ts.val1 = 1; this.issues[a].total.val1++;this.issues[a].total.total++; break;
												case 1: ts.val2 = 1; this.issues[a].total.val2++;this.issues[a].total.total++; break;
												case 2: ts.val3 = 1; this.issues[a].total.val3++;this.issues[a].total.total++; break;
												case 3: ts.val4 = 1; this.issues[a].total.val4++;this.issues[a].total.total++; break;
                                                case 4: ts.val5 = 1; this.issues[a].total.val5++;this.issues[a].total.total++; break;
                                                case 5: ts.val6 = 1; this.issues[a].total.val6++;this.issues[a].total.total++; break;
											    case 6: ts.val7 = 1; this.issues[a].total.val7++;this.issues[a].total.total++; break;
												case 7: ts.val8 = 1; this.issues[a].total.val8++;this.issues[a].total.total++; break;
												case 8: ts.val9 = 1; this.issues[a].total.val9++;this.issues[a].total.total++; break;
												case 9: ts.val10 = 1; this.issues[a].total.val10++;this.issues[a].total.total++; break;
											}
											this.issues[a].stats.Add(ts);
										}
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Builds the window line of the report header. Mode 5 gives traduc7 plus dateFrom, and
		/// mode 6 gives traduc8, dateFrom, traduc9 and dateTo. In mode 6, dateTo uses the thread's
		/// current culture short date instead of fr-FR.
		/// </summary>
		public string depuis()
		{
            System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("fr-FR");
            string exporte = "";
			int _mode = this.mode;
			switch (_mode)
			{
                case 5:
                    exporte += traduc7 + this.dateFrom.ToString("dd/MM/yyyy", provider);
					break;
                case 6:
					exporte += traduc8 + this.dateFrom.ToString("dd/MM/yyyy",provider) + traduc9 + this.dateTo.ToShortDateString();					
					break;
				default:
                    {
                        // Any dateFrom earlier than 19 years before now is shown as traduc2 with
                        // no date. Later ones get traduc1 plus the date as dd/MM/yyyy.
                        DateTime d1900=DateTime.Now;
                        d1900 = d1900.AddYears(-19);
                        if (this.dateFrom > d1900)
						    exporte += traduc1+this.dateFrom.ToString("dd/MM/yyyy",provider);
					    else exporte += traduc2;
					    break;
                    }
			}
			return exporte;
		}
		/// <summary>
		/// Returns traduc3 followed by the device name, or traduc4 alone when the name is empty.
		/// </summary>
		public string device()
		{
			string exporte = "";
			if (this.deviceName != "")
				exporte += traduc3 + this.deviceName;
			else exporte += traduc4;
			return exporte;
		}
		/// <summary>
		/// Tests bit number bit (0–9) of flag. For example, bit 3 with flag 0x0A checks 0x8 and
		/// returns true. Any bit outside 0–9 returns false.
		/// </summary>
		public bool getFlagAnswer(int bit, int flag)
		{
			switch (bit)
			{
				case 0: if ((flag & 0x1) != 0) return true; break;
				case 1: if ((flag & 0x2) != 0) return true; break;
				case 2: if ((flag & 0x4) != 0) return true; break;
				case 3: if ((flag & 0x8) != 0) return true; break;
				case 4: if ((flag & 0x10) != 0) return true; break;
				case 5: if ((flag & 0x20) != 0) return true; break;
				case 6: if ((flag & 0x40) != 0) return true; break;
				case 7: if ((flag & 0x80) != 0) return true; break;
				case 8: if ((flag & 0x100) != 0) return true; break;
				case 9: if ((flag & 0x200) != 0) return true; break;
			}
			return false;
		}
		/// <summary>
		/// Returns the full report text. esm 0 adds the window and device header lines. Modes 0 and
		/// 1 let each issue format itself. Mode 2 lists every issue per day, from today back to
		/// dateFrom. Mode 3 lists, for each issue, one entry per day through exporte1 and adds a
		/// printIssue to pil for each. Modes 4 and 5 behave like 2 and 3 but skip days with no
		/// answers.
		/// </summary>
		public string exporte(int modeE,ref List<printIssue> pil,int esm)
		{
			int issue, param, pas, i2;
            // Poll sessions are accepted when their first stat date is up to one day past dateTo.
            DateTime dateToDuplicate = this.dateTo.AddDays(1);
            string exporte = "";
            bool modeRepartition = false;
			if (esm == 0)
			{
                exporte = depuis();
				exporte += "\r\n";
				exporte += device();
				exporte += "\r\n";
			}
			
			exporte += "\r\n";
			// For example, modeE 5 becomes 3 with modeRepartition set, so only days with at least
			// one counted answer are written.
			if ((modeE == 4) || (modeE == 5))
			{
				modeE = modeE - 2;
				modeRepartition = true;
			}
			if (this.issues.Count > 0)
			{
				switch (modeE)
				{
					case 0:
						for (issue = 0; issue < this.issues.Count; issue++)
						{
							exporte += this.issues[issue].exporte(modeE, esm);
							exporte += "\r\n";
						}
						break;
					case 1:
						for (issue = 0; issue < this.issues.Count; issue++)
						{
							exporte += this.issues[issue].exporte(modeE, esm);
							exporte += "\r\n";
						}
						break;
					case 2:
                        // Saves the window because each per-day retraiteFile overwrites it. It is
                        // restored after the loop.
                        DateTime dfrom, dto;
						int me, did;
						dfrom = this.dateFrom;
						dto = this.dateTo;
						me = this.mode;
						did = this.deviceID;
						DateTime dateCur=DateTime.Now;
                        // Midnight today, the first one-day window. Days run backwards until the
                        // window start passes dfrom.
                        dateCur = new DateTime(dateCur.Year, dateCur.Month, dateCur.Day);
                        if (dfrom <= dateCur)
                        {
                            while (dateCur >= dfrom)
                            {
                                this.retraiteFile(dateCur, dateCur.AddDays(1), 5/*mode depuis dateFrom*/, did,this.deviceName);
                                bool gotStat = true;
                                // In repartition mode, a day is printed only when at least one
                                // issue counted an answer in it.
                                if (modeRepartition)
                                {
                                    gotStat = false;
                                    for (issue = 0; issue < this.issues.Count; issue++)
                                    {
                                        if (this.issues[issue].total != null && this.issues[issue].total.total > 0)
                                        {
                                            gotStat = true;
                                            break;
                                        }
                                    }
                                }
                                if (gotStat)
                                {
									System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("fr-FR");
                                    exporte += traduc7 + dateCur.ToString("dd/MM/yyyy",provider) + "\r\n";
                                    for (issue = 0; issue < this.issues.Count; issue++)
                                    {
                                        exporte += this.issues[issue].exporte(modeE, esm);
                                        exporte += "\r\n";
                                    }
                                    exporte += "\r\n";
                                    exporte += "\r\n";
                                }
                                dateCur=dateCur.AddDays(-1);
                            }
                        }
                        // Replays the saved window so that the tallies and fields match what the
                        // caller set before exporte. Without this, the object would hold only the
                        // last day's counts.
                        this.retraiteFile(dfrom, dto, me/*mode*/, did,this.deviceName);
						break;
					case 3:
						dfrom = this.dateFrom;
						dto = this.dateTo;
						me = this.mode;
						did = this.deviceID;
						dateCur=DateTime.Now;
                        dateCur = new DateTime(dateCur.Year, dateCur.Month, dateCur.Day);
                        if (dfrom <= dateCur)
                        {
                            // Issues form the outer loop and days the inner one, so the kept lines
                            // are replayed once per issue per day. Each day's counts are read only
                            // for the current issue.
                            for (issue = 0; issue < this.issues.Count; issue++)
                            {
                                DateTime dateCurT = dateCur;
								exporte += this.issues[issue].prepareExporte();
                                while (dateCurT >= dfrom)
                                {
									this.retraiteFile(dateCurT, dateCurT.AddDays(1), 5/*mode depuis dateFrom*/, did,this.deviceName);
                                    bool gotStat=true;
                                    if (modeRepartition)
                                    {
                                        gotStat = false;
                                        if (issues[issue].total != null && issues[issue].total.total > 0)
                                        {
                                            gotStat = true;
                                        }
                                    }
                                    if (gotStat)
                                    {
                                        printIssue pi = new printIssue();
                                        // exporte1 fills pi for this issue and day. Every printed
                                        // entry adds its pi to pil when pil is not null.
                                        exporte += this.issues[issue].exporte1(dateCurT,ref pi);
                                        if (pil != null)
    									    pil.Add(pi);
									}
                                    dateCurT = dateCurT.AddDays(-1);
                                }
								exporte += "\r\n";
                            }
                        }
                            this.retraiteFile(dfrom, dto, me/*mode*/, did,this.deviceName);
						break;
	
				}
			}
			if (this.myPoll != null && this.myPoll.sessions.Count > 0 && this.myParams.Count > 0)
			{
				for (pas = 0; pas < this.myPoll.sessions.Count; pas++)
				{
					session s = this.myPoll.sessions[pas];
					// A session's date is its first stat's date. A session with no stats keeps the
					// fallback date, which passes the check only if dateFrom is no later than that
					// date.
					DateTime dateCheck = new DateTime(1900, 1, 1);
					if (s.statsList.Count > 0)
					{
						dateCheck = s.statsList[0].date;
					}
					if (dateCheck >= this.dateFrom && dateCheck <= dateToDuplicate)
					{
						// Writes "name: value" lines for the parameters both lists have.
						for (param = 0; param < this.myParams.Count && param < s.paramsList.Count; param++)
							exporte += myParams[param] + ": " + s.paramsList[param] + "\r\n";
						for (issue = 0; issue < this.issues.Count; issue++)
						{
							TVIssue issueItem = this.issues[issue];
							// Only the first stat whose question parses to the issue id is
							// printed, because the break at the end of the match leaves the loop.
							for (int j = 0; j < s.statsList.Count; j++)
							{
								int issueId = 0;
								try
								{
									issueId = int.Parse(s.statsList[j].question);
								}
								catch { }
								if (issueId == issueItem.id)
								{
									stats st = s.statsList[j];
									exporte += "Question id " + issueId + ": " + issueItem.name + "\r\n";
									int reponse = 0;
									try
									{
										reponse = int.Parse(st.answer);
									}
									catch { }
									// Type 0 questions print a fixed wording chosen by snumber (2
									// to 5 choices). An answer outside that scale, or any other
									// snumber, prints nothing. Other types print answer1–answer10
									// for 0–9, with no tab before them.
									if (issueItem.type == 0)
									{
										if (issueItem.snumber == 2)
										{
											if (reponse == 0)
												exporte += "\tgood";
											if (reponse == 1)
												exporte += "\tbad";
										}
										if (issueItem.snumber == 3)
										{
											if (reponse == 0)
												exporte += "\tgood";
											if (reponse == 1)
												exporte += "\tmedium";
											if (reponse == 2)
												exporte += "\tbad";
										}
										if (issueItem.snumber == 4)
										{
											if (reponse == 0)
												exporte += "\tvery good";
											if (reponse == 1)
												exporte += "\tgood";
											if (reponse == 2)
												exporte += "\tbad";
											if (reponse == 3)
												exporte += "\tvery bad";
										}
										if (issueItem.snumber == 5)
										{
											if (reponse == 0)
												exporte += "\tvery good";
											if (reponse == 1)
												exporte += "\tgood";
											if (reponse == 2)
												exporte += "\tmedium";
											if (reponse == 3)
												exporte += "\tbad";
											if (reponse == 4)
												exporte += "\tvery bad";
										}
									}
									else
									{
										switch (reponse)
										{
											case 0:
												exporte += issueItem.answer1;
												break;
											case 1:
												exporte += issueItem.answer2;
												break;
											case 2:
												exporte += issueItem.answer3;
												break;
											case 3:
												exporte += issueItem.answer4;
												break;
											case 4:
												exporte += issueItem.answer5;
												break;
											case 5:
												exporte += issueItem.answer6;
												break;
											case 6:
												exporte += issueItem.answer7;
												break;
											case 7:
												exporte += issueItem.answer8;
												break;
											case 8:
												exporte += issueItem.answer9;
												break;
											case 9:
												exporte += issueItem.answer10;
												break;
										}
									}
									if (st.comment != "")
										exporte += "\t comment: " + st.comment;
									exporte += "\r\n";
									break;
								}
							}
						}
						exporte += "\r\n";
					}
				}
				// The header row is written once, before the first session that qualifies for the
				// table.
				bool fp = true;
				for (pas = 0; pas < this.myPoll.sessions.Count; pas++)
				{
					session s = this.myPoll.sessions[pas];
					// Unlike the listing above, this table needs a non-null, non-empty paramsList.
					// It also requires at least one stat, since the date comes from statsList[0].
					if (s.statsList.Count > 0 && s.paramsList != null && s.paramsList.Count > 0)
					{
						DateTime dateCheck = new DateTime(1900, 1, 1);
						dateCheck = s.statsList[0].date;
						if (dateCheck >= this.dateFrom && dateCheck <= dateToDuplicate)
						{
							if (fp)
							{
								fp = false;
								if (this.myParams.Count > 0)
								{
									exporte += "\r\n";
									// The header has the issue ids joined by ';'. An issue with a
									// nonzero flagAnswer gets an extra "answer" column, and the
									// parameter names follow. For example, ids 3 (flag 0) and 8
									// (flag 1) with parameter A give "3;8;answer;A".
									for (issue = 0; issue < this.issues.Count; issue++)
									{
										exporte += this.issues[issue].id;
										if (this.issues[issue].flagAnswer != 0)
											exporte += ";answer";
										if (issue < this.issues.Count - 1)
											exporte += ";";
									}
									for (param = 0; param < this.myParams.Count; param++)
										exporte += ";" + myParams[param];
									exporte += "\r\n";
								}
							}
							// One row per session, with cells in header order. For example, answer
							// 1 for issue 3, answer 2 with comment "ok" for issue 8, and parameter
							// "x" give "1;2;ok;x".
							for (issue = 0; issue < this.issues.Count; issue++)
							{
								int issueID = this.issues[issue].id;
								for (i2 = 0; i2 < s.statsList.Count; i2++)
								{
									int issueId = 0;
									try
									{
										issueId = int.Parse(s.statsList[i2].question);
									}
									catch { }
									if (issueId == issueID)
									{
										// The raw answer text is written. An issue with a nonzero
										// flagAnswer then gets its comment column, which stays
										// empty when the stat has no comment.
										exporte += s.statsList[i2].answer;
										if (this.issues[issue].flagAnswer == 0)
											break;
										if (s.statsList[i2].comment != "")
										{
											exporte += ";" + s.statsList[i2].comment;
											break;
										}
										else
											exporte += ";";
										break;
									}
								}
								// i2 reaches Count only when no stat matched, because every match
								// breaks out early. The row then gets -1, plus an empty comment
								// column for flagged issues, so the columns stay aligned with the
								// header.
								if (i2 >= s.statsList.Count)
								{
									exporte += "-1";
									if (this.issues[issue].flagAnswer != 0)
										exporte += ";";
								}
								if (issue < this.issues.Count - 1)
									exporte += ";";
							}
							for (param = 0; param < this.myParams.Count && param < s.paramsList.Count; param++)
								exporte += ";" + s.paramsList[param];
							exporte += "\r\n";
						}
					}
				}
			}
			
			return exporte;
		}
	}
	/// <summary>
	/// Per-day figures for one issue. Issue exporte1 fills them during exporte mode 3 or 5, and
	/// they are collected into the caller's list.
	/// </summary>
	[System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class printIssue
    {
        public DateTime dt;
        public int nbreEvent;
        public int total1;
        public int total2;
        public int total3;
        public int total4;
        public int total5;
        public int total6;
        public int total7;
        public int total8;
        public int total9;
        public int total10;
        public printIssue()
        {
        }
    }
    [XmlRoot("cinemaIssue")]
	[System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class cinemaIssue
    {
        public int id;
        public int mediaID;
    }
    [XmlRoot("Cinema")]
	[System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class Cinema
    {
        public string title = "";
        public string guid = "";
        public int maxid = 0;
        public List<cinemaIssue> issues = new List<cinemaIssue>();
    }
    /// <summary>
    /// The root element name is the tag that load and loadFromString patch with namespaces before
    /// deserializing.
    /// </summary>
    [XmlRoot("TELREVEXAwesomiumParams")]
	[System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class GeneralParams
    {
        public string username = "";
        public string password = "";
        public string urlAuthen = "";

        public string usernameT = "";
        public string passwordT = "";
        public string clickT = "";

        public string myJavascript = "";

        public int com = 0;
        public string command1 = "", command2 = "", command3 = "", command4 = "", command5 = "", command6 = "", command7 = "", command8 = "", command9 = "", command10 = "";
        public int var1 = 0, var2 = 0, var3 = 0, var4 = 0, var5 = 0, var6 = 0, var7 = 0, var8 = 0, var9 = 0, var10 = 0;
        public int delaiAffichage = 60;
        public int authType = 0;
        public int usernameID;
        public int passwordID;
        public int clickID;
        public int type = 0;
        public int cacheType = 0;
        public string authenText = "";
        public string authenText1 = "";
        public int engineType = 0;
        public int delayAfter = 0;
        public int inactivityDelay;
        public int Flags ;//flags
        public string commandLineSwitches = "";
        public List<ytDownloadedFile> ytFiles;

		/// <summary>
		/// Nested objects serialized with the settings. They stay null unless set or read back from
		/// XML.
		/// </summary>
		public Survey survey;
		public Cinema cinema;
        public GeneralParams()
        {
            com = 0;
            command1 = "";
            command2 = "";
            command3 = "";
            command4 = "";
            command5 = "";
            command6 = "";
            command7 = "";
            command8 = "";
            command9 = "";
            command10 = "";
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
        }
        public static string UTF8ByteArrayToString(byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(characters);
        }

        public static byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(pXmlString);
        }
        /// <summary>
        /// Serializes this object to indented UTF-8 XML in memory and decodes the bytes back to a
        /// string. On any error, it prints the message and returns "".
        /// </summary>
        public string saveMyXMLToString()
        {
            string xmlString = "";
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                var formatter = new XmlSerializer(this.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                formatter.Serialize(xmlTextWriter, this);
                xmlString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
            }
            catch (Exception ex)
            {
                Console.WriteLine("error:" + ex.Message.ToString());
            }
            return xmlString;
        }
        /// <summary>
        /// Uses the same serialization as saveMyXMLToString, then writes the text to filename.
        /// File.CreateText creates the file or overwrites it. Errors are printed and not rethrown.
        /// </summary>
        public static void SerializeObject(Object pObject, string filename)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();
                var xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());

                StreamWriter sw = File.CreateText(filename);
                sw.Write(XmlizedString);
                sw.Close();
                sw.Dispose();

            }
            catch (Exception ex)
            {
                Console.WriteLine("error:" + ex.Message.ToString());
            }
        }
		/// <summary>
		/// Uses this only for its type. It returns a new GeneralParams read from s, or null on any
		/// parse or serializer error.
		/// </summary>
		public GeneralParams loadFromString(string s)
		{
			GeneralParams ret = null;
			try
			{
				// Text saved without the standard xsi/xsd namespaces gets them added, along with
				// an XML declaration. This only applies when the root tag appears exactly as
				// "<TELREVEXAwesomiumParams>" with no attributes.
				if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
				{
					s = s.Replace("<TELREVEXAwesomiumParams>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><TELREVEXAwesomiumParams xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
				}
				ret = new GeneralParams();
				var formatter = new XmlSerializer(this.GetType());
				MemoryStream memoryStream = new MemoryStream(GeneralParams.StringToUTF8ByteArray(s));
				ret = (GeneralParams)formatter.Deserialize(memoryStream);
				}
			catch (Exception ex)
			{
				Console.WriteLine("error: " + ex.Message.ToString());
				ret = null;
			}
			return ret;
		}
        /// <summary>
        /// Reads the whole file, applies the same namespace patch as loadFromString and
        /// deserializes. It returns null on any error, including a missing file or bad XML. The
        /// object it is called on is left unchanged.
        /// </summary>
        public GeneralParams load(string fname)
        {
            GeneralParams ret = null;
            try
            {
                StreamReader sr = new StreamReader(fname);
                String xmlString = sr.ReadToEnd();
                sr.Close();
                if (xmlString.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    xmlString = xmlString.Replace("<TELREVEXAwesomiumParams>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><TELREVEXAwesomiumParams xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                ret = new GeneralParams();

                var formatter = new XmlSerializer(this.GetType());
                MemoryStream memoryStream = new MemoryStream(GeneralParams.StringToUTF8ByteArray(xmlString));
                ret = (GeneralParams)formatter.Deserialize(memoryStream);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message.ToString());
                ret = null;
            }
            return ret;
        }
        /// <summary>
        /// Saves this object to fname through SerializeObject and overwrites any existing file.
        /// </summary>
        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message.ToString());
            }

        }
    }
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class besatInfo
    {
        public int nbrePassage=0;
        public int nbreRestant=0;
        public bool presenceBase=false;
        public besatInfo()
        {
        }
    }
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class commandWS
    {
        public int com = 0;
        public int numCommande=0;
        public int module=0;
        public int sourceID=0;
        public List<int> destID;
        public int v1 = 0, v2 = 0, v3 = 0;
        public string s1, s2, s3;
        public long ticks = 0;
    }
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class TELREVEXRoomEvent
    {
        public int id;
        public string name = "";
        public string description = "";
        public string room_name = "";
        public string start_time = "";
        public string end_time = "";
        public string idEvent = "";
        public string author = "";
        public string participants = "";
        public string attachment1 = "";
        public string attachment2 = "";
        public string attachment3 = "";
        public string colorID = "";
        public string categories = "";
        public string location = "";
		public string alterName = "";
		public string recurrence = "";
		public string exception = "";
		public string recurringEventId = "";

		public DateTime startTime;
		public DateTime endTime;
		public bool confirmed = false;
        /// <summary>
        /// Removes CR, LF, tab and space characters. For example, "a b\r\nc" becomes "abc", so
        /// compare can treat descriptions that differ only in whitespace as equal.
        /// </summary>
        public string removeCR(string source)
        {
            return source.Replace("\r","").Replace("\n","").Replace("\t","").Replace(" ","");
        }
		/// <summary>
		/// Creates a new instance and assigns the fields listed below. Strings are immutable and
		/// DateTime is a value type, so the copy shares no mutable state with the source.
		/// </summary>
		public TELREVEXRoomEvent copie()
		{
			TELREVEXRoomEvent t = new TELREVEXRoomEvent();
			t.id = id;
			t.name = name;
			t.description = description;
			t.room_name = room_name;
			t.start_time = start_time;
			t.end_time = end_time;
			t.idEvent = idEvent;
			t.author = author;
			t.participants = participants;
			t.attachment1 = attachment1;
			t.attachment2 = attachment2;
			t.attachment3 = attachment3;
			t.colorID = colorID;
			t.categories = categories;
			t.location = location;
			t.alterName = alterName;
			t.recurrence = recurrence;
			t.startTime = startTime;
			t.endTime = endTime;
			t.confirmed = confirmed;

			return t;
		}
        /// <summary>
        /// Checks the fields below in order and stops at the first difference. It appends
        /// "field=mine != theirs" to debug and returns false. Matching all of them returns true. An
        /// exception, such as from a null b, is logged and gives false.
        /// </summary>
        public bool compare(TELREVEXRoomEvent b,ref string debug)
        {
            try
            {
                if (id != b.id)
                {
                    debug += "id=" + id + " != " + b.id + "\r\n";
                    return false;
                }
                if (confirmed != b.confirmed)
                {
                    debug += "confirmed=" + confirmed.ToString() + " != " + b.confirmed.ToString() + "\r\n";
                    return false;
                }
                if (name != b.name)
                {
                    debug += "name=" + name + " != " + b.name + "\r\n";
                    return false;
                }
                if (description != b.description)
                {
                    debug += "description=" + description + " != " + b.description + "\r\n";
                    // Both stripped forms are logged even when they match, so debug can hold
                    // description lines while the method still returns true.
                    string d1 = this.removeCR(description);
                    string d2 = this.removeCR(b.description);
                    debug += "d1=" + d1 + " d2=" + d2 + "\r\n";
                    if(d1!=d2)
                    return false;
                }
                if (room_name != b.room_name)
                {
                    debug += "room_name=" + room_name + " != " + b.room_name + "\r\n";
                    return false;
                }
                if (start_time != b.start_time)
                {
                    debug += "start_time=" + start_time + " != " + b.start_time + "\r\n";
                    return false;
                }
                if (end_time != b.end_time)
                {
                    debug += "end_time =" + end_time + " != " + b.end_time + "\r\n";
                    return false;
                }
                if (idEvent != b.idEvent)
                {
                    debug += "idEvent=" + idEvent + " != " + b.idEvent + "\r\n";
                    return false;
                }
                if (author != b.author)
                {
                    debug += "author=" + author + " != " + b.author + "\r\n";
                    return false;
                }
                if (participants != b.participants)
                {
                    debug += "participants =" + participants + " != " + b.participants + "\r\n";
                    return false;
                }
                if (attachment1 != b.attachment1)
                {
                    debug += "attachment1=" +attachment1 + " != " + b.attachment1 + "\r\n";
                    return false;
                }
                if (attachment2 != b.attachment2)
                {
                    debug += "attachment2=" + attachment2 + " != " + b.attachment2 + "\r\n";
                    return false;
                }
                if (attachment3 != b.attachment3)
                {
                    debug += "attachment3=" + attachment3 + " != " + b.attachment3 + "\r\n";
                    return false;
                }
                if (colorID != b.colorID)
                {
                    debug += "colorID=" + colorID + " != " + b.colorID + "\r\n";
                    return false;
                }
                if (categories != b.categories)
                {
                    debug += "categories=" + categories + " != " + b.categories + "\r\n";
                    return false;
                }
                if (location != b.location)
                {
                    debug += "location=" + location + " != " + b.location + "\r\n";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                debug += "compare roomEvent exception error:" + ex.Message.ToString() + "\r\n";
            }
            return false;
        }
    };
}
