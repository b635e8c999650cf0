/*
 * Keeps the licence surety string for the licence library's ISuretyStorage contract by handing it
 * to and from the config manager, through one instance created lazily by GetInstance.
 */
using ObvaTor.Core.Composition;
using ObvaTor.Core.Services;
using LomaCons.InstallKey.ClientSide;

namespace ObvaTor.Core.Licencing
{
    class TaxonomySuretyStorage : ISuretyStorage
    {
        private IConfigManager configManager;
        private static TaxonomySuretyStorage instance;

        /// <summary>
        /// The config manager is fetched once here, so every persist and restore goes through that
        /// same manager.
        /// </summary>
        private TaxonomySuretyStorage()
        {
            configManager = ServiceLocator.GetConfigManager();
        }

        public static TaxonomySuretyStorage GetInstance()
        {
            if (instance == null)
            {
                instance = new TaxonomySuretyStorage();
            }
            return instance;
        }

        #region ISuretyStorage Members

        /// <summary>
        /// Does nothing: the keyset name is ignored and no setup is needed before persisting or
        /// restoring.
        /// </summary>
        public void Initialize(string keysetName)
        {
        }

        public void PersistSurety(string surety)
        {
            configManager.SetLomaConsSurety(surety);
        }

        public string RestoreSurety()
        {
            return configManager.GetLomaConsSurety();
        }
        #endregion
    }
}
