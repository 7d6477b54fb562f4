/*
 * Declares XML-serializable data classes and the code that packs their extra settings into
 * strings, compares them and saves them. capteur and Batiment keep settings that XmlSerializer
 * skips (XmlIgnore) in Param1, as "key,value" pairs joined by '¤'. metArgument unpacks those pairs
 * into the fields and faitArgument rebuilds the string from them. faitArgument must therefore run
 * before saving and metArgument after loading, or those settings are lost. TELREVEXBooking gathers
 * room infos, room events, rlu entries and floors. It writes itself to a file with XmlSerializer,
 * reads that file back, and compares two instances through the nested compare methods, appending
 * the first difference found to a debug string.
 */
using System;
using System.Text;
using System.Net.Mail;
using System.Net.Mime;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Web;
using System.Web.Mvc;
using System.Web.Http;
using System.Web.Http.Results;
using System.Data;
using System.Web.UI;
using Microsoft.Exchange.WebServices.Data;
using System.Security.Cryptography;
using System.Net.Http;
using System.Net.Http.Headers;

using Microsoft.Graph;
using System.Reflection;

namespace QuaviZo.sources
{
  /// <summary>
  /// Holds one room's settings as public fields with non-null defaults, so XmlSerializer writes
  /// each of them and a new instance never holds null strings.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  public class TELREVEXRoomInfo
  {
    public int id = 0;
    public string calendarId = "";
    public string name = "";
    public int configId = 0;
    public int capacity = 0;
    public bool visio = false;
    public bool projector = false;
    public bool IWhiteboard = false;
    public bool Screen = false;
    public bool Computer = false;
    public string nearRooms = "";
    public string description = "";
    public string logo = "";
    public string roomEmail = "";
    public string bookinPolicyGroupList = "";
    public string floorPlan = "";
    public string floorPlanMask = "";
    public string floorPlan2 = "";
    public bool parfs = false;
    public bool parfsNot = false;
    public int logoID = 0;
    public int flags = 0;
    public bool occupancy = false; // gestion du statut d'occupation
    public int idBElt = 0;

    /// <summary>
    /// Checks fields one at a time in a fixed order and stops at the first mismatch, appending
    /// "field=mine != theirs" plus CRLF to debug and returning false. Only the fields listed below
    /// count; description, logo, roomEmail, parfs, parfsNot, logoID, flags, occupancy and idBElt
    /// can differ and the result is still true. A null b throws on the first access, the catch
    /// prints the message, and the method falls through to false.
    /// </summary>
    public bool compare(TELREVEXRoomInfo b, ref string debug)
    {
      try
      {
        if (id != b.id) { debug += "id=" + id + " != " + b.id + "\r\n"; return false; }
        if (calendarId != b.calendarId) { debug += "calendarId=" + calendarId + " != " + b.calendarId + "\r\n"; return false; }
        if (name != b.name) { debug += "name=" + name + " != " + b.name + "\r\n"; return false; }
        if (configId != b.configId) { debug += "configId=" + configId + " != " + b.configId + "\r\n"; return false; }
        if (capacity != b.capacity) { debug += "capacity=" + capacity + " != " + b.capacity + "\r\n"; return false; }
        if (visio != b.visio) { debug += "visio=" + visio.ToString() + " != " + b.visio.ToString() + "\r\n"; return false; }
        if (projector != b.projector) { debug += "projector=" + projector.ToString() + " != " + b.projector.ToString() + "\r\n"; return false; }
        if (IWhiteboard != b.IWhiteboard) { debug += "IWhiteboard=" + IWhiteboard.ToString() + " != " + b.IWhiteboard.ToString() + "\r\n"; return false; }
        if (Screen != b.Screen) { debug += "Screen=" + Screen.ToString() + " != " + b.Screen.ToString() + "\r\n"; return false; }
        if (Computer != b.Computer) { debug += "Computer=" + Computer.ToString() + " != " + b.Computer.ToString() + "\r\n"; return false; }
        if (nearRooms != b.nearRooms) { debug += "nearRooms=" + nearRooms + " != " + b.nearRooms + "\r\n"; return false; }
        if (bookinPolicyGroupList != b.bookinPolicyGroupList) { debug += "bookinPolicyGroupList=" + bookinPolicyGroupList + " != " + b.bookinPolicyGroupList + "\r\n"; return false; }
        if (floorPlanMask != b.floorPlanMask) { debug += "floorPlanMask=" + floorPlanMask + " != " + b.floorPlanMask + "\r\n"; return false; }
        if (floorPlan != b.floorPlan) { debug += "floorPlan=" + floorPlan + " != " + b.floorPlan + "\r\n"; return false; }
        if (floorPlan2 != b.floorPlan2) { debug += "floorPlan2=" + floorPlan2 + " != " + b.floorPlan2 + "\r\n"; return false; }
        return true;
      }
      catch (Exception err)
      {
        Console.WriteLine("error:" + err.Message.ToString());
      }
      return false;
    }
  }
  /// <summary>
  /// Plain settings holder; groups starts as an empty list, so callers can add to it without a null
  /// check.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  public class roomBookinPolicy
  {
    public List<string> groups = new List<string>();

    public int MaximumDurationInMinutes = 0;
    public int BookingWindowInDays = 0;
    public bool ForwardRequestsToDelegates = false;
    public int AutomateProcessing = 0;

    public bool AllBookInPolicy = false;
  };
  [System.Reflection.Obfuscation(Exclude = true)]
  public class addEventClass
  {
    public string ID = "";
    public int duree = 0;
  };

