// Stand-in for outside code that 001_Tl50UsbDotNet's C++/CLI module was built against and that
// can't be had here: the enums of the light's native driver header, and the C++ runtime's module
// start-up types and members that Module1 names. Only the enums are on a job's path; nothing
// starts the C++ module start-up here, so its members are declared in their plainest form.
using System.Runtime.InteropServices;

/// <summary>The driver header's enums; their numbers equal the wrapper's nested enums.</summary>
internal enum SegmentAnimation { SEGMENT_OFF, SEGMENT_STEADY, SEGMENT_FLASH, SEGMENT_TWO_COLOR_FLASH, SEGMENT_HALF_HALF, SEGMENT_HALF_HALF_ROTATE, SEGMENT_CHASE, SEGMENT_INTENSITY_SWEEP }
internal enum Color { GREEN, RED, ORANGE, AMBER, YELLOW, LIME_GREEN, SPRING_GREEN, CYAN, SKY_BLUE, BLUE, VIOLET, MAGENTA, ROSE, WHITE, CUSTOM_COLOR_1, CUSTOM_COLOR_2 }
internal enum Intensity { INTENSITY_HIGH, INTENSITY_LOW, INTENSITY_MEDIUM, INTENSITY_OFF, INTENSITY_CUSTOM }
internal enum Speed { SPEED_STANDARD, SPEED_FAST, SPEED_SLOW, SPEED_CUSTOM }
internal enum FlashPattern { FLASH_NORMAL, FLASH_STROBE, FLASH_THREE_PULSE, FLASH_SOS, FLASH_RANDOM }
internal enum RotationalDirection { DIRECTION_COUNTERCLOCKWISE, DIRECTION_CLOCKWISE }
internal enum Audible { AUDIBLE_OFF, AUDIBLE_STEADY, AUDIBLE_PULSED, AUDIBLE_SOS }

/// <summary>The C++ runtime's start-up types.</summary>
internal enum __scrt_native_startup_state { uninitialized, initializing, initialized }

/// <summary>Holds a GCHandle as a 32-bit int.</summary>
internal struct HandleHolder { internal int handle; }

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _GUID { }

internal unsafe struct _EXCEPTION_POINTERS
{
    internal void* ExceptionRecord;
    internal void* ContextRecord;
}

namespace CrtImplementationDetails
{
    internal enum Progress { NotStarted, Started, Finished }

    /// <summary>Starts with the handle holder that Module1 reads through a HandleHolder*.</summary>
    internal struct LanguageSupport { internal HandleHolder holder; }

    internal class ThisModule { }
}

internal partial class Module1
{
    internal static uint __scrt_native_dllmain_reason;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;
    internal static bool domainFlag, initializedPerProcess, startedNativeRuntime, initializedNative;
    internal static int userCount;
    internal static unsafe delegate*<void>* __onexitbegin_m;
    internal static unsafe delegate*<void>* __onexitend_m;
    internal static uint __exit_list_size_m;

    internal static bool HasPerProcess() => false;
    internal static bool HasNative() => false;
    internal static void InitializeDefaultDomain() { }
    internal static unsafe void InitializeModule(CrtImplementationDetails.LanguageSupport* support) { }
    internal static void UninitializeModule() { }
    internal static void _app_exit_callback() { }
    internal static void _exit_callback() { }

    /// <summary>Stores the lock object as a raw GCHandle in lockHandle.</summary>
    internal static unsafe void StoreLockObject(object value)
    {
        lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    internal static object GetLockObject() => GetLockHandle();

    /// <summary>Drops the lock object.</summary>
    internal static unsafe void DropLockObject()
    {
        if (lockHandle != null)
        {
            GCHandle.FromIntPtr(new System.IntPtr(lockHandle)).Free();
            lockHandle = null;
        }
    }
}
