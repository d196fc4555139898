/*
 * Serializable fields for one light segment. Update merges a partial SegmentSettings in, and
 * NonDtoForm copies every mapped field back out. The first BinaryField argument runs from 0 to 8
 * in declaration order.
 */
using Selvinix.Binary.Extensions;
using Selvinix.IO.Serialization;

namespace Selvinix.TL50
{
    // ByteOrder = Msb
    internal class SegmentSettingsDto : BinaryDto
    {
        #region Properties

        [BinaryField(0, 0, 0, 4)]
        internal Color Color1 { get; set; }

        [BinaryField(1
            , 0
            , 0
            , 3)]
        internal Intensity Intensity1 { get; set; }

        /// <summary>
        /// Reserved has no counterpart in SegmentSettings, so neither Update nor NonDtoForm touches
        /// it; it keeps whatever value it already has, which is 0 on a new object.
        /// </summary>
        [BinaryField(2
            , 0
            , 0
            , 1)]
        internal byte Reserved { get; set; }

        [BinaryField(3
            , 0
            , 0
            , 3)]
        internal SegmentAnimation Animation { get; set; }

        [BinaryField(4
            , 0
            , 0
            , 2)]
        internal Speed Speed { get; set; }

        [BinaryField(5
            , 0
            , 0
            , 3)]
        internal FlashPattern Pattern { get; set; }

        [BinaryField(6
            , 0
            , 0
            , 4)]
        internal Color Color2 { get; set; }

        [BinaryField(7
            , 0
            , 0
            , 3)]
        internal Intensity Intensity2 { get; set; }

        [BinaryField(8
            , 0
            , 0
            , 1)]
        internal RotationalDirection Direction { get; set; }

        #endregion // Properties

        #region Methods

        internal void Update(SegmentSettings newSettings)
        {
            // A null argument leaves the DTO unchanged.
            if (newSettings == null)
            {
                return;
            }

            // Each property is replaced only when the matching nullable value is present, so
            // settings with only Speed set change Speed and nothing else.
            Color1 = newSettings.Color1 ?? Color1;
            Intensity1 = newSettings.Intensity1 ?? Intensity1;
            Animation = newSettings.Animation ?? Animation;
            Speed = newSettings.Speed ?? Speed;
            Pattern = newSettings.Pattern ?? Pattern;
            Color2 = newSettings.Color2 ?? Color2;
            Intensity2 = newSettings.Intensity2 ?? Intensity2;
            Direction = newSettings.Direction ?? Direction;
        }

        internal SegmentSettings NonDtoForm()
        {
            // Every property is copied, so the result has no null members, unlike a partial input
            // to Update.
            return new SegmentSettings()
            {
                Color1 = Color1,
                Intensity1 = Intensity1,
                Animation = Animation,
                Speed = Speed,
                Pattern = Pattern,
                Color2 = Color2,
                Intensity2 = Intensity2,
                Direction = Direction,
            };
        }

        #endregion // Methods
    }
}
