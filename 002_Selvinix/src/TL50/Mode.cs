using System.Runtime.CompilerServices;

namespace Selvinix.TL50
{
    /// <summary>
    /// Light <see cref="Mode"/>
    /// </summary>
    public enum Mode : byte
    {
        /// <summary>
        /// Segment with a simple animation.
        /// </summary>
        SimpleSegment,
        /// <summary>
        /// Segment with an optional advanced animation.
        /// </summary>
        AdvancedSegment,
        /// <summary>
        /// Firmware controlled animation.
        /// </summary>
        Run,
        /// <summary>
        /// Four threshold levels animation. No segments.
        /// </summary>
        Level,
    }
}
