/*
 * Wraps a delegate in shared handling: it can log and rethrow the delegate's exceptions, hold a
 * read or write lock while it runs, or run it under another Windows account. Each helper calls the
 * delegate synchronously on the current thread and lets its exceptions reach the caller.
 */
using System;
using System.Security.Principal;
using System.Threading;

namespace ObvaTor.Core.Utils
{
    public static class CodeGuard
    {
        public static void LogExceptions( Action code) {
            try {
                code();
            } catch (Exception e) {
                Trace.Error(e.ToString());
                // A bare throw keeps the original stack trace, so callers see the same exception
                // after it has been logged.
                throw;
            }
        }

        public static void WithReadLock(this ReaderWriterLockSlim lck, Action code) {
            try {
                lck.EnterReadLock();
                code();
            } finally {
                lck.ExitReadLock();
            }
        }

        public static void WithWriteLock(this ReaderWriterLockSlim lck, Action code) {
            try {
                lck.EnterWriteLock();
                code();
            } finally {
                lck.ExitWriteLock();
            }
        }

        public static void RunImpersonating(string user, 
            string domain, string password, 
            Action code, 
            Action<Exception> onImpersonationError,
            Action<Exception> onExecutionError)
        {
            IntPtr userToken;
            // A batch logon is requested. On failure the error callback runs first with null and
            // then with a Win32Exception built from the last Win32 error, and that exception is
            // then thrown.
            if (!WinApi.LogonUser(user, domain, password, WinApi.LogonType.LOGON32_LOGON_BATCH, WinApi.LogonProvider.LOGON32_PROVIDER_DEFAULT, out userToken))
            {
                System.Diagnostics.Debug.Assert(userToken != IntPtr.Zero);
                onImpersonationError(null);
                var wx = new System.ComponentModel.Win32Exception();
                onImpersonationError(wx);
                throw wx;
            }

            WindowsImpersonationContext impersonationContext = null;

            try
            {
                var identity = new WindowsIdentity(userToken);
                impersonationContext = identity.Impersonate();
            }
            catch (Exception e)
            {
                // always close the token
                WinApi.CloseHandle(userToken);
                onImpersonationError(e);
                throw;
            }

            try {
                code();
            } catch (Exception ee) {
                onExecutionError(ee);
                throw;
            } finally {
                WinApi.CloseHandle(userToken);
                impersonationContext.Dispose();
            }
        }
    }
}
