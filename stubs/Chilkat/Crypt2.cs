// Stand-in for Chilkat.Crypt2 (Chilkat's commercial crypto library): the members the booking engine calls -
// AES in CBC mode with PKCS#7 padding (PaddingScheme 0), key, IV and strings in and out as hex, done with
// System.Security.Cryptography. A key shorter than KeyLength is padded with zero bytes; a failure gives null.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Chilkat
{
    public class Crypt2
    {
        public string CryptAlgorithm { get; set; } = "aes";
        public string CipherMode { get; set; } = "cbc";
        public int KeyLength { get; set; } = 128;
        public int PaddingScheme { get; set; }
        public string EncodingMode { get; set; } = "hex";

        private byte[] key = new byte[0];
        private byte[] iv = new byte[16];

        public void SetEncodedKey(string keyStr, string encoding) { key = Decode(keyStr, encoding) ?? new byte[0]; }

        public void SetEncodedIV(string ivStr, string encoding) { iv = Decode(ivStr, encoding) ?? new byte[16]; }

        public string EncryptStringENC(string str)
        {
            byte[] data = Run(true, Encoding.UTF8.GetBytes(str ?? ""));
            return data == null ? null : Encode(data, EncodingMode);
        }

        public string DecryptStringENC(string str)
        {
            byte[] enc = Decode(str, EncodingMode);
            byte[] data = enc == null ? null : Run(false, enc);
            return data == null ? null : Encoding.UTF8.GetString(data);
        }

        private byte[] Run(bool encrypt, byte[] input)
        {
            if (!string.Equals(CryptAlgorithm, "aes", StringComparison.OrdinalIgnoreCase) || !string.Equals(CipherMode, "cbc", StringComparison.OrdinalIgnoreCase) || PaddingScheme != 0)
                throw new NotSupportedException(CryptAlgorithm + "/" + CipherMode + "/" + PaddingScheme);
            try
            {
                using (Aes aes = Aes.Create())
                {
                    byte[] k = new byte[KeyLength / 8];
                    Array.Copy(key, k, Math.Min(key.Length, k.Length));
                    byte[] v = new byte[16];
                    Array.Copy(iv, v, Math.Min(iv.Length, 16));
                    aes.KeySize = KeyLength;
                    aes.Key = k;
                    aes.IV = v;
                    aes.Mode = System.Security.Cryptography.CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    using (ICryptoTransform t = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                        return t.TransformFinalBlock(input, 0, input.Length);
                }
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// The encoding argument is ignored and output is always uppercase hex. Chilkat also
        /// encodes to base64 and other named encodings, and Decode below likewise reads only hex.
        /// </summary>
        private static string Encode(byte[] data, string encoding)
        {
            StringBuilder sb = new StringBuilder(data.Length * 2);
            foreach (byte b in data) sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        // null when the text is not valid hex
        private static byte[] Decode(string s, string encoding)
        {
            s = (s ?? "").Trim();
            if (s.Length % 2 != 0) return null;
            try
            {
                byte[] r = new byte[s.Length / 2];
                for (int i = 0; i < r.Length; i++)
                    r[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
                return r;
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
