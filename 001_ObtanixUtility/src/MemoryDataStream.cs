/*
 * A DataStream over a MemoryStream that starts empty, pre-sized or as a read-only view of an
 * existing byte array, and can hand back its contents as an array.
 */
using System.IO;

namespace Obtanix.Utility
{
    public class MemoryDataStream : DataStream
    {
        public MemoryDataStream(
            bool isLittleEndian,
            bool stringsNullTerminated)
            : base(
                new MemoryStream(),
                isLittleEndian,
                stringsNullTerminated)
        {
        }

        public MemoryDataStream(
            int capacity,
            bool isLittleEndian,
            bool stringsNullTerminated)
            : base(
                new MemoryStream(capacity),
                isLittleEndian,
                stringsNullTerminated)
        {
        }

        /// <summary>
        /// The false flag makes the MemoryStream read-only, so writes and SetLength on this
        /// instance throw NotSupportedException.
        /// </summary>
        public MemoryDataStream(
            byte[] data,
            bool isLittleEndian,
            bool stringsNullTerminated)
            : base(
                new MemoryStream(data, false),
                isLittleEndian,
                stringsNullTerminated)
        {
        }

        public byte[] EncodedData
        {
            // ToArray copies all bytes up to Length, whatever the current Position.
            get { return MemoryStream.ToArray(); }
        }

        public void SetLength(long newLength)
        {
            MemoryStream.SetLength(newLength);
        }

        private MemoryStream MemoryStream
        {
            // The cast holds because every constructor passes a MemoryStream to the base class.
            get { return (MemoryStream)EncodedStream; }
        }
    }
}
