/*
 * A host that can be started and stopped, with address, version and timeout settings; Configure
 * hands out an IHostBuilder for composing middleware and returns the host.
 */
using System;
using Selvinix.IO.GaldeNo.Abstractions;
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Host
{
    internal interface IGaldeNoHost : IDisposable
    {
        Task Completion { get; }
        GaldeNoVersion Version { get; set; }
        TimeSpan Timeout { get; set; }
        bool IsActive { get; }
        GaldeNoAddress Address { get; set; }
        void Start();
        void Stop();

        IGaldeNoHost Configure(Action<IHostBuilder> configureDelegate);
    }
}
