/*
 * A ConnectionBuilder for serial ports that opens at the first configured baud rate; each time the
 * base class asks for reconfiguration, it moves to the next rate and reports the change.
 */
using Obtanix.SerialCommunication;

namespace Obtanix.Servlink.Serial
{
    internal class SerialConnectionBuilder : ConnectionBuilder
    {
        private readonly int[] _baudRates;
        private int _baudRateIndex;
        private readonly SessionStatusDispatcher _statusDispatcher;

        /// <summary>
        /// baudRates must hold at least one entry, because an empty array throws while the
        /// base-constructor argument is evaluated.
        /// </summary>
        public SerialConnectionBuilder(string portName, int[] baudRates, SessionStatusDispatcher statusDispatcher)
            : base(ChannelBuilder(portName, baudRates[0], statusDispatcher), statusDispatcher)
        {
            _baudRates = baudRates;
            _statusDispatcher = statusDispatcher;
        }

        protected override void Reconfigure(IChannel channel)
        {
            // Cycles through the rates: with 9600, 19200 and 38400 the index goes 0, 1, 2 and then
            // back to 0 (9600). With a single rate it stays at 0.
            _baudRateIndex = (_baudRateIndex + 1) % _baudRates.Length;
            // The channel must be a SerialPortStream; any other IChannel makes this cast throw
            // InvalidCastException.
            var s = (SerialPortStream) channel;
            s.BaudRate = _baudRates[_baudRateIndex];
            _statusDispatcher.IndicateBaudRateChanged(_baudRates[_baudRateIndex]);
        }

        private static IChannelBuilder ChannelBuilder(string portName, int baudRate, SessionStatusDispatcher statusDispatcher)
        {
            return new SerialPortBuilder(portName, baudRate, statusDispatcher);
        }
    }
}
