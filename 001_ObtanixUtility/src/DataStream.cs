/*
 * Reads and writes fixed-size integers, floats, time values, fixed-point numbers, booleans and
 * encoded strings on a wrapped Stream, converting between the stream's chosen byte order and the
 * host's. Every multi-byte number goes through ReadBytes or WriteBytes. These check the remaining
 * length and reverse the bytes when the stream order differs from the host's, so BitConverter
 * always sees host order. Strings bypass that path: ReadString decodes everything left in the
 * stream and rewinds to just past the first null, and the write methods append a null only when
 * the instance was built for null-terminated strings. All methods share the wrapped stream's
 * Position, so calls must follow the field order of the data.
 */
using System;
using System.IO;
using System.Text;

namespace Obtanix.Utility
{
    public class DataStream : IDisposable
    {
        /// <summary>
        /// Substituted for undecodable bytes in ReadString, then searched for afterwards to decide
        /// whether the caller's encoding wanted an exception.
        /// </summary>
        private const string ReplacementCharacter = "�";

        private readonly Stream _encodedStream;
        /// <summary>
        /// True when the stream order and the host order differ; the IsLittleEndian setter can
        /// change it, so the order may switch between fields of one stream.
        /// </summary>
        private bool _orderReversed;
        /// <summary>
        /// Only the write methods consult this flag; ReadString stops at the first null whatever
        /// its value.
        /// </summary>
        private readonly bool _stringsNullTerminated;

        public DataStream(Stream encodedStream, bool isLittleEndian, bool stringsNullTerminated)
        {
            _encodedStream = encodedStream;
            // XOR is true only when host and stream orders differ; e.g. a little-endian host with
            // isLittleEndian false gives true, so every multi-byte value is reversed.
            _orderReversed = BitConverter.IsLittleEndian ^ isLittleEndian;
            _stringsNullTerminated = stringsNullTerminated;
        }

        public void Dispose()
        {
            // The wrapped stream is disposed with this object, so code that still needs the stream
            // must not dispose the wrapper first.
            _encodedStream.Dispose();
        }

        public Stream EncodedStream
        {
            get { return _encodedStream; }
        }

        public bool IsLittleEndian
        {
            get { return _orderReversed ^ BitConverter.IsLittleEndian; }
            set { _orderReversed = BitConverter.IsLittleEndian ^ value; }
        }

        public long Position
        {
            get { return _encodedStream.Position; }
            set { _encodedStream.Position = value; }
        }

        public long Length
        {
            get { return _encodedStream.Length; }
        }

        public byte ReadUInt8()
        {
            // Checking the remaining length first avoids ReadByte's -1 end-of-stream result, which
            // the byte cast would turn into 255.
            if ((_encodedStream.Length - _encodedStream.Position) < 1)
            {
                throw new IOException("Stream too short");
            }

            return (byte)_encodedStream.ReadByte();
        }

        public void WriteUInt8(byte value)
        {
            _encodedStream.WriteByte(value);
        }

        public sbyte ReadInt8()
        {
            if ((_encodedStream.Length - _encodedStream.Position) < 1)
            {
                throw new IOException("Stream too short");
            }

            return (sbyte)ReadUInt8();
        }

        public void WriteInt8(sbyte value)
        {
            WriteUInt8((byte)value);
        }

        public ushort ReadUInt16()
        {
            // ReadBytes has already put the bytes in host order; e.g. big-endian {240, 254} on a
            // little-endian host becomes {254, 240} and yields 61694.
            return BitConverter.ToUInt16(ReadBytes(2), 0);
        }

        public void WriteUInt16(ushort value)
        {
            WriteBytes(BitConverter.GetBytes(value));
        }

        public short ReadInt16()
        {
            // The cast wraps values above 32767: 61694 becomes 61694 - 65536 = -3842.
            return (short)ReadUInt16();
        }

        public void WriteInt16(short value)
        {
            WriteUInt16((ushort)value);
        }

