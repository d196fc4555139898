/*
 * Speed choices as bytes: Standard is zero, Fast one, Slow two and Custom three.
 */
namespace Selvinix.TL50
{
    public enum Speed : byte
    {
        Standard,
        Fast,
        Slow,
        Custom,
    }
}
