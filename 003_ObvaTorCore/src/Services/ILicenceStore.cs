/*
 * Source from which callers read the current licence information.
 */
namespace ObvaTor.Core.Services
{
    public interface ILicenceStore
    {
        ILicenceInfo GetLicense();
    }
}
