/*
 * Runs each TL50Usb call against a test light on a pseudo-terminal, checking the frames the light
 * received and the last data written per command. The constructor opens the port for each test,
 * and Dispose closes the client before the light. With FullCommunication on, every call rereads
 * and resends the mode. With it off, the client's cache lets a second call skip both, and
 * ResetToFactoryDefaults clears that cache. Out-of-range arguments throw before anything is sent.
 */
using System;
using System.Linq;
using Selvinix.TL50;
using Tl50.Testing;
using Xunit;

namespace Selvinix.Tests
{
    /// <summary>Each job of TL50Usb against the light stand-in on its pseudo-terminal.</summary>
    public sealed class TL50UsbTests : IDisposable
    {
        private readonly Light _light = new Light();
        private readonly TL50Usb _usb = new TL50Usb();

        public TL50UsbTests()
        {
            _usb.Init(_light.PortPath);
        }

        public void Dispose()
        {
            _usb.Dispose();
            _light.Dispose();
        }

        [Fact]
        public void Init_OnAMissingPortThrows()
        {
            using var usb = new TL50Usb();
            // Appending a character gives a path with no terminal behind it.
            Assert.ThrowsAny<Exception>(() => usb.Init(_light.PortPath + "x"));
        }

        [Fact]
        public void SetSegment_WritesItsBytesInPlaceAndReadsBack()
        {
            _usb.FullCommunication = true;
            Assert.True(_usb.SetSegment(0, SegmentAnimation.Steady, Color.Red, Intensity.High));
            Assert.True(_usb.SetSegment(3, SegmentAnimation.Flash, Color.Blue, Intensity.Low, Speed.Fast,
                FlashPattern.Strobe, Color.Green, Intensity.Medium, RotationalDirection.CLockwise));

            var data = _light.LastWrite("C1");
            // Segment 0 fills bytes 0 to 2 and segment 3 bytes 9 to 11 of one C1 write, so the
            // second call kept the first segment; untouched segments stay zero.
            Assert.Equal(new byte[] { 1, 1, 0, 0, 0, 0, 0, 0, 0, 0x19, 0x2A, 0xA0 }, data.Take(12));
            Assert.All(data.Skip(12), b => Assert.Equal(0, b));
            // A C7 frame carrying 01 was sent, the same one the cached test sees only once before
            // its segment writes.
            Assert.Contains("C7 01", _light.Received());

            // Reading back must return every argument of the second call in its own field, and
            // leave segment 0 unchanged.
            var segment = _usb.GetSegments().LightSegments[3];
            Assert.Equal(SegmentAnimation.Flash, segment.Animation);
            Assert.Equal(Color.Blue, segment.Color1);
            Assert.Equal(Intensity.Low, segment.Intensity1);
            Assert.Equal(Speed.Fast, segment.Speed);
            Assert.Equal(FlashPattern.Strobe, segment.Pattern);
            Assert.Equal(Color.Green, segment.Color2);
            Assert.Equal(Intensity.Medium, segment.Intensity2);
            Assert.Equal(RotationalDirection.CLockwise, segment.Direction);
            Assert.Equal(Color.Red, _usb.GetSegments().LightSegments[0].Color1);
        }

        [Fact]
        public void SetSegments_WritesEverySegmentAndTheAudible()
        {
            var settings = new AllSegmentSettings { AudibleSegment = Audible.Pulsed };
            settings.LightSegments[9] = new SegmentSettings { Animation = SegmentAnimation.Chase, Color1 = Color.White };

            Assert.True(_usb.SetSegments(settings));

            var data = _light.LastWrite("C1");
            // Ten segments take 30 bytes and the audible the last one; segment 9 sits at 27 to 29,
            // and Pulsed is byte 30, written as 2.
            Assert.Equal(31, data.Length);
            Assert.Equal(new byte[] { 0x0D, 0x06, 0x00, 0x02 }, data.Skip(27));
        }

        [Fact]
        public void WithoutFullCommunication_TheCacheSkipsASecondReadAndModeChange()
        {
            Assert.True(_usb.SetSegment(1, SegmentAnimation.Steady, Color.Cyan));
            Assert.True(_usb.SetSegment(2, SegmentAnimation.Steady, Color.Rose));

            var frames = _light.Received();
            // Two segment writes but only one 81 and one C7 frame: the second call reused the
            // cache, and the cached read still reports segment 1.
            Assert.Single(frames, f => f == "81");
            Assert.Single(frames, f => f.StartsWith("C7"));
            Assert.Equal(2, frames.Count(f => f.StartsWith("C1")));
            Assert.Equal(Color.Cyan, _usb.GetSegments().LightSegments[1].Color1);
        }

        [Fact]
        public void SetRunSettings_SwitchesToRunModeAndWritesTheRunBytes()
        {
            Assert.True(_usb.SetRunSettings(new RunSettings
            {
                Animation = RunAnimation.Chase, Color1 = Color.Amber, Intensity1 = Intensity.Low, Speed = Speed.Slow,
                Pattern = FlashPattern.SOS, Color2 = Color.Violet, Intensity2 = Intensity.Medium,
                Shift = ShiftAnimation.Enabled, Direction = RotationalDirection.CLockwise, Audible = Audible.SOS,
            }));

            // Run settings send C7 with 02 instead of the 01 seen for segment writes.
            Assert.Contains("C7 02", _light.Received());
            var data = _light.LastWrite("C1");
            // The ten run fields sit from byte 21 onward in their declared order, ending with the
            // audible.
            Assert.Equal(new byte[] { (byte)RunAnimation.Chase, 3, 1, 2, 3, 10, 2, 1, 1, 3 }, data.Skip(21));
        }

