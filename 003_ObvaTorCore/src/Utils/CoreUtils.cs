/*
 * Wraps service calls so that exceptions become unsuccessful result objects instead of
 * propagating. Callers pass the work as a delegate. On failure a new T is built with Success false
 * and an error message, and the edit-node helpers fix T to EditNodeResult.
 */
using System;
using ObvaTor.Core.Services;

namespace ObvaTor.Core.Utils
{
    public static class CoreUtils
    {
        /// <summary>
        /// The caller's handler decides the result for every exception, and nothing is traced here.
        /// </summary>
        public static T CatchServiceExceptions<T>(Func<T> code, Func<Exception, T> excpCode) where T : IServiceMethodResult, new()
        {
            try
            {
                return code();
            }
            catch (Exception e)
            {
                return excpCode(e);
            }
        }

        /// <summary>
        /// Access denials get a fixed message without tracing. Any other exception is traced in
        /// full and reported with its message and type name, e.g. "Unexpected exception: boom
        /// (System.InvalidOperationException)".
        /// </summary>
        public static T CatchServiceExceptions<T>(Func<T> code) where T : IServiceMethodResult, new()
        {
            try
            {
                return code();
            }
            catch (UnauthorizedAccessException)
            {
                return GetUnsuccessfulSvcMethRes<T>("You have not permission for this operation");
            }
            catch (Exception ex)
            {
                Trace.Error(ex.ToString());

                return GetUnsuccessfulSvcMethRes<T>("Unexpected exception: " + ex.Message + " (" + ex.GetType().FullName + ")");
            }
        }

        internal static T GetUnsuccessfulSvcMethRes<T>(string errMsg) where T : IServiceMethodResult, new()
        {
            return new T
            {
                Success = false,
                ErrorMessage = errMsg,
            };
        }

        public static EditNodeResult CatchEditNodeExceptions(Func<EditNodeResult> code)
        {
            return CatchServiceExceptions<EditNodeResult>(code);
        }

        public static EditNodeResult GetUnsuccessfulEditNodeRes(string errMsg)
        {
            return GetUnsuccessfulSvcMethRes<EditNodeResult>(errMsg);
        }

        public static EditNodeResult GetSuccessfulEditNodeRes()
        {
            return new EditNodeResult { Success = true };
        }

        public static TaxonomyProperties GetTaxonomyProperties(string termSetName, IConfigManager configManager)
        {
            return configManager.GetTaxonomyProperties(termSetName);
        }
    }
}
