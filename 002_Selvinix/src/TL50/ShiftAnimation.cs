/*
 * Shift animation toggle as a byte: Disabled is zero and Enabled is one.
 */
namespace Selvinix.TL50
{
    public enum ShiftAnimation : byte
    {
        Disabled,
        Enabled,
    }
}
