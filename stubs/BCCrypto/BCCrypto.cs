// Stand-in for BCCrypto, the device's crypto library, which is not available here.
// The work is done with System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace BCCrypto
{
    public enum BCX509CertEncodingFormat
    {
        eFormatDer
    }

    public enum BCCryptoMechs
    {
        BC_MECH_SHA256_RSA_PKCS
    }

    public static class BCCryptoAlgorithm
    {
        // The service's key pair; the device holds only the public half. One per process here.
        private static readonly RSA ServiceKey = RSA.Create(2048);

        /// <summary>
        /// Lowercase hex HMAC-SHA1 of the UTF-8 bytes of data.
        /// </summary>
        public static string HMAC_SHA1_HEX(string data, string key)
        {
            return Convert.ToHexStringLower(HMACSHA1.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(data)));
        }

        /// <summary>
        /// Base64 of the UTF-8 bytes of text encrypted with the service's public key (RSA PKCS#1).
        /// </summary>
        public static string RSAEncrypt(string text)
        {
            return Convert.ToBase64String(ServiceKey.Encrypt(Encoding.UTF8.GetBytes(text), RSAEncryptionPadding.Pkcs1));
        }
    }

    /// <summary>
    /// The device certificate with the serial number and device type it was issued for.
    /// </summary>
    public class BCX509Cert
    {
        private readonly X509Certificate2 certificate;

        public BCX509Cert(X509Certificate2 certificate, string sn, string deviceType)
        {
            this.certificate = certificate;
            this.sn = sn;
            this.deviceType = deviceType;
        }

        public string sn { get; }

        public string deviceType { get; }

        public byte[] Export(BCX509CertEncodingFormat format)
        {
            return certificate.Export(X509ContentType.Cert);
        }
    }

    /// <summary>
    /// The device's private key, kept as the PFX it came in; the password opens it for each use.
    /// </summary>
    public class BCEncryptCert
    {
        private readonly byte[] pfx;

        public BCEncryptCert(byte[] pfx)
        {
            this.pfx = pfx;
        }

        public byte[] Sign(BCCryptoMechs mech, byte[] data, string pwd)
        {
            using (X509Certificate2 certificate = X509CertificateLoader.LoadPkcs12(pfx, pwd))
            using (RSA key = certificate.GetRSAPrivateKey())
            {
                return key.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }
    }

    public static class CertHelper
    {
        /// <summary>
        /// The device key; the caller loads it.
        /// </summary>
        public static BCEncryptCert EncryptCert { get; set; }
    }

    public static class Base64Helper
    {
        public static string Base64EncodeEx(byte[] data)
        {
            return Convert.ToBase64String(data);
        }
    }
}
