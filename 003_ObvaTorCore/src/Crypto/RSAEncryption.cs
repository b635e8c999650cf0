/*
 * RSA with the public key alone: undoes what was encrypted with the private key (one block at a
 * time) and removes the PKCS#1 type-1 padding.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Xml;

namespace ObvaTor.Crypto
{
    public class RSAEncryption : IDisposable
    {
        private BigInteger modulus;
        private BigInteger exponent;
        private int modulusLength;

        /// <summary>
        /// Loads the public key from its XML form (RSAKeyValue with Modulus and Exponent).
        /// </summary>
        public void LoadPublicFromXmlString(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            byte[] modulusBytes = Convert.FromBase64String(doc.SelectSingleNode("/RSAKeyValue/Modulus").InnerText);
            modulus = ToBigInteger(modulusBytes);
            exponent = ToBigInteger(Convert.FromBase64String(doc.SelectSingleNode("/RSAKeyValue/Exponent").InnerText));
            modulusLength = modulusBytes.Length;
        }

        /// <summary>
        /// Decrypts one block with the public key and returns the data inside its padding.
        /// </summary>
        public byte[] PublicDecryption(byte[] data)
        {
            if (modulusLength == 0)
            {
                throw new InvalidOperationException("No public key loaded");
            }
            BigInteger value = ToBigInteger(data);
            if (data.Length > modulusLength || value >= modulus)
            {
                throw new CryptographicException("Data too long for the key");
            }
            byte[] bigEndian = BigInteger.ModPow(value, exponent, modulus).ToByteArray().Reverse().SkipWhile(b => b == 0).ToArray();
            byte[] block = new byte[modulusLength];
            Buffer.BlockCopy(bigEndian, 0, block, modulusLength - bigEndian.Length, bigEndian.Length);

            // 00 01 FF .. FF 00 data
            if (block[0] != 0 || block[1] != 1)
            {
                throw new CryptographicException("Invalid padding");
            }
            int i = 2;
            while (i < block.Length && block[i] == 0xFF)
            {
                i++;
            }
            if (i < 10 || i >= block.Length || block[i] != 0)
            {
                throw new CryptographicException("Invalid padding");
            }
            return block.Skip(i + 1).ToArray();
        }

        public void Dispose()
        {
            modulus = BigInteger.Zero;
            exponent = BigInteger.Zero;
            modulusLength = 0;
        }

        private static BigInteger ToBigInteger(byte[] bigEndian)
        {
            // BigInteger takes little-endian two's complement: reverse and add a zero sign byte
            return new BigInteger(bigEndian.Reverse().Concat(new byte[] { 0 }).ToArray());
        }
    }
}
