/*
 * Supplies the index directory as an "index" subfolder of the program data directory chosen in
 * Utils.
 */
using System.IO;
using ObvaTor.Core;
using ObvaTor.Core.Services;
using DRAVIREL.DocumentAnnotator;


namespace DRAVIREL.DocumentAnnotator.SupportSvcImpl
{
    class KnownFSPaths : IKnownFSPaths
    {

        public string GetIndexesDirectory()
        {
            return Path.Combine(Utils.GetProgramDataDir(), "index");
        }

    }

}
