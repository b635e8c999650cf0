/*
 * Stand-in for the licence client library LomaCons.InstallKey.ClientSide, which is not served.
 * It stands for a licence server, so it always refuses: no licence it gives is ever licensed.
 * Only the members that ObvaTor.Core calls are here.
 */
using System.Collections.Generic;

namespace LomaCons.InstallKey.ClientSide
{
    /// <summary>
    /// Where the licence client keeps its surety between runs.
    /// </summary>
    public interface ISuretyStorage
    {
        void Initialize(string keysetName);
        void PersistSurety(string surety);
        string RestoreSurety();
    }

    /// <summary>
    /// The licence of this installation, as the licence client sees it.
    /// </summary>
    public class ClientLicense
    {
        private readonly Dictionary<string, object> propertyBag = new Dictionary<string, object>();

        public ClientLicense(string keysetName, ISuretyStorage suretyStorage)
        {
            suretyStorage.Initialize(keysetName);
            suretyStorage.RestoreSurety();
        }

        /// <summary>Never licensed: the licence server this stands for refuses every key.</summary>
        public bool IsLicensed
        {
            get { return false; }
        }

        public Dictionary<string, object> PropertyBag
        {
            get { return propertyBag; }
        }
    }
}
