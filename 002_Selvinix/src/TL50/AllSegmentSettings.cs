/*
 * Caller-facing settings for all light segments and the audible output. A null entry or a null
 * AudibleSegment means keep the current value when merged into ProcessDataAdvancedDto.
 */
using Selvinix.Core;
using System.Collections.Generic;

namespace Selvinix.TL50
{
    public class AllSegmentSettings
    {
        #region Parameters

        public const int MaxNumberOfLightSegments = 10;

        #endregion // Parameters

        #region Public properties

        public List<SegmentSettings> LightSegments { get; } = new List<SegmentSettings>(Utilities.InitializeArray<SegmentSettings>(MaxNumberOfLightSegments));

        public Audible? AudibleSegment { get; set; }

        #endregion Public properties
    }
}
