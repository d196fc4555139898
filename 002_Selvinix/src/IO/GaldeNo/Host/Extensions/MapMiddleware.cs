/*
 * Sends a request whose command matches the configured one into the branch pipeline, and passes
 * every other request on to the next component.
 */
using Selvinix.IO.GaldeNo.Host.Internal;
using System;
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Host.Extensions
{
    internal class MapMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly MapOptions _options;

        internal MapMiddleware(RequestDelegate next, MapOptions options)
        {
            _next = next ?? throw new ArgumentNullException(nameof(next));
            _options = options ?? throw new ArgumentNullException(nameof(options));
        }

        internal async Task Invoke(IGaldeNoContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // On a match, the branch handles the rest of the request. _next is not called, so
            // later components never see that request.
            if (context.Request.Command == _options.Command)
            {
                await _options.Branch(context).ConfigureAwait(false);
                return;
            }

            await _next(context).ConfigureAwait(false);
        }
    }
}
