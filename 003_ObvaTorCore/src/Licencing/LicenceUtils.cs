/*
 * Licence rules of the core: the licence client's licence, the trial, the taxonomies and features
 * that a licence allows, and licensed taxonomy files.
 *
 * A licensed taxonomy file is: the byte length of its header (Int32, little-endian), the header as
 * RSA blocks of 128 bytes encrypted with the private key (together the XmlSerializer form of
 * LicencedTaxonomyHeader), then the ARTX body encrypted with the header's SymmetricKey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using LomaCons.InstallKey.ClientSide;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Model;
using ObvaTor.Core.Services;
using ObvaTor.Core.Services.TaxonomyManager;
using ObvaTor.Core.Utils;
using ObvaTor.Shared;

namespace ObvaTor.Core.Licencing
{
    public static class LicenceUtils
    {
        private const int TrialDays = 30;
        private const int RsaBlockSize = 128;

        private static readonly XmlSerializer HeaderSerializer = new XmlSerializer(typeof(LicencedTaxonomyHeader));

        /// <summary>
        /// The licence client's licence, keeping its surety in the taxonomy config.
        /// </summary>
        public static ClientLicense GetLomaConsLicence()
        {
            return new ClientLicense(SharedConstants.SuretyConfigKey, TaxonomySuretyStorage.GetInstance());
        }

        public static ILicenceInfo GetLicense()
        {
            ILicenceStore licenceStore = ServiceLocator.GetLicenceStore();
            return licenceStore == null ? null : licenceStore.GetLicense();
        }

        /// <summary>
        /// False while licensed; otherwise the trial runs for 30 days from its recorded start,
        /// which is recorded once, the first time it is asked for.
        /// </summary>
        public static bool TrialExpired()
        {
            ILicenceInfo licence = GetLicense();
            if (licence != null && licence.Licenced)
            {
                return false;
            }

            IConfigManager configManager = ServiceLocator.GetConfigManager();
            string recordedStart = configManager.GetTemporaryValidationKey();
            DateTime trialStart;
            if (string.IsNullOrEmpty(recordedStart))
            {
                trialStart = DateTime.UtcNow;
                configManager.SetTemporaryValidationKey(CommonUtils.DateToStringCI(trialStart));
            }
            else if (!CommonUtils.TryParseDateCI(recordedStart, out trialStart))
            {
                Trace.Error("Unreadable trial start: " + recordedStart);
                return true;
            }
            return DateTime.UtcNow - trialStart > TimeSpan.FromDays(TrialDays);
        }

        public static HashSet<Guid> GetAllowedTaxonomies(ILicenceInfo licence)
        {
            var ids = new HashSet<Guid>();
            string taxonomies = GetProperty(licence, SharedConstants.TaxonomiesLicencePropKey);
            if (taxonomies != null)
            {
                foreach (var taxonomyInfo in SharedUtils.GetLicencedTaxonomyList(taxonomies))
                {
                    ids.Add(taxonomyInfo.Id);
                }
            }
            return ids;
        }

        public static HashSet<int> GetEnabledFeatures(ILicenceInfo licence)
        {
            var ids = new HashSet<int>();
            string features = GetProperty(licence, SharedConstants.FeaturesLicencePropKey);
            if (features != null)
            {
                foreach (var feature in SharedUtils.GetFeatureIdMap(new MemoryStream(Encoding.UTF8.GetBytes(features))))
                {
                    ids.Add(feature.Key);
                }
            }
            return ids;
        }

        /// <summary>
        /// Reads a licensed taxonomy file; throws <see cref="TaxonomyImportException"/> when the
        /// stream is not one.
        /// </summary>
        public static KeyValuePair<LicencedTaxonomyHeader, Taxonomy> LoadLicencedTaxonomy(Stream stream)
        {
            try
            {
                var reader = new BinaryReader(stream);
                int headerLength = reader.ReadInt32();
                if (headerLength <= 0 || headerLength % RsaBlockSize != 0 || headerLength > stream.Length - stream.Position)
                {
                    throw new TaxonomyImportException("Not a taxonomy file");
                }

                byte[] encryptedHeader = reader.ReadBytes(headerLength);
                var headerXml = new MemoryStream();
                for (int offset = 0; offset < headerLength; offset += RsaBlockSize)
                {
                    var block = new byte[RsaBlockSize];
                    Buffer.BlockCopy(encryptedHeader, offset, block, 0, RsaBlockSize);
                    byte[] plain = Crypto.RsaDecryptWithPublicKey(block);
                    headerXml.Write(plain, 0, plain.Length);
                }
                headerXml.Position = 0;
                var header = (LicencedTaxonomyHeader)HeaderSerializer.Deserialize(headerXml);

                // the body is zero padded
                byte[] body = Crypto.SymmetricDecrypt(stream, header.SymmetricKey);
                int length = body.Length;
                while (length > 0 && body[length - 1] == 0)
                {
                    length--;
                }
                Taxonomy taxonomy = TaxonomySerializer.LoadArtx(new MemoryStream(body, 0, length));
                return new KeyValuePair<LicencedTaxonomyHeader, Taxonomy>(header, taxonomy);
            }
            catch (TaxonomyImportException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new TaxonomyImportException("Not a taxonomy file", e);
            }
        }

        private static string GetProperty(ILicenceInfo licence, string key)
        {
            object value;
            if (licence == null || licence.PropertyBag == null || !licence.PropertyBag.TryGetValue(key, out value) || value == null)
            {
                return null;
            }
            return value.ToString();
        }
    }
}
