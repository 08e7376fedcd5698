using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace InventoryScan_Common
{
    /// <summary>
    /// Encrypts the values of the proxy settings file. The key and IV are derived from the
    /// password, and the cipher text is Base64.
    /// </summary>
    public class Rijndael
    {
        private static readonly byte[] _aSalt = Encoding.ASCII.GetBytes("InventoryScan_Common.Rijndael");

        public static string EncryptString(string clearText, string password)
        {
            return Convert.ToBase64String(Transform(Encoding.Unicode.GetBytes(clearText), password, true));
        }

        /// <summary>
        /// Throws when the text is not Base64 or does not decrypt with this password.
        /// </summary>
        public static string DecryptString(string cipherText, string password)
        {
            return Encoding.Unicode.GetString(Transform(Convert.FromBase64String(cipherText), password, false));
        }

        private static byte[] Transform(byte[] data, string password, bool bEncrypt)
        {
            using (Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(password, _aSalt, 1000))
            using (System.Security.Cryptography.Rijndael alg = System.Security.Cryptography.Rijndael.Create())
            {
                alg.Key = pdb.GetBytes(32);
                alg.IV = pdb.GetBytes(16);
                MemoryStream ms = new MemoryStream();
                using (CryptoStream cs = new CryptoStream(ms, bEncrypt ? alg.CreateEncryptor() : alg.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                }
                return ms.ToArray();
            }
        }
    }
}
