/*
 * Holds ten segment DTOs and the audible setting, and converts to and from AllSegmentSettings.
 */
using Selvinix.IO.Serialization;
using System.Collections.Generic;

namespace Selvinix.TL50
{
    // ByteOrder = Msb
    internal class ProcessDataAdvancedDto : GaldeNoDto
    {
        #region Constructor

        public ProcessDataAdvancedDto() : base(readCommand: 0x81, writeCommand: 0xC1)
        {
        }

        #endregion // Constructor

        #region Properties

        [BinaryField(0
            , 0
            , AllSegmentSettings.MaxNumberOfLightSegments
            , -1)]
        internal List<SegmentSettingsDto> LightSegments { get; set; } = new List<SegmentSettingsDto>(Utilities.InitializeArray<SegmentSettingsDto>(AllSegmentSettings.MaxNumberOfLightSegments));

        [BinaryField(1
            , 0
            , 0
            , -1)]
        internal Audible AudibleSegment { get; set; }

        #endregion // Properties

        #region Methods

        internal void Update(AllSegmentSettings newSettings)
        {
            if (newSettings == null)
            {
                return;
            }

            // Indexes newSettings by the DTO's own count, so newSettings.LightSegments must have
            // at least that many entries. Null entries are skipped by SegmentSettingsDto.Update.
            for (int i = 0; i < LightSegments.Count; i++)
            {
                this.LightSegments[i].Update(newSettings.LightSegments[i]);
            }
            
            // A null AudibleSegment keeps the current value.
            AudibleSegment = newSettings.AudibleSegment ?? AudibleSegment;
        }

        internal AllSegmentSettings NonDtoForm()
        {
            var settings = new AllSegmentSettings();

            // Each preloaded entry of the new AllSegmentSettings is replaced by a fresh
            // conversion, so the DTO list must be no longer than those ten entries.
            for (int i = 0; i < LightSegments.Count; i++)
            {
                settings.LightSegments[i] = LightSegments[i].NonDtoForm();
            }

            settings.AudibleSegment = AudibleSegment;

            return settings;
        }

        #endregion // Methods
    }
}
