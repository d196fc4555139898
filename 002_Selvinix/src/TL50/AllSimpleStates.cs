namespace Selvinix.TL50
{
    // Note: This class declares all properties as nullable.
    // Only the user-supplied values will be used to update the sensor behaviour.
    // Null-valued properties will be ignored.
    // As such, instances of this class may also be referred to as "filters".
    public class AllSimpleStates
    {
        /// <summary>
        /// Null segments or audible keep their previous state; only assigned entries are copied
        /// into ProcessDataSimpleDto.
        /// </summary>
        public Audible? AudibleState { get; set; }

        /// <summary>
        /// Segment1 through Segment10 map in order to the ten 2-bit segment fields of the simple
        /// process-data block.
        /// </summary>
        public SimpleState? Segment1 { get; set; }

        public SimpleState? Segment2 { get; set; }

        public SimpleState? Segment3 { get; set; }

        public SimpleState? Segment4 { get; set; }

        public SimpleState? Segment5 { get; set; }

        public SimpleState? Segment6 { get; set; }

        public SimpleState? Segment7 { get; set; }

        public SimpleState? Segment8 { get; set; }

        public SimpleState? Segment9 { get; set; }

        public SimpleState? Segment10 { get; set; }
    }
}
