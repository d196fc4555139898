/*
 * Audible signal choices stored as bytes, from Off at zero to SOS at three.
 */
namespace Selvinix.TL50
{
    public enum Audible : byte
    {
        Off,
        Steady,
        Pulsed,
        SOS,
    }
}
