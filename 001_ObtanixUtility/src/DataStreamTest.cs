/*
 * NUnit tests for DataStream that check each number type, time format, fixed-point value and
 * string method against hand-written byte arrays. Write tests go through a shared MemoryStream
 * wrapped by a big-endian, null-terminating DataStream, which SetUp recreates for every test, and
 * then compare the stream's bytes. Read tests build their own stream over fixed bytes through the
 * two factory helpers at the end. The string tests run one shared routine per encoding:
 * VerifyWriteString covers plain and bounded writes with and without null termination, and
 * VerifyReadString covers empty, unterminated and terminated input plus where the position ends
 * up.
 */
using System;
using System.IO;
using System.Text;
using NUnit.Framework;

namespace Obtanix.Utility
{
    [TestFixture]
    public sealed class DataStreamTest
    {
        private const string TestString = "ABC123";

        private System.IO.MemoryStream _outputStream;
        private DataStream _outputData;

        [SetUp]
        public void SetUp()
        {
            _outputStream = new System.IO.MemoryStream();
            // Big-endian (isLittleEndian false) and null-terminated, matching
            // CreateBigEndianDataStream, so the same byte arrays serve both the read and the write
            // tests.
            _outputData = new DataStream(_outputStream, false, true);
        }

        [TearDown]
        public void TearDown()
        {
            _outputStream.Dispose();
        }

        [Test]
        public void TestMoveBytesTo()
        {
            var inputData = CreateBigEndianDataStream(new byte[] { 240, 254, 112, 126 });

            var outputStream = new MemoryStream();
            // Copies the first two bytes and leaves the source at the third. The final ReadUInt16
            // proves this by decoding {112, 126} as 112 × 256 + 126 = 28798.
            inputData.MoveBytesTo(outputStream, 2);
            Assert.IsTrue(outputStream.Position == outputStream.Length);

            outputStream.Position = 0;
            Assert.AreEqual(240, outputStream.ReadByte());
            Assert.AreEqual(254, outputStream.ReadByte());

            Assert.AreEqual(28798, inputData.ReadUInt16());
        }

        [Test]
        public void TestReadUInt8()
        {
            var data = CreateBigEndianDataStream(new byte[] { 240 });
            Assert.AreEqual(240, data.ReadUInt8());
        }

        [Test]
        public void TestWriteUInt8()
        {
            _outputData.WriteUInt8(240);
            Assert.AreEqual(new byte[] { 240 }, _outputStream.ToArray());
        }

        [Test]
        public void TestReadInt8()
        {
            var data = CreateBigEndianDataStream(new byte[] { 240 });
            // 240 as a signed byte is 240 - 256 = -16.
            Assert.AreEqual(-16, data.ReadInt8());
        }

        [Test]
        public void TestWriteInt8()
        {
            _outputData.WriteInt8(-16);
            Assert.AreEqual(new byte[] { 240 }, _outputStream.ToArray());
        }

        [Test]
        public void TestReadUInt16()
        {
            var data = CreateBigEndianDataStream(new byte[] { 240, 254 });
            // Big-endian 0xF0FE = 240 × 256 + 254 = 61694.
            Assert.AreEqual(61694, data.ReadUInt16());
        }

        [Test]
        public void TestWriteUInt16()
        {
            _outputData.WriteUInt16(61694);
            Assert.AreEqual(new byte[] { 240, 254 }, _outputStream.ToArray());
        }

        [Test]
        public void TestReadInt16()
        {
            var data = CreateBigEndianDataStream(new byte[] { 240, 254 });
            // The same bytes read as signed give 61694 - 65536 = -3842.
            Assert.AreEqual(-3842, data.ReadInt16());
        }

        [Test]
        public void TestWriteInt16()
        {
            _outputData.WriteInt16(-3842);
            Assert.AreEqual(new byte[] { 240, 254 }, _outputStream.ToArray());
        }

        [Test]
        public void TestReadUInt32()
        {
            var data = CreateBigEndianDataStream(new byte[] { 240, 254, 112, 126 });
            // The bytes form 0xF0FE707E; read as signed in TestReadInt32 they give 4043206782 -
            // 4294967296 = -251760514.
            Assert.AreEqual(4043206782u, data.ReadUInt32());
        }

        [Test]
        public void TestWriteUInt32()
        {
            _outputData.WriteUInt32(4043206782u);
            Assert.AreEqual(new byte[] { 240, 254, 112, 126 }, _outputStream.ToArray());
        }

