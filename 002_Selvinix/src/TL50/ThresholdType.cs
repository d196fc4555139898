/*
 * Threshold kinds as bytes. HighAndLow is three, which equals Low (1) combined with High (2).
 */
namespace Selvinix.TL50
{
    public enum ThresholdType : byte
    {
        None,
        Low,
        High,
        HighAndLow,
    }
}