        public uint ReadUInt32()
        {
            return BitConverter.ToUInt32(ReadBytes(4), 0);
        }

        public void WriteUInt32(uint value)
        {
            WriteBytes(BitConverter.GetBytes(value));
        }

        public int ReadInt32()
        {
            return (int)ReadUInt32();
        }

        public void WriteInt32(int value)
        {
            WriteUInt32((uint)value);
        }

        public float ReadSingle()
        {
            return BitConverter.ToSingle(ReadBytes(4), 0);
        }

        public void WriteSingle(float value)
        {
            WriteBytes(BitConverter.GetBytes(value));
        }

        public TimeSpan ReadTimer(float resolution)
        {
            // Each count is resolution seconds and a TimeSpan tick is 100 ns, hence 10,000,000
            // ticks per second; e.g. resolution 0.25 and a count of 8 give 20,000,000 ticks, two
            // seconds.
            long ticks = (long)Math.Round(((double)resolution * 10000000) * ReadUInt32());
            return new TimeSpan(ticks);
        }

        public void WriteTimer(TimeSpan value, float resolution)
        {
            // Rounds up to whole counts, so 2.1 seconds at resolution 0.25 (8.4 counts) is written
            // as 9.
            WriteUInt32((uint)Math.Ceiling(value.TotalSeconds / resolution));
        }

        public TimeSpan ReadWgTime()
        {
            // The layout is whole seconds followed by a separate microsecond count; e.g. 90061 and
            // 1001 give one day, one hour, one minute, one second and 1001 microseconds.
            double seconds = ReadUInt32();
            double microseconds = ReadUInt32();
            return TimeSpan.FromSeconds(seconds + (microseconds / 1000000.0));
        }

        public void WriteWgTime(TimeSpan value)
        {
            WriteUInt32((uint)value.TotalSeconds);
            // Only the millisecond component (0-999) is scaled, so any sub-millisecond part is
            // dropped: 1001 microseconds is written as 1000.
            WriteUInt32((uint)(value.Milliseconds * 1000));
        }

        public string ReadString(Encoding encoding)
        {
            byte[] bufferBytes = new byte[_encodedStream.Length - _encodedStream.Position];
            _encodedStream.Read(bufferBytes, 0, bufferBytes.Length);

            // Clone gives a writable copy, so the fallback can be changed even on read-only
            // encodings such as Encoding.ASCII without touching the caller's instance.
            Encoding decoder = (Encoding)encoding.Clone();
            // Undecodable bytes become the replacement character instead of throwing, so the
            // terminator search and the rewind run before any error is raised.
            decoder.DecoderFallback = new DecoderReplacementFallback(ReplacementCharacter);

            string parsedString = decoder.GetString(bufferBytes, 0, bufferBytes.Length);
            int stringTerminateIndex = parsedString.IndexOf('\0');

            if (stringTerminateIndex >= 0)
            {
                parsedString = parsedString.Substring(0, stringTerminateIndex);
                // Moves back over everything after the terminator; e.g. ASCII "ABC123\0extra data"
                // reads 17 bytes and the prefix with its null is 7, so Position drops from 17 to
                // 7. Without a null the stream stays at its end.
                _encodedStream.Position -= bufferBytes.Length - encoding.GetByteCount(parsedString + "\0");
            }

            // Raises the error only when the caller's encoding was built to throw, and only for
            // bad bytes before the terminator, since the string has already been cut there.
            if (encoding.DecoderFallback is DecoderExceptionFallback && parsedString.Contains(ReplacementCharacter))
            {
                throw new DecoderFallbackException(string.Format("ReadString failed during parse of {0}. " +
                    "Characters that failed to parse are marked by {1}", parsedString, ReplacementCharacter.ToString())
                    );
            }

            return parsedString;
        }

        public void WriteString(string value, Encoding encoding)
        {
            string writeString = _stringsNullTerminated ? value + '\0' : value;
            WriteEncodedString(writeString, encoding);
        }

