/*
 * Whether a licence is valid, plus named extra licence properties.
 */
using System.Collections.Generic;
namespace ObvaTor.Core.Services
{
    public interface ILicenceInfo
    {
        bool Licenced { get; }
        Dictionary<string, object> PropertyBag { get; }
    }
}
