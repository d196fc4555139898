using Selvinix.IO.Serialization;

namespace Selvinix.TL50
{
    /// <summary>
    /// Operation Mode for TL50
    /// </summary>
    internal class OperationModeDto : GaldeNoDto
    {
        /// <summary>
        /// Carries only the Mode byte; nothing else is written by this block.
        /// </summary>
        internal OperationModeDto() : base(0x87, 0xC7) { }

        [BinaryField(0)]
        internal Mode Mode { get; set; }

    }
}