        public void WriteBoundedString(string value, Encoding encoding, int maxByteCount)
        {
            // A null is added only when the encoded text is strictly shorter than maxByteCount;
            // e.g. ASCII "ABC123" gets a null with a maximum of 7 and none with 6. Text that
            // already exceeds the maximum is still written in full.
            string writeString = (_stringsNullTerminated && IsSubMaximalString(value, encoding, maxByteCount))
                ? value + '\0'
                : value;

            WriteEncodedString(writeString, encoding);
        }

        private static bool IsSubMaximalString(string value, Encoding encoding, int maxByteCount)
        {
            byte[] stringBytes = encoding.GetBytes(value);
            return stringBytes.Length < maxByteCount;
        }

        private void WriteEncodedString(string value, Encoding encoding)
        {
            byte[] stringBytes = encoding.GetBytes(value);
            _encodedStream.Write(stringBytes, 0, stringBytes.Length);
        }

        public decimal ReadFixed16x16()
        {
            // The low 16 bits are the fraction; e.g. 0x007B1F7F is 123 + 8063/65536 =
            // 123.1230316162109375.
            return new decimal(ReadInt32()) / 65536;
        }

        public void WriteFixed16x16(decimal value)
        {
            // The decimal-to-int conversion truncates toward zero and throws OverflowException
            // when the scaled value falls outside the int range, roughly beyond ±32768.
            WriteInt32((int)(value * 65536));
        }

        public bool ReadBoolean8()
        {
            if ((_encodedStream.Length - _encodedStream.Position) < 1)
            {
                throw new IOException("Stream too short");
            }

            return _encodedStream.ReadByte() != 0;
        }

        public void WriteBoolean8(bool value)
        {
            _encodedStream.WriteByte(value ? (byte)1 : (byte)0);
        }

        public void MoveBytesTo(Stream stream, int byteCount)
        {
            byte[] bytes = new byte[byteCount];
            // Read may return fewer than byteCount near the end, and only that many bytes are
            // passed on, so a short source copies less without throwing.
            int bytesRead = _encodedStream.Read(bytes, 0, byteCount);
            stream.Write(bytes, 0, bytesRead);
        }

        public override bool Equals(object obj)
        {
            DataStream that = obj as DataStream;

            if (that == null)
            {
                return false;
            }

            // The cheap checks come first: differing flags or lengths rule out equality without
            // touching the stream contents.
            if (!(_orderReversed == that._orderReversed &&
                  _stringsNullTerminated == that._stringsNullTerminated &&
                  _encodedStream.Length == that._encodedStream.Length))
            {
                return false;
            }

            bool equal = true;

            // Compares both streams from the start, then rewinds both to zero.
            _encodedStream.Position = 0;
            that._encodedStream.Position = 0;
            for (int i = 0; i < _encodedStream.Length; i++)
            {
                if (_encodedStream.ReadByte() != that._encodedStream.ReadByte())
                {
                    equal = false;
                    break;
                }
            }

            _encodedStream.Position = 0;
            that._encodedStream.Position = 0;

            return equal;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private byte[] ReadBytes(int byteCount)
        {
            // Throws before reading, so a short stream never yields a partly filled buffer.
            if ((_encodedStream.Length - _encodedStream.Position) < byteCount)
            {
                throw new IOException("Stream too short");
            }

            var bytes = new byte[byteCount];
            _encodedStream.Read(bytes, 0, byteCount);

            if (_orderReversed)
            {
                Array.Reverse(bytes, 0, byteCount);
            }

            return bytes;
        }

        private void WriteBytes(byte[] bytes)
        {
            if (_orderReversed)
            {
                // Reverses the caller's array in place; the callers pass fresh arrays from
                // BitConverter.GetBytes, so nothing else sees the change.
                Array.Reverse(bytes);
            }

            _encodedStream.Write(bytes, 0, bytes.Length);
        }
    }
}