        [Fact]
        public void SetLevelSettingsAndState_WriteTheLevelBlocks()
        {
            Assert.True(_usb.SetLevelSettings(new LevelSettings { FullScaleValue = 500, NormalColor = Color.Blue, UpsideDown = UpsideDownMode.UpsideDown }));
            Assert.True(_usb.SetLevelState(new LevelState { Audible = Audible.Steady, LevelValue = 300 }));

            Assert.Contains("C7 03", _light.Received());
            var parameters = _light.LastWrite("BA");
            // The BA parameter block is 22 bytes, and its last byte is 1 for UpsideDown.
            Assert.Equal(22, parameters.Length);
            Assert.Equal(new byte[] { 0xF4, 0x01, 9 }, parameters.Take(3));
            Assert.Equal(1, parameters[21]);
            var state = _light.LastWrite("C1");
            // 300 is 0x012C, written low byte first as 0x2C, 0x01 in the last two bytes.
            Assert.Equal(new byte[] { 1, 0, 0x2C, 0x01 }, state.Skip(27));
        }

        [Fact]
        public void SetSegmentsSimpleSettingsAndState_WriteTheSimpleBlocks()
        {
            Assert.True(_usb.SetSegmentsSimpleSettings(2, new SimpleIndicationSettings { SimpleColor = Color.Yellow, Color2 = Color.Magenta }));
            Assert.True(_usb.SetSegmentsSimpleState(new AllSimpleStates { AudibleState = Audible.Pulsed, Segment1 = SimpleState.Steady, Segment10 = SimpleState.Steady }));

            var frames = _light.Received();
            // Simple mode reads with 92 and switches with C7 00.
            Assert.Contains("92", frames);
            Assert.Contains("C7 00", frames);
            var parameters = _light.LastWrite("B2");
            Assert.Equal(new byte[] { 4, 0, 0, 0, 0, 0, 0, 11, 0, 0 }, parameters);
            var state = _light.LastWrite("C1");
            Assert.Equal(new byte[] { 2, 0, 1, 0, 4, 0 }, state.Skip(25));
        }

        [Fact]
        public void SetCustomColors_WriteEachColourBlock()
        {
            Assert.True(_usb.SetCustomColor1(new CustomColor { Red = 10, Green = 20, Blue = 30 }));
            Assert.True(_usb.SetCustomColor2(new CustomColor { Red = 40 }));

            Assert.Equal(new byte[] { 10, 20, 30 }, _light.LastWrite("C4"));
            Assert.Equal(new byte[] { 40, 0, 0 }, _light.LastWrite("C5"));
        }

        [Fact]
        public void SetCustomIntensityAndFlashRate_WriteTheOptionsAndCheckTheirRanges()
        {
            Assert.True(_usb.SetCustomIntensity(55));
            Assert.True(_usb.SetCustomFlashRate(25));
            Assert.Equal(new byte[] { 55, 25, 0, 0 }, _light.LastWrite("C6"));

            // Counted before the bad calls so the last assertion can show that none of them sent a
            // frame.
            var before = _light.Received().Length;
            // Each value lies just outside what is accepted: intensity fails at 101 and -1, flash
            // rate at 4 and 201, and the segment index at 10 and -1.
            foreach (var call in new Action[]
            {
                () => _usb.SetCustomIntensity(101), () => _usb.SetCustomIntensity(-1),
                () => _usb.SetCustomFlashRate(4), () => _usb.SetCustomFlashRate(201),
                () => _usb.SetSegment(10), () => _usb.SetSegment(-1), () => _usb.SetSegmentsSimpleSettings(10, null),
            })
            {
                // The range error arrives wrapped in an AggregateException, with
                // IndexOutOfRangeException inside.
                var e = Assert.Throws<AggregateException>(call);
                Assert.IsType<IndexOutOfRangeException>(e.InnerException);
            }
            Assert.Equal(before, _light.Received().Length);
        }

        [Fact]
        public void ResetToFactoryDefaults_ClearsWhatWasSet()
        {
            _usb.FullCommunication = true;
            Assert.True(_usb.SetSegment(0, SegmentAnimation.Steady, Color.Red));

            Assert.True(_usb.ResetToFactoryDefaults());

            // The light answered the reset command 3A with 06.
            Assert.Contains("tx 3A 06", _light.Lines());
            var segment = _usb.GetSegments().LightSegments[0];
            // After the reset, segment 0 reads back as Off with Color1 Green.
            Assert.Equal(SegmentAnimation.Off, segment.Animation);
            Assert.Equal(Color.Green, segment.Color1);

            _usb.FullCommunication = false;
            Assert.True(_usb.SetSegment(1, SegmentAnimation.Steady, Color.Red));
            Assert.True(_usb.ResetToFactoryDefaults());
            // Without full communication the reset must also clear the cache, since segment 1
            // reads back Off.
            Assert.Equal(SegmentAnimation.Off, _usb.GetSegments().LightSegments[1].Animation);
            Assert.True(_usb.SetSegment(2, SegmentAnimation.Steady, Color.Blue));
            // C7 01 as the next-to-last frame shows the reset forgot the cached mode, so the next
            // segment write switched mode again.
            Assert.Equal("C7 01", _light.Received()[^2]);
        }

        [Fact]
        public void Dispose_ClosesTheConnection()
        {
            var usb = new TL50Usb();
            usb.Init(_light.PortPath);

            usb.Dispose();

            // A call after Dispose throws, and no 86 frame reached the light either on disposing
            // or afterward.
            Assert.ThrowsAny<Exception>(() => usb.SetCustomIntensity(50));
            Assert.DoesNotContain("86", _light.Received());
        }
    }
}
