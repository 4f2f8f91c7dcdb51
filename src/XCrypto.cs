using System;
using System.Security.Cryptography;
using System.Text;

namespace Com.ZalnoVel.Core
{
    public static class XCrypto
    {
        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 bytes of text.
        /// </summary>
        public static string MD5_Encrypt(string text)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }
    }
}
