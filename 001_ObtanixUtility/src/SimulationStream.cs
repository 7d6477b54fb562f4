using System;
using System.IO;
using System.Threading;

namespace Obtanix.Utility
{
    /// <summary>
    /// Serial I/O simulation. This is a simple memory stream, modified to wait for
    /// data to become available.
    /// </summary>
    public class SimulationStream : MemoryStream
    {
        /// <summary>
        /// Reads and writes share one MemoryStream, so each keeps its own cursor and sets Position
        /// before acting; every access to them happens under _positionLock.
        /// </summary>
        private long _writePosition;
        private long _readPosition;
        private object _positionLock = new object();
        private readonly string _name;
        private readonly bool _emptyOnFlush = true;
        private bool _closed = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">This object's name.</param>
        /// <param name="emptyOnFlush">Empty the stream on flush.</param>
        public SimulationStream(string name, bool emptyOnFlush)
        {
            _name = name;
            _emptyOnFlush = emptyOnFlush;
        }

        /// <summary>
        /// Paramaterless constructor.
        /// </summary>
        public SimulationStream()
            : this("", true)
        {
        }

        public SimulationStream(bool emptyOnFlush)
            : this("", emptyOnFlush)
        {
        }

        /// <summary>
        /// Close the simulation stream and mark as closed so that reads
        /// do not hang.
        /// </summary>
        public override void Close()
        {
            // Set before the pulse so a woken reader sees the flag and throws instead of reading.
            _closed = true;
            lock (_positionLock)
                Monitor.PulseAll(_positionLock); // we must wake waiting reads
            base.Close();
        }
        /// <summary>
        /// Gets whether the stream has been closed
        /// </summary>
        public bool IsClosed
        {
            get { return _closed; }
        }

        /// <summary>
        /// Synchronously writes to the simulation stream.
        /// </summary>
        /// <param name="values">The bytes to write.</param>
        public void Write(byte[] values)
        {
            Write(values, 0, values.Length);
        }

        /// <summary>
        /// Write a single byte to the simulated stream.
        /// </summary>
        /// <param name="byteValue">The value to write.</param>
        public override void WriteByte(byte byteValue)
        {
            lock (_positionLock)
            {
                // Writes always append at the write cursor, whatever a reader last left Position
                // at.
                Position = _writePosition;
                base.WriteByte(byteValue);
                _writePosition = Position;
                // Wakes one reader blocked in WaitForData.
                Monitor.Pulse(_positionLock);
            }
        }

        /// <summary>
        /// Writes the simulation stream synchronously.
        /// </summary>
        /// <param name="buffer">Buffer which contains bytes to write.</param>
        /// <param name="offset">Byte offset at which to begin writing.</param>
        /// <param name="count">The number of bytes to write.</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (_positionLock)
            {
                Position = _writePosition;
                base.Write(buffer, offset, count);
                _writePosition = Position;
                Monitor.Pulse(_positionLock);
            }
        }

        /// <summary>
        /// Read a single byte, waiting for the data to arrive.
        /// </summary>
        /// <returns>Byte read.</returns>
        public override int ReadByte()
        {
            lock (_positionLock)
            {
                // Blocks until a writer pulses when nothing unread remains.
                WaitForData();
                Position = _readPosition;
                int ret = base.ReadByte();
                _readPosition = Position;
                return ret;
            }
        }

        /// <summary>
        /// Read bytes from a simulated stream, waiting for the data to arrive.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (_positionLock)
            {
                WaitForData();
                Position = _readPosition;
                int ret = base.Read(buffer, offset, count);
                _readPosition = Position;
                return ret;
            }
        }

        /// <summary>
        /// Waits until all written data has been read.
        /// </summary>
        public void WaitUntilEmpty()
        {
            // Length is unread bytes, so this polls every 100 ms until readers catch up; it never
            // returns if nothing reads.
            while (Length > 0)
                Thread.Sleep(100);
        }

        /// <summary>
        /// Forces waiting for data to be available.
        /// </summary>
        private void WaitForData()
        {
            // A single wait, not a loop: any pulse, including Close, ends it and the read goes
            // ahead.
            if (_writePosition <= _readPosition)
            {
                Monitor.Wait(_positionLock);
                if (_closed)
                    throw new IOException("Stream closed");
            }
        }
        /// <summary>
        /// Empties the stream unless 'emptyOnFlush' is false
        /// </summary>
        public override void Flush()
        {
            lock (_positionLock)
            {
                if (_emptyOnFlush)
                {
                    // Resets both cursors, discarding unread data; with emptyOnFlush false, Flush
                    // does nothing.
                    base.SetLength(0);
                    Position = 0;
                    _writePosition = 0;
                    _readPosition = 0;
                }
            }
        }

        /// <summary>
        /// Gets the length of the stream.
        /// </summary>
        public override long Length
        {
            get
            {
                lock (_positionLock)
                {
                    // Reports unread bytes, not the size of the underlying buffer.
                    return _writePosition - _readPosition;
                }
            }
        }
    }
}