  /// <summary>
  /// Sortable through IComparable, so List&lt;Floor&gt;.Sort arranges floors by ascending order
  /// value.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  public class Floor : IComparable
  {
    public int id { get; set; }
    public int idBat { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public int order { get; set; }

    public int planID { get; set; }
    public int planID2 { get; set; }
    public int planID3 { get; set; }
    public string planName { get; set; }
    public string planName2 { get; set; }
    public string planMask { get; set; }

    public string Param1 { get; set; }
    public string Param2 { get; set; }
    public string Param3 { get; set; }
    public string Param4 { get; set; }
    public string Param5 { get; set; }
    public bool modifs { get; set; }

    /// <summary>
    /// Left out of the XML, so after deserialization this holds the initial value below rather than
    /// anything saved.
    /// </summary>
    [XmlIgnore]
    public DateTime lastSaved = new DateTime(1900, 1, 1);

    /// <summary>
    /// Casts without a check: any argument that isn't a Floor throws InvalidCastException, and a
    /// null argument throws NullReferenceException on t.order.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
      Floor t = (Floor)obj;
      return order.CompareTo(t.order);
    }
    /// <summary>
    /// Starts every string as empty rather than null and every number at zero, so comparisons and
    /// concatenations on a new Floor never meet null.
    /// </summary>
    public Floor()
    {
      id = 0; idBat = 0; name = ""; description = ""; order = 0; planID = 0; planID2 = 0; planID3 = 0; planName = ""; planName2 = ""; planMask = ""; Param1 = ""; Param2 = ""; Param3 = ""; Param4 = ""; Param5 = ""; modifs = false;
    }
    /// <summary>
    /// Builds a TELREVEXFloor whose id is shifted by 100000 (id 12 becomes 100012) and copies
    /// idBat, name, description, order and the plan names. planID, planID2, planID3, Param1 to
    /// Param5, modifs and lastSaved are not carried over.
    /// </summary>
    public TELREVEXFloor copie()
    {
      return new TELREVEXFloor
      {
        id = this.id + 100000, idBat = this.idBat, name = this.name, description = this.description, order = this.order,
        planName = this.planName, planName2 = this.planName2, planMask = this.planMask,
      };
    }
  }
  /// <summary>
  /// alarmSentValue and alarmSentDate exist only in memory (XmlIgnore). They reach storage through
  /// Param1: faitArgument packs them there before saving and metArgument unpacks them after
  /// loading.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  public class capteur
  {
    public int id = 0;
    public string IEEE = "";
    public string name = "";
    public int batID = 0;
    public int roomID = 0;
    public int bat = 0;
    public DateTime batDate = new DateTime(1900, 1, 1);
    public int occupancy = 0;
    public DateTime occupancyDate = new DateTime(1900, 1, 1);
    public DateTime lastMessage = new DateTime(1900, 1, 1);
    public int Flags = 0;
    public int ctype = 0;

    public string Param1 = "";
    public string Param2 = "";
    public string Param3 = "";
    public string Param4 = "";
    public string Param5 = "";

    public bool modifs;

    /// <summary>
    /// The XmlIgnore fields are not written to the XML and not copied by copie, so every loaded or
    /// copied instance starts with them at their initial values.
    /// </summary>
    [XmlIgnore]
    public string roomName = "";

    [XmlIgnore]
    public int modeAffichage = 0;

    [XmlIgnore]
    public int alarmSentValue = 0;
    [XmlIgnore]
    public DateTime alarmSentDate = new DateTime(1900, 1, 1);

    /// <summary>
    /// Copies every serialized field except modifs into a new capteur; the XmlIgnore fields take
    /// their initial values and modifs stays false. Each copied member is a value type, a DateTime
    /// or an immutable string, so the copy and the original share no mutable state.
    /// </summary>
    public capteur copie()
    {
      return new capteur
      {
        id = this.id,
        IEEE = this.IEEE,
        name = this.name,
        batID = this.batID,
        roomID = this.roomID,
        bat = this.bat,
        batDate = this.batDate,
        occupancy = this.occupancy,
        occupancyDate = this.occupancyDate,
        lastMessage = this.lastMessage,
        Flags = this.Flags,
        ctype = this.ctype,
        Param1 = this.Param1,
        Param2 = this.Param2,
        Param3 = this.Param3,
        Param4 = this.Param4,
        Param5 = this.Param5
      };
    }

    /// <summary>
    /// Resets both alarm fields first, so a missing key yields the default rather than a stale
    /// value. It then reads key 1 as an integer and key 2 as a yyyy-MM-dd date. A non-numeric key 1
    /// is ignored; a date in another format throws into the outer catch, leaving alarmSentDate at
    /// its reset value.
    /// </summary>
    public void metArgument()
    {
      try
      {
        alarmSentValue = 0;
        alarmSentDate = new DateTime(1900, 1, 1);
        CultureInfo enUS = new CultureInfo("fr-FR");
        if (Param1 != null && Param1 != "")
        {
          string s = getArgument(Param1, 1);
          if (s != "") { try { alarmSentValue = int.Parse(s); } catch { } }
          s = getArgument(Param1, 2);
          if (s != "") { alarmSentDate = DateTime.ParseExact(s, "yyyy-MM-dd", enUS); }
        }
      }
      catch { }

    }
    /// <summary>
    /// Scans "key,value" pairs separated by '¤' from the left and returns the value for num, or ""
    /// when it is absent. It stops at the first key larger than num, so keys must appear in
    /// ascending order, which is how faitArgument writes them. Example with "1,5¤4,8" and num 4:
    /// key 1 is below 4, so start jumps to the '¤' at index 3; the next comma is at 5, key 4
    /// matches, and Substring(6) returns "8". Asking for num 2 meets key 4 first and returns "".
    /// </summary>
    public string getArgument(string source, int num)
    {
      int start = -1, next = -1, n = -1;;
      try
      {
        if (source == null || source == "") return "";
        do
        {
          next = source.IndexOf(',', start + 1);
          if (next == -1) return "";
          // A key that isn't a number makes int.Parse throw; the catch then turns that into "".
          n = int.Parse(source.Substring(start + 1, next - start - 1));
          if (n > num) return "";
          if (n == num)
          {
            start = source.IndexOf('¤', next + 1);
            // A value runs up to the next '¤' or to the end of the string, so commas inside a
            // value survive, but a '¤' inside a value would cut it short.
            if (start == -1) return source.Substring(next + 1);
            else return source.Substring(next + 1, start - next - 1);
          }
          else start = source.IndexOf('¤', next + 1);
        }
        while (start != -1);
        return "";

      }
      catch { }
      return "";
    }
    /// <summary>
    /// Rebuilds Param1 from an empty string, so anything else stored in it is discarded. Each value
    /// is written only when it differs from its default, which metArgument restores when the key is
    /// missing. An alarmSentValue of 3 with the default date gives "1,3".
    /// </summary>
    public void faitArgument()
    {
      try
      {
        Param1 = "";
        if (alarmSentValue != 0) Param1 = addArgument(Param1, 1, alarmSentValue.ToString());
        CultureInfo enUS = new CultureInfo("fr-FR");
        if (alarmSentDate != new DateTime(1900, 1, 1))
        {
          string s = alarmSentDate.ToString("yyyy-MM-dd", enUS);
          Param1 = addArgument(Param1, 2, s);
        }
      }
      catch { }

    }
    /// <summary>
    /// Appends one pair, adding the '¤' separator only when source already has content: ("", 1,
    /// "3") gives "1,3" and ("1,3", 2, "x") gives "1,3¤2,x". A null source counts as empty. A null
    /// or empty arg appends nothing, so an empty value reads back the same as a missing key.
    /// </summary>
    public string addArgument(string source, int num, string arg)
    {
      if (source == null) source = "";
      if (arg == null || arg == "") return source;
      if (source == "") return source + num.ToString() + "," + arg;
      else return source + "¤" + num.ToString() + "," + arg;
    }

  }

