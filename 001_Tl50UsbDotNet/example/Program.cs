using System;
using Usb = Tl50UsbDotNet.Tl50UsbDotNet;

namespace Tl50UsbDotNet.Example
{
    /// <summary>
    /// Connects to the light, prints its port and the driver's version, sets two segments and the
    /// audible, and prints each code the driver returns.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            var usb = new Usb();

            int port = usb.Init();
            Console.WriteLine("Init: port " + port);
            if (port <= 0)
            {
                return 1;
            }
            ushort version = usb.GetDllVersion();
            Console.WriteLine("Driver version: " + (version >> 8) + "." + (version & 0xFF));

            Console.WriteLine("SetSegmentSolid(0, RED): " + usb.SetSegmentSolid(0, (int)Usb.Color.RED));
            Console.WriteLine("SetSegment(1, ...): " + usb.SetSegment(1, Usb.SegmentAnimation.SEGMENT_FLASH, Usb.Color.BLUE,
                Usb.Intensity.INTENSITY_HIGH, Usb.Speed.SPEED_FAST, Usb.FlashPattern.FLASH_STROBE, Usb.Color.WHITE,
                Usb.Intensity.INTENSITY_LOW, Usb.RotationalDirection.DIRECTION_CLOCKWISE));
            Console.WriteLine("SetAudible(AUDIBLE_PULSED): " + usb.SetAudible(Usb.Audible.AUDIBLE_PULSED));
            Console.WriteLine("Deinit: " + usb.Deinit());
            return 0;
        }
    }
}
