/*
 * Segment animations numbered zero to seven, the same values as RunAnimation's first eight.
 */
namespace Selvinix.TL50
{
    public enum SegmentAnimation : byte
    {
        Off,
        Steady,
        Flash,
        TwoColorFlash,
        HalfHalf,
        HalfHalfRotate,
        Chase,
        IntensitySweep,
    }
}