        [Test]
        public void TestReadInt32()
        {
            var data = CreateBigEndianDataStream(new byte[] { 240, 254, 112, 126 });
            Assert.AreEqual(-251760514, data.ReadInt32());
        }

        [Test]
        public void TestWriteInt32()
        {
            _outputData.WriteInt32(-251760514);
            Assert.AreEqual(new byte[] { 240, 254, 112, 126 }, _outputStream.ToArray());
        }

        [Test]
        public void TestReadSingle()
        {
            var data = CreateBigEndianDataStream(new byte[] { 66, 246, 62, 250 });
            // The four bytes are the big-endian IEEE single for 123.123f, so the read and the
            // write round-trip exactly.
            Assert.AreEqual(123.123f, data.ReadSingle());
        }

        [Test]
        public void TestWriteSingle()
        {
            _outputData.WriteSingle(123.123f);
            Assert.AreEqual(new byte[] { 66, 246, 62, 250 }, _outputStream.ToArray());
        }

        [Test]
        public void TestReadWgTime()
        {
            // 0x00015FCD is 90061 seconds (one day, hour, minute and second) and 0x000003E9 is
            // 1001 microseconds, that is one millisecond plus 0.001 ms.
            var data = CreateBigEndianDataStream(new byte[] { 0, 1, 95, 205, 0, 0, 3, 233 });
            var ts = new TimeSpan(1, 1, 1, 1, 1).Add(TimeSpan.FromMilliseconds(0.001));
            Assert.AreEqual(ts, data.ReadWgTime());
        }

        [Test]
        public void TestWriteWgTime()
        {
            var testValue = new TimeSpan(1, 1, 1, 1, 1).Add(TimeSpan.FromMilliseconds(0.001));
            _outputData.WriteWgTime(testValue);

            _outputData.Position = 0;
            // The expected value lacks the extra microsecond because WriteWgTime keeps only whole
            // milliseconds.
            Assert.AreEqual(new TimeSpan(1, 1, 1, 1, 1), _outputData.ReadWgTime());
        }

        [Test]
        public void TestReadTimer()
        {
            // Reuses the single-precision bytes as a raw count: 0x42F63EFA = 1123434234 counts of
            // 0.25 s.
            var data = CreateBigEndianDataStream(new byte[] { 66, 246, 62, 250 });
            float resolution = 0.25f;
            long ticks = (long)Math.Round(resolution * 10000000 * 1.123434234e9);
            Assert.AreEqual(new TimeSpan(ticks), data.ReadTimer(resolution));
        }

        [Test]
        public void TestWriteTimer()
        {
            float resolution = 0.25f;
            long ticks = (long)Math.Round(resolution * 10000000 * 1.123434234e9);
            // 1123434234 × 0.25 s divides back exactly, so rounding up in WriteTimer leaves the
            // count unchanged and the same four bytes come out.
            _outputData.WriteTimer(new TimeSpan(ticks), resolution);
            Assert.AreEqual(new byte[] { 66, 246, 62, 250 }, _outputStream.ToArray());
        }

        [Test]
        public void TestReadFixed16x16()
        {
            var data = CreateBigEndianDataStream(new byte[] { 0, 123, 31, 127 });
            // 0x007B1F7F has integer part 0x7B = 123 and fraction 0x1F7F / 65536 = 8063 / 65536.
            Assert.AreEqual(123.1230316162109375m, data.ReadFixed16x16());
        }

        [Test]
        public void TestWriteFixed16x16()
        {
            _outputData.WriteFixed16x16(123.1230316162109375m);
            Assert.AreEqual(new byte[] { 0, 123, 31, 127 }, _outputStream.ToArray());
        }

        [Test]
        public void TestReadBoolean8()
        {
            var data = CreateBigEndianDataStream(new byte[1]);
            Assert.AreEqual(false, data.ReadBoolean8());

            data = CreateBigEndianDataStream(new byte[] { 1 });
            Assert.AreEqual(true, data.ReadBoolean8());
        }

        [Test]
        public void TestWriteBoolean8()
        {
            _outputData.WriteBoolean8(false);
            Assert.AreEqual(new byte[1], _outputStream.ToArray());
            // Rewinding makes the second write overwrite the same byte, so the array stays one
            // byte long.
            _outputStream.Position = 0;

            _outputData.WriteBoolean8(true);
            Assert.AreEqual(new byte[] { 1 }, _outputStream.ToArray());
        }

