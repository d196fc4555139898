namespace Selvinix.TL50
{
    // Note: This class declares all properties as nullable.
    // Only the user-supplied values will be used to update the sensor behaviour.
    // Null-valued properties will be ignored.
    // As such, instances of this class may also be referred to as "filters".
    public class SimpleIndicationSettings
    {
        /// <summary>
        /// These values are copied into a SimpleSegmentParametersDto; null keeps that block's
        /// current value.
        /// </summary>
        public Color? SimpleColor { get; set; }

        public Speed? SimpleSpeed { get; set; }

        /// <summary>
        /// The block's Animation starts as Steady when left unset.
        /// </summary>
        public SegmentAnimation? Animation { get; set; }

        public Color? Color1 { get; set; }

        public Intensity? Intensity1 { get; set; }

        public Speed? Speed { get; set; }

        public FlashPattern? Pattern { get; set; }

        public Color? Color2 { get; set; }

        public Intensity? Intensity2 { get; set; }

        /// <summary>
        /// Direction only takes effect in the block once it is set here.
        /// </summary>
        public RotationalDirection? Direction { get; set; }

    }
}
