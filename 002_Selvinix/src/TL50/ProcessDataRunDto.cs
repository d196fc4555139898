/*
 * Lays out the run-mode process-data record: reserved bytes first, then animation, two color and
 * intensity pairs, speed, pattern, shift, direction and audible state. Update merges a RunSettings
 * filter into it one field at a time.
 */
using System.Collections.Generic;
using Selvinix.IO.Serialization;

namespace Selvinix.TL50
{
    internal class ProcessDataRunDto : GaldeNoDto
    {
        /// <summary>
        /// Uses the same 0x81 and 0xC1 pair as ProcessDataLevelDto and ProcessDataSimpleDto; only
        /// the field layout differs.
        /// </summary>
        public ProcessDataRunDto() : base(0x81, 0xC1) { }

        [BinaryField(0, 0, 21)]
        internal List<byte> Reserved { get; set; }

        [BinaryField(1)]
        internal RunAnimation Animation { get; set; }

        [BinaryField(2)]
        internal Color Color1 { get; set; }

        [BinaryField(3)]
        internal Intensity Intensity1 { get; set; }

        [BinaryField(4)]
        internal Speed Speed { get; set; }

        [BinaryField(5)]
        internal FlashPattern Pattern { get; set; }

        [BinaryField(6)]
        internal Color Color2 { get; set; }

        [BinaryField(7)]
        internal Intensity Intensity2 { get; set; }

        [BinaryField(8)]
        internal ShiftAnimation Shift { get; set; }

        [BinaryField(9)]
        internal RotationalDirection Direction { get; set; }

        [BinaryField(10)]
        internal Audible Audible { get; set; }

        /// <summary>
        /// Returns at once on a null argument. Otherwise each property is replaced only when its
        /// RunSettings counterpart is non-null, so a filter with just Speed set changes Speed
        /// alone. Reserved is never written here.
        /// </summary>
        internal void Update(RunSettings newSettings)
        {
            if (newSettings == null) { return; }

            Animation = newSettings.Animation ?? Animation;

            Color1 = newSettings.Color1 ?? Color1;

            Intensity1 = newSettings.Intensity1 ?? Intensity1;

            Speed = newSettings.Speed ?? Speed;

            Pattern = newSettings.Pattern ?? Pattern;

            Color2 = newSettings.Color2 ?? Color2;

            Intensity2 = newSettings.Intensity2 ?? Intensity2;

            Shift = newSettings.Shift ?? Shift;

            Direction = newSettings.Direction ?? Direction;

            Audible = newSettings.Audible ?? Audible;
        }
    }
}