        [Test]
        public void TestEqualsComparesWrittenContent()
        {
            var otherStream = new MemoryStream();
            var otherData = new DataStream(otherStream, false, true);

            _outputData.WriteUInt16(1);
            otherData.WriteUInt16(2);
            // Both streams are two bytes long with the same flags, so only the byte-by-byte
            // comparison can make the result false.
            Assert.IsFalse(_outputData.Equals(otherData));
        }

        [Test]
        public void TestWriteStringASCII()
        {
            VerifyWriteString(Encoding.ASCII);
        }

        [Test]
        public void TestWriteStringUtf8Bom()
        {
            // Encoding.GetBytes never emits a preamble, so the BOM variants must write the same
            // bytes as their plain twins.
            VerifyWriteString(new UTF8Encoding(true, true));
        }

        [Test]
        public void TestWriteStringUtf8()
        {
            VerifyWriteString(new UTF8Encoding(false, true));
        }

        [Test]
        public void TestWriteStringUtf16BeBom()
        {
            VerifyWriteString(new UnicodeEncoding(true, true, true));
        }

        [Test]
        public void TestWriteStringUtf16Be()
        {
            VerifyWriteString(new UnicodeEncoding(true, false, true));
        }

        [Test]
        public void TestWriteStringUtf16LeBom()
        {
            VerifyWriteString(new UnicodeEncoding(false, true, true));
        }

        [Test]
        public void TestWriteStringUtf16Le()
        {
            VerifyWriteString(new UnicodeEncoding(false, false, true));
        }

        [Test]
        public void TestReadStringASCII()
        {
            VerifyReadString(Encoding.ASCII, CreateBigEndianDataStream);
        }

        [Test]
        public void TestReadStringUtf8Bom()
        {
            VerifyReadString(new UTF8Encoding(true, true), CreateBigEndianDataStream);
        }

        [Test]
        public void TestReadStringUtf8()
        {
            VerifyReadString(new UTF8Encoding(false, true), CreateBigEndianDataStream);
        }

        [Test]
        public void TestReadStringUtf8_InvalidBytes()
        {
            const bool emitBom = false;
            const bool throwOnError = true;
            var encoding = new UTF8Encoding(emitBom, throwOnError);

            var sourceStreamBytes = new byte[] {0xFF, 0x00};
            var byteStream = CreateBigEndianDataStream(sourceStreamBytes);
            // 0xFF is never valid in UTF-8, so it decodes to the replacement character; because
            // this encoding throws on error, ReadString turns that into a
            // DecoderFallbackException.
            Assert.That(() => byteStream.ReadString(encoding), Throws.InstanceOf<DecoderFallbackException>());
        }

        [Test]
        public void TestReadStringUtf16BeBom()
        {
            VerifyReadString(new UnicodeEncoding(true, true, true), CreateBigEndianDataStream);
        }

        [Test]
        public void TestReadStringUtf16Be()
        {
            VerifyReadString(new UnicodeEncoding(true, false, true), CreateBigEndianDataStream);
        }

        [Test]
        public void TestReadStringUtf16LeBom()
        {
            // ReadString ignores the DataStream byte order, so the little-endian factory only
            // changes IsLittleEndian; the byte order of the text comes from the UnicodeEncoding.
            VerifyReadString(new UnicodeEncoding(false, true, true), CreateLittleEndianDataStream);
        }

        [Test]
        public void TestReadStringUtf16Le()
        {
            VerifyReadString(new UnicodeEncoding(false, false, true), CreateLittleEndianDataStream);
        }

        [Test]
        [Ignore("Ignored since the first commit")]
        public void TestReadStringUtf16BeEquivalency()
        {
            // The Ignore attribute makes NUnit skip this test, so its assertions never run.
            var encoding = new UnicodeEncoding(true, false, true);

            //this is the Spanish character ñ encoded for the encoding above.
            var eqWriteStream = CreateBigEndianDataStream(new byte[] {0, 110, 3, 3});
            Assert.AreEqual("ñ", eqWriteStream.ReadString(encoding), "Read equivalent string");
            Assert.AreEqual(eqWriteStream.Length, eqWriteStream.Position,
                "String not fully extracted from stream");
        }

