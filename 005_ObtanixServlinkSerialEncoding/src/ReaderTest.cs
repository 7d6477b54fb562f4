/*
 * Feeds hand-built byte streams through Reader one byte at a time and checks the resulting
 * callbacks in order. MockListener records each callback as a TestPacket in a list, so tests can
 * assert on count, order, type, sequence number and data. SetUp installs a TestSynchContext on the
 * test thread before each test. Reader's one-argument constructor captures whatever context is
 * current. Two tests replace that context: one with a queue they drain by hand, and one with none
 * at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using NUnit.Framework;
using Obtanix.Utility;

namespace Obtanix.Servlink.Serial.Encoding
{
    [TestFixture]
    public class ReaderTest
    {
        private class MockListener : Reader.IListener
        {
            /// <summary>
            /// These are labels for recorded callbacks only; the numbers are unrelated to
            /// Packet.Type.
            /// </summary>
            public enum PacketType
            {
                Connect = 0,
                Message = 1,
                GoBackN = 2,
                SelectiveRepeat = 3,
                Corrupt = 4,
                BadFraming = 5
            }

            internal class TestPacket 
            {
                public PacketType _packetType;
                public int _sequenceNumber;
                public byte[] _data;

                public TestPacket (PacketType packetType, int sequenceNumber, byte[] data)
                {
                    _packetType = packetType;
                    _sequenceNumber = sequenceNumber;
                    _data = data;
                }
            }


            public readonly List<TestPacket> _packetList = new List<TestPacket>();

            internal MockListener() {}

            /// <summary>
            /// AcceptConnect gets no sequence number, so it is recorded as 0. Framing errors are
            /// recorded with 0 and null data.
            /// </summary>
            public void AcceptConnect(byte[] unstuffedData)
            {
                _packetList.Add(new TestPacket(PacketType.Connect, 0, unstuffedData));
            }

            public void AcceptCorrupt(int sequenceNumber, byte[] unstuffedData)
            {
                _packetList.Add(new TestPacket(PacketType.Corrupt, sequenceNumber, unstuffedData));
            }

            public void AcceptFramingError()
            {
                _packetList.Add(new TestPacket(PacketType.BadFraming, 0, null));
            }

            public void AcceptGoBackN(int sequenceNumber, byte[] unstuffedData)
            {
                _packetList.Add(new TestPacket(PacketType.GoBackN, sequenceNumber, unstuffedData));
            }

            public void AcceptMessage(int sequenceNumber, byte[] unstuffedData)
            {
                _packetList.Add(new TestPacket(PacketType.Message, sequenceNumber, unstuffedData));
            }

            public void AcceptSelectiveRepeat(int sequenceNumber, byte[] unstuffedData)
            {
                _packetList.Add(new TestPacket(PacketType.SelectiveRepeat, sequenceNumber, unstuffedData));
            }

            public void DiagnosticEventOccurred (string message) {}

            internal TestPacket packet(int index)
            {
                return _packetList[index];
            }
        }

        /// <summary>
        /// Post only queues the callback. ExecuteCallback runs the oldest one on the calling thread
        /// and throws InvalidOperationException when none is queued. This lets a test decide
        /// exactly when delivery happens.
        /// </summary>
        class QueueSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state)
            {
                _queue.Enqueue(new Tuple<SendOrPostCallback,object>(callback, state));
            }

            public void ExecuteCallback()
            {
                if (_queue.Count < 1) { throw new System.InvalidOperationException(); }
                var item = _queue.Dequeue();
                item.Item1(item.Item2);
            }

            private Queue<Tuple<SendOrPostCallback, object>> _queue = new Queue<Tuple<SendOrPostCallback, object>>();
        }

        [SetUp]
        public void SetUp()
        {
            SynchronizationContext.SetSynchronizationContext(new TestSynchContext());
        }
        
        [Test]
        [Description("Confirm: State of fifth bit in control byte is ignored. Address packets, which slaves cannot send, are recognized as framing errors.")]
        public void TestInvalidControlByte()
        {
            // The first frame has control byte 0x00, without the 0x20 bit, and still parses as a
            // Message, so that bit is ignored. The second has 0x30, whose 0x10 bit makes
            // ControlState report a framing error. The trailing 0x00, 0x03, 0xB0, 0x15 then reach
            // the start state and are dropped, leaving exactly two callbacks.
            var packetBytes = new byte[] {
                0x01,
                0x00, 
                0x03, 0x40, 0xBF,
                0x01, 0x30,
                0x00, 
                0x03, 0xB0, 0x15   // Message, invalid control byte.
            };
            var listener = new MockListener();
            var reader = new Reader(listener);
            SendBytes(reader, packetBytes);

            Assert.AreEqual (2, listener._packetList.Count, "wrong number of packets");
            Assert.AreEqual (MockListener.PacketType.Message, listener.packet(0)._packetType, "failed Reply");
            Assert.AreEqual (MockListener.PacketType.BadFraming, listener.packet(1)._packetType, "failed Framing Error");
        }


        [Test]
        [Description("Confirm: Packet corruption is detected with CRC.")]
        public void TestPacketCorruption()
        {
            // Both frames are empty messages with control byte 0x26. The first carries 0x9A3E, the
            // Crc that CrcTest shows for 0x26 alone. The second carries 0x6666, which does not
            // match and is reported as Corrupt.
            var packetBytes = new byte[] {
                0x01, 0x26, 0x03, 0x9A, 0x3E,
                0x01, 0x26, 0x03, 0x66, 0x66
            };
            var listener = new MockListener();
            var reader = new Reader(listener);
            SendBytes(reader, packetBytes);

            Assert.AreEqual(2, listener._packetList.Count);

            Assert.AreEqual(MockListener.PacketType.Message, listener.packet(0)._packetType);
            Assert.AreEqual(0, listener.packet(0)._data.Length);
            Assert.AreEqual(6, listener.packet(0)._sequenceNumber);

            Assert.AreEqual(MockListener.PacketType.Corrupt, listener.packet(1)._packetType);
        }


        [Test]
        [Description("Confirm: Each packet type is detected.")]
        public void TestPacketType()
        {
            // Four empty frames that differ only in the top two bits of the control byte. 0x20 >>
            // 6 is 0, 0x60 is 1, 0xE0 is 3 and 0xA0 is 2, and each frame has its own Crc.
            var packetBytes = new byte[] {
                0x01, 0x20, 0x03, 0x98, 0xBE,  // Reply, Control Byte 0x20
                0x01, 0x60, 0x03, 0x68, 0xBF,  // Connect
                0x01, 0xE0, 0x03, 0xC8, 0xBE,  // Go Back N
                0x01, 0xA0, 0x03, 0x38, 0xBF   // Selective Repeat
            };
            var listener = new MockListener();
            var reader = new Reader(listener);
            SendBytes(reader, packetBytes);

            Assert.AreEqual (4, listener._packetList.Count, "wrong number of packets");
            Assert.AreEqual (MockListener.PacketType.Message, listener.packet(0)._packetType, "failed Reply");
            Assert.AreEqual (MockListener.PacketType.Connect, listener.packet(1)._packetType, "failed Connect");
            Assert.AreEqual (MockListener.PacketType.GoBackN, listener.packet(2)._packetType, "failed Go-Back-N");
            Assert.AreEqual (MockListener.PacketType.SelectiveRepeat, listener.packet(3)._packetType, "failed Selective Repeat");
        }


        [Test]
        [Description("Confirm:  Encountering a start-of-packet value restarts parsing")]
        public void TestStartOfPacket()
        {
            // The 0x01 after 0x25 hits the service-data state. The one after 0x9A hits the low-Crc
            // state, and the one after the second 0x03 hits the high-Crc state. The next 0x01
            // arrives in the control state. Each reports a framing error and starts a new packet,
            // so the fifth frame completes as a Message with sequence 6.
            var packetBytes = new byte[] {
                0x01, 0x21,  // START in Service Data
                0x22, 0x23, 0x24, 0x25, 
                0x01, 0x26, 0x03, 0x9A,  // START in CRC
                0x01, 0x26, 0x03, 0x01,  // START after END
                0x01, 0x26, 0x03, 0x9A, 0x3E,  // START in Control
            };
            var listener = new MockListener();
            var reader = new Reader(listener);
            SendBytes(reader, packetBytes);

            Assert.AreEqual (5, listener._packetList.Count, "wrong number of packets");
            Assert.AreEqual (MockListener.PacketType.BadFraming, listener.packet(0)._packetType, "failed START in Service Data");
            Assert.AreEqual (MockListener.PacketType.BadFraming, listener.packet(1)._packetType, "failed START in CRC");
            Assert.AreEqual (MockListener.PacketType.BadFraming, listener.packet(2)._packetType, "failed START after END");
            Assert.AreEqual (MockListener.PacketType.BadFraming, listener.packet(3)._packetType, "failed START in Control");
            Assert.AreEqual (MockListener.PacketType.Message, listener.packet(4)._packetType, "wrong packet type");
            Assert.AreEqual (6, listener.packet(4)._sequenceNumber, "wrong sequence number");
            Assert.AreEqual (0, listener.packet(4)._data.Length, "wrong data");
        }

        [Test]
        [Description("Confirm:  An escape pending when a start-of-packet restarts parsing does not carry over to the new packet")]
        public void TestStartOfPacketAfterEscape()
        {
            // The 0x10 sets the escape flag just before the restart. PacketStarted clears it, so
            // the next frame's Crc high byte 0x9A is read as is, and the packet is a Message
            // rather than Corrupt.
            var packetBytes = new byte[] {
                0x01, 0x26, 0x10,  // START after ESC in Service Data
                0x01, 0x26, 0x03, 0x9A, 0x3E,
            };
            var listener = new MockListener();
            var reader = new Reader(listener);
            SendBytes(reader, packetBytes);

            Assert.AreEqual (2, listener._packetList.Count, "wrong number of packets");
            Assert.AreEqual (MockListener.PacketType.BadFraming, listener.packet(0)._packetType, "failed START after ESC");
            Assert.AreEqual (MockListener.PacketType.Message, listener.packet(1)._packetType, "wrong packet type");
            Assert.AreEqual (6, listener.packet(1)._sequenceNumber, "wrong sequence number");
            Assert.AreEqual (0, listener.packet(1)._data.Length, "wrong data");
        }

        [Test]
        [Description("Confirm:  A byte stream with all the stuffed sequences is successfully read.")]
        public void TestUnstuffing()
        {
            // This is the same frame that PacketTest.TestStuffing writes. Each ESC pair is
            // restored, so the data equals svcData and the Crc 0xE757 matches.
            var packetBytes = new byte[] {
                0x01, 0x26, // Protocol Control Byte: Message(00) ExchSeqNr6(0110)
                0x10, 0x21, // ESC with 0x20 ^ 0x01 = 0x21
                0x10, 0x23, // ESC with 0x20 ^ 0x03 = 0x23
                0x10, 0x2D, // ESC with 0x20 ^ 0x0D = 0x2D
                0x10, 0x30, // ESC with 0x20 ^ 0x10 = 0x30
                0x10, 0x31, // ESC with 0x20 ^ 0x11 = 0x31
                0x10, 0x33, // ESC with 0x20 ^ 0x13 = 0x33
                0x03, 0xE7, 0x57 
            };
            var svcData = new byte[] { 0x01, 0x03, 0x0D, 0x10, 0x11, 0x13 };
            var listener = new MockListener();
            var reader = new Reader(listener);
            SendBytes(reader, packetBytes);
            Assert.AreEqual (1, listener._packetList.Count, "wrong number of packets");
            Assert.AreEqual(svcData, listener.packet(0)._data);
        }

        [Test]
        [Description("Confirm:  A byte stream with all the stuffed sequences is successfully read.")]
        public void TestUnstuffingCrc()
        {
            // In the first frame the Crc high byte arrives as 0x10 0x30, which unstuffs to 0x10,
            // giving 0x10D8 with 0xD8; this matches control byte 0x20 and data 0x81. In the second
            // frame the escape before 0x3E turns it into 0x1E, so 0x9A1E is compared with 0x9A3E
            // and the packet is Corrupt.
            var packetBytes = new byte[] {
                0x01,
                0x20,
                0x81,
                0x03,
                0x10, 0x30, // ESC with 0x20 ^ 0x10 = 0x30
                0xD8,
                0x01, 0x26, 0x03, 0x9A, 0x10, 0x3E
            };
            var listener = new MockListener();
            var reader = new Reader(listener);
            SendBytes(reader, packetBytes);
            Assert.AreEqual (2, listener._packetList.Count, "wrong number of packets");
            Assert.AreEqual (MockListener.PacketType.Message, listener.packet(0)._packetType, "wrong packet type");
            Assert.AreEqual (MockListener.PacketType.Corrupt, listener.packet(1)._packetType, "wrong packet type");
        }

        [Test]
        [Description ("Confirm: Packet data can be received before the preceding packet is delivered asynchronously.")]
        public void TestConsecutivePackets ()
        {
            var packet1Bytes = new byte[] { 0x01, 0x26, 0x03, 0x9A, 0x3E };
            var packet2Bytes = new byte[] { 0x01 };
            var listener = new MockListener();
            // This is set before the Reader is built, because the constructor captures the current
            // context.
            var synchronizationContext = new QueueSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(synchronizationContext);
            var reader = new Reader(listener);
            SendBytes(reader, packet1Bytes);
            // The lone 0x01 starts a new packet, replacing the reader's data stream and Crc before
            // the first packet's callback runs. The callback still reports the first packet as a
            // Message because its values were copied when it was posted.
            SendBytes(reader, packet2Bytes);
            synchronizationContext.ExecuteCallback();
            // The second packet is incomplete and posted nothing, so exactly one callback was
            // queued.
            Assert.AreEqual(1, listener._packetList.Count);
            Assert.AreEqual(MockListener.PacketType.Message, listener._packetList[0]._packetType);
        }

        [Test]
        [Description ("Confirm: A reader made on a thread without a synchronization context still delivers its packets.")]
        public void TestWithoutSynchronizationContext ()
        {
            // With no current context, the constructor falls back to a default
            // SynchronizationContext, so delivery happens on another thread. That is why the test
            // polls for up to 5000 ms instead of checking at once.
            SynchronizationContext.SetSynchronizationContext(null);
            var listener = new MockListener();
            var reader = new Reader(listener);
            SendBytes(reader, new byte[] { 0x01, 0x26, 0x03, 0x9A, 0x3E });
            Assert.IsTrue(SpinWait.SpinUntil(() => listener._packetList.Count == 1, 5000), "packet not delivered");
            Assert.AreEqual(MockListener.PacketType.Message, listener.packet(0)._packetType);
        }

        /// <summary>
        /// Calls AcceptByte once per byte rather than Decode, so each byte is handled as if it
        /// arrived on its own.
        /// </summary>
        private void SendBytes (Reader reader, byte[] packetBytes)
        {
            foreach (var nextByte in packetBytes) {
                reader.AcceptByte (nextByte);
            }
        }
    }
}
