/*
 * Serializable red, green and blue bytes for one of two custom colors. Each color comes from a
 * factory with its own read and write command codes, and Update merges a CustomColor into it.
 */
using Selvinix.IO.Serialization;

namespace Selvinix.TL50
{
    // ByteOrder = Msb
    internal class CustomColorDto : GaldeNoDto
    {
        #region Constructor

        public CustomColorDto() : this(readCommand: 0x00, writeCommand: 0x00)
        {
            // Exists only to be used by the BinaryDto class.
        }

        private CustomColorDto(byte readCommand, byte writeCommand) : base(readCommand, writeCommand)
        {
        }

        #endregion // Constructor

        #region Factory methods

        internal static CustomColorDto CreateCustomColor1() => new CustomColorDto(readCommand: 0x84, writeCommand: 0xC4);

        internal static CustomColorDto CreateCustomColor2() => new CustomColorDto(readCommand: 0x85, writeCommand: 0xC5);

        #endregion // Factory methods

        #region Properties

        /// <summary>
        /// Each channel starts at 255 until it is read or updated.
        /// </summary>
        [BinaryField(0, 0, 0, -1)]
        internal byte Red { get; set; } = 255;

        [BinaryField(1, 0, 0, -1)]
        internal byte Green { get; set; } = 255;

        [BinaryField(2, 0, 0, -1)]
        internal byte Blue { get; set; } = 255;

        #endregion // Properties

        #region Methods

        internal void Update(CustomColor newSettings)
        {
            // A null settings object or a null channel keeps the current value: {Red = 10} sets
            // Red to 10 and leaves Green and Blue at 255 on a new object.
            Red = newSettings?.Red ?? Red;
            Green = newSettings?.Green ?? Green;
            Blue = newSettings?.Blue ?? Blue;
        }

        #endregion // Methods
    }
}
