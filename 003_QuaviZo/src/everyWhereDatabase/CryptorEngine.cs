/*
 * Turns strings into Base64 TripleDES ciphertext and back, using a fixed key string that is either
 * MD5-hashed or used as raw bytes. The TELREVEX wrappers always hash the key and pass two special
 * values through unchanged.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace everyWhereDatabase
{
    public class CryptorEngine
    {
        [System.Reflection.Obfuscation(Exclude = false)]
        [System.Reflection.Obfuscation(Exclude = false, Feature = "encrypt symbol names")]
        [System.Reflection.Obfuscation(Exclude = false, Feature = "virtualization")]
        public static string Encrypt(string toEncrypt, bool useHashing)
        {

            // With useHashing false, this string's UTF-8 bytes must form a valid TripleDES key
            // length, or the Key setter throws.
            string scretkey = "YOUR_SECRET_KEY";

            byte[] keyArray;
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                // MD5 yields 16 bytes, a valid two-key TripleDES key, whatever the string length.
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(scretkey));
                hashmd5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(scretkey);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            // ECB uses no IV, so the same plaintext always yields the same ciphertext, and Decrypt
            // needs only the key.
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();

            // Base64 keeps the ciphertext storable as text; PKCS7 padding makes it a whole number
            // of 8-byte blocks.
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);

        }

        /// <summary>
        /// Decrypt given string
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        [System.Reflection.Obfuscation(Exclude = false, Feature = "encrypt symbol names")]
        [System.Reflection.Obfuscation(Exclude = false, Feature = "virtualization")]
        public static string Decrypt(string cipherString, bool useHashing)
        {

            string scretkey = "YOUR_SECRET_KEY";

            byte[] keyArray;
            // Invalid Base64 throws a FormatException here, before any decryption.
            byte[] toEncryptArray = Convert.FromBase64String(cipherString);

            if (useHashing)
            {
                //if hashing was used get the hash code with regards to your key
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(scretkey));
                //release any resource held by the MD5CryptoServiceProvider
                hashmd5.Clear();
            }
            else
            {
                //if hashing was not implemented get the byte code of the key
                keyArray = UTF8Encoding.UTF8.GetBytes(scretkey);
            }

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            // A wrong key or a damaged ciphertext usually fails the padding check and throws a
            // CryptographicException.
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();

            //return the Clear decrypted TEXT
            return System.Text.Encoding.UTF8.GetString(resultArray);


        }

        public static String TELREVEXEncrypt(String toEncrypt)
        {
            // The empty string and "melusine" are returned as they are, and Decrypt returns them
            // untouched too; a null input passes this test and then throws inside Encrypt.
            if(toEncrypt == "" || toEncrypt == "melusine")
                return toEncrypt;

            return Encrypt(toEncrypt, true).Trim();
        }
        public static String TELREVEXDecrypt(String cipherString)
        {
            if (cipherString == "" || cipherString == "melusine")
                return cipherString;

            // The same hashing choice as in TELREVEXEncrypt is required, or the derived key
            // differs.
            return Decrypt(cipherString, true);
        }

    }
}
