/*
 * Run animations as bytes. The first eight members match SegmentAnimation in name and value, and
 * Scroll through Demo follow at eight to eleven.
 */
namespace Selvinix.TL50
{
    public enum RunAnimation : byte
    {
        Off,
        Steady,
        Flash,
        TwoColorFlash,
        HalfHalf,
        HalfHalfRotate,
        Chase,
        IntensitySweep,
        Scroll,
        Bounce,
        Rainbow,
        Demo,
    }
}
