namespace Obtanix.Servlink.Serial.Encoding
{
    /// <summary>
    /// Running CRC-16 of a frame's control byte and unstuffed service data: reflected polynomial
    /// 0xA001, start value 0xFFFF, no final XOR. The high byte goes first on the wire.
    /// </summary>
    public sealed class Crc
    {
        private const int Polynomial = 0xA001;

        private int _value = 0xFFFF;

        public void Update(int value)
        {
            _value ^= value & 0xff;
            for (int bit = 0; bit < 8; bit++)
            {
                _value = (_value & 1) != 0 ? (_value >> 1) ^ Polynomial : _value >> 1;
            }
        }

        public int ToInteger()
        {
            return _value;
        }

        public override string ToString()
        {
            return string.Format("0x{0:X4}", _value);
        }
    }
}
