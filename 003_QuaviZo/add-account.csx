// Makes a local account of the web site TORRIDOR (README, "Web site"); run by add-account.sh with the site's database up.
// The project's own code does the work: connectToDatabases (which makes the tables; the company of the options file and
// its options row are made by the data layer the first time), then, when missing, the booking configuration "demo" on the
// Google calendar account "demo" with one building and two rooms (TELREVEXBookingUpdateSQL; each room gets its calendar
// in the calendar store), then the user (TELREVEXUserAddSQL): the administrator of "demo", or with ADMIN_EMAIL a user
// that administrator manages. The values come from the environment (add-account.sh).
using System.IO;
using System.Security.Cryptography;
using System.Text;
using QuaviZo.Helper;
using QuaviZo.sources;

string data = Environment.GetEnvironmentVariable("DATA_DIR"), email = Environment.GetEnvironmentVariable("ACCOUNT_EMAIL");
string password = Environment.GetEnvironmentVariable("ACCOUNT_PASSWORD"), adminEmail = Environment.GetEnvironmentVariable("ADMIN_EMAIL");
var h = new helper(data + "\\CCF", "add-account");
h.loadConnexionOptions(data, data, data + "\\prive\\QuaviZoOptions.xml");
if (!h.connectToDatabases())
{
    h.TELREVEX.telrevexEVW.CompaniesAddNewCompanySQL(h.myTELREVEXOptions.serverCompany, h.myTELREVEXOptions.serverPassword);
    if (!h.connectToDatabases()) { Console.WriteLine("cannot connect: " + h.error); Environment.Exit(1); }
    h.TELREVEX.telrevexEVW.CreateOptions(h.TELREVEX.myCompanyID, 0);
}
var db = h.TELREVEX.telrevexEVW;
int company = h.TELREVEX.myCompanyID;
var elt = (db.getTELREVEXRoomBookingElts(company, 0) ?? new List<TELREVEXBookingElt>()).Find(e => e.filename == "demo");
if (elt == null)
{
    // Google calendars (mode 0) read over 7 days; Flags1: show events (bit 0), show calendars (bit 1), book (bit 7)
    elt = new TELREVEXBookingElt { filename = "demo", mode = 0, nbreJours = 7, url = "demo", Flags1 = 131 };
    var building = new Batiment { name = "Bâtiment A" };
    building.Rooms.Add(new Room { name = "Salle 1", calendarName = "Salle 1", capacity = 8, Flags1 = 1 });
    building.Rooms.Add(new Room { name = "Salle 2", calendarName = "Salle 2", capacity = 20 });
    elt.Batiments.Add(building);
    db.TELREVEXBookingUpdateSQL(elt, company);
    foreach (var room in building.Rooms)
        Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("GOOGLE_STORE_DIR"), "demo", "calendars", room.name));
}
string hash;
using (var sha = SHA256.Create())
    hash = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(password)).Select(b => b.ToString("x2")));
var admin = adminEmail == null ? null : db.getTELREVEXUserSQL(adminEmail);
var user = new TELREVEXUser { Name = email, email = email, Password = hash, flag = admin == null ? 1 : 0,
    Admin = admin == null ? 0 : admin.Compteur, bookingConfigurationNum = admin == null ? elt.idBElt : 0 };
db.TELREVEXUserAddSQL(user, company);
Console.WriteLine((db.error ?? "") + "account " + email + (admin == null ? ", administrator of configuration " + elt.idBElt : ", managed by " + adminEmail));
