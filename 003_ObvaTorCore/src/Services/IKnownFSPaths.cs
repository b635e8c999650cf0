/*
 * Gives the file system directory where indexes are kept.
 */
namespace ObvaTor.Core.Services
{
    public interface IKnownFSPaths
    {
        string GetIndexesDirectory();
    }
}