        private void VerifyWriteString(Encoding encoding)
        {
            // Each case runs once with and once without null termination, for both the empty
            // string and TestString.
            VerifyWriteString(string.Empty, encoding, true, "empty string");
            VerifyWriteString(TestString, encoding, true, "non-empty string");

            VerifyWriteString(string.Empty, encoding, false, "empty string");
            VerifyWriteString(TestString, encoding, false, "non-empty string");
        }

        private void VerifyWriteString(string value, Encoding encoding, bool streamNullTerminate, string valueDescription)
        {
            // Shares _outputStream with the fixture writer but uses its own termination flag, so
            // each check below first empties the stream.
            var dataStream = new DataStream(_outputStream, false, streamNullTerminate);

            string normalString = streamNullTerminate ? (value + '\0') : value;

            // On a MemoryStream, SetLength(0) also pulls Position back to zero, so each write
            // starts at the beginning.
            _outputStream.SetLength(0);
            dataStream.WriteString(value, encoding);
            Assert.AreEqual(encoding.GetBytes(normalString), _outputStream.ToArray(),
                            string.Format("WriteString; {0}, {1}", encoding, valueDescription));

            _outputStream.SetLength(0);
            byte[] expected = encoding.GetBytes(value);
            // The maximum is one byte under the text's size, so the text never fits with a null;
            // none is added and the whole text is still written. For the empty string the maximum
            // is -1.
            dataStream.WriteBoundedString(value, encoding, expected.Length - 1);
            Assert.That(_outputStream.ToArray(), Is.EqualTo(expected),
                        string.Format("WriteStringBounded(..., maxByteCount, ...); {0}, {1}", encoding, valueDescription));

            _outputStream.SetLength(0);
            expected = encoding.GetBytes(normalString);
            // The maximum equals the size of the expected output. With termination on, that size
            // includes the null, so the text is shorter and the null is added; with it off, no
            // null is expected.
            dataStream.WriteBoundedString(value, encoding, expected.Length);
            Assert.That(_outputStream.ToArray(), Is.EqualTo(expected),
                        string.Format("WriteStringWithNull(..., maxByteCount, ...); sub-maximal length string; {0}, {1}", encoding, valueDescription));
        }

        private void VerifyReadString(Encoding encoding, Func<byte[], DataStream> streamFactory)
        {
            var emptyInputStream = streamFactory(encoding.GetBytes(string.Empty));
            Assert.AreEqual(string.Empty, emptyInputStream.ReadString(encoding), "No null: Read empty string");
            // Empty input has nothing to consume, so the position stays at the end.
            Assert.AreEqual(emptyInputStream.Length, emptyInputStream.Position, "No null: Empty string not extracted from stream");

            var nonEmptyInputStream = streamFactory(encoding.GetBytes(TestString));
            Assert.AreEqual(TestString, nonEmptyInputStream.ReadString(encoding), "No null: Read string");
            // Without a null, the whole input is consumed.
            Assert.AreEqual(encoding.GetByteCount(TestString), nonEmptyInputStream.Position, "No null: String not extracted from stream");

            var terminatedEmptyInputStream = streamFactory(encoding.GetBytes(string.Empty + '\0'));
            Assert.AreEqual(string.Empty, terminatedEmptyInputStream.ReadString(encoding), "Read empty terminated string");
            Assert.AreEqual(terminatedEmptyInputStream.Length, terminatedEmptyInputStream.Position, "Empty string not extracted from stream");

            var terminatedInputStream = streamFactory(encoding.GetBytes("ABC123" + '\0' + "extra data"));
            Assert.AreEqual(TestString, terminatedInputStream.ReadString(encoding), "Read terminated string");
            // The position must sit right after the terminator, e.g. 7 bytes in ASCII or 14 in
            // UTF-16, leaving "extra data" unread.
            Assert.AreEqual(encoding.GetByteCount("ABC123" + '\0'), terminatedInputStream.Position, "String not extracted from stream");
        }

        private DataStream CreateBigEndianDataStream(byte[] bytes)
        {
            // Passing false for isLittleEndian makes multi-byte values big-endian; strings are
            // null-terminated.
            return new DataStream(new MemoryStream(bytes), false, true);
        }

        private DataStream CreateLittleEndianDataStream(byte[] bytes)
        {
            return new DataStream(new MemoryStream(bytes), true, true);
        }
    }
}
