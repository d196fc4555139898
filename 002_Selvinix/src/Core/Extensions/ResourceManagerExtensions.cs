/*
 * Looks up a resource format string in the current culture and fills in its placeholders, throwing
 * when the key has no usable text.
 */
using System.Globalization;
using System.Resources;
using System.Text;

namespace Selvinix.Core.Extensions
{
    internal static class ResourceManagerExtensions
    {
        internal static string FormatString(
            this ResourceManager rm,
            string name,
            params object[] args)
        {
            string format = rm.GetString(name, CultureInfo.CurrentCulture);
            // A null or empty result throws MissingManifestResourceException naming the key,
            // rather than formatting an empty string.
            if (string.IsNullOrEmpty(format))
                throw new MissingManifestResourceException(
                    $"Missing resource string: '{name}'.");

            return string.Format(CultureInfo.CurrentCulture, format, args);
        }
    }
}
