/*
 * Exercises the running checksum in Crc one byte at a time. A fresh instance reads 0xFFFF, and
 * each Update folds one more byte into the value that ToInteger returns. SetUp builds a new Crc
 * before every test, so each test starts from 0xFFFF.
 */
using NUnit.Framework;
namespace Obtanix.Servlink.Serial.Encoding
{
    [TestFixture]
    public sealed class CrcTest
    {
        private Crc _crc;

        [SetUp]
        public void SetUp()
        {
            _crc = new Crc();
        }

        [Test]
        public void TestDoubleValue1()
        {
            _crc.Update(0xE5);
            Assert.AreEqual(0xCB7E, _crc.ToInteger());

            // Order matters: 0x26 after 0xE5 gives 0xFACA, but 0x26 on a fresh Crc gives 0x9A3E in
            // TestSingleValue1.
            _crc.Update(0x26);
            Assert.AreEqual(0xFACA, _crc.ToInteger());
        }

        [Test]
        public void TestDoubleValue2()
        {
            Assert.AreEqual(0xFFFF, _crc.ToInteger());

            _crc.Update(0x10);
            Assert.AreEqual(0x8CBE, _crc.ToInteger());

            _crc.Update(0x21);
            Assert.AreEqual(0x68CC, _crc.ToInteger());
        }

        [Test]
        public void TestInitialValue()
        {
            Assert.AreEqual(0xFFFF, _crc.ToInteger());
        }

        [Test]
        public void TestQuadValue()
        {
            // Reading ToInteger between updates leaves the running value alone. The first two
            // steps repeat TestDoubleValue2, and the next two bytes carry on from 0x68CC.
            Assert.AreEqual(0xFFFF, _crc.ToInteger());

            _crc.Update(0x10);
            Assert.AreEqual(0x8CBE, _crc.ToInteger());

            _crc.Update(0x21);
            Assert.AreEqual(0x68CC, _crc.ToInteger());

            _crc.Update(0x10);
            Assert.AreEqual(0x9969, _crc.ToInteger());

            _crc.Update(0x23);
            Assert.AreEqual(0xF718, _crc.ToInteger());
        }

        [Test]
        public void TestSingleValue1()
        {
            _crc.Update(0x26);
            Assert.AreEqual(0x9A3E, _crc.ToInteger());
        }

        [Test]
        public void TestSingleValue2()
        {
            _crc.Update(0xE5);
            Assert.AreEqual(0xCB7E, _crc.ToInteger());
        }
    }
}
