using System;
using Selvinix.TL50;

namespace Selvinix.Example
{
    /// <summary>
    /// Sets two segments of the light on the port given as the argument, reads them back from the
    /// light and prints each result.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Selvinix.Example PORT_PATH");
                return 2;
            }

            using var light = new TL50Usb();
            light.Init(args[0]);
            light.FullCommunication = true;

            Console.WriteLine("SetSegment 0: " + light.SetSegment(0, SegmentAnimation.Steady, Color.Red, Intensity.High));
            Console.WriteLine("SetSegment 3: " + light.SetSegment(3, SegmentAnimation.Flash, Color.Blue, Intensity.Low,
                Speed.Fast, FlashPattern.Strobe, Color.Green, Intensity.Medium, RotationalDirection.CLockwise));

            var segments = light.GetSegments();
            foreach (var n in new[] { 0, 3 })
            {
                var s = segments.LightSegments[n];
                Console.WriteLine($"segment {n}: {s.Animation} {s.Color1} {s.Intensity1} {s.Speed} {s.Pattern} {s.Color2} {s.Intensity2} {s.Direction}");
            }
            return 0;
        }
    }
}
