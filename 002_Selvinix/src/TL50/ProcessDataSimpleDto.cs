/*
 * Lays out the simple-mode process-data record, which packs a two-bit audible state and ten
 * two-bit segment states between reserved fields. Update merges an AllSimpleStates filter into it,
 * so a caller can change one segment without restating the other nine.
 */
using System.Collections.Generic;
using Selvinix.IO.Serialization;

namespace Selvinix.TL50
{
    internal class ProcessDataSimpleDto : GaldeNoDto
    {
        public ProcessDataSimpleDto() : base(0x81, 0xC1) { }

        [BinaryField(0, 0, 25)]
        internal List<byte> ReservedA { get; set; }

        /// <summary>
        /// The two audible bits and the six bits of ReservedB together fill one byte.
        /// </summary>
        [BinaryField(1, numberOfBits: 2)]
        internal Audible AudibleState { get; set; }

        [BinaryField(2, numberOfBits: 6)]
        internal byte ReservedB { get; set; }

        [BinaryField(3)]
        internal byte ReservedC { get; set; }

        /// <summary>
        /// Segments 1 through 10 follow in order at two bits each, 20 bits in all.
        /// </summary>
        [BinaryField(4, numberOfBits: 2)]
        internal SimpleState Segment1 { get; set; }

        [BinaryField(5, numberOfBits: 2)]
        internal SimpleState Segment2 { get; set; }

        [BinaryField(6, numberOfBits: 2)]
        internal SimpleState Segment3 { get; set; }

        [BinaryField(7, numberOfBits: 2)]
        internal SimpleState Segment4 { get; set; }

        [BinaryField(8, numberOfBits: 2)]
        internal SimpleState Segment5 { get; set; }

        [BinaryField(9, numberOfBits: 2)]
        internal SimpleState Segment6 { get; set; }

        [BinaryField(10, numberOfBits: 2)]
        internal SimpleState Segment7 { get; set; }

        [BinaryField(11, numberOfBits: 2)]
        internal SimpleState Segment8 { get; set; }

        [BinaryField(12, numberOfBits: 2)]
        internal SimpleState Segment9 { get; set; }

        [BinaryField(13, numberOfBits: 2)]
        internal SimpleState Segment10 { get; set; }

        /// <summary>
        /// With ReservedD's four bits the segment fields come to 24 bits, three whole bytes, ahead
        /// of ReservedE.
        /// </summary>
        [BinaryField(14, numberOfBits: 4)] //Must total TenSegments x 2 + 4 bits
        internal byte ReservedD { get; set; }

        [BinaryField(15)]
        internal byte ReservedE { get; set; }

        /// <summary>
        /// A null filter changes nothing; otherwise each non-null property of AllSimpleStates
        /// replaces its field. Example: a filter with only Segment4 set rewrites Segment4 and
        /// leaves AudibleState and the other nine segments as they were.
        /// </summary>
        internal void Update(AllSimpleStates newSettings)
        {
            if (newSettings == null) { return; }

            AudibleState = newSettings.AudibleState ?? AudibleState;

            Segment1 = newSettings.Segment1 ?? Segment1;

            Segment2 = newSettings.Segment2 ?? Segment2;

            Segment3 = newSettings.Segment3 ?? Segment3;

            Segment4 = newSettings.Segment4 ?? Segment4;

            Segment5 = newSettings.Segment5 ?? Segment5;

            Segment6 = newSettings.Segment6 ?? Segment6;

            Segment7 = newSettings.Segment7 ?? Segment7;

            Segment8 = newSettings.Segment8 ?? Segment8;

            Segment9 = newSettings.Segment9 ?? Segment9;

            Segment10 = newSettings.Segment10 ?? Segment10;
        }
    }
}
