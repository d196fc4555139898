namespace Selvinix.TL50
{
    // Note: This class declares all properties as nullable.
    // Only the user-supplied values will be used to update the sensor behaviour.
    // Null-valued properties will be ignored.
    // As such, instances of this class may also be referred to as "filters".
    public class RunSettings
    {
        /// <summary>
        /// Each set value replaces the matching ProcessDataRunDto field; null properties keep the
        /// previous value.
        /// </summary>
        public RunAnimation? Animation { get; set; }

        public Color? Color1 { get; set; }

        public Intensity? Intensity1 { get; set; }

        public Speed? Speed { get; set; }

        public FlashPattern? Pattern { get; set; }

        public Color? Color2 { get; set; }

        public Intensity? Intensity2 { get; set; }

        public ShiftAnimation? Shift { get; set; }

        public RotationalDirection? Direction { get; set; }

        /// <summary>
        /// Audible sits in the same process-data block, so setting it here also changes the sound
        /// on the run layout.
        /// </summary>
        public Audible? Audible { get; set; }
    }
}
