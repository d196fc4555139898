/*
 * Drives the sample window and its advanced dialog through their own buttons, with TL50_COM_DIR
 * pointed at the test light's folder so the driver finds the light there. Each test gets a fresh
 * light and a shown Form1 from the constructor, and Dispose closes the form before the light.
 * Prompts and message boxes block the click that opens them, so WhenShown must be armed before
 * that click. Its timer fires inside the modal loop and answers the window. MessageOf and
 * DoubleClickPortBox build on it, and Find locates controls by name anywhere in the control tree.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ExampleUSBTL50;
using Tl50.Testing;
using Xunit;

namespace ExampleUSBTL50.Tests
{
    /// <summary>
    /// The program's window and dialog, clicked through their real buttons, against the driver
    /// stand-in and the light on COM3. Modal prompts and message boxes are answered by a timer.
    /// </summary>
    public sealed class Form1Tests : IDisposable
    {
        private readonly Light _light = new Light();
        private readonly Form1 _form = new Form1();

        public Form1Tests()
        {
            // Set before any connect click, because the connect path searches this folder; one
            // test later repoints it to make the light unfindable.
            Environment.SetEnvironmentVariable("TL50_COM_DIR", _light.Folder);
            _form.Show();
        }

        public void Dispose()
        {
            // The form is closed before the light is disposed, so any connection it still holds
            // ends while the light is still there.
            _form.Close();
            _form.Dispose();
            _light.Dispose();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all nested controls; Single throws when the name matches none or more than
            // one, so a renamed control fails the test at once.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private void Click(string button) => Find<Button>(_form, button).PerformClick();

        private string PortBox => Find<TextBox>(_form, "PortNumberTb").Text;

        /// <summary>Lets act handle the first other form that opens; act returns true once done.</summary>
        private static void WhenShown(Func<Form, bool> act)
        {
            // A Windows Forms timer ticks on the UI thread, and modal loops keep pumping messages,
            // so the tick runs while the triggering click is still blocked.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Form1 and hidden forms are skipped. ToArray copies the list because act may
                // close a form and so change Application.OpenForms during the loop. Forms for
                // which act returns false are left alone and tried again on the next tick.
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => !(f is Form1) && f.Visible).ToArray())
                {
                    if (act(form))
                    {
                        // The timer keeps polling every 50 ms until some form is handled, so an
                        // act that never returns true leaves it running.
                        timer.Stop();
                        timer.Dispose();
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>Runs action and returns the text of the message box it shows, closing it.</summary>
        private static string MessageOf(Action action)
        {
            string text = null;
            WhenShown(form =>
            {
                var type = form.GetType();
                // Other windows are passed over so that only the message box is read and closed.
                if (!type.Name.Contains("MessageBox"))
                {
                    return false;
                }
                // The message text is not exposed publicly, so reflection takes the first
                // non-empty string field that differs from the caption, falling back to the
                // caption if there is none.
                text = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .Where(f => f.FieldType == typeof(string))
                    .Select(f => (string)f.GetValue(form))
                    .FirstOrDefault(s => !string.IsNullOrEmpty(s) && s != form.Text) ?? form.Text;
                form.Close();
                return true;
            });
            // The handler was armed first because action blocks until the message box is closed;
            // by the time it returns, text has been filled in.
            action();
            return text;
        }

        /// <summary>Double-clicks the COM Port box and types port into the prompt.</summary>
        private void DoubleClickPortBox(string port)
        {
            WhenShown(prompt =>
            {
                // The prompt is told apart by its caption; it must hold exactly one text box and
                // one button or Single throws.
                if (prompt.Text != "Enter Com Port")
                {
                    return false;
                }
                prompt.Controls.OfType<TextBox>().Single().Text = port;
                prompt.Controls.OfType<Button>().Single().PerformClick();
                return true;
            });
            var box = Find<TextBox>(_form, "PortNumberTb");
            // OnDoubleClick is protected, so it is invoked by reflection to raise the box's
            // DoubleClick event as a real double-click would.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void Start_TheTitleShowsBothVersions()
        {
            Assert.Equal("TL50 Pro with USB Sample Application 1.0 (DLL 1.0)", _form.Text);
        }

        [Fact]
        public void Connect_ShowsTheLightsPort()
        {
            Click("ConnectBtn");

            // The connect search settles on port 3, the one the light answers on, and the light
            // logged the 3E frame it received.
            Assert.Equal("3", PortBox);
            Assert.Contains("rx 3E", _light.Lines());
        }

        [Fact]
        public void Connect_WithoutALight_SaysPortWasNotFound()
        {
            // Points at a subfolder with no light in it, so the port search finds nothing.
            Environment.SetEnvironmentVariable("TL50_COM_DIR", Path.Combine(_light.Folder, "none"));

            Assert.Equal("Port was not found.", MessageOf(() => Click("ConnectBtn")));
            Assert.Equal("", PortBox);
        }

        [Fact]
        public void DoubleClickingThePortBox_ConnectsToTheNumberGiven()
        {
            DoubleClickPortBox("3");

            Assert.Equal("3", PortBox);
            Assert.Contains("rx 3E", _light.Lines());
            Assert.Equal("Port was not found.", MessageOf(() => DoubleClickPortBox("three")));
            Assert.Equal("", PortBox);
        }

        [Fact]
        public void SetSegmentSteadyColorAndOff_LightAndDarkenTheChosenSegment()
        {
            Find<TextBox>(_form, "SegmentNumberTb").Text = "3";
            Find<ComboBox>(_form, "ColorNumberCombo").SelectedItem = "Blue";
            // Clicked before connecting, so the form reports the missing connection instead of
            // writing.
            Assert.Equal("Port was not initialized.", MessageOf(() => Click("SteadyColorBtn")));
            Click("ConnectBtn");

            Click("SteadyColorBtn");
            // Bytes 6 to 8 are the third three-byte slot of the C1 write, so box value 3 addresses
            // the slot at offset 6. Switching off clears its second byte while the first keeps
            // 0x09.
            Assert.Equal(new byte[] { 0x09, 0x01, 0x00 }, _light.LastWrite("C1").Skip(6).Take(3));
            Click("SetSegmentOffBtn");
            Assert.Equal(new byte[] { 0x09, 0x00, 0x00 }, _light.LastWrite("C1").Skip(6).Take(3));

            Find<TextBox>(_form, "SegmentNumberTb").Text = "";
            // An empty segment box makes both buttons fail with the same message.
            Assert.Equal("Could not write.", MessageOf(() => Click("SteadyColorBtn")));
            Assert.Equal("Could not write.", MessageOf(() => Click("SetSegmentOffBtn")));
        }

        [Fact]
        public void DisconnectAndClosing_EndTheConnection()
        {
            Click("ConnectBtn");

            Click("CloseBtn");
            Assert.Equal("", PortBox);
            // The static wrapper returns -7 once the connection is gone, both after the Close
            // button and after closing the form.
            Assert.Equal(-7, Form1.SetSegmentOff(0));

            Click("ConnectBtn");
            _form.Close();
            Assert.Equal(-7, Form1.SetSegmentOff(0));
        }

        [Fact]
        public void AdvancedSettingsWrite_SendsTheChosenSegmentAndAudible()
        {
            Click("ConnectBtn");
            // Armed before the click, since the button does not return until this handler closes
            // the dialog.
            WhenShown(dialog =>
            {
                if (!(dialog is AdvancedOptions))
                {
                    return false;
                }
                Find<TextBox>(dialog, "SegmentNumberTb").Text = "5";
                Find<ComboBox>(dialog, "Color1Cb").SelectedItem = "Spring Green";
                Find<ComboBox>(dialog, "Color1IntensityCb").SelectedItem = "Medium";
                Find<ComboBox>(dialog, "Color2Cb").SelectedItem = "Rose";
                Find<ComboBox>(dialog, "Color2IntensityCb").SelectedItem = "Off";
                Find<ComboBox>(dialog, "AnimationCn").SelectedItem = "Half/Half Rotate";
                Find<ComboBox>(dialog, "SpeedCb").SelectedItem = "Slow";
                Find<ComboBox>(dialog, "PatternCb").SelectedItem = "Three Pulse";
                Find<ComboBox>(dialog, "DirectionCb").SelectedItem = "CW";
                Find<ComboBox>(dialog, "AudibleCb").SelectedItem = "SOS";
                Find<Button>(dialog, "WriteBtn").PerformClick();
                dialog.Close();
                return true;
            });

            Click("AdvancedSettingsBtn");

            var data = _light.LastWrite("C1");
            // Segment 5 is the fifth three-byte slot, at offset 12, and byte 30 holds the audible,
            // written as 3 for SOS as in the wrapper tests.
            Assert.Equal(new byte[] { 0x26, 0x55, 0xBC }, data.Skip(12).Take(3));
            Assert.Equal(3, data[30]);

            // Opened without a connection and with a non-numeric segment, so Write must fail with
            // the message.
            using (var dialog = new AdvancedOptions())
            {
                dialog.Show();
                Find<TextBox>(dialog, "SegmentNumberTb").Text = "five";
                Assert.Equal("Could not write.", MessageOf(() => Find<Button>(dialog, "WriteBtn").PerformClick()));
            }
        }
    }
}
