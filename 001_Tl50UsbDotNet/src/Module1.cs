/*
 * Declares the native entry points of the signal-head library, together with the startup and
 * shutdown steps of the C++ module that hosts them. InitializeLanguageSupport counts a user and
 * runs module initialization. It keeps a failure message in a GC handle stored in the
 * LanguageSupport block, and after cleanup it turns any failure into a ModuleLoadException.
 * RegisterUnloadEvents hooks DomainUnload into ModuleUninitializer. DomainUnload, like
 * CleanupAfterFailure, decrements the user count, runs the app exit callbacks and, for the last
 * user, uninitializes the module. The exit-callback lists are set up only after EnterLock adds a
 * reference to a shared lock object.
 */
using Tl50UsbDotNet;

internal partial class Module1
{
    /// <summary>
    /// Each static below is marked FixedAddressValueType, so its storage keeps one address for the
    /// life of the domain. The Reset methods return these values to zero or false.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress progressStage1;

    /// <summary>
    /// Set to 1 by the first DomainUnload call that passes its check. Later calls see 1 and skip,
    /// until ResetUninitializeStarted clears the flag.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int uninitializeStarted;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress progressStage2;

    /// <summary>
    /// While this is 0, DomainUnload does nothing.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int isInitialized;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress progressStage3;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool startupFlag;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress progressStage4;

    /// <summary>
    /// End of the app-domain exit list; _initatexit_app_domain sets it to the same encoded value as
    /// the begin pointer.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value for the lock object. Null means no handle is stored, and GetLockHandle
    /// then returns null.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void* lockHandle;

    /// <summary>
    /// Number of EnterLock calls not yet matched by ExitLock, kept by AddLockRef and RemoveLockRef.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int lockRefCount;

    /// <summary>
    /// Set to 32 when the app-domain list is allocated as a 128-byte block.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    
    /// <summary>
    /// Pairs with EncodePointer. The exit-list begin pointers are stored encoded, so they have to
    /// be passed through DecodePointer before use.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCriticalAttribute(System.Security.SecurityCriticalScope.Explicit)]
    public static extern unsafe void* DecodePointer(void* _Ptr);
    
