/*
 * Turns a SemaphoreSlim wait into a disposable scope. WaitContext or WaitContextAsync waits, then
 * returns an object whose Dispose releases the semaphore once, so a using block pairs each acquire
 * with one release.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Selvinix.Core.Extensions
{
    // Extensions used to simplify interacting with the SemaphoreSlim class.
    internal static class SemaphoreSlimExtensions
    {
        #region Internal methods

        internal static async Task<IDisposable> WaitContextAsync(
        this SemaphoreSlim semaphore,
        CancellationToken cancelToken = default)
        {
            // If cancellation fires, WaitAsync throws before any context exists, so nothing gets
            // released.
            await semaphore.WaitAsync(cancelToken).ConfigureAwait(false);
            return new ReleaseContext(semaphore);
        }

        internal static IDisposable WaitContext(
            this SemaphoreSlim semaphore)
        {
            semaphore.Wait();
            return new ReleaseContext(semaphore);
        }

        #endregion // Internal methods

        #region Private classes

        private class ReleaseContext : IDisposable
        {
            private readonly SemaphoreSlim _semaphore;
            private bool _isDisposed;

            internal ReleaseContext(SemaphoreSlim semaphore)
            {
                _semaphore = semaphore;
            }

            public void Dispose()
            {
                // Repeated Dispose calls are ignored, which keeps one wait from releasing the
                // semaphore twice.
                if (_isDisposed) return;
                _semaphore.Release();
                _isDisposed = true;
            }
        }

        #endregion // Private classes
    }
}
