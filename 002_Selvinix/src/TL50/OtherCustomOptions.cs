/*
 * Holds optional custom option values; OtherCustomOptionsDto.Update copies only the non-null ones
 * onto its fields.
 */
namespace Selvinix.TL50
{
    public class OtherCustomOptions
    {
        public byte? CustomIntensityPercent { get; set; }

        public byte? CustomFlashRate_dHz { get; set; }

        public byte? NumberOfSegmentsForScrollAndBounce { get; set; }

        public bool? RestrictToGamut { get; set; }
    }
}
