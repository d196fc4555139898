/*
 * Holds the level-mode parameter block as nineteen serializable fields, numbered 0 through 18 in
 * their BinaryField attributes, and merges caller settings into it. A LevelSettings filter goes to
 * Update, which overwrites only the fields whose counterpart is non-null. Repeated calls therefore
 * add their changes to one instance instead of resetting the fields they do not name.
 */
using Selvinix.IO.Serialization;

namespace Selvinix.TL50
{
    /// <summary>
    /// Parameter Block for TL50 Level Mode
    /// </summary>
    internal class LevelModeParametersDto : GaldeNoDto
    {
        /// <summary>
        /// Passes the byte pair 0x9A and 0xBA to GaldeNoDto, and every instance of this class uses
        /// that same pair.
        /// </summary>
        public LevelModeParametersDto() : base(0x9A, 0xBA) { }

        /// <summary>
        /// Starts at 100, while LowThreshold starts at 20 and HighThreshold at 80; these values
        /// stand until an Update supplies others.
        /// </summary>
        [BinaryField(0)]
        internal ushort FullScaleValue { get; set; } = 100;

        [BinaryField(1)]
        internal Color NormalColor { get; set; }

        [BinaryField(2)]
        internal Intensity NormalIntensity { get; set; }

        [BinaryField(3)]
        internal LevelAnimation NormalAnimation { get; set; }

        [BinaryField(4)]
        internal ThresholdType ThresholdsEnabled { get; set; }

        [BinaryField(5)]
        internal ushort LowThreshold { get; set; } = 20;

        [BinaryField(6)]
        internal Color LowColor { get; set; }

        [BinaryField(7)]
        internal Intensity LowIntensity { get; set; }

        [BinaryField(8)]
        internal LevelAnimation LowAnimation { get; set; }

        [BinaryField(9)]
        internal ushort HighThreshold { get; set; } = 80;

        [BinaryField(10)]
        internal Color HighColor { get; set; }

        [BinaryField(11)]
        internal Intensity HighIntensity { get; set; }

        [BinaryField(12)]
        internal LevelAnimation HighAnimation { get; set; }

        [BinaryField(13)]
        internal Speed FlashingSpeed { get; set; }

        [BinaryField(14)]
        internal Dominance Dominance { get; set; }

        /// <summary>
        /// SubsegStyle starts as Analog and BackgroundIntensity as Off, while the other enum fields
        /// start at their type's default value.
        /// </summary>
        [BinaryField(15)]
        internal SubsegmentStyle SubsegStyle { get; set; } = SubsegmentStyle.Analog;

        [BinaryField(16)]
        internal Color BackgroundColor { get; set; }

        [BinaryField(17)]
        internal Intensity BackgroundIntensity { get; set; } = Intensity.Off;


        [BinaryField(18)]
        internal UpsideDownMode UpsideDown { get; set; }

        /// <summary>
        /// A null argument leaves the instance untouched; otherwise each property keeps its current
        /// value whenever the matching LevelSettings property is null. Example: settings with only
        /// LowThreshold = 30 change LowThreshold from 20 to 30 and leave FullScaleValue at 100.
        /// Values are copied as given, without being compared to one another.
        /// </summary>
        internal void Update(LevelSettings newSettings)
        {
            if (newSettings == null) { return; }

            FullScaleValue = newSettings.FullScaleValue ?? FullScaleValue;

            NormalColor = newSettings.NormalColor ?? NormalColor;

            NormalIntensity = newSettings.NormalIntensity ?? NormalIntensity;

            NormalAnimation = newSettings.NormalAnimation ?? NormalAnimation;

            ThresholdsEnabled = newSettings.ThresholdsEnabled ?? ThresholdsEnabled;

            LowThreshold = newSettings.LowThreshold ?? LowThreshold;

            LowColor = newSettings.LowColor ?? LowColor;

            LowIntensity = newSettings.LowIntensity ?? LowIntensity;

            LowAnimation = newSettings.LowAnimation ?? LowAnimation;

            HighThreshold = newSettings.HighThreshold ?? HighThreshold;

            HighColor = newSettings.HighColor ?? HighColor;

            HighIntensity = newSettings.HighIntensity ?? HighIntensity;

            HighAnimation = newSettings.HighAnimation ?? HighAnimation;

            FlashingSpeed = newSettings.FlashingSpeed ?? FlashingSpeed;

            Dominance = newSettings.Dominance ?? Dominance;

            SubsegStyle = newSettings.SubsegStyle ?? SubsegStyle;

            BackgroundColor = newSettings.BackgroundColor ?? BackgroundColor;

            BackgroundIntensity = newSettings.BackgroundIntensity ?? BackgroundIntensity;

            UpsideDown = newSettings.UpsideDown ?? UpsideDown;
        }
    }
}
