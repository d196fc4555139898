/*
 * Serial data bits per character, five through eight.
 */
namespace Selvinix.IO.Ports
{
    internal enum DataBits
    {
        Five,
        Six,
        Seven,
        Eight
    }
}
