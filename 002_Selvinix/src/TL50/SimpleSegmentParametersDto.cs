/*
 * Describes one segment's parameter block and builds the full set of such blocks. CreateDtos
 * constructs one instance per segment index through the private constructor, which derives the
 * instance's byte pair from that index. Update then merges a SimpleIndicationSettings filter into
 * a single block and changes only the fields the filter sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selvinix.IO.Serialization;

namespace Selvinix.TL50
{
    /// <summary>
    /// Simple Segment Parameter Blocks for TL50 PDO Operation.
    /// These ten blocks will reside in their own mailbox channels.
    /// Each block has an identical layout.
    /// </summary>
    internal class SimpleSegmentParametersDto : GaldeNoDto
    {
        /// <summary>
        /// Segment index n gives the pair 0x90 + n and 0xB0 + n, so index 2 gives 0x92 and 0xB2.
        /// The base constructor runs before the range check below.
        /// </summary>
        private SimpleSegmentParametersDto(byte segmentNumber) : 
            base((byte)(0x90 + segmentNumber), (byte)(0xB0 + segmentNumber))
        {
            if (segmentNumber < 0 || segmentNumber >= AllSegmentSettings.MaxNumberOfLightSegments)
            {
                throw new IndexOutOfRangeException($"Please enter a 0-based index, 0 through {AllSegmentSettings.MaxNumberOfLightSegments - 1}.");
            }
        }

        /// <summary>
        /// The public parameterless constructor always builds the block for segment 0.
        /// </summary>
        public SimpleSegmentParametersDto() : this(0) { }

        [BinaryField(0)]
        internal Color SimpleColor { get; set; }

        [BinaryField(1)]
        internal Speed SimpleSpeed { get; set; }

        /// <summary>
        /// Animation starts as Steady, while the other fields start at their type's default value.
        /// </summary>
        [BinaryField(2)]
        internal SegmentAnimation Animation { get; set; } = SegmentAnimation.Steady;

        [BinaryField(3)]
        internal Color Color1 { get; set; }

        [BinaryField(4)]
        internal Intensity Intensity1 { get; set; }

        [BinaryField(5)]
        internal Speed Speed { get; set; }

        [BinaryField(6)]
        internal FlashPattern Pattern { get; set; }

        [BinaryField(7)]
        internal Color Color2 { get; set; }

        [BinaryField(8)]
        internal Intensity Intensity2 { get; set; }

        [BinaryField(9)]
        internal RotationalDirection Direction { get; set; }

        /// <summary>
        /// A null argument leaves the block unchanged; otherwise each field takes the filter's
        /// value when it is non-null and keeps its own value when it is null.
        /// </summary>
        internal void Update(SimpleIndicationSettings newSettings)
        {
            if (newSettings == null) { return; }

            SimpleColor = newSettings.SimpleColor ?? SimpleColor;

            SimpleSpeed = newSettings.SimpleSpeed ?? SimpleSpeed;

            Animation = newSettings.Animation ?? Animation;

            Color1 = newSettings.Color1 ?? Color1;

            Intensity1 = newSettings.Intensity1 ?? Intensity1;

            Speed = newSettings.Speed ?? Speed;

            Pattern = newSettings.Pattern ?? Pattern;

            Color2 = newSettings.Color2 ?? Color2;

            Intensity2 = newSettings.Intensity2 ?? Intensity2;

            Direction = newSettings.Direction ?? Direction;
        }


        internal static List<SimpleSegmentParametersDto> CreateDtos()
        {
            // The capacity of ten also sets the loop bound, so the list holds segments 0 through 9
            // in order.
            var dtos = new List<SimpleSegmentParametersDto>(AllSegmentSettings.MaxNumberOfLightSegments);

            foreach (int index in Enumerable.Range(0, dtos.Capacity))
            {
                // Each index here lies below MaxNumberOfLightSegments, so the constructor's range
                // check passes for every block built in this loop.
                dtos.Add(new SimpleSegmentParametersDto((byte)index));
            }
            return dtos;
        }
    }
}
