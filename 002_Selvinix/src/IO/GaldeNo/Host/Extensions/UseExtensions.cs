/*
 * Adapts two middleware shapes to the builder's delegate-factory form. In the inline form, next
 * becomes a closure that calls the downstream delegate with the same context, so a middleware
 * skips all later components simply by not invoking it. The IMiddleware form receives the
 * downstream delegate itself.
 */
using System;
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Host.Extensions
{
    internal static class UseExtensions
    {
        internal static IHostBuilder Use(this IHostBuilder app, Func<IGaldeNoContext, Func<Task>, Task> middleware)
        {
            if (app is null)
            {
                throw new ArgumentNullException(nameof(app));
            }

            if (middleware is null)
            {
                throw new ArgumentNullException(nameof(middleware));
            }

            return app.Use(next => context =>
            {
                return middleware(context, () => next(context));
            });
        }

        internal static IHostBuilder Use(this IHostBuilder app, IMiddleware middleware)
        {
            if (app is null)
            {
                throw new ArgumentNullException(nameof(app));
            }

            if (middleware is null)
            {
                throw new ArgumentNullException(nameof(middleware));
            }

            return app.Use(next => context => middleware.Invoke(context, next));
        }
    }
}
