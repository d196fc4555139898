namespace ExampleUSBTL50
{
    /// <summary>
    /// The settings of one segment of the light, packed into the three bytes that
    /// SetSegmentAdvanced sends. Each enum lists its entries in the order of the dialog's list.
    /// </summary>
    public class Tl50
    {
        public enum ColorType
        {
            Green,
            Red,
            Orange,
            Amber,
            Yellow,
            LimeGreen,
            SpringGreen,
            Cyan,
            SkyBlue,
            Blue,
            Violet,
            Magenta,
            Rose,
            White
        };

        public enum AdvancedSegmentColorIntensityType { High, Low, Medium, Off };

        public enum AdvancedSegmentAnimationType { Off, Steady, Flash, TwoColorFlash, HalfHalf, HalfHalfRotate, Chase, IntensitySweep };

        public enum AdvancedSegmentSpeedType { Standard, Fast, Slow };

        public enum AdvancedSegmentPatternType { Normal, Strobe, ThreePulse, Sos, Random };

        public enum AdvancedSegmentRotationalDirectionType { Ccw, Cw };

        public ColorType Color1 { get; set; }
        public AdvancedSegmentColorIntensityType Color1Intensity { get; set; }
        public ColorType Color2 { get; set; }
        public AdvancedSegmentColorIntensityType Color2Intensity { get; set; }
        public AdvancedSegmentAnimationType Animation { get; set; }
        public AdvancedSegmentSpeedType Speed { get; set; }
        public AdvancedSegmentPatternType Pattern { get; set; }
        public AdvancedSegmentRotationalDirectionType Direction { get; set; }

        /// <summary>
        /// Fills the first three bytes, first field in the lowest bits:
        /// byte 0 = Color1 | Color1Intensity &lt;&lt; 4,
        /// byte 1 = Animation | Speed &lt;&lt; 3 | Pattern &lt;&lt; 5,
        /// byte 2 = Color2 | Color2Intensity &lt;&lt; 4 | Direction &lt;&lt; 7.
        /// </summary>
        public void GenerateCommArray(ref byte[] CommArray)
        {
            CommArray[0] = (byte)((int)Color1 | (int)Color1Intensity << 4);
            CommArray[1] = (byte)((int)Animation | (int)Speed << 3 | (int)Pattern << 5);
            CommArray[2] = (byte)((int)Color2 | (int)Color2Intensity << 4 | (int)Direction << 7);
        }
    }
}
