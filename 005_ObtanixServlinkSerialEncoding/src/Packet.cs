/*
 * Builds outgoing serial frames and writes them to a stream. A factory method fixes the type, a
 * four-bit sequence number and the service data. WriteTo then emits START_OF_PACKET, the control
 * byte, the stuffed service data, END_OF_SERVICE_DATA and a stuffed 16-bit Crc, high byte first.
 * The Crc covers only the control byte and the unstuffed service data, never the framing bytes.
 * Each WriteTo starts a fresh Crc, so the same packet can be written any number of times with
 * identical output.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Obtanix.Servlink.Serial.Encoding
{
    public sealed class Packet
    {
        /// <summary>
        /// The value goes into the top two bits of the control byte: Message gives 0x00, Connect
        /// 0x40, SelectiveResend 0x80 and GoBackNResend 0xC0.
        /// </summary>
        public enum Type
        {
            Message = 0,
            Connect = 1,

            // In each of these two the bottom four bits of the CTRL byte are the ESNr.
            SelectiveResend = 2,
            GoBackNResend = 3
        }

        /// <summary>
        /// XORed into a reserved byte after ESCAPE, and also ORed into every control byte. Every
        /// reserved value is below 0x20, so the XOR lands in 0x20–0x3F (0x0D becomes 0x2D). An
        /// escaped byte therefore never needs escaping again.
        /// </summary>
        public const Byte STUFFING_MASK = 0x20;
        public const Byte START_OF_PACKET = 0x01;
        public const Byte END_OF_SERVICE_DATA = 0x03;
        public const byte ESCAPE = 0x10;
        public const byte EXCHANGE_SEQUENCE_NUMBER_MASK = 0x0f;

        // Byte values that need to be stuffed before writing to the serial port.
        private const Byte RETURN = 0x0d;
        private const Byte XON = 0x11;
        private const Byte XOFF = 0x13;

        private Crc _crc;
        private readonly Type _packetType;
        private readonly int _sequenceNumber;
        private readonly byte[] _serviceData;

        private Packet(Type packetType, int sequenceNumber, byte[] serviceData)
        {
            Debug.Assert(sequenceNumber >= 0);
            _packetType = packetType;
            // Only the low four bits are kept. A sequence number of 17 is stored as 1, so
            // HasSequenceNumber(1) matches that packet and HasSequenceNumber(17) does not.
            _sequenceNumber = (sequenceNumber & 0x0f);
            _serviceData = serviceData;
        }

        public static Packet CreateConnect(int bufferSize)
        {
            Debug.Assert(bufferSize > 0);

            // Two bytes, high byte first, taken from the low 16 bits: 512 gives 0x02, 0x00.
            var serviceData = new byte[] { (byte)(bufferSize >> 8), (byte)(bufferSize & 0xff) };
            return new Packet(Type.Connect, 0, serviceData);  // packet sequenceNumber always 0 for a connect
        }

        public static Packet CreateSlaveConnect(int requestCountLimit, int requestByteCountLimit, int replyByteCountLimit)
        {
            // Five bytes: the low byte of requestCountLimit, then each byte-count limit as two
            // bytes, high byte first. The byte casts drop any higher bits.
            var serviceData = new Byte[] {
                (Byte)requestCountLimit,
                (Byte)(requestByteCountLimit >> 8),
                (Byte)requestByteCountLimit,
                (Byte)(replyByteCountLimit >> 8),
                (Byte)replyByteCountLimit
            };

            return new Packet(Type.Connect, 0, serviceData);
        }

        public static Packet CreateMessage(int sequenceNumber, byte[] serviceData)
        {
            return new Packet(Type.Message, sequenceNumber, serviceData);
        }

        public bool HasSequenceNumber(int sequenceNumber)
        {
            return _sequenceNumber == sequenceNumber;
        }

        public void WriteTo(Stream outStream)
        {
            _crc = new Crc();
            outStream.WriteByte(START_OF_PACKET);
            WriteControlByte(outStream);
            WriteServiceData(outStream);
            outStream.WriteByte(END_OF_SERVICE_DATA);
            WriteCrc(outStream);
            outStream.Flush();
        }

        public override string ToString()
        {
            // Before the first WriteTo, _crc is still null, and string.Format prints the Crc field
            // as empty.
            return string.Format(
                "Packet Seq {0}; Type {1}; SvcDataCount {2}; Crc {3}",
                _sequenceNumber,
                _packetType,
                _serviceData.Length,
                _crc);
        }

        private bool IsReserved(int b)
        {
            return b == START_OF_PACKET || b == END_OF_SERVICE_DATA || b == RETURN || b == ESCAPE || b == XON || b == XOFF;
        }

        private void WriteControlByte(Stream outStream)
        {
            var controlByte = (byte)(((int)_packetType) << 6);
            controlByte |= (byte)_sequenceNumber;
            // The sequence number never sets bit 0x10, and this bit 0x20 is always set, so the
            // control byte is always at least 0x20. It can never equal a reserved value, which is
            // why it is written without stuffing.
            controlByte |= STUFFING_MASK; // Response bit
            outStream.WriteByte(controlByte);
            _crc.Update(controlByte);
        }

        private void WriteCrc(Stream outStream)
        {
            WriteStuffed(outStream, (byte)((_crc.ToInteger() & 0xff00) >> 8));
            WriteStuffed(outStream, (byte)(_crc.ToInteger() & 0xff));
        }

        private void WriteServiceData(Stream outStream)
        {
            for (int dataIndex = 0; dataIndex < _serviceData.Length; dataIndex++) {
                WriteStuffed(outStream, _serviceData[dataIndex]);
                _crc.Update(_serviceData[dataIndex]);
            }
        }

        private void WriteStuffed(Stream output, byte outValue)
        {
            if (IsReserved(outValue)) {
                output.WriteByte(ESCAPE);
                output.WriteByte((byte)(outValue ^ STUFFING_MASK));
            } else {
                output.WriteByte(outValue);
            }
        }
    }
}
