/*
 * Subsegment styles as bytes: Steady is zero, Flashing one and Analog two.
 */
namespace Selvinix.TL50
{
    public enum SubsegmentStyle : byte
    {
        Steady,
        Flashing,
        Analog,
    }
}
