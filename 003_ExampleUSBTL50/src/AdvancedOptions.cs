/*
 * Builds a settings dialog for one segment of a TL50 stack light. On load it fills each drop-down
 * from a fixed string table and selects the first entry. On Write, each drop-down's selected
 * position is cast straight into the matching Tl50 enum, the Tl50 object encodes those values into
 * a three-byte command, and Form1's static helpers send it to the chosen segment. The audible mode
 * is sent afterwards in a separate call.
 */
using System;
using System.Windows.Forms;

namespace ExampleUSBTL50
{
    public partial class AdvancedOptions : Form
    {
        #region static data
        /// <summary>
        /// Each table's positions, not its text, carry meaning: WriteBtn_Click casts the selected
        /// index straight into the matching Tl50 enum, so entry i stands for enum value i, and
        /// reordering or inserting entries changes what gets sent.
        /// </summary>
        private static readonly string[] _ANIMATIONS = new[]{    "Off", 
                                          "Steady", 
                                          "Flash", 
                                          "Two Color Flash", 
                                          "Half/Half", 
                                          "Half/Half Rotate", 
                                          "Chase", 
                                          "Intensity Sweep" }; 
        /// <summary>
        /// Color1Cb and Color2Cb share this list, so the same index gives the same Tl50.ColorType
        /// for both colors.
        /// </summary>
        private static readonly string[] _COLORS = new[]{        "Green", 
                                          "Red", 
                                          "Orange", 
                                          "Amber", 
                                          "Yellow", 
                                          "Lime Green", 
                                          "Spring Green", 
                                          "Cyan", 
                                          "Sky Blue", 
                                          "Blue", 
                                          "Violet", 
                                          "Magenta", 
                                          "Rose", 
                                          "White" }; 
        /// <summary>
        /// Listed in the index order cast to AdvancedSegmentColorIntensityType, so choosing the
        /// second entry, "Low", sends value 1.
        /// </summary>
        private static readonly string[] _COLOR_INTENSITY = new[]
                                                            {    "High", 
                                                                 "Low", 
                                                                 "Medium", 
                                                                 "Off" }; 
        private static readonly string[] _SPEEDS = new[]{    "Standard", 
                                          "Fast", 
                                          "Slow" }; 
        private static readonly string[] _PATTERNS = new[]{    "Normal", 
                                          "Strobe", 
                                          "Three Pulse", 
                                          "SOS", 
                                          "Random" }; 
        private static readonly string[] _DIRECTIONS = new[]{    "CCW", 
                                          "CW" }; 
        /// <summary>
        /// Unlike the other tables, this one is not cast to a Tl50 enum: its index goes as a plain
        /// int to Form1.SetAudible.
        /// </summary>
        private static readonly string[] _AUDIBLES = new[]{    "Off", 
                                          "Steady", 
                                          "Pulsed", 
                                          "SOS" }; 

        #endregion
        public AdvancedOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every combo is filled from its table and set to its first entry, so pressing Write
        /// before changing anything sends index 0 for every setting and segment "1".
        /// </summary>
        private void AdvancedOptions_Load(object sender, EventArgs e)
        {
            foreach (string str in _COLORS)
            {
                Color1Cb.Items.Add(str);
                Color2Cb.Items.Add(str);
            }
            Color1Cb.SelectedIndex = 0;
            Color2Cb.SelectedIndex = 0;

            foreach (string str in _COLOR_INTENSITY)
            {
                Color1IntensityCb.Items.Add(str);
                Color2IntensityCb.Items.Add(str);
            }
            Color1IntensityCb.SelectedIndex = 0;
            Color2IntensityCb.SelectedIndex = 0;

            foreach (string str in _ANIMATIONS)
            {
                AnimationCn.Items.Add(str);
            }
            AnimationCn.SelectedIndex = 0;

            foreach (string str in _SPEEDS)
            {
                SpeedCb.Items.Add(str);
            }
            SpeedCb.SelectedIndex = 0;

            foreach (string str in _PATTERNS)
            {
                PatternCb.Items.Add(str);
            }
            PatternCb.SelectedIndex = 0;

            foreach (string str in _DIRECTIONS)
            {
                DirectionCb.Items.Add(str);
            }
            DirectionCb.SelectedIndex = 0;

            foreach (string str in _AUDIBLES)
            {
                AudibleCb.Items.Add(str);
            }
            AudibleCb.SelectedIndex = 0;

            SegmentNumberTb.Text = "1";
        }

        private void WriteBtn_Click(object sender, EventArgs e)
        {
            // A new Tl50 is created on each click, so nothing carries over from earlier writes;
            // only the eight properties below are set before encoding.
            Tl50 currentStackLight = new Tl50();
            var commArray = new byte[3];
            int retVal;

            currentStackLight.Color1 = (Tl50.ColorType)Color1Cb.SelectedIndex;
            currentStackLight.Color1Intensity = (Tl50.AdvancedSegmentColorIntensityType)Color1IntensityCb.SelectedIndex;
            currentStackLight.Color2 = (Tl50.ColorType)Color2Cb.SelectedIndex;
            currentStackLight.Color2Intensity = (Tl50.AdvancedSegmentColorIntensityType)Color2IntensityCb.SelectedIndex;
            currentStackLight.Animation = (Tl50.AdvancedSegmentAnimationType)AnimationCn.SelectedIndex;
            currentStackLight.Speed = (Tl50.AdvancedSegmentSpeedType)SpeedCb.SelectedIndex;
            currentStackLight.Pattern = (Tl50.AdvancedSegmentPatternType)PatternCb.SelectedIndex;
            currentStackLight.Direction = (Tl50.AdvancedSegmentRotationalDirectionType)DirectionCb.SelectedIndex;

            // The three-byte array goes by ref to GenerateCommArray after all eight properties are
            // set, and its contents are what SetSegmentAdvanced receives as the segment's
            // settings.
            currentStackLight.GenerateCommArray(ref commArray);
            // The text box holds a 1-based segment number and the device call takes it 0-based, so
            // "1" becomes 0. Text that is not a whole number is reported as a failed write.
            int segment;
            retVal = int.TryParse(SegmentNumberTb.Text, out segment) ? Form1.SetSegmentAdvanced(segment-1, commArray) : (int)Form1.CommReturnValue.FAILED_WRITE;
            // A nonzero result is treated as an error code and shown through ShowErrorMessage; the
            // audible call below still runs whether or not the segment write succeeded.
            if (retVal != 0)
            {
                Form1.ShowErrorMessage(retVal);
            }

            // AudibleCb's index, 0 to 3 in _AUDIBLES order, is passed directly as the audible
            // mode.
            Form1.SetAudible(AudibleCb.SelectedIndex);
        }
    }
}
