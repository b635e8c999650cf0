/*
 * Supplies licence information by wrapping the licence that LicenceUtils loads in a
 * LomaConsLincenceInfo.
 */
using ObvaTor.Core.Services;

namespace ObvaTor.Core.Licencing
{
    public class LicenceStore : ILicenceStore
    {
        public ILicenceInfo GetLicense()
        {
            return new LomaConsLincenceInfo(LicenceUtils.GetLomaConsLicence());
        }
    }
}
