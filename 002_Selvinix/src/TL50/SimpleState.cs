/*
 * Simple states as bytes, running from Off at zero to Animation at three.
 */
namespace Selvinix.TL50
{
    public enum SimpleState : byte
    {
        Off,
        Steady,
        Flashing,
        Animation,
    }
}
