/*
 * Byte-valued colors with sixteen members numbered zero to fifteen. The two custom colors come
 * last, at 14 and 15.
 */
namespace Selvinix.TL50
{
    public enum Color : byte
    {
        Green,
        Red,
        Orange,
        Amber,
        Yellow,
        LimeGreen,
        SpringGreen,
        Cyan,
        SkyBlue,
        Blue,
        Violet,
        Magenta,
        Rose,
        White,
        CustomColor1,
        CustomColor2
    }
}
