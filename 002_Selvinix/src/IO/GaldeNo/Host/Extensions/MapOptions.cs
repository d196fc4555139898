/*
 * Holds the settings for MapMiddleware: Command defaults to zero, and Branch defaults to a
 * delegate that does nothing.
 */
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Host.Extensions
{
    internal class MapOptions
    {
        public MapOptions()
        {
        }

        internal byte Command { get; set; }

        internal RequestDelegate Branch { get; set; } = (IGaldeNoContext context) => Task.CompletedTask;
    }
}
