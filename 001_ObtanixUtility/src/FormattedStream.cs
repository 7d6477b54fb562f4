/*
 * Wraps a stream that begins with a 10-byte header: an 8-byte format type followed by a 2-byte
 * version, both stored little-endian whatever the host order. The one-argument constructor reads
 * the header from the stream's current position. The others write it, optionally to a different
 * base stream than the one used for data. After that, reads and writes pass straight through,
 * while Position, Length, Seek and SetLength subtract or add the header size so callers address
 * only the bytes after it.
 */
using System;
using System.IO;

namespace Obtanix.Utility
{
    public class FormattedStream : Stream
    {
        public enum FormatTypes : ulong
        {
            /// <summary>
            /// Each value is written as the 8-byte type field, so changing one makes earlier data
            /// read back as a different or unnamed type.
            /// </summary>
            Setting = 14004345274117732884,

            ToolDocument = 14004345274117732885,

            GZipXmlSid = 14004345274117732886,

            Bindings = 14004345274117732887,

            ApplicationProperties = 14004345274117732888,

            SealedTool = 14004345274117732889,

            DataLog = 14004345274117732896,

            DataLogRecovery = 14004345274117732897,

            Application = 14004345274117732898,

            UpdatePackage = 14004345274117732899,

            UpdateProject = 14004345274117732900,
        }

        private const int SizeOfFormat = 8;  // sizeof(FormatTypes)
        private const int SizeOfVersion = 2;  // sizeof(FormatVersion)
        /// <summary>
        /// Header size: 8 + 2 = 10 bytes.
        /// </summary>
        private const int SizeOfFormatInfo = SizeOfFormat + SizeOfVersion;

        private readonly Stream _stream;

        private ushort _version;
        private FormatTypes _formatType;

        public FormattedStream(Stream stream)
        {
            // Must read the format before the version number
            _stream = stream;
            ReadFormat();
        }

        public FormattedStream(Stream stream, FormatTypes formatType, ushort version)
            : this(stream, stream, formatType, version)
        {
        }

        public FormattedStream(Stream baseStream, Stream stream, FormatTypes formatType, ushort version)
        {
            _stream = stream;
            _formatType = formatType;
            _version = version;
            // The header goes to baseStream; all later reads and writes use stream.
            WriteFormat(baseStream);
        }


        public ushort Version
        {
            get { return _version; }
        }

        public FormatTypes FormatType
        {
            get { return _formatType; }
        }

        #region Default Stream members

        public override bool CanRead
        {
            get { return _stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return _stream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return _stream.CanWrite; }
        }

        public override long Position
        {
            // Hides the header: an underlying position of 10 reports 0, and setting 5 moves the
            // underlying stream to 15.
            get { return _stream.Position - SizeOfFormatInfo; }

            set { _stream.Position = value + SizeOfFormatInfo; }
        }

        public override long Length
        {
            get { return _stream.Length - SizeOfFormatInfo; }
        }

        public override void Close()
        {
            _stream.Close();
        }

        #endregion

        private void WriteFormat(Stream stream)
        {
            // Type
            byte[] bytes = BitConverter.GetBytes((ulong) _formatType);

            // Reversing on big-endian hosts keeps the header little-endian on every platform,
            // matching ReadFormat.
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            stream.Write(bytes, 0, bytes.Length);

            // Version
            bytes = BitConverter.GetBytes(_version);

            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            stream.Write(bytes, 0, bytes.Length);
        }

        private void ReadFormat()
        {
            // Type 
            byte[] bytes = new byte[SizeOfFormat];
            _stream.Read(bytes, 0, bytes.Length);

            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            // Any 8-byte value is accepted here; a value with no named member still becomes a
            // FormatTypes.
            _formatType = (FormatTypes) BitConverter.ToUInt64(bytes, 0);

            // Version
            bytes = new byte[SizeOfVersion];
            _stream.Read(bytes, 0, bytes.Length);

            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            _version = BitConverter.ToUInt16(bytes, 0);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _stream.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            _stream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            if (origin == SeekOrigin.Begin)
            {
                // Only offsets from Begin need shifting, because Current and End offsets are
                // already relative; every result is converted back by subtracting 10.
                return _stream.Seek(offset + SizeOfFormatInfo, origin) - SizeOfFormatInfo; 
            }

            return _stream.Seek(offset, origin) - SizeOfFormatInfo;
        }

        public override void SetLength(long value)
        {
            // A requested length of 0 keeps just the header.
            _stream.SetLength(SizeOfFormatInfo + value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return _stream.Read(buffer, offset, count);
        }
    }
}
