/*
 * Serial parity modes: none, odd, even, mark and space.
 */
namespace Selvinix.IO.Ports
{
    internal enum Parity
    {
        None,
        Odd,
        Even,
        Mark,
        Space
    }
}
