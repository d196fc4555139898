/*
 * Flash pattern choices as bytes, from Normal at zero to Random at four.
 */
namespace Selvinix.TL50
{
    public enum FlashPattern : byte
    {
        Normal,
        Strobe,
        ThreePulse,
        SOS,
        Random,
    }
}
