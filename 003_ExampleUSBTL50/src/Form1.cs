/*
 * Main window that drives a segmented light through P/Invoke calls into a native library. Load
 * fills the colour list and reads the library version, which also shows whether the library can be
 * loaded at all. Connect or a port typed into the double-clicked port box opens a link; the
 * segment buttons then send commands, and Disconnect or closing the window releases it. Each
 * library call returns an int that is zero on success, a positive port number from the open calls,
 * or a negative CommReturnValue code that ShowErrorMessage turns into a message box.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using ExampleUSBTL50.Properties;

namespace ExampleUSBTL50
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// P/Invoke loads this library on the first call into it, so a missing or unloadable file
        /// shows up as an exception from that call rather than at startup.
        /// </summary>
        private const string _DLL_PATH = "Tl50UsbLibraryx64.dll";
        private const string GuiVersion = "1.0";

        /// <summary>
        /// Order matters: the combo box index of each name is sent as the colour number, so these
        /// entries must stay aligned with the first fourteen ColorType values, e.g. index 0 "Green"
        /// is COLOR_GREEN.
        /// </summary>
        public static readonly string[] _COLORS = new string[]
        {
            "Green",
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
            "White"
        };

        /// <summary>
        /// Members take their default values 0 upward in declaration order; the two custom colours
        /// and COLOR_MAX have no entry in _COLORS and cannot be picked from the combo box.
        /// </summary>
        public enum ColorType
        {
            COLOR_GREEN,
            COLOR_RED,
            COLOR_ORANGE,
            COLOR_AMBER,
            COLOR_YELLOW,
            COLOR_LIME_GREEN,
            COLOR_SPRING_GREEN,
            COLOR_CYAN,
            COLOR_SKY_BLUE,
            COLOR_BLUE,
            COLOR_VIOLET,
            COLOR_MAGENTA,
            COLOR_ROSE,
            COLOR_WHITE,
            COLOR_CUSTOM1,
            COLOR_CUSTOM2,
            COLOR_MAX
        };

        /// <summary>
        /// Negative codes returned by the native calls; any value not listed here is shown as
        /// "Unknown error".
        /// </summary>
        internal enum CommReturnValue { SUCCESS = 0, FAILED_PORT_NOT_FOUND = -1, FAILED_PORT_OPEN = -2, FAILED_WRITE = -3, FAILED_READ = -4, FAILED_CHECKSUM = -5, FAIL_WITH_NACK = -6, FAILED_NO_INIT = -7 };


       /// <summary>
       /// Opens a port chosen by the library; the callers treat a result above zero as the port
       /// number and anything else as failure.
       /// </summary>
       [DllImport(_DLL_PATH, CallingConvention = CallingConvention.Cdecl)]
       public static extern int Init();

       [DllImport(_DLL_PATH, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InitByPort(int PortNumber);

       [DllImport(_DLL_PATH, CallingConvention = CallingConvention.Cdecl)]
       public static extern int SetSegmentSolid(int Segment, int Color);

       [DllImport(_DLL_PATH, CallingConvention = CallingConvention.Cdecl)]
       public static extern int SetSegmentOff(int Segment);

       [DllImport(_DLL_PATH, CallingConvention = CallingConvention.Cdecl)]
       public static extern int Deinit();

       [DllImport(_DLL_PATH, CallingConvention = CallingConvention.Cdecl)]
       public static extern ushort GetDllVersion();

       /// <summary>
       /// The array is passed as a pointer to its first element; the library receives no length
       /// with it.
       /// </summary>
       [DllImport(_DLL_PATH, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetSegmentAdvanced(int Segment, byte[] Data);

       [DllImport(_DLL_PATH, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetAudible(int AlarmType);


        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            foreach (string CurrColor in _COLORS)
            {
                ColorNumberCombo.Items.Add(CurrColor);
            }
            ColorNumberCombo.SelectedIndex = 0;
            SegmentNumberTb.Text = "1";

            // Stays zero if the version call fails, so the title then ends in "(DLL 0.0)".
            ushort DllVersion = 0x00;

            try
            {
                DllVersion = GetDllVersion();
            }
            catch
            {
                MessageBox.Show("Could not load DLL, please check driver.");
                // Close here does not stop the rest of this handler from running, which is why
                // DllVersion keeps a usable default.
                Close();
            }

            // The high byte is the major number and the low byte the minor, e.g. 0x0103 gives
            // "1.3".
            Byte Major = (byte)(DllVersion / 0x100);
            Byte minor = (byte)(DllVersion);

            this.Text = this.Text + " " + GuiVersion;
            this.Text = this.Text + " (DLL " + Major.ToString() + "." + minor.ToString() + ")";
        }

        private void ConnectBtn_Click(object sender, EventArgs e)
        {
            int RetVal = Init();
            // Zero or a negative code counts as failure; a zero result is not one of the listed
            // codes and shows "Unknown error".
            if (RetVal > 0)
            {
                PortNumberTb.Text = RetVal.ToString();
            }
            else
            {
                PortNumberTb.Text = "";
                ShowErrorMessage(RetVal);
            }
        }

        private void SetSegmentOffBtn_Click(object sender, EventArgs e)
        {
            // The box is 1-based and the library is 0-based, so "1" selects segment 0. Text that is
            // no number is reported as a failed write, as the library reports a segment out of range.
            int Segment;
            int RetVal = int.TryParse(SegmentNumberTb.Text, out Segment) ? SetSegmentOff(Segment - 1) : (int)CommReturnValue.FAILED_WRITE;
            if (RetVal != (int)CommReturnValue.SUCCESS)
            {
                ShowErrorMessage(RetVal);
            }
        }

        private void SteadyColorBtn_Click(object sender, EventArgs e)
        {
            // As with Set Segment Off, the typed segment is reduced by one before the call and
            // text that is not a number reports FAILED_WRITE.
            int Segment;
            int Color = ColorNumberCombo.SelectedIndex;

            int RetVal = int.TryParse(SegmentNumberTb.Text, out Segment) ? SetSegmentSolid(Segment - 1, Color) : (int)CommReturnValue.FAILED_WRITE;
            if (RetVal != (int)CommReturnValue.SUCCESS)
            {
                ShowErrorMessage(RetVal);
            }

        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            // Unlike the closing handler, this call is not wrapped, so an exception from the
            // library reaches the caller.
            Deinit();
            PortNumberTb.Text = "";
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any exception is swallowed so the window still closes, for example when the library
            // could not be loaded in Form1_Load.
            try
            {
                Deinit();
            }
            catch
            {


            }
        }

        public static void ShowErrorMessage(int Error)
        {
            string ErrorMessage;
            switch (Error)
            {
                case (int)CommReturnValue.FAILED_PORT_NOT_FOUND:
                    ErrorMessage = "Port was not found.";
                    break;
                case (int)CommReturnValue.FAILED_PORT_OPEN:
                    ErrorMessage = "Could not open port.";
                    break;
                case (int)CommReturnValue.FAILED_WRITE:
                    ErrorMessage = "Could not write.";
                    break;
                case (int)CommReturnValue.FAILED_READ:
                    ErrorMessage = "Could not read.";
                    break;
                case (int)CommReturnValue.FAILED_CHECKSUM:
                    ErrorMessage = "Checksum error.";
                    break;
                case (int)CommReturnValue.FAIL_WITH_NACK:
                    ErrorMessage = "Device NACKed.";
                    break;
                case (int)CommReturnValue.FAILED_NO_INIT:
                    ErrorMessage = "Port was not initialized.";
                    break;
                default:
                    ErrorMessage = "Unknown error";
                    break;
            }

            MessageBox.Show(ErrorMessage);
        }

        /// <summary>
        /// The port box is read-only, so double-clicking it is the only way to type a port number.
        /// </summary>
        private void PortNumberTb_DoubleClick(object sender, EventArgs e)
        {
            int RetVal = 0;
            string Port = PromptUserForInput();
            // An empty string comes both from a cancelled prompt and from an OK with a blank box;
            // either way the box is cleared and no library call is made.
            if (Port == "")
            {
                PortNumberTb.Text = "";
                return;
            }

            int Result = 0;
            // Text that is not a number, or is zero or below, is reported as port not found
            // without calling the library.
            if (int.TryParse(Port, out Result) && Result > 0)
            {
                RetVal = InitByPort(Result);
            }
            else
            {
                RetVal = (int)CommReturnValue.FAILED_PORT_NOT_FOUND;
            }
            if (RetVal > 0)
            {
                PortNumberTb.Text = RetVal.ToString();
            }
            else
            {
                PortNumberTb.Text = "";
                ShowErrorMessage(RetVal);
            }
        }

        private string PromptUserForInput()
        {
            Form prompt = new Form()
            {
                Width = 100,
                Height = 150,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                Text = "Enter Com Port",
                StartPosition = FormStartPosition.CenterScreen
            };
            Label textLabel = new Label() { Left = 25, Top = 20, Text = "Port Number?" };
            TextBox textBox = new TextBox() { Left = 20, Top = 40, Width = 80 };
            // The button's DialogResult makes ShowDialog return OK, and AcceptButton lets Enter do
            // the same; closing the window any other way yields Cancel and therefore an empty
            // string.
            Button confirmation = new Button() { Text = "Ok", Left = 20, Width = 80, Top = 70, DialogResult = DialogResult.OK };
            confirmation.Click += (sender, e) => { prompt.Close(); };
            prompt.Controls.Add(textBox);
            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(textLabel);
            prompt.AcceptButton = confirmation;

            string Port = prompt.ShowDialog() == DialogResult.OK ? textBox.Text : "";
            // The text is read before Dispose because a form shown with ShowDialog is not disposed
            // when it closes.
            prompt.Dispose();
            return Port;
        }

        private void AdvancedSettingsBtn_Click(object sender, EventArgs e)
        {
            AdvancedOptions newWindow = new AdvancedOptions();
            newWindow.StartPosition = FormStartPosition.CenterParent;
            // Modal over this window, so the main form stays blocked until the options window
            // closes, and it is then disposed explicitly for the same reason.
            newWindow.ShowDialog(this);
            newWindow.Dispose();
        }
    }
}
