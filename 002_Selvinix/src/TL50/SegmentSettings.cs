/*
 * User-facing settings for one light segment. A null property means leave that part of the segment
 * unchanged when SegmentSettingsDto.Update merges it.
 */
using Selvinix.Core;

namespace Selvinix.TL50
{
    public class SegmentSettings
    {
        #region Parameters

        public Color? Color1 { get; set; }

        public Intensity? Intensity1 { get; set; }

        public SegmentAnimation? Animation { get; set; }

        public Speed? Speed { get; set; }

        public FlashPattern? Pattern { get; set; }

        public Color? Color2 { get; set; }

        public Intensity? Intensity2 { get; set; }

        public RotationalDirection? Direction { get; set; }

        #endregion // Parameters
    }
}
