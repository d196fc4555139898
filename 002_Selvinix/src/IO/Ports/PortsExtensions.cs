/*
 * Converts the library's own DataBits and StopBits enums into the int count and the
 * System.IO.Ports.StopBits value that SerialPort takes; any value without a mapping throws
 * ArgumentOutOfRangeException instead of passing through.
 */
using System;
using System.IO.Ports;

namespace Selvinix.IO.Ports
{
    internal static class PortsExtensions
    {
        internal static int ToInt(this DataBits dataBits)
        {
            return dataBits switch
            {
                DataBits.Five => 5,
                DataBits.Six => 6,
                DataBits.Seven => 7,
                DataBits.Eight => 8,
                _ => throw new ArgumentOutOfRangeException(nameof(dataBits))
            };
        }
        
        /// <summary>
        /// Only One, Two and OnePointFive are mapped, and every other value throws.
        /// </summary>
        internal static System.IO.Ports.StopBits ToSystemStopBits(this StopBits stopBits)
        {
            return stopBits switch
            {
                StopBits.One => System.IO.Ports.StopBits.One,
                StopBits.Two => System.IO.Ports.StopBits.Two,
                StopBits.OnePointFive => System.IO.Ports.StopBits.OnePointFive,
                _ => throw new ArgumentOutOfRangeException(nameof(stopBits))
            };
        }
    }
}
