/*
 * Level animation choice as a byte: StateSteady is zero and StateFlashing is one.
 */
namespace Selvinix.TL50
{
    public enum LevelAnimation : byte
    {
        StateSteady,
        StateFlashing,
    }
}