    [System.Runtime.InteropServices.DllImportAttribute("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCriticalAttribute(System.Security.SecurityCriticalScope.Explicit)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* EncodePointer(void* _Ptr);
    
    /// <summary>
    /// The imports below call the device library with the Cdecl convention. Some return
    /// CommReturnValue codes directly, while others return a plain int that the wrapper class
    /// passes on unchanged.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern CommReturnValue SetAudible(Audible p0);

    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern CommReturnValue SetCustomIntensity(int p0);

    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern int SetSegmentOff(int p0);

    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern CommReturnValue SetCustomColor1(byte p0, byte p1, byte p2);

    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern int SetSegmentSolid(int p0, int p1);

    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern ushort GetDllVersion();

    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern int Init();

    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern CommReturnValue SetSegment(int p0, SegmentAnimation p1, Color p2, Intensity p3, Speed p4, FlashPattern p5, Color p6, Intensity p7, RotationalDirection p8);

    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern int Deinit();

    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern CommReturnValue SetCustomColor2(byte p0, byte p1, byte p2);

    /// <summary>
    /// The byte buffer is passed as a raw pointer, so it has to stay valid and fixed for the whole
    /// call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern unsafe int SetSegmentAdvanced(int p0, sbyte* p1);

    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern int InitByPort(int p0);

    [System.Runtime.InteropServices.DllImport("Tl50UsbLibraryx64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern CommReturnValue SetCustomSpeed(int p0);

    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// Called by ExitCallback, and only when startedNativeRuntime is set.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("api-ms-win-crt-runtime-l1-1-0.dll", EntryPoint = "_cexit", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern void _cexit();

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "Sleep", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern void Sleep(uint p0);
    
    [System.Runtime.InteropServices.DllImport("api-ms-win-crt-runtime-l1-1-0.dll", EntryPoint = "abort", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern void abort();

    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern void __security_init_cookie();

    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "__FrameUnwindFilter", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// Used when cleanup after a load failure itself fails. The primary exception becomes
    /// InnerException and the cleanup failure becomes NestedException.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException(CrtImplementationDetails.ModuleLoadException.Nested, innerException, nestedException);
    }

    /// <summary>
    /// Both overloads throw a ModuleLoadException; the second keeps the original failure as
    /// InnerException.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Pushes the handler onto the shared ModuleUninitializer stack. It then runs on domain unload
    /// and on process exit, in reverse order of registration.
    /// </summary>
    internal static void RegisterModuleUninitializer(System.EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [System.Security.SecuritySafeCritical()]
    internal static unsafe System.Guid ToGuid(_GUID* guid)
    {
        // Reads the 16-byte native GUID in its in-memory layout and passes the fields to the Guid
        // constructor in this order: a 4-byte value at offset 0, 2-byte values at offsets 4 and 6,
        // and single bytes at offsets 8 through 15. The int-to-uint cast keeps the same bits.
        return new System.Guid((uint)(*(int*)guid), *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        // True only when the stored reason is greater than 1; for example, 1 gives false and 2
        // gives true.
        return __scrt_native_dllmain_reason > 1u;
    }

    [System.Security.SecuritySafeCritical()]
    internal static unsafe int DefaultDomainNoOp(void* cookie)
    {
        // The cookie is ignored, and the KeepAlive call has no effect on the result, which is
        // always 0.
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SecuritySafeCritical()]
    internal static bool IsStartupNeeded()
    {
        // Startup is needed when HasPerProcess() holds and initializedPerProcess is false, or when
        // HasNative() holds, initializedNative is false and the native startup state is still 0.
        return HasPerProcess() && !initializedPerProcess || HasNative() && !initializedNative && (int)__scrt_current_native_startup_state == 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsDomainFlagSet()
    {
        return domainFlag;
    }

    /// <summary>
    /// Each reset helper returns a single flag or progress stage to its zero state and touches
    /// nothing else.
    /// </summary>
    internal static void ResetInitialized()
    {
        isInitialized = 0;
    }

    internal static void ResetUninitializeStarted()
    {
        uninitializeStarted = 0;
    }

    internal static void ResetStartupFlag()
    {
        startupFlag = false;
    }

    internal static void ResetProgressStage4()
    {
        progressStage4 = (CrtImplementationDetails.Progress)0;
    }

    internal static void ResetProgressStage3()
    {
        progressStage3 = (CrtImplementationDetails.Progress)0;
    }

    internal static void ResetProgressStage1()
    {
        progressStage1 = (CrtImplementationDetails.Progress)0;
    }

    internal static void ResetProgressStage2()
    {
        progressStage2 = (CrtImplementationDetails.Progress)0;
    }
    
    [System.Security.SecuritySafeCritical()]
    internal static unsafe void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* support)
    {
        // Replaces the failure message first. If InitializeDefaultDomain then throws,
        // GetHandleString reads back this more specific text.
        SetHandleString((HandleHolder*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomain();
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* support)
    {
        SetHandleString((HandleHolder*)support, "The C++ module failed to load during registration for the unload events.\n");
        // DomainUnload is registered through the shared stack, so it is called on domain unload
        // and again on process exit.
        RegisterModuleUninitializer(new System.EventHandler(DomainUnload));
    }

    /// <summary>
    /// Runs the app exit callbacks. Both DomainUnload and CleanupAfterFailure call it before any
    /// module uninitialization.
    /// </summary>
    [System.Security.SecurityCritical()]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    [System.Security.SecurityCritical()]
    internal static unsafe int ExitCallback(void* cookie)
    {
        // Exit callbacks run first; after that the flags are cleared, and the C runtime exit runs
        // only if startedNativeRuntime was set.
        _exit_callback();
        initializedPerProcess = false;
        if (startedNativeRuntime)
        {
            _cexit();
            // Returning the state to 0 while initializedNative is cleared makes IsStartupNeeded
            // report native startup as needed again, provided HasNative() holds.
            __scrt_current_native_startup_state = (__scrt_native_startup_state)0;
            startedNativeRuntime = false;
        }
        initializedNative = false;
        return 0;
    }

    [System.Security.SecurityCritical()]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod()]
    internal static void DomainUnload(object sender, System.EventArgs e)
    {
        // Exchange returns the old value, so only the first call after initialization gets
        // through. When ProcessExit fires after DomainUnload, its call sees 1 and returns.
        if (isInitialized != 0 && System.Threading.Interlocked.Exchange(ref uninitializeStarted, 1) == 0)
        {
            // Only the last user reaches UninitializeModule(); every caller still runs its own app
            // exit callbacks.
            bool lastUser = System.Threading.Interlocked.Decrement(ref userCount) == 0;
            RunAppExitCallback();
            if (lastUser)
            {
                UninitializeModule();
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void CleanupAfterFailure(CrtImplementationDetails.LanguageSupport* support, System.Exception innerException)
    {
        // An exception thrown during cleanup is rethrown wrapped together with the original
        // failure, so neither is lost. The general catch passes null as the nested exception.
        try
        {
            bool lastUser = System.Threading.Interlocked.Decrement(ref userCount) == 0;
            RunAppExitCallback();
            if (lastUser)
            {
                UninitializeModule();
            }
        }
        catch (System.Exception nestedException)
        {
            ThrowNestedModuleLoadException(innerException, nestedException);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Allocates the message handle so that SetHandleString and GetHandleString can work on this
    /// block. DestructLanguageSupport frees it.
    /// </summary>
    [System.Security.SecurityCritical()]
    internal static unsafe CrtImplementationDetails.LanguageSupport* ConstructLanguageSupport(CrtImplementationDetails.LanguageSupport* support)
    {
        AllocateHandle((HandleHolder*)support);
        return support;
    }

    [System.Security.SecurityCritical()]
    internal static unsafe void DestructLanguageSupport(CrtImplementationDetails.LanguageSupport* support)
    {
        // Frees the handle and zeroes the stored value, so the handle-string methods cannot be
        // used on this block afterwards.
        FreeHandle((HandleHolder*)support);
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void InitializeLanguageSupport(CrtImplementationDetails.LanguageSupport* support)
    {
        bool counted = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The handle starts with the generic message. InitializeDefaultAppDomain and
            // RegisterUnloadEvents overwrite it, and the catch blocks read whatever text is
            // current when the failure happens.
            SetHandleString((HandleHolder*)support, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The increment and the counted flag sit together in the finally block of a
            // constrained region, so an asynchronous interruption cannot separate them.
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref userCount);
                counted = true;
            }

            InitializeModule(support);
        }
        catch (System.Exception exception)
        {
            // Cleanup runs only when userCount was really incremented, so the count never drops
            // below its true value.
            if (counted)
            {
                CleanupAfterFailure(support, exception);
            }
            // After cleanup, the failure is thrown as a ModuleLoadException that carries the
            // current handle message and the original exception. If cleanup itself throws, that
            // nested exception propagates instead.
            ThrowModuleLoadException(GetHandleString((HandleHolder*)support), exception);
        }
        catch
        {
            if (counted)
            {
                CleanupAfterFailure(support, null);
            }
            ThrowModuleLoadException(GetHandleString((HandleHolder*)support), null);
        }
    }

    [System.Security.SecuritySafeCritical()]
    internal static unsafe string GetHandleString(HandleHolder* holder)
    {
        // The first four bytes of the holder store the GCHandle value written by AllocateHandle.
        // The value is turned back into a GCHandle to reach the string.
        nint pointer = new System.IntPtr(*(int*)holder);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        return (string)handle.Target;
    }
    
    [System.Security.SecurityCritical()]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe HandleHolder* SetHandleString(HandleHolder* holder, string value)
    {
        nint pointer = new System.IntPtr(*(int*)holder);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        // Changes the target of the existing handle. The handle value does not change, so nothing
        // is written back to the holder.
        handle.Target = value;
        return holder;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void FreeHandle(HandleHolder* holder)
    {
        nint pointer = new System.IntPtr(*(int*)holder);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        // After Free, the stored value is zeroed so the holder no longer refers to the released
        // handle.
        handle.Free();
        *(int*)holder = 0;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecuritySafeCritical()]
    internal static unsafe HandleHolder* AllocateHandle(HandleHolder* holder)
    {
        // Allocates a normal handle with no target; SetHandleString fills in the message later.
        System.IntPtr pointer = (nint)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)holder = pointer.ToInt32();
        return holder;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe System.ValueType GetLockHandle()
    {
        // Returns the handle boxed as a ValueType, or null when no lock handle is stored.
        if (lockHandle != null)
        {
            nint pointer = new System.IntPtr(lockHandle);
            return System.Runtime.InteropServices.GCHandle.FromIntPtr(pointer);
        }
        return null;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void SetLockObject(System.Object value)
    {
        // Clears the old handle value before StoreLockObject stores the new object.
        lockHandle = null;
        StoreLockObject(value);
    }
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static bool HasLock()
    {
        return GetLockObject() != null;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static void AddLockRef()
    {
        // On the first reference, a new lock object is stored and the count restarts at 0, so the
        // increment below makes it 1. When a lock already exists, each call just adds 1; for
        // example, 1 becomes 2.
        if (!HasLock())
        {
            SetLockObject(new System.Object());
            lockRefCount = 0;
        }

        lockRefCount = lockRefCount + 1;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static void RemoveLockRef()
    {
        // When the count reaches 0, DropLockObject() drops the lock; calling this with no matching
        // AddLockRef makes the count negative.
        lockRefCount = lockRefCount - 1;
        if (lockRefCount == 0)
        {
            DropLockObject();
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static bool EnterLock()
    {
        // Returns whether a lock object exists after the reference is added. Both _initatexit
        // methods set up their lists only when this is true.
        AddLockRef();
        return HasLock();
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static void ExitLock()
    {
        // Each ExitLock should follow a successful EnterLock so that the count stays balanced.
        RemoveLockRef();
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe int _initatexit_m()
    {
        // Returns 1 only when the list was set up. A result of 0 means EnterLock reported no lock,
        // and nothing was allocated.
        int result = 0;
        if (EnterLock())
        {
            // A 128-byte unmanaged block holds the list. Its size field is set to 32, and the
            // begin and end pointers start out equal.
            System.IntPtr memory = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            // The begin pointer is stored encoded, and the end pointer copies that encoded value
            // rather than the raw address.
            __onexitbegin_m = (delegate*<void>*)EncodePointer(memory.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32u;
            result = 1;
        }
        return result;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe int _initatexit_app_domain()
    {
        if (EnterLock())
        {
            System.IntPtr memory = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(memory.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        // Unlike _initatexit_m, this returns 1 whether or not the list was set up.
        return 1;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        // Resolves to the module that defines ThisModule, so method tokens are looked up in this
        // same module.
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        System.IntPtr pointer;
        System.RuntimeMethodHandle method;
        System.ModuleHandle module = GetThisModuleHandle();
        // The low 32 bits of the pointer value are read as a method token and resolved in this
        // module. The method's native code address is then returned as a function pointer.
        method = module.ResolveMethodHandle((int)methodToken);
        pointer = method.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }
}
