/*
 * Decrypts licence data in two ways: RSA decryption with the embedded public key through the
 * RSAEncryption helper, and Rijndael decryption with a caller-supplied key and a fixed IV built
 * from a hex constant. The symmetric path builds the algorithm, wraps the input in a CryptoStream
 * and reads it to the end. The byte-array overload only wraps the data in a MemoryStream and
 * reuses the stream overload.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using ObvaTor.Core.Utils;
using ObvaTor.Crypto;

namespace ObvaTor.Core.Licencing
{
    public static class Crypto
    {
        private const string RsaKey = @"<RSAKeyValue><Modulus>oELDM1LOqEYxzduddHPNXxeOVlECC3e3L7gjn8DuCkZd/CNqK+H4CJlAUTJzkeA6a/KlsRHsET599xt8s/+O27y9p257ajCscTg3bJkoT9zMNIvv24SzEgpmpty4aXT7/VNWlxMmi3ftygHxGoJdqCYHrLrnE+jVS8W7jm3Nrzc=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        private const string RijndaelIV = "E50073896C2090683842D14EC9AAF9C6";

        /// <param name="data">
        ///     Encrypted data. RSA keys can contain up to 1024 bits,
        ///     so maximum length of the encrypted data = 128 octets
        /// </param>
        public static byte[] RsaDecryptWithPublicKey(byte[] data)
        {
            return RsaDecryptWithPublicKey(data, RsaKey, 512);
        }

        /// <param name="data">
        ///     Encrypted data. RSA keys can contain up to 1024 bits,
        ///     so maximum length of the encrypted data = 128 octets
        /// </param>
        /// <returns>
        ///     Decrypted data.
        /// </returns>
        public static byte[] RsaDecryptWithPublicKey(byte[] data, string pubKeyXml, int keySize)
        {
            using (var rsa = new RSAEncryption())
            {
                rsa.LoadPublicFromXmlString(pubKeyXml);
                return rsa.PublicDecryption(data);
            }
        }

        /// <summary>
        /// Turns a hex string into bytes two characters at a time, e.g. "0A1F" gives {0x0A, 0x1F}.
        /// An odd length makes Substring throw, and a pair that is not hex makes byte.Parse throw.
        /// </summary>
        private static byte[] FromHex(string key)
        {
            var list = new List<byte>();

            int index = 0;
            while (index < key.Length)
            {
                string temp = key.Substring(index, 2);
                byte b = byte.Parse(temp, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                list.Add(b);
                index += 2;
            }
            return list.ToArray();
        }

        private static byte[] GetRijndaelIV()
        {
            return FromHex(RijndaelIV);
        }

        private static RijndaelManaged GetRijndaelAlgorthm(byte[] key)
        {
            byte[] iv = GetRijndaelIV();

            // Zero padding is used, so decryption cannot tell padding from data and the result may
            // end with zero bytes that were padding. The key length must be one Rijndael accepts,
            // or setting Key throws.
            var rijndael = new RijndaelManaged
            {
                Key = key,
                IV = iv,
                Padding = PaddingMode.Zeros
            };

            return rijndael;
        }

        public static byte[] SymmetricDecrypt(Stream stream, byte[] key)
        {
            using (RijndaelManaged rijndael = GetRijndaelAlgorthm(key))
            {
                using (ICryptoTransform decryptor = rijndael.CreateDecryptor())
                {
                    using (var cs = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
                    {
                        // The result is read inside the usings so the CryptoStream is fully
                        // drained before disposal, which also closes the stream it wraps.
                        return CommonUtils.ReadToEnd(cs);
                    }
                }
            }
        }

        public static byte[] SymmetricDecrypt(byte[] data, byte[] key)
        {
            using (var stream = new MemoryStream(data))
            {
                return SymmetricDecrypt(stream, key);
            }
        }
    }
}
