/*
 * Writes a meeting job whose sign-in address, password and search text are encrypted with the
 * engine's own method. It then waits for the answer file, which carries the same configuration id
 * and suffix, and decrypts that answer to check which address signed in.
 */
using System.IO;
using NUnit.Framework;
using QuaviZo.sources;

namespace QuaviZo.Tests
{
    /// <summary>A meeting job file (encrypted sign-in) gets its answer file through the online meeting service.</summary>
    [TestFixture]
    public class MeetingJobTest
    {
        [Test]
        public void ContactSearchIsAnswered()
        {
            var e = BookingEngine.Engine;
            var gp = new GeneralParams { var1 = 1, command1 = e.encryptStringAndroid("alice@acme.test"), command2 = e.encryptStringAndroid("secret"),
                command3 = e.encryptStringAndroid("alice") };
            gp.write(Path.Combine(BookingEngine.Work, "jobsV2", "meeting_" + BookingEngine.ConfigE + "_1.xml"));
            string answer = Path.Combine(BookingEngine.Work, "jobsV2", "answer_meeting_" + BookingEngine.ConfigE + "_1.xml");
            Assert.IsTrue(BookingEngine.Wait(() => File.Exists(answer)), BookingEngine.Log());
            GeneralParams a = new GeneralParams().load(answer);
            // A var1 of 1 in the answer stands for a successful sign-in.
            Assert.AreEqual(1, a.var1, "signed in");
            StringAssert.Contains("alice@acme.test", e.decryptStringAndroid(a.command1));
        }
    }
}
