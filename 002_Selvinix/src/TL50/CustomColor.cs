/*
 * RGB channels for a custom color, where a null channel leaves the stored value unchanged.
 */
namespace Selvinix.TL50
{
    public class CustomColor
    {
        public byte? Red { get; set; }

        public byte? Green { get; set; }

        public byte? Blue { get; set; }
    }
}
