/*
 * Orientation as a byte: RightsideUp is zero and UpsideDown is one.
 */
namespace Selvinix.TL50
{
    public enum UpsideDownMode : byte
    {
        RightsideUp,
        UpsideDown,
    }
}