  [System.Reflection.Obfuscation(Exclude = true)]
  public class RoomStat
  {
    public int id = 0;
    public int roomID = 0;
    public DateTime startDate = new DateTime(1900, 1, 1);
    public DateTime endDate = new DateTime(1900, 1, 1);
    public int hdeb = 0;
    public int hfin = 0;
    public int jour = 0;
  }

  /// <summary>
  /// XmlSerializer skips the XmlIgnore fields; they persist only as pairs in Param1, written by
  /// faitArgument before saving and read back by metArgument after loading. The serialized part
  /// carries Rooms, ressources, capteurs and Floors, each with a matching list of deleted ids
  /// (deletedRooms, deletedRessources, deletedCapteurs, deletedFloors).
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  public class Batiment
  {
    [XmlIgnore]
    public DateTime startDate;
    [XmlIgnore]
    public DateTime endDate;
    [XmlIgnore]
    public int modeStats;
    [XmlIgnore]
    public int hdeb;
    [XmlIgnore]
    public int hfin;
    [XmlIgnore]
    public int flags;
    [XmlIgnore]
    public int cleodeFlags;
    [XmlIgnore]
    public int capteur;
    [XmlIgnore]
    public int capteurLum;
    [XmlIgnore]
    public int capteurLumStart;
    [XmlIgnore]
    public int capteurLumEnd;
    [XmlIgnore]
    public int capteurLumDays;
    [XmlIgnore]
    public int domoticServerID;
    [XmlIgnore]
    public string domoticServerName;
    [XmlIgnore]
    public string heartBeatDelay;
    [XmlIgnore]
    public string occupancyDelay;
    [XmlIgnore]
    public int cleodeLiberation;
    [XmlIgnore]
    public int cleodeReservation;
    [XmlIgnore]
    public bool mustCleode;
    [XmlIgnore]
    public int cleodeEventDuration;
    [XmlIgnore]
    public int cleodeEventDuration1;
    [XmlIgnore]
    public string cleodeEventSubject = "";
    [XmlIgnore]
    public DateTime lastModified;
    [XmlIgnore]
    public DateTime capteurLastModified;
    [XmlIgnore]
    public string nomListeSalles = "";

    public int id { get; set; }
    public int bookingElt { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public int Flags1 { get; set; }
    public int Flags2 { get; set; }
    public string Param1 { get; set; }
    public string Param2 { get; set; }
    public string Param3 { get; set; }
    public string Param4 { get; set; }
    public string Param5 { get; set; }
    public List<Room> Rooms { get; set; }
    public bool modifs { get; set; }
    public List<int> deletedRooms { get; set; }
    public List<int> deletedRessources { get; set; }
    public List<ressource> ressources = new List<ressource>();
    public List<capteur> capteurs { get; set; }
    public List<int> deletedCapteurs { get; set; }
    public List<Floor> Floors { get; set; }
    public List<int> deletedFloors { get; set; }

    /// <summary>
    /// Gives every string and list a non-null starting value, so code working on a new instance can
    /// add to Rooms, capteurs, Floors and the deleted-id lists without null checks.
    /// </summary>
    public Batiment()
    {
      id = 0;
      bookingElt = 0;
      name = ""; description = ""; Flags1 = 0; Flags2 = 0; Param1 = "";Param2 = "";Param3 = "";Param4 = "";Param5 = ""; Rooms = new List<Room>(); modifs = false; deletedRooms = new List<int>(); deletedRessources = new List<int>();
      capteurs = new List<capteur>();
      deletedCapteurs = new List<int>();
      Floors = new List<Floor>(); deletedFloors = new List<int>(); nomListeSalles = "";
    }
    /// <summary>
    /// Resets every packed setting to its default (hdeb 9, hfin 18, the others zero, "" or the
    /// sentinel DateTime), then reads keys 1 to 23 from Param1 in ascending order. Integers that
    /// fail to parse are skipped one at a time. A date at key 2, 3 or 18 that doesn't match
    /// yyyy-MM-dd throws into the outer catch, so every key after it keeps its default. String keys
    /// 9, 10, 11, 16 and 19 are taken as they stand, with "" for a missing key.
    /// </summary>
    public void metArgument()
    {
      try
      {
        startDate = new DateTime(1900, 1, 1);
        endDate = new DateTime(1900, 1, 1);
        lastModified = new DateTime(1900, 1, 1);
        modeStats = 0;
        hdeb = 9;
        hfin = 18;
        flags = 0;
        capteur = 0;
        capteurLum = 0;
        capteurLumStart = 0;
        capteurLumEnd = 0;
        capteurLumDays = 0;
        domoticServerID = 0;
        domoticServerName = "";
        heartBeatDelay = "";
        occupancyDelay = "";
        cleodeLiberation = 0;
        cleodeReservation = 0;
        cleodeFlags = 0;
        cleodeEventDuration = 0;
        cleodeEventDuration1 = 0;
        cleodeEventSubject = "";
        nomListeSalles = "";
        CultureInfo enUS = new CultureInfo("fr-FR");
        if (Param1 != null && Param1 != "")
        {
          string s = getArgument(Param1, 1);
          if (s != "") { try { modeStats = int.Parse(s); } catch { } }
          s = getArgument(Param1, 2);
          if (s != "") { startDate = DateTime.ParseExact(s, "yyyy-MM-dd", enUS); }
          s = getArgument(Param1, 3);
          if (s != "") { endDate = DateTime.ParseExact(s, "yyyy-MM-dd", enUS); }
          s = getArgument(Param1, 4);
          if (s != "") { try { hdeb = int.Parse(s); } catch { } }
          s = getArgument(Param1, 5);
          if (s != "") { try { hfin = int.Parse(s); } catch { } }
          s = getArgument(Param1, 6);
          if (s != "") { try { flags = int.Parse(s); } catch { } }
          s = getArgument(Param1, 7);
          if (s != "") { try { capteur = int.Parse(s); } catch { } }
          s = getArgument(Param1, 8);
          if (s != "") { try { domoticServerID = int.Parse(s); } catch { } }
          domoticServerName = getArgument(Param1, 9);
          heartBeatDelay = getArgument(Param1, 10);
          occupancyDelay = getArgument(Param1, 11);
          s = getArgument(Param1, 12);
          if (s != "") { try { cleodeLiberation = int.Parse(s); } catch { } }
          s = getArgument(Param1, 13);
          if (s != "") { try { cleodeReservation = int.Parse(s); } catch { } }
          s = getArgument(Param1, 14);
          if (s != "") { try { cleodeFlags = int.Parse(s); } catch { } }
          s = getArgument(Param1, 15);
          if (s != "") { try { cleodeEventDuration = int.Parse(s); } catch { } }
          cleodeEventSubject = getArgument(Param1, 16);
          s = getArgument(Param1, 17);
          if (s != "") { try { cleodeEventDuration1 = int.Parse(s); } catch { } }
          s = getArgument(Param1, 18);
          if (s != "") { lastModified = DateTime.ParseExact(s, "yyyy-MM-dd", enUS); }
          nomListeSalles = getArgument(Param1, 19);

          s = getArgument(Param1, 20);
          if (s != "") { try { capteurLum = int.Parse(s); } catch { } }
          s = getArgument(Param1, 21);
          if (s != "") { try { capteurLumStart = int.Parse(s); } catch { } }
          s = getArgument(Param1, 22);
          if (s != "") { try { capteurLumEnd = int.Parse(s); } catch { } }
          s = getArgument(Param1, 23);
          if (s != "") { try { capteurLumDays = int.Parse(s); } catch { } }

        }
      }
      catch { }

    }
    /// <summary>
    /// Same scan as capteur.getArgument, returning "" for null input, a missing key, an unparsable
    /// key or a key that was passed over. For "4,8¤6,3" and num 6, key 4 is skipped, key 6 matches,
    /// and "3" is returned.
    /// </summary>
    public string getArgument(string source, int num)
    {
      int start = -1, next = -1, n = -1;;
      try {
        if (source == null || source == "") return "";
        do
        {
          next = source.IndexOf(',', start + 1);
          if (next == -1) return "";
          n = int.Parse(source.Substring(start + 1, next - start - 1));
          if (n > num) return "";
          if (n == num)
          {
            start = source.IndexOf('¤', next + 1);
            if (start == -1) return source.Substring(next + 1);
            else return source.Substring(next + 1, start - next - 1);
          }
          else start = source.IndexOf('¤', next + 1);
        }
        while (start != -1);
        return "";

      }
      catch { }
      return "";
    }
    /// <summary>
    /// Clears Param1 and writes keys 1 to 23 in ascending order, the order getArgument relies on,
    /// skipping any value equal to the default metArgument would restore. With hdeb 8, hfin 18 and
    /// flags 3 the result is "4,8¤6,3"; hfin is left out because 18 is its default.
    /// </summary>
    public void faitArgument()
    {
      try
      {
        Param1 = "";
        if (modeStats != 0) Param1 = addArgument(Param1, 1, modeStats.ToString());
        CultureInfo enUS = new CultureInfo("fr-FR");
        if (startDate != new DateTime(1900, 1, 1))
        {
          string s = startDate.ToString("yyyy-MM-dd", enUS);
          Param1 = addArgument(Param1, 2, s);
        }
        if (endDate != new DateTime(1900, 1, 1))
        {
          string s = endDate.ToString("yyyy-MM-dd", enUS);
          Param1 = addArgument(Param1, 3, s);
        }
        // 9 and 18 must stay equal to the defaults set in metArgument, or a save-and-load cycle
        // would change hdeb or hfin.
        if (hdeb != 9) Param1 = addArgument(Param1, 4, hdeb.ToString());
        if (hfin != 18) Param1 = addArgument(Param1, 5, hfin.ToString());
        if (flags != 0) Param1 = addArgument(Param1, 6, flags.ToString());
        if (capteur != 0) Param1 = addArgument(Param1, 7, capteur.ToString());
        if (domoticServerID != 0) Param1 = addArgument(Param1, 8, domoticServerID.ToString());
        // A null string passes this check, but addArgument then appends nothing for it.
        if (domoticServerName != "") Param1 = addArgument(Param1, 9, domoticServerName);
        if (heartBeatDelay != "") Param1 = addArgument(Param1, 10, heartBeatDelay);
        if (occupancyDelay != "") Param1 = addArgument(Param1, 11, occupancyDelay);
        if (cleodeLiberation != 0) Param1 = addArgument(Param1, 12, cleodeLiberation.ToString());
        if (cleodeReservation != 0) Param1 = addArgument(Param1, 13, cleodeReservation.ToString());
        if (cleodeFlags != 0) Param1 = addArgument(Param1, 14, cleodeFlags.ToString());
        if (cleodeEventDuration != 0) Param1 = addArgument(Param1, 15, cleodeEventDuration.ToString());
        if (cleodeEventSubject != "") Param1 = addArgument(Param1, 16, cleodeEventSubject);
        if (cleodeEventDuration1 != 0) Param1 = addArgument(Param1, 17, cleodeEventDuration1.ToString());
        if (lastModified != new DateTime(1900, 1, 1))
        {
          string s = lastModified.ToString("yyyy-MM-dd", enUS);
          Param1 = addArgument(Param1, 18, s);
        }
        if (nomListeSalles != "") Param1 = addArgument(Param1, 19, nomListeSalles);
        if (capteurLum != 0) Param1 = addArgument(Param1, 20, capteurLum.ToString());
        if (capteurLumStart != 0) Param1 = addArgument(Param1, 21, capteurLumStart.ToString());
        if (capteurLumEnd != 0) Param1 = addArgument(Param1, 22, capteurLumEnd.ToString());
        if (capteurLumDays != 0) Param1 = addArgument(Param1, 23, capteurLumDays.ToString());
      }
      catch { }

    }
    /// <summary>
    /// Only empties Param5; no pairs are written into it.
    /// </summary>
    public void faitArgument5()
    {
      try
      {
        Param5 = "";
      }
      catch { }
    }

    /// <summary>
    /// Same joining as capteur.addArgument: pairs are separated by '¤', and null or empty values
    /// are dropped.
    /// </summary>
    public string addArgument(string source, int num, string arg)
    {
      if (source == null) source = "";
      if (arg == null || arg == "") return source;
      if (source == "") return source + num.ToString() + "," + arg;
      else return source + "¤" + num.ToString() + "," + arg;
    }
  }

  /// <summary>
  /// Reduced floor record kept in TELREVEXBooking.floors under the XML root TELREVEXFloor;
  /// Floor.copie produces these.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  [XmlRoot("TELREVEXFloor")]
  public class TELREVEXFloor
  {
    public int id = 0;
    public int idBat = 0;
    public string name = "";
    public string description = "";
    public int order = 0;
    public string planName = "";
    public string planName2 = "";
    public string planMask = "";
  }
  /// <summary>
  /// rlu and floors start null, unlike the other lists; compare treats a null rlu and an empty rlu
  /// as equal.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  [XmlRoot("TELREVEXBooking")]
  public class TELREVEXBooking
  {
    public DateTime startDate;
    public DateTime endDate;
    public string logo = "";
    public List<TELREVEXRoomInfo> TELREVEXRoomInfos = new List<TELREVEXRoomInfo>();
    public List<TELREVEXRoomEvent> TELREVEXRoomEvents = new List<TELREVEXRoomEvent>();
    public DateTime lastModified = new DateTime(1900, 1, 1);
    public int logoID = 0;
    public int flags = 0;
    public int calendarNum = 0;
    public List<RoomLU> rlu;
    public List<TELREVEXFloor> floors;

    /// <summary>
    /// XmlSerializer needs this public parameterless constructor to build instances while
    /// deserializing.
    /// </summary>
    public TELREVEXBooking()
    {
    }

    /// <summary>
    /// Decodes the bytes as UTF-8. Because this UTF8Encoding is built without error detection,
    /// invalid sequences become replacement characters instead of throwing.
    /// </summary>
    public static string UTF8ByteArrayToString(Byte[] characters)
    {
      UTF8Encoding encoding = new UTF8Encoding();
      String constructedString = encoding.GetString(characters);
      return (constructedString);
    }
    /// <summary>
    /// Encodes the string as UTF-8; GetBytes never adds a byte order mark, and a null argument
    /// throws ArgumentNullException.
    /// </summary>
    public static Byte[] StringToUTF8ByteArray(String pXmlString)
    {
      UTF8Encoding encoding = new UTF8Encoding();
      Byte[] byteArray = encoding.GetBytes(pXmlString);
      return byteArray;
    }

    /// <summary>
    /// Serializes any object with an XmlSerializer built for its runtime type, writes indented
    /// UTF-8 into a memory stream, and decodes those bytes back into a string. It doesn't use this
    /// instance. On any error, such as a null argument or a type XmlSerializer can't handle, the
    /// message goes to the console and "" is returned.
    /// </summary>
    public string SerializeObjectToString(object pObject)
    {
      try
      {
        MemoryStream memoryStream = new MemoryStream();
        XmlSerializer xs = new XmlSerializer(pObject.GetType());
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8)
        {
          Formatting = System.Xml.Formatting.Indented
        };
        xs.Serialize(xmlTextWriter, pObject);
        return UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
      }
      catch (Exception ex)
      {
        Console.WriteLine("error:" + ex.Message.ToString());
      }
      return "";
    }
    /// <summary>
    /// Same serialization as SerializeObjectToString, after which File.CreateText creates or
    /// overwrites filename and writes the text. Failures, including an unwritable path, are printed
    /// to the console and swallowed, so callers get no sign that the file wasn't written.
    /// </summary>
    public static void SerializeObject(object pObject, string filename)
    {
      try
      {
        String XmlizedString = null;
        MemoryStream memoryStream = new MemoryStream();
        XmlSerializer xs = new XmlSerializer(pObject.GetType());
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8)
        {
          Formatting = System.Xml.Formatting.Indented
        };
        xs.Serialize(xmlTextWriter, pObject);
        XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
        StreamWriter sw = System.IO.File.CreateText(filename);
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
    /// Reads the whole file and deserializes it with an XmlSerializer for this instance's runtime
    /// type. The result is a new object; this instance is left unchanged. It returns null when the
    /// file can't be read, and the empty TELREVEXBooking created just before deserializing when the
    /// XML can't be parsed; otherwise it returns the loaded booking.
    /// </summary>
    public TELREVEXBooking load(string fname)
    {
      TELREVEXBooking c = null;
      try
      {
        StreamReader fs = new StreamReader(fname);
        String s = fs.ReadToEnd();
        fs.Close();
        fs.Dispose();
        // The xsi/xsd namespace declarations are added when a file's root tag lacks them. The
        // replacement needs the exact text "<TELREVEXBooking>"; a root element carrying other
        // attributes is left untouched.
        if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1) s = s.Replace("<TELREVEXBooking>", "<TELREVEXBooking xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
        c = new TELREVEXBooking();
        XmlSerializer serializer = new XmlSerializer(this.GetType());
        MemoryStream st2 = new MemoryStream(StringToUTF8ByteArray(s));
        c = (TELREVEXBooking)serializer.Deserialize(st2);
      }
      catch (Exception err)
      {

        Console.WriteLine("error: " + err.Message.ToString());
      }
      return c;
    }
    /// <summary>
    /// Saves this booking to fname through SerializeObject, which already catches its own errors,
    /// so this catch only sees failures outside that call.
    /// </summary>
    public void write(string fname)
    {
      try
      {
        SerializeObject(this, fname);
      }
      catch (Exception err)
      {
        Console.WriteLine("error: " + err.Message.ToString());
      }
    }
    /// <summary>
    /// Compares in a fixed order and returns false at the first difference, appending a message to
    /// debug. The order is the two list sizes, each room info by index, each room event through its
    /// own compare, then rlu. Elements are matched by position, so the same items in another order
    /// count as different. startDate, endDate, logo, lastModified, logoID, flags, calendarNum and
    /// floors never affect the result. An exception, such as one from a null b, is appended to
    /// debug and gives false.
    /// </summary>
    public bool compare(TELREVEXBooking b, ref string debug)
    {
      try
      {
        if (TELREVEXRoomInfos.Count != b.TELREVEXRoomInfos.Count) { debug += "TELREVEXRoomInfos.Count != b.TELREVEXRoomInfos.Count"; return false; }
        if (TELREVEXRoomEvents.Count != b.TELREVEXRoomEvents.Count) { debug += "TELREVEXRoomEvents.Count(" + TELREVEXRoomEvents.Count + ") != b.TELREVEXRoomEvents.Count(" + b.TELREVEXRoomEvents.Count + ")"; return false; }

        for (int i = 0; i < TELREVEXRoomInfos.Count; i++)
          if (!TELREVEXRoomInfos[i].compare(b.TELREVEXRoomInfos[i], ref debug))
          {
            // debug already holds the field message from TELREVEXRoomInfo.compare; this adds the
            // index that failed.
            debug += "TELREVEXRoomInfos[" + i + "].compare(b.TELREVEXRoomInfos[" + i + "]"; return false;
          }

        if (b.TELREVEXRoomEvents.Count != TELREVEXRoomEvents.Count) { debug += "TELREVEXRoomEvents.Count != b.TELREVEXRoomEvents.Count"; return false; }
        for (int i = 0; i < TELREVEXRoomEvents.Count; i++)
          if (!TELREVEXRoomEvents[i].compare(b.TELREVEXRoomEvents[i], ref debug))
          {
            debug += "TELREVEXRoomEvents[" + i + "].compare(b.TELREVEXRoomEvents[" + i + "]"; return false;
          }
        // A null rlu and an empty rlu count as equal: differences becomes false when the non-null
        // side has no entries. Null against 0 entries passes; null against 2 entries fails.
        if ((rlu != null && b.rlu == null) || (rlu == null && b.rlu != null))
        {
          bool differences = true;
          if (rlu != null && rlu.Count == 0) differences = false;
          if (b.rlu != null && b.rlu.Count == 0) differences = false;
          if (differences)
          {
            debug += "rlu: one null, other not null";
            return false;
          }
        } 
        if (rlu != null && b.rlu != null)
        {
          // Both lists exist here, so the sizes must match and entries are compared in order with
          // RoomLU.compare.
          if (rlu.Count != b.rlu.Count) { debug += "rlu: count doesn't match"; return false; }
          for (int i = 0; i < rlu.Count; ++i)
            if (!rlu[i].compare(b.rlu[i]))
            {
              debug += "rlu[" + i + "].compare(b.rlu[" + i + "]"; return false;
            }
        }
        return true;
      }
      catch (Exception err)
      {
        debug += "compare catch error: " + err.Message.ToString();
      }
      return false;
    }


  }
  /// <summary>
  /// done is XmlIgnore, so it is never saved, and compare ignores it.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  public class RoomLU
  {
    public string rl = "";
    public string ug = "";
    public List<string> rooms = new List<string>();
    [XmlIgnore]
    public bool done = false;
    /// <summary>
    /// Equal when rl and ug match and rooms hold the same strings in the same order. Two null rooms
    /// lists count as equal, while a null list and an empty list do not. A null r throws, and the
    /// catch returns false.
    /// </summary>
    public bool compare(RoomLU r)
    {
      try
      {
        if (rl != r.rl) return false;
        if (ug != r.ug) return false;
        if (rooms == null && r.rooms != null) return false;
        if (rooms != null && r.rooms == null) return false;
        if (rooms != null && r.rooms != null)
        {
          if (rooms.Count != r.rooms.Count) return false;
          for (int i = 0; i < rooms.Count; ++i)
            if (rooms[i] != r.rooms[i]) return false;
        }
        return true;
      }
      catch { }
      return false;
    }
  }
}
