/*
 * Bearer mode flags for a telephone call; they combine bitwise, and None is zero.
 */
namespace Obtanix.Servlink.Telephone {
  [System.Flags]
  public enum BearerModes : int {
    AlternateSpeechData = 16,
    Data = 8,
    MultiUse = 4,
    NonCallSignaling = 32,
    None = 0,
    Passthrough = 64,
    RestrictedData = 128,
    Speech = 2,
    Voice = 1,
  }
}
