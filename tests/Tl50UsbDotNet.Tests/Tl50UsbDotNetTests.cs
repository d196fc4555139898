/*
 * Calls each method of the wrapper with TL50_COM_DIR set to the test light's folder, so the driver
 * finds the light on port 3. Connect is needed before any write, and Segment picks segment n's
 * three bytes from the last C1 write, counting from zero. Dispose calls Deinit before the light
 * goes away.
 */
using System;
using System.Linq;
using Tl50.Testing;
using Xunit;
using Usb = Tl50UsbDotNet.Tl50UsbDotNet;
using CommReturnValue = Tl50UsbDotNet.CommReturnValue;

namespace Tl50UsbDotNet.Tests
{
    /// <summary>Each call of the wrapper, through the driver stand-in, against the light on COM3.</summary>
    public sealed class Tl50UsbDotNetTests : IDisposable
    {
        private readonly Light _light = new Light();
        private readonly Usb _usb = new Usb();

        public Tl50UsbDotNetTests()
        {
            Environment.SetEnvironmentVariable("TL50_COM_DIR", _light.Folder);
        }

        public void Dispose()
        {
            _usb.Deinit();
            _light.Dispose();
        }

        private void Connect() => Assert.Equal(3, _usb.InitByPort(3));

        /// <summary>
        /// Segment n occupies bytes 3n to 3n+2 of the process data.
        /// </summary>
        private byte[] Segment(int n) => _light.LastWrite("C1").Skip(3 * n).Take(3).ToArray();

        [Fact]
        public void InitAndInitByPort_FindTheLightsPort()
        {
            Assert.Equal(3, _usb.Init());
            Assert.Equal(3, _usb.InitByPort(3));
            // Port 4 returns the not-found code and leaves no line in the light's log, which holds
            // only the two 3E exchanges.
            Assert.Equal((int)CommReturnValue.FAILED_PORT_NOT_FOUND, _usb.InitByPort(4));
            Assert.Equal(new[] { "rx 3E", "tx 3E 06", "rx 3E", "tx 3E 06" }, _light.Lines());
        }

        [Fact]
        public void SetSegmentSolidAndOff_LightAndDarkenASegment()
        {
            // Before any connect, writes report FAILED_NO_INIT.
            Assert.Equal((int)CommReturnValue.FAILED_NO_INIT, _usb.SetSegmentSolid(0, (int)Usb.Color.RED));
            Connect();

            Assert.Equal(0, _usb.SetSegmentSolid(2, (int)Usb.Color.BLUE));
            Assert.Equal(new byte[] { 0x09, 0x01, 0x00 }, Segment(2));
            Assert.Equal(0, _usb.SetSegmentOff(2));
            Assert.Equal(new byte[] { 0x09, 0x00, 0x00 }, Segment(2));
            // Index 10 is past the last segment, so the write fails.
            Assert.Equal((int)CommReturnValue.FAILED_WRITE, _usb.SetSegmentOff(10));
            Assert.Contains("C7 01", _light.Received());
        }

        [Fact]
        public void SetSegment_PutsEachArgumentInItsPlace()
        {
            Connect();

            var result = _usb.SetSegment(4, Usb.SegmentAnimation.SEGMENT_TWO_COLOR_FLASH, Usb.Color.YELLOW,
                Usb.Intensity.INTENSITY_MEDIUM, Usb.Speed.SPEED_FAST, Usb.FlashPattern.FLASH_RANDOM, Usb.Color.CYAN,
                Usb.Intensity.INTENSITY_OFF, Usb.RotationalDirection.DIRECTION_CLOCKWISE);

            Assert.Equal(CommReturnValue.SUCCESS, result);
            // Each argument lands in its own bits of segment 4's three bytes, at offsets 12 to 14.
            Assert.Equal(new byte[] { 0x24, 0x8B, 0xB7 }, Segment(4));
        }

        [Fact]
        public unsafe void SetSegmentAdvanced_SendsTheThreeBytes()
        {
            Connect();
            // -0x67 is 0x99 as an unsigned byte, so these are the same three bytes 0x01, 0x01,
            // 0x99 checked for a serialized segment.
            var data = new sbyte[] { 0x01, 0x01, -0x67 };

            // fixed pins the array so its address stays valid while the wrapper reads three bytes
            // from it.
            fixed (sbyte* bytes = data)
            {
                Assert.Equal(0, _usb.SetSegmentAdvanced(7, bytes));
            }

            Assert.Equal(new byte[] { 0x01, 0x01, 0x99 }, Segment(7));
        }

        [Fact]
        public void SetAudible_SetsTheLastProcessDataByte()
        {
            Connect();

            Assert.Equal(CommReturnValue.SUCCESS, _usb.SetAudible(Usb.Audible.AUDIBLE_SOS));

            // Byte 30 follows the ten segments; SOS is written there as 3.
            Assert.Equal(3, _light.LastWrite("C1")[30]);
        }

        [Fact]
        public void SetCustomColors_WriteEachColour()
        {
            Connect();

            Assert.Equal(CommReturnValue.SUCCESS, _usb.SetCustomColor1(1, 2, 3));
            Assert.Equal(CommReturnValue.SUCCESS, _usb.SetCustomColor2(4, 5, 6));

            Assert.Equal(new byte[] { 1, 2, 3 }, _light.LastWrite("C4"));
            Assert.Equal(new byte[] { 4, 5, 6 }, _light.LastWrite("C5"));
        }

        [Fact]
        public void SetCustomIntensityAndSpeed_WriteTheOtherOptions()
        {
            Connect();

            Assert.Equal(CommReturnValue.SUCCESS, _usb.SetCustomIntensity(40));
            Assert.Equal(CommReturnValue.SUCCESS, _usb.SetCustomSpeed(25));

            // Intensity and speed are the first two bytes of the C6 block; the other two stay
            // zero.
            Assert.Equal(new byte[] { 40, 25, 0, 0 }, _light.LastWrite("C6"));
        }

        [Fact]
        public void DeinitAndGetDllVersion()
        {
            // Works before connecting; 0x0100 is the DLL version the sample's title shows as 1.0.
            Assert.Equal(0x0100, _usb.GetDllVersion());
            Connect();

            Assert.Equal(0, _usb.Deinit());

            // After Deinit returns 0, writes fail as if the wrapper had never connected.
            Assert.Equal((int)CommReturnValue.FAILED_NO_INIT, _usb.SetSegmentOff(0));
        }
    }
}
