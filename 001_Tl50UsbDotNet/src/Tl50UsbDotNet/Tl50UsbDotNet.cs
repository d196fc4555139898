using System;

namespace Tl50UsbDotNet
{
    /// <summary>
    /// Encapsulates functions in the DLL for communicating with a TL50-USB
    /// signal head
    /// </summary>
    public class Tl50UsbDotNet
    {
        /// <summary>
        /// Initializes the USB communication by scanning the USB buses for a TL50-USB
        /// device.
        /// </summary>
        /// <returns>Error code.</returns>
        public int Init()
        {
            // Scans the USB buses for a device; returns an error code from the driver, with 0
            // meaning success.
            return Module1.Init();
        }

        /// <summary>
        /// Initializes the USB communication on the specified port.
        /// </summary>
        /// <param name="comPortNumber">The port number of the TL50-USB unit.</param>
        /// <returns>Error code.</returns>
        public int InitByPort(int comPortNumber)
        {
            return Module1.InitByPort(comPortNumber);
        }

        /// <summary>
        /// Quickly updates the solid color of a segment
        /// </summary>
        public int SetSegmentSolid(int segment, int color)
        {
            // The color is passed as a raw int and the driver does not check it here; the values
            // of the Color enum apply.
            return Module1.SetSegmentSolid(segment, color);
        }

        /// <summary>
        /// Turns off a single segment.  Set segment to -1 to turn off all segments
        /// </summary>
        /// <param name="segment">Segment Number. 0 is the center segment, 1 and up are the outer segments. Set to
        /// -1 to update all segments</param>
        public int SetSegmentOff(int segment)
        {
            // A value of -1 turns off every segment; 0 is the center and 1 and up are the outer
            // segments.
            return Module1.SetSegmentOff(segment);
        }

        /// <summary>
        /// De-initializes all internal data structures in the DLL
        /// </summary>
        public int Deinit()
        {
            return Module1.Deinit();
        }

        /// <summary>
        /// Returns the version of this DLL binary
        /// </summary>
        /// <returns>Integer representing the DLL version</returns>
        public UInt16 GetDllVersion()
        {
            return Module1.GetDllVersion();
        }

        /// <summary>
        /// Sets the animation, colors, intensities, speed, flash pattern and direction of a segment
        /// </summary>
        public CommReturnValue SetSegment(int segment, SegmentAnimation animation, Color color1, Intensity intensity1, Speed speed, FlashPattern flashPattern, Color color2, Intensity intensity2, RotationalDirection direction)
        {
            // Each argument is cast by number to the native enum of the same name, so these enum
            // values must stay equal to the driver's.
            return (CommReturnValue)Module1.SetSegment(segment, (global::SegmentAnimation)animation, (global::Color)color1, (global::Intensity)intensity1, (global::Speed)speed, (global::FlashPattern)flashPattern, (global::Color)color2, (global::Intensity)intensity2, (global::RotationalDirection)direction);
        }

        /// <summary>
        /// Sets the audible alert
        /// </summary>
        public CommReturnValue SetAudible(Audible audible)
        {
            return (CommReturnValue)Module1.SetAudible((global::Audible)audible);
        }

        /// <summary>
        /// Sets a custom color 1
        /// </summary>
        public CommReturnValue SetCustomColor1(byte red, byte green, byte blue)
        {
            return (CommReturnValue)Module1.SetCustomColor1(red, green, blue);
        }

        /// <summary>
        /// Sets a custom color 2
        /// </summary>
        public CommReturnValue SetCustomColor2(byte red, byte green, byte blue)
        {
            return (CommReturnValue)Module1.SetCustomColor2(red, green, blue);
        }

        /// <summary>
        /// Sets a custom intensity as a percentage
        /// </summary>
        public CommReturnValue SetCustomIntensity(int percent)
        {
            // Used when Intensity.INTENSITY_CUSTOM is chosen; the value is a percent.
            return (CommReturnValue)Module1.SetCustomIntensity(percent);
        }

        /// <summary>
        /// Sets a custom speed in deci-hertz
        /// </summary>
        public CommReturnValue SetCustomSpeed(int dHz)
        {
            // Used with Speed.SPEED_CUSTOM; the value is in tenths of a hertz, so 25 means 2.5 Hz.
            return (CommReturnValue)Module1.SetCustomSpeed(dHz);
        }

        /// <summary>
        /// Sets the colors and animations using a sequence of bytes to determine 
        /// the playback in a lookup table.  This can update a single segment
        /// </summary>
        public unsafe  int SetSegmentAdvanced(int segment, sbyte* data)
        {
            return Module1.SetSegmentAdvanced(segment, data);
        }

        public enum Audible : int
        {
            AUDIBLE_OFF = 0,
            AUDIBLE_STEADY = 1,
            AUDIBLE_PULSED = 2,
            AUDIBLE_SOS = 3,
        }

        public enum Color : int
        {
            GREEN = 0,
            RED = 1,
            ORANGE = 2,
            AMBER = 3,
            YELLOW = 4,
            LIME_GREEN = 5,
            SPRING_GREEN = 6,
            CYAN = 7,
            SKY_BLUE = 8,
            BLUE = 9,
            VIOLET = 10,
            MAGENTA = 11,
            ROSE = 12,
            WHITE = 13,
            /// <summary>
            /// The two custom entries take their RGB values from SetCustomColor1 and
            /// SetCustomColor2.
            /// </summary>
            CUSTOM_COLOR_1 = 14,
            CUSTOM_COLOR_2 = 15,
        }

        public enum FlashPattern : int
        {
            FLASH_NORMAL = 0,
            FLASH_STROBE = 1,
            FLASH_THREE_PULSE = 2,
            FLASH_SOS = 3,
            FLASH_RANDOM = 4,
        }

        public enum Intensity : int
        {
            INTENSITY_HIGH = 0,
            INTENSITY_LOW = 1,
            INTENSITY_MEDIUM = 2,
            INTENSITY_OFF = 3,
            INTENSITY_CUSTOM = 4,
        }

        public enum RotationalDirection : int
        {
            DIRECTION_COUNTERCLOCKWISE = 0,
            DIRECTION_CLOCKWISE = 1,
        }

        public enum SegmentAnimation : int
        {
            SEGMENT_OFF = 0,
            SEGMENT_STEADY = 1,
            SEGMENT_FLASH = 2,
            SEGMENT_TWO_COLOR_FLASH = 3,
            SEGMENT_HALF_HALF = 4,
            SEGMENT_HALF_HALF_ROTATE = 5,
            SEGMENT_CHASE = 6,
            SEGMENT_INTENSITY_SWEEP = 7,
        }

        public enum Speed : int
        {
            SPEED_STANDARD = 0,
            SPEED_FAST = 1,
            SPEED_SLOW = 2,
            SPEED_CUSTOM = 3,
        }
    }
}
