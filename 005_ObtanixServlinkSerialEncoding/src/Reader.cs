/*
 * Parses a byte stream into packets with a state machine and reports each outcome to an IListener.
 * Every byte goes to the current state delegate. The states run from waiting for START_OF_PACKET
 * through the control byte, the service data and the two Crc bytes, then back to the start. Along
 * the way the reader unstuffs ESCAPE pairs, keeps a Crc of the control byte and the unstuffed
 * data, and compares it with the received Crc after the last byte. Results and framing errors are
 * posted to a SynchronizationContext rather than delivered inline.
 */
using System;
using System.IO;
using System.Threading;

namespace Obtanix.Servlink.Serial.Encoding
{
    public sealed class Reader
    {
        private delegate void StateDelegate(int inValue);

        public interface IListener
        {
            void AcceptConnect(byte[] serviceData);
            void AcceptCorrupt(int sequenceNumber, byte[] unstuffedData);
            void AcceptFramingError();
            void AcceptGoBackN(int sequenceNumber, byte[] serviceData);
            void AcceptMessage(int sequenceNumber, byte[] serviceData);
            void AcceptSelectiveRepeat(int sequenceNumber, byte[] serviceData);
        }

        /// <summary>
        /// Each state method is held as a stored delegate, so switching _state reuses one instance
        /// instead of converting the method group on every change.
        /// </summary>
        private readonly StateDelegate _startState;
        private readonly StateDelegate _controlState;
        private readonly StateDelegate _serviceDataState;
        private readonly StateDelegate _crcHighState;
        private readonly StateDelegate _crcLowState;
        private StateDelegate _state;
        private Crc _calculatedCrc;
        private MemoryStream _serviceData;
        private Int32 _receivedCrc;
        /// <summary>
        /// Set by ESCAPE in the service-data and Crc states. Cleared by the next Unstuff call or by
        /// a new packet start.
        /// </summary>
        private Boolean _isPrecededByEscape;
        private Int32 _sequenceNumber;
        private Packet.Type _packetType;
        private IListener _listener;
        private readonly SynchronizationContext _synchronizationContext;

        /// <summary>
        /// This overload captures SynchronizationContext.Current at construction. A thread without
        /// a context gets the default one, which runs each Post on the thread pool, in no set order.
        /// </summary>
        public Reader(IListener listener) : this(listener, SynchronizationContext.Current ?? new SynchronizationContext())
        {
        }

        public Reader(IListener listener, SynchronizationContext synchronizationContext)
        {
            _synchronizationContext = synchronizationContext;
            _listener = listener;
            _startState = StartState;
            _controlState = ControlState;
            _serviceDataState = ServiceDataState;
            _controlState = ControlState;
            _crcHighState = CrcHighState;
            _crcLowState = CrcLowState;

            _state = _startState;
        }

