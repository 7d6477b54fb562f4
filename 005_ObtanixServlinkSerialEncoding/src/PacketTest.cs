/*
 * Checks the exact bytes that Packet.WriteTo puts on a MemoryStream: framing, the control byte,
 * the stuffing of each reserved value, and the trailing Crc sent high byte first.
 */
using System.IO;
using NUnit.Framework;

namespace Obtanix.Servlink.Serial.Encoding
{
    [TestFixture]
    public sealed class PacketTest
    {
        [Test]
        public void TestConnect()
        {
            var outStream = new MemoryStream();
            // 0x60 is Connect (1 << 6) with the 0x20 bit set. 0x02, 0x00 is 512, high byte first.
            // 0xBE, 0x70 is the Crc.
            var expected = new byte[] { 0x01, 0x60, 0x02, 0x00, 0x03, 0xBE, 0x70 };
            var packet = Packet.CreateConnect(512);
            packet.WriteTo(outStream);
            Assert.AreEqual(expected, outStream.ToArray(), "incorrect packet type");
        }

        [Test]
        public void TestCrc()
        {
            byte sequenceNumber = 0x00;
            var svcData = new byte[] { };
            var outStream = new MemoryStream();
            // An empty message with sequence 0 has control byte 0x20, so 0x98BE is the Crc of that
            // single byte.
            var expected = new byte[] { 0x01, 0x20, 0x03, 0x98, 0xBE };
            var packet = Packet.CreateMessage(sequenceNumber, svcData);
            packet.WriteTo(outStream);
            Assert.AreEqual(expected, outStream.ToArray(), "wrong crc");
        }

        [Test]
        public void TestRepeatedWrites()
        {
            var outStream = new MemoryStream();
            // Three identical frames show that WriteTo restarts its Crc on each call instead of
            // carrying it over.
            var expected = new byte[] {
                0x01, 0x60, 0x02, 0x00, 0x03, 0xBE, 0x70,
                0x01, 0x60, 0x02, 0x00, 0x03, 0xBE, 0x70,
                0x01, 0x60, 0x02, 0x00, 0x03, 0xBE, 0x70
            };
            var packet = Packet.CreateConnect(512);
            packet.WriteTo(outStream);
            packet.WriteTo(outStream);
            packet.WriteTo(outStream);
            Assert.AreEqual(expected, outStream.ToArray(), "failed repeated writes");
        }

        [Test]
        public void TestStuffing()
        {
            var serviceData = new byte[] { 0x01, 0x03, 0x0D, Packet.ESCAPE, 0x11, 0x13 };
            var outStream = new MemoryStream();
            var expected = new byte[] {
                0x01, 0x26, // Protocol Control Byte: Message(00) ExchSeqNr6(0110)
                0x10, 0x21, // ESC with 0x01 ^ 0x20 = 0x21
                0x10, 0x23, // ESC with 0x03 ^ 0x20 = 0x23
                0x10, 0x2D, // ESC with 0x0D ^ 0x20 = 0x2D
                0x10, 0x30, // ESC with 0x10 ^ 0x20 = 0x30
                0x10, 0x31, // ESC with 0x11 ^ 0x20 = 0x31
                0x10, 0x33, // ESC with 0x13 ^ 0x20 = 0x33
                0x03, 0xE7, 0x57 };
            // The Crc 0xE757 is taken over the unstuffed data bytes. It goes out as is because
            // neither 0xE7 nor 0x57 is reserved.
            var packet = Packet.CreateMessage(6, serviceData);
            packet.WriteTo(outStream);
            Assert.AreEqual(expected, outStream.ToArray());
        }
    }
}
