/*
 * Rotation direction as a byte: Counterclockwise is zero and CLockwise is one.
 */
namespace Selvinix.TL50
{
    public enum RotationalDirection : byte
    {
        Counterclockwise,
        CLockwise,
    }
}
