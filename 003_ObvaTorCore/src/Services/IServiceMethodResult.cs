/*
 * Common shape of service replies: whether the call worked and, if not, why.
 */
using System.Xml.Serialization;
namespace ObvaTor.Core.Services
{
    public interface IServiceMethodResult
    {
        bool Success { get; set; }
        string ErrorMessage { get; set; }
    }
}
