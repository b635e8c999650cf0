/*
 * Checks the licence rules: allowed taxonomy ids and feature ids read from a licence's property
 * bag, the 30-day trial measured from a recorded start, and the unpadding of RSA blocks that were
 * raised to the private exponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Licencing;
using ObvaTor.Core.Services;
using ObvaTor.Core.Utils;
using Xunit;

namespace DocumentAnnotator.Tests.Core
{
    public class LicenceTests
    {
        /// <summary>
        /// A settable licence, so the tests choose the flag and the property bag directly.
        /// </summary>
        private class Licence : ILicenceInfo
        {
            public bool Licenced { get; set; }
            public Dictionary<string, object> PropertyBag { get; set; }
        }

        [Fact]
        public void AllowedTaxonomiesAndFeaturesComeFromThePropertyBag()
        {
            Guid geo = Guid.NewGuid(), sports = Guid.NewGuid();
            // Taxonomy entries are split on CRLF and feature entries on LF; each entry starts with
            // an id followed by ";#" and its labels. The sports entry carries an extra label
            // segment.
            var licence = new Licence
            {
                Licenced = true,
                PropertyBag = new Dictionary<string, object>
                {
                    { "Taxonomies", geo + ";#Geography\r\n" + sports + ";#Sports;#Leisure" },
                    { "Features", "2;#Taxonomy editor\n4;#Downloads" },
                }
            };

            // Both sides are sorted because a HashSet has no fixed order.
            Assert.Equal(new[] { geo, sports }.OrderBy(g => g), LicenceUtils.GetAllowedTaxonomies(licence).OrderBy(g => g));
            Assert.Equal(new[] { 2, 4 }, LicenceUtils.GetEnabledFeatures(licence).OrderBy(f => f));

            // With a missing key the property lookup returns null, so both sets come back empty.
            var empty = new Licence { PropertyBag = new Dictionary<string, object>() };
            Assert.Empty(LicenceUtils.GetAllowedTaxonomies(empty));
            Assert.Empty(LicenceUtils.GetEnabledFeatures(empty));
        }

        [Fact]
        public void TrialRunsThirtyDaysFromItsRecordedStart()
        {
            new TestLocator();
            IConfigManager config = ServiceLocator.GetConfigManager();

            // The test locator's licence is not licensed, so TrialExpired takes the trial path.
            Assert.False(LicenceUtils.GetLicense().Licenced);
            Assert.False(LicenceUtils.TrialExpired());
            string recorded = config.GetTemporaryValidationKey();
            Assert.False(string.IsNullOrEmpty(recorded));
            // The second call must reuse the start recorded by the first call instead of recording
            // a new one.
            Assert.False(LicenceUtils.TrialExpired());
            Assert.Equal(recorded, config.GetTemporaryValidationKey());

            config.SetTemporaryValidationKey(CommonUtils.DateToStringCI(DateTime.UtcNow.AddDays(-29)));
            Assert.False(LicenceUtils.TrialExpired());
            // Thirty-one days is more than the 30 allowed, so the trial is expired; 29 days is
            // not.
            config.SetTemporaryValidationKey(CommonUtils.DateToStringCI(DateTime.UtcNow.AddDays(-31)));
            Assert.True(LicenceUtils.TrialExpired());
            // An unreadable start counts as expired.
            config.SetTemporaryValidationKey("not a date");
            Assert.True(LicenceUtils.TrialExpired());
        }

        [Fact]
        public void RsaPublicDecryptionUndoesPrivateKeyBlock()
        {
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                RSAParameters key = rsa.ExportParameters(true);
                byte[] data = { 0x10, 0x20, 0x30, 0x00, 0x40 };

                // This builds a PKCS#1 type 1 block: 0x00, 0x01, 0xFF padding, a 0x00 separator,
                // then the data. The zero inside the data shows that only the first zero after the
                // padding ends it.
                byte[] block = Enumerable.Repeat((byte)0xFF, key.Modulus.Length).ToArray();
                block[0] = 0;
                block[1] = 1;
                block[block.Length - data.Length - 1] = 0;
                Buffer.BlockCopy(data, 0, block, block.Length - data.Length, data.Length);

                byte[] encrypted = ModPow(block, key.D, key.Modulus);
                Assert.Equal(data, Crypto.RsaDecryptWithPublicKey(encrypted, rsa.ToXmlString(false), 1024));

                // Block type 2 is refused with a CryptographicException.
                block[1] = 2;
                Assert.Throws<CryptographicException>(() => Crypto.RsaDecryptWithPublicKey(ModPow(block, key.D, key.Modulus), rsa.ToXmlString(false), 1024));
            }
        }

        private static byte[] ModPow(byte[] value, byte[] exponent, byte[] modulus)
        {
            // BigInteger wants little-endian two's complement, so the bytes are reversed and a
            // zero byte is appended to keep the value positive.
            Func<byte[], BigInteger> big = b => new BigInteger(b.Reverse().Concat(new byte[] { 0 }).ToArray());
            byte[] result = BigInteger.ModPow(big(value), big(exponent), big(modulus)).ToByteArray().Reverse().SkipWhile(b => b == 0).ToArray();
            // The result is left-padded to the modulus length: a 127-byte result for a 128-byte
            // modulus gets one leading zero.
            return new byte[modulus.Length - result.Length].Concat(result).ToArray();
        }
    }
}
