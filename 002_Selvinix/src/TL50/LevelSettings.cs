namespace Selvinix.TL50
{
    // Note: This class declares all properties as nullable.
    // Only the user-supplied values will be used to update the sensor behaviour.
    // Null-valued properties will be ignored.
    // As such, instances of this class may also be referred to as "filters".
    public class LevelSettings
    {
        /// <summary>
        /// Values here are copied over the matching LevelModeParametersDto field only when set;
        /// null keeps the field's current value.
        /// </summary>
        public ushort? FullScaleValue { get; set; }

        public Color? NormalColor { get; set; }

        public Intensity? NormalIntensity { get; set; }

        public LevelAnimation? NormalAnimation { get; set; }

        public ThresholdType? ThresholdsEnabled { get; set; }

        /// <summary>
        /// The thresholds are stored as given; no check against FullScaleValue or against each
        /// other is made here.
        /// </summary>
        public ushort? LowThreshold { get; set; }

        public Color? LowColor { get; set; }

        public Intensity? LowIntensity { get; set; }

        public LevelAnimation? LowAnimation { get; set; }

        public ushort? HighThreshold { get; set; }

        public Color? HighColor { get; set; }

        public Intensity? HighIntensity { get; set; }

        public LevelAnimation? HighAnimation { get; set; }

        public Speed? FlashingSpeed { get; set; }

        public Dominance? Dominance { get; set; }

        public SubsegmentStyle? SubsegStyle { get; set; }

        public Color? BackgroundColor { get; set; }

        public Intensity? BackgroundIntensity { get; set; }

        /// <summary>
        /// Null here leaves the upside-down mode as it was.
        /// </summary>
        public UpsideDownMode? UpsideDown { get; set; }
    }
}