        /// <summary>
        /// Callbacks already posted but not yet run go to the new listener, because each callback
        /// reads _listener when it runs, not when it is posted.
        /// </summary>
        public IListener Listener
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                _listener = value;
            }
        }

        /// <summary>
        /// The parser fields change without any locking, so bytes must be fed from one thread at a
        /// time, in stream order.
        /// </summary>
        public void AcceptByte(int value)
        {
            _state(value);
        }

        public void Decode(byte[] invalues)
        {
            foreach (var t in invalues)
            {
                _state(t);
            }
        }


        private void StartState(int inValue)
        {
            // Every other byte is dropped here, so noise between packets is skipped without
            // reporting a framing error.
            if (inValue == Packet.START_OF_PACKET) {
                PacketStarted();
            }
        }

        private void PacketStarted()
        {
            _calculatedCrc = new Crc();
            _serviceData = new MemoryStream();
            // Clearing the flag stops an ESCAPE just before a restart from leaking into the new
            // packet. Otherwise that packet's Crc high byte 0x9A would be read as 0xBA, and a good
            // packet would be reported as corrupt.
            _isPrecededByEscape = false;
            _state = _controlState;
        }

        private void ControlState(int inValue)
        {
            // The control byte is never stuffed. ESCAPE or END_OF_SERVICE_DATA here is a framing
            // error, and START_OF_PACKET restarts the packet.
            switch (inValue)
            {
                case Packet.START_OF_PACKET:
                    OnUnexpectedStart();
                    break;
                case Packet.END_OF_SERVICE_DATA:
                case Packet.ESCAPE:
                    OnUnexpectedValue();
                    break;
                default:
                    _calculatedCrc.Update(inValue);
                    _sequenceNumber = inValue & Packet.EXCHANGE_SEQUENCE_NUMBER_MASK;
                    _packetType = (Packet.Type)(inValue >> 6); // Leftmost two bits
                    // ESCAPE serves as a mask for bit 0x10. A control byte with that bit set, such
                    // as 0x30, is reported as a framing error and the packet is dropped.
                    if ((inValue & Packet.ESCAPE) != 0) {
                        IndicateFramingError();
                        _state = _startState;
                    } else {
                        _state = _serviceDataState;
                    }
                    break;
            }
        }

        private void ServiceDataState(int inValue)
        {
            switch (inValue)
            {
                case Packet.START_OF_PACKET:
                    OnUnexpectedStart();
                    break;
                case Packet.ESCAPE:
                    _isPrecededByEscape = true;
                    break;
                case Packet.END_OF_SERVICE_DATA:
                    _state = _crcHighState;
                    break;
                default:
                    // An earlier ESCAPE turns 0x2D back into 0x0D here. The Crc is updated with
                    // the restored byte, which is how Packet computes it on the sending side.
                    var unstuffed = Unstuff(inValue);
                    _calculatedCrc.Update(unstuffed);
                    _serviceData.WriteByte((Byte)unstuffed);
                    break;
            }
        }

        private void CrcHighState(int inValue)
        {
            switch (inValue)
            {
                case Packet.START_OF_PACKET:
                    OnUnexpectedStart();
                    break;
                case Packet.ESCAPE:
                    _isPrecededByEscape = true;
                    break;
                case Packet.END_OF_SERVICE_DATA:
                    OnUnexpectedValue();
                    break;
                default:
                    // The high byte may itself arrive escaped: 0x10 0x30 unstuffs to 0x10, giving
                    // 0x1000.
                    _receivedCrc = Unstuff(inValue) << 8;
                    _state = _crcLowState;
                    break;
            }
        }

        private void CrcLowState(int inValue)
        {
            switch (inValue)
            {
                case Packet.START_OF_PACKET:
                    OnUnexpectedStart();
                    break;
                case Packet.ESCAPE:
                    _isPrecededByEscape = true;
                    break;
                case Packet.END_OF_SERVICE_DATA:
                    OnUnexpectedValue();
                    break;
                default:
                    // The low byte completes the value: 0x9A then 0x3E give 0x9A3E.
                    _receivedCrc += Unstuff(inValue);
                    IndicateParseResult();
                    _state = _startState;
                    break;
            }
        }

        private int Unstuff(int inValue)
        {
            if (_isPrecededByEscape)
            {
                _isPrecededByEscape = false;
                return inValue ^ Packet.STUFFING_MASK;
            }
            return inValue;
        }

        /// <summary>
        /// The START byte is taken as the start of the next packet rather than lost, so the packet
        /// after a cut-off one is still parsed.
        /// </summary>
        private void OnUnexpectedStart()
        {
            IndicateFramingError();
            PacketStarted();
        }

        private void OnUnexpectedValue()
        {
            IndicateFramingError();
            _state = _startState;
        }

        private bool PacketIsCorrupt
        {
            get { return _receivedCrc != _calculatedCrc.ToInteger(); }
        }

        private void IndicateFramingError()
        {
            _synchronizationContext.Post(_ => _listener.AcceptFramingError(), null);
        }

        private void IndicateParseResult()
        {
            // The fields are copied into locals, and the data into a new array, before posting.
            // Bytes of the next packet replace these fields before a queued callback may run.
            bool packetIsCorrupt = PacketIsCorrupt;
            int sequenceNumber = _sequenceNumber;
            var packetType = _packetType;
            var serviceData = _serviceData.ToArray();

            _synchronizationContext.Post(_ =>
            {
                // A corrupt packet goes to AcceptCorrupt whatever its type, together with its
                // sequence number and unstuffed data.
                if (packetIsCorrupt)
                {
                    _listener.AcceptCorrupt(sequenceNumber, serviceData);
                }
                else
                {
                    switch (packetType)
                    {
                        case Packet.Type.Message:
                            _listener.AcceptMessage(sequenceNumber, serviceData);
                            break;
                        case Packet.Type.Connect:
                            _listener.AcceptConnect(serviceData);
                            break;
                        case Packet.Type.SelectiveResend:
                            _listener.AcceptSelectiveRepeat(sequenceNumber, serviceData);
                            break;
                        case Packet.Type.GoBackNResend:
                            _listener.AcceptGoBackN(sequenceNumber, serviceData);
                            break;
                        default:  // ignored
                            break;
                    }
                }            
            }, null);
        }
    }
}
