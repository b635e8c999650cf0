/*
 * Adapts a LomaCons ClientLicense to ILicenceInfo, passing the licensed state and the property bag
 * straight through from the wrapped licence.
 */
using System.Collections.Generic;
using ObvaTor.Core.Services;
using LomaCons.InstallKey.ClientSide;
using System;

namespace ObvaTor.Core.Licencing
{
    internal class LomaConsLincenceInfo : ILicenceInfo
    {
        private ClientLicense license;


        public LomaConsLincenceInfo(ClientLicense license)
        {
            // Null is rejected here, so the properties below never need their own null checks.
            if (license == null)
                throw new ArgumentNullException("licence");

            this.license = license;
        }

        #region ILicenceInfo Members

        public bool Licenced
        {
            get { return license.IsLicensed; }
        }

        public Dictionary<string, object> PropertyBag
        {
            get { return license.PropertyBag; }
        }

        #endregion
    }
}
