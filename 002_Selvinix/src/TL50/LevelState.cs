/*
 * Carries an optional level value and audible state for ProcessDataLevelDto.Update.
 */
namespace Selvinix.TL50
{
    public class LevelState
    {
        public ushort? LevelValue { get; set; }

        public Audible? Audible { get; set; }
    }
}
