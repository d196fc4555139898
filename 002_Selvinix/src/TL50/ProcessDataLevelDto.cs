/*
 * Lays out the level process-data record and shares the 0x81 and 0xC1 pair with the run and simple
 * process-data classes. Update copies a non-null audible state and a non-null level value from
 * LevelState.
 */
using System.Collections.Generic;
using Selvinix.IO.Serialization;

namespace Selvinix.TL50
{
    internal class ProcessDataLevelDto : GaldeNoDto
    {
        public ProcessDataLevelDto() : base(0x81, 0xC1) { }

        [BinaryField(0, 0, 27)]
        internal List<byte> ReservedA { get; set; }

        [BinaryField(1)]
        internal Audible Audible { get; set; }

        [BinaryField(2)]
        internal byte ReservedB { get; set; }

        [BinaryField(3)]
        internal ushort Value { get; set; }

        internal void Update(LevelState newSettings)
        {
            Audible = newSettings?.Audible ?? Audible;

            Value = newSettings?.LevelValue ?? Value;
        }
    }
}
