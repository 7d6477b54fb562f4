/*
 * Media mode flags for lines and calls; they combine bitwise, and All sets every bit from 2
 * through 32768.
 */
namespace Obtanix.Servlink.Telephone {
  [System.Flags]
  public enum MediaModes : int {
    ADSI = 8192,
    All = 65534,
    AutomatedVoice = 8,
    DataModem = 16,
    DigitalData = 256,
    Group3Fax = 32,
    Group4Fax = 128,
    InteractiveVoice = 4,
    Mixed = 4096,
    None = 0,
    TDD = 64,
    Teletex = 512,
    Telex = 2048,
    Unknown = 2,
    Video = 32768,
    Videotex = 1024,
    VoiceView = 16384,
  }
}
