/*
 * Holds the other-custom-options block and merges an OtherCustomOptions filter into it. The block
 * starts from CustomIntensity 100, CustomFlashRate_dHz 15 and NumberOfSegmentsForScrollBounce 2.
 */
using Selvinix.IO.Serialization;

namespace Selvinix.TL50
{
    /// <summary>
    /// Other Custom Options for TL50
    /// </summary>
    internal class OtherCustomOptionsDto : GaldeNoDto
    {
        public OtherCustomOptionsDto() : base(0x86, 0xC6) { }


        [BinaryField(0)]
        internal byte CustomIntensity { get; set; } = 100;

        [BinaryField(1)]
        internal byte CustomFlashRate_dHz { get; set; } = 15;

        [BinaryField(2)]
        internal byte NumberOfSegmentsForScrollBounce { get; set; } = 2;

        /// <summary>
        /// RestrictToGamut takes one bit and Reserved the next seven, so together they fill one
        /// byte.
        /// </summary>
        [BinaryField(3, numberOfBits: 1)]
        internal bool RestrictToGamut { get; set; }

        [BinaryField(4, numberOfBits: 7)]
        internal byte Reserved { get; set; }


        /// <summary>
        /// The null-conditional reads make a null argument leave every field as it is, and Reserved
        /// is never written here.
        /// </summary>
        internal void Update(OtherCustomOptions newSettings)
        {
            CustomIntensity = newSettings?.CustomIntensityPercent ?? CustomIntensity;

            CustomFlashRate_dHz = newSettings?.CustomFlashRate_dHz ?? CustomFlashRate_dHz;

            NumberOfSegmentsForScrollBounce = newSettings?.NumberOfSegmentsForScrollAndBounce ?? NumberOfSegmentsForScrollBounce;

            RestrictToGamut = newSettings?.RestrictToGamut ?? RestrictToGamut;

        }
    }
}
