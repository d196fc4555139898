/*
 * Adds command-based branching to a host pipeline. Map builds a separate pipeline for one command
 * and installs MapMiddleware to send matching requests into it.
 */
using System;

namespace Selvinix.IO.GaldeNo.Host.Extensions
{
    internal static class MapExtensions
    {
        internal static IHostBuilder Map(this IHostBuilder app, byte command, Action<IHostBuilder> configuration)
        {
            if (app is null)
            {
                throw new ArgumentNullException(nameof(app));
            }

            if (configuration is null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            // The branch is built here, once, when Map is called. A branch that never ends the
            // request falls through to the new builder's own fallback, not back to the outer
            // pipeline.
            var map = app.New();
            configuration(map);
            RequestDelegate branch = map.Build();

            var options = new MapOptions
            {
                Branch = branch,
                Command = command
            };

            return app.Use(next => new MapMiddleware(next, options).Invoke);
        }

        internal static IHostBuilder Map(this IHostBuilder app, byte command, RequestDelegate middleware)
        {
            if (app is null)
            {
                throw new ArgumentNullException(nameof(app));
            }

            if (middleware is null)
            {
                throw new ArgumentNullException(nameof(middleware));
            }

            // Wraps the delegate as the branch's only step, which ends the request.
            return Map(app, command, builder => builder.Run(middleware));
        }
    }
}
