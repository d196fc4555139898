/*
 * Intensity levels as bytes, numbered High 0, Low 1, Medium 2, which is not brightness order.
 */
namespace Selvinix.TL50
{
    public enum Intensity : byte
    {
        High,
        Low,
        Medium,
        Off,
        Custom,
    }
}
