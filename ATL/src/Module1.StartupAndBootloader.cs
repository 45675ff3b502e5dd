/*
 * Holds the module's load and unload bookkeeping, a one-byte-at-a-time serial protocol for a
 * bootloader, and handlers for two MFC dialogs. Module load counts domains in AllDomainsCount,
 * keeps a failure message in a GCHandle slot and undoes the count if startup throws; unload runs
 * the exit callbacks once per domain and tears down native state when the count hits zero. Every
 * bootloader command uses the first byte of the CBootloader block as its transfer buffer, offset 8
 * as the byte count, the handle at 0x10 and flags at 0xC and 0x18. WriteBufferedByte(Short) fills
 * a 256-byte page copy read by ReadPageToBuffer and flushes it with WritePageFromBuffer. Dialog
 * worker threads and events are ints holding GCHandles, released through KillThread.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;
using CrtImplementationDetails;

internal partial class Module1
{
    /// <summary>
    /// Returns false only when __native_vcclrit_reason is all ones and __native_dllmain_reason is 0
    /// or 1; every other pair of values returns true.
    /// </summary>
    internal static bool ShouldSkipNativeCleanup()
    {
        if (__native_dllmain_reason == 0xFFFFFFFF)
            return true;

        if (__native_vcclrit_reason != 0xFFFFFFFF)
            return true;

        return (__native_dllmain_reason != 1) && (__native_dllmain_reason != 0);
    }

    /// <summary>
    /// Always returns 0; the cookie is not read.
    /// </summary>
    internal unsafe static int KeepAliveSentinel(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True when a per-process part exists but is not initialized, or a native part exists, is not
    /// initialized and the startup state is still uninitialized; RunExitCleanup puts the state back
    /// to uninitialized, which this check reads.
    /// </summary>
    internal static bool NeedsExitCleanup() => (HasPerProcess() && !InitializedPerProcess) || (HasNative() && !InitializedNative && (__native_startup_state == __enative_startup_state.__uninitialized));

    /// <summary>
    /// With this cleared, OnAppDomainUnload returns at its first test and does no cleanup.
    /// </summary>
    internal static void ClearExitGuard() => CurrentDomainInitialized = 0;

    /// <summary>
    /// Clearing this re-arms the once-only exchange in OnAppDomainUnload, so one more unload call
    /// can pass.
    /// </summary>
    internal static void ResetExitHandled() => CurrentDomainUninitialized = 0;

    internal static void ClearIsDefaultDomain() => IsDefaultDomain = false;

    internal static void ResetLoadProgress() => LoadProgress = Progress.State.None;

    internal static void ResetUnloadProgress() => UnloadProgress = Progress.State.None;

    internal static void ResetRegisterProgress() => RegisterProgress = Progress.State.None;

    internal static void ResetInitProgress() => InitProgress = Progress.State.None;

    internal unsafe static void InitializeDefaultAppDomain(LanguageSupport* a)
    {
        // The slot is retargeted before the step, so if InitializeDefaultDomain throws, the
        // message read back by InitializeNativeModule names this step.
        SetFailureMessage((gcroot*) a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomain();
    }

    [DebuggerStepThrough]
    internal unsafe static void InitializeUninitializer(LanguageSupport* a)
    {
        // OnAppDomainUnload becomes the handler; the message is set first so a throw during
        // registration reports this step.
        SetFailureMessage((gcroot*) a, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new EventHandler(OnAppDomainUnload));
    }

    internal static void RunAppExitCallback() => _app_exit_callback();

    /// <summary>
    /// _cexit runs only when InitializedNativeFromCCTOR is set, so the C runtime is torn down
    /// once. The startup state is then reset to uninitialized.
    /// </summary>
    internal unsafe static int RunExitCleanup(void* cookie)
    {
        // The exit callback runs before the flags are cleared, so it still sees the module as
        // initialized.
        _exit_callback();
        InitializedPerProcess = false;
        if (InitializedNativeFromCCTOR)
        {
            _cexit();
            // Going back to uninitialized lets NeedsExitCleanup report native cleanup as needed
            // again.
            __native_startup_state = __enative_startup_state.__uninitialized;
            InitializedNativeFromCCTOR = false;
        }
        InitializedNative = false;
        return 0;
    }

    /// <summary>
    /// Runs at most once per domain: the exchange on CurrentDomainUninitialized lets a single
    /// caller through. It also does nothing if CurrentDomainInitialized was cleared. Native cleanup
    /// runs only when the module reference count AllDomainsCount reaches zero.
    /// </summary>
    [PrePrepareMethod, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnAppDomainUnload(object source, EventArgs arguments)
    {
        if ((CurrentDomainInitialized == 0) || (Interlocked.Exchange(ref CurrentDomainUninitialized, 1) != 0))
            return;
        // The count is taken before the callback runs, so it is dropped even if the callback
        // throws. With two domains loaded, the first unload goes 2 to 1 and skips native cleanup;
        // the second goes 1 to 0 and calls UninitializeDefaultDomain.
        bool performNativeCleanup = Interlocked.Decrement(ref AllDomainsCount) == 0;
        _app_exit_callback();
        if (performNativeCleanup)
            UninitializeDefaultDomain();
    }

    [DebuggerStepThrough, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void ReleaseAfterFailure(LanguageSupport* a, Exception innerException)
    {
        try
        {
            bool flag = Interlocked.Decrement(ref AllDomainsCount) == 0;
            RunAppExitCallback();
            if (flag)
                UninitializeDefaultDomain();
        }
        catch (Exception ex2)
        {
            ThrowNestedModuleLoadException(innerException, ex2);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    [DebuggerStepThrough, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void InitializeNativeModule(LanguageSupport* a)
    {
        // Set only after the increment, so the handlers undo the count only when it was really
        // taken.
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetFailureMessage((gcroot*) a, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment and the flag sit in a finally of an empty try, a constrained region,
            // so a thread abort cannot land between them and leave the count raised with the flag
            // unset.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref AllDomainsCount);
                flag = true;
            }

            // Any step that calls SetFailureMessage on the same slot replaces the message, so the
            // text read back in the catch is the last one set.
            InitializeLanguageSupport(a);
        }
        catch (Exception ex2)
        {
            if (flag)
                ReleaseAfterFailure(a, ex2);
            // Both handlers end by throwing the load exception with the slot's current message, so
            // a failed load always surfaces as an exception.
            ThrowModuleLoadException(GetFailureMessage((gcroot*) a), ex2);
        }
        catch
        {
            if (flag)
                ReleaseAfterFailure(a, null);
            ThrowModuleLoadException(GetFailureMessage((gcroot*) a), null);
        }
    }

    /// <summary>
    /// Same as AllocGcHandleSlot but keeps the LanguageSupport pointer type for chaining.
    /// </summary>
    internal unsafe static LanguageSupport* AllocGcHandleSlotPtr(LanguageSupport* a)
    {
        AllocGcHandleSlot((gcroot*) a);
        return a;
    }

    internal unsafe static void ReleaseGcHandleSlot(LanguageSupport* a) => FreeGcHandleSlotValue((gcroot*) a);

    /// <summary>
    /// The slot holds the handle as a 32-bit int at its start. The handle begins with a null
    /// target; it must be allocated before SetFailureMessage or GetFailureMessage and freed after
    /// the last read.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static gcroot* AllocGcHandleSlot(gcroot* a)
    {
        *(int*) a = (int) GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return a;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot, so the stored int cannot be reused as a handle.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static void FreeGcHandleSlotValue(gcroot* a)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*) a)).Free();
        *(int*) a = 0;
    }

    [DebuggerStepThrough]
    internal unsafe static gcroot* SetFailureMessage(gcroot* a, string value)
    {
        // Changes the target of the existing handle instead of allocating a new one, so the slot
        // never needs freeing between steps.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*) a));
        handle.Target = value;
        return a;
    }

    internal unsafe static string GetFailureMessage(gcroot* a) => (string) GCHandle.FromIntPtr(new IntPtr(*(int*) a)).Target;

    [DebuggerStepThrough]
    internal unsafe static ValueType GetAtExitLockHandle() => AtExitLockHandle == null ? null : (ValueType) GCHandle.FromIntPtr(new IntPtr(AtExitLockHandle));

    [DebuggerStepThrough]
    internal unsafe static bool HasHandleTarget() => AtExitLockGet() != null;

    /// <summary>
    /// The first call with no lock object creates one and starts the count at 0, so the count comes
    /// out at 1; each later call only adds one. DecrementLockDepth must be called once per call
    /// here, and the object is destroyed when the count returns to 0.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static void EnsureLockHandle()
    {
        if (!HasHandleTarget())
        {
            AtExitLockHandle = null;
            AtExitLockSet(new object());
            AtExitLockRefCount = 0;
        }
        AtExitLockRefCount++;
    }

    [DebuggerStepThrough]
    internal unsafe static bool TryEnterLock()
    {
        bool result = false;
        if (HasHandleTarget())
        {
            Monitor.Enter(AtExitLockGet());
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    internal unsafe static bool TryExitLock()
    {
        bool result = false;
        if (HasHandleTarget())
        {
            Monitor.Exit(AtExitLockGet());
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    internal unsafe static bool EnsureAndCheckLock()
    {
        EnsureLockHandle();
        return HasHandleTarget();
    }

    [DebuggerStepThrough]
    internal unsafe static void DecrementLockDepth()
    {
        AtExitLockRefCount--;
        if (AtExitLockRefCount == 0)
            AtExitLockDestruct();
    }

    /// <summary>
    /// Allocates 128 bytes for 32 entries, 4 bytes each, and stores the pointer encoded. Begin
    /// equal to end marks an empty list. Returns 0 and allocates nothing when no lock object could
    /// be set up.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        int result = 0;
        if (EnsureAndCheckLock())
        {
            __onexitbegin_m = _encode_pointer(Marshal.AllocHGlobal(128).ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32u;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        if (EnsureAndCheckLock())
        {
            __onexitbegin_app_domain = _encode_pointer(Marshal.AllocHGlobal(128).ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    /// <summary>
    /// The std::string sits 12 bytes into the logic_error object; its C string is returned without
    /// copying.
    /// </summary>
    internal unsafe static sbyte* GetExceptionMessage(std.logic_error* a) => basic_string_c_str((std.basic_string*)((nint) a + 12));

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle() => typeof(ThisModule).Module.ModuleHandle;

    /// <summary>
    /// The pointer value is used as a metadata token, resolved in this module, and its native entry
    /// point is returned.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        var ptr = GetThisModuleHandle().ResolveMethodHandle((int) methodToken).GetFunctionPointer();
        return (delegate*<void*>) ptr.ToPointer();
    }

    /// <summary>
    /// Writes the command byte and expects the same byte back. On a match it sets the flag at 0xC
    /// and clears 0x18; on any other reply or no reply it closes the handle at 0x10 and clears 0xC,
    /// so the link must be opened again.
    /// </summary>
    internal unsafe static int SendSyncHandshake(CBootloader* pBootloader)
    {
        *(sbyte*) pBootloader = 0x53;
        // WriteFile stores its byte count here too, but the ReadFile that follows overwrites it,
        // so the check reads the count from the reply.
        uint* pNumBytesRead = (uint*)((nint) pBootloader + 8);
        WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        if (*pNumBytesRead == 1 && *(sbyte*) pBootloader == 0x53)
        {
            *(int*)((nint) pBootloader + 0xC) = 1;
            *(int*)((nint) pBootloader + 0x18) = 0;
            return 1;
        }
        CloseHandle(*(nint*)((nint) pBootloader + 0x10));
        *(int*)((nint) pBootloader + 0xC) = 0;
        return 0;
    }

    /// <summary>
    /// On an echoed reply the handle is closed, there is a 2000 ms pause, and the flag at 0xC is
    /// cleared. Without an echo the handle stays open and any nonzero flag is set to 1.
    /// </summary>
    internal unsafe static int SendQuitCommand(CBootloader* pBootloader)
    {
        *(sbyte*) pBootloader = 0x51;
        uint* pNumBytesRead = (uint*)((nint) pBootloader + 8);
        WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        if (*pNumBytesRead == 1 && *(sbyte*) pBootloader == 0x51)
        {
            CloseHandle(*(nint*)((nint) pBootloader + 0x10));
            Sleep(2000);
            *(int*)((nint) pBootloader + 0xC) = 0;
            return 1;
        }
        if (*(int*)((nint) pBootloader + 0xC) != 0)
            *(int*)((nint) pBootloader + 0xC) = 1;
        return 0;
    }

    /// <summary>
    /// Sends the command, then the low byte and then the high byte of the address, reading one
    /// reply byte after each. If the command is not echoed it returns early and the address is not
    /// sent; replies to the two address bytes are not checked. For 0x0123 the bytes sent are 0x23
    /// and then 0x01.
    /// </summary>
    internal unsafe static void SendSetAddress(CBootloader* pBootloader, ushort address)
    {
        *(sbyte*) pBootloader = 0x41;
        uint* pNumBytesRead = (uint*)((nint) pBootloader + 8);
        WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        if (*pNumBytesRead != 1 || *(sbyte*) pBootloader != 0x41)
            return;
        *(sbyte*) pBootloader = (sbyte) address;
        WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        *(sbyte*) pBootloader = (sbyte) (address >> 8);
        WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
    }

    /// <summary>
    /// After the echo it reads the low byte and then the high byte; a byte that does not arrive
    /// counts as 0. It returns 0xFFFF when the command is not echoed, which callers cannot tell
    /// apart from a real 0xFFFF word.
    /// </summary>
    internal unsafe static ushort ReadFlashWord(CBootloader* pBootloader)
    {
        *(sbyte*) pBootloader = 0x61;
        uint* pNumBytesRead = (uint*)((nint) pBootloader + 8);
        WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        if (*pNumBytesRead == 1 && *(sbyte*) pBootloader == 0x61)
        {
            ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
            byte high, low;
            if (*pNumBytesRead != 1)
                low = 0;
            else
                low = *(byte*) pBootloader;
            ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
            if (*pNumBytesRead != 1)
                high = 0;
            else
                high = *(byte*) pBootloader;
            return (ushort) (high << 8 | low);
        }
        return 0xFFFF;
    }

    /// <summary>
    /// Same shape as ReadFlashWord but with a different command byte: low byte, then high byte, 0
    /// for a missing byte, and 0xFFFF when there is no echo.
    /// </summary>
    internal unsafe static ushort ReadDataWord(CBootloader* pBootloader)
    {
        *(sbyte*) pBootloader = 0x52;
        uint* pNumBytesRead = (uint*)((nint) pBootloader + 8);
        WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
        if (*pNumBytesRead == 1 && *(sbyte*) pBootloader == 0x52)
        {
            ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
            byte high, low;
            if (*pNumBytesRead != 1)
                low = 0;
            else
                low = *(byte*) pBootloader;
            ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, pNumBytesRead, null);
            if (*pNumBytesRead != 1)
                high = 0;
            else
                high = *(byte*) pBootloader;
            return (ushort) (high << 8 | low);
        }
        return 0xFFFF;
    }

    /// <summary>
    /// Passing 0xFFFF as Address means carry on at the current position. Any other address seeks
    /// there and loads that page into dBuffer first.
    /// </summary>
    internal unsafe static void WriteBufferedByte(CBootloader* pBootloader, byte Data, uint Address, byte* dBuffer)
    {
        if (0xFFFF != Address)
        {
            SendSetAddress(pBootloader, (ushort) Address);
            WordAddress = Address;
            // A page is 128 words, so the low 7 bits give the word within it, and doubling gives
            // the byte offset. Address 0x0105 gives word 5 and byte 10.
            PageOffset = Address & 0x7F;
            PageOffset =  PageOffset << 1;
            ReadPageToBuffer(pBootloader, dBuffer);
        }
        *(byte*) (PageOffset + dBuffer) = Data;
        // Odd offsets hold a word's high byte, so WordAddress moves to the next word after it is
        // filled. Bytes 10 and 11 of the example fill word 0x0105, and WordAddress becomes 0x0106.
        if ((PageOffset & 1) == 1)
            WordAddress++;
        // Byte 255 completes the page. For word 0x017F, WordAddress becomes 0x0180 just above; the
        // page is written, the device seeks to 0x0180, and that page is loaded before the offset
        // goes back to 0.
        if (PageOffset == 0xFF)
        {
            WritePageFromBuffer(pBootloader, dBuffer);
            SendSetAddress(pBootloader, (ushort) WordAddress);
            ReadPageToBuffer(pBootloader, dBuffer);
            PageOffset = 0;
            return;
        }
        PageOffset++;
    }

    internal unsafe static void WriteBufferedByteShort(CBootloader* pBootloader, byte Data, ushort Address, byte* dBuffer)
    {
        // When both the connected flag and the flag at 0x18 are set, it sends the quit command and
        // the byte is dropped. SendSyncHandshake clears 0x18.
        if (*(int*)((nint) pBootloader + 0xC) != 0 && *(int*)((nint) pBootloader + 0x18) != 0)
        {
            SendQuitCommand(pBootloader);
            return;
        }
        // Here 0 means carry on, not 0xFFFF, so this variant cannot seek to address 0. The page
        // arithmetic matches WriteBufferedByte, with % 128 in place of & 0x7F.
        if (Address != 0)
        {
            SendSetAddress(pBootloader, Address);
            WordAddressShort = Address;
            PageOffsetShort = (ushort)(Address % 128);
            PageOffsetShort <<= 1;
            ReadPageToBuffer(pBootloader, dBuffer);
        }
        *(byte*) (PageOffsetShort + dBuffer) = Data;
        if (PageOffsetShort % 2 == 1)
            WordAddressShort++;
        if (PageOffsetShort == 0xFF)
        {
            WritePageFromBuffer(pBootloader, dBuffer);
            SendSetAddress(pBootloader, WordAddressShort);
            ReadPageToBuffer(pBootloader, dBuffer);
            PageOffsetShort = 0;
            return;
        }
        PageOffsetShort++;
    }

    internal unsafe static void ReadPageToBuffer(CBootloader* pBootloader, byte* dBuffer)
    {
        // The reply to the flash-word command is taken as the current word address. Shifting right
        // and then left by 7 rounds it down to the page start, for example 0x0123 to 0x0100.
        ushort address = ReadFlashWord(pBootloader);
        SendSetAddress(pBootloader, (ushort)(address >> 7 << 7));
        // Reads 128 words, low byte into dBuffer[2i] and high byte into dBuffer[2i+1], so the
        // buffer must hold 256 bytes. A word whose command is not echoed is skipped, and its
        // buffer bytes keep their old contents.
        for (ushort i = 0; 128 > i; i++)
        {
            *(sbyte*) pBootloader = 0x52;
            WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
            ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
            if (*(int*)((nint) pBootloader + 8) != 1 || *(sbyte*) pBootloader != 0x52)
                continue;
            ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
            byte high, low;
            byte* word;
            if (*(int*)((nint) pBootloader + 8) != 1)
                low = 0;
            else
                low = *(byte*) pBootloader;
            word = dBuffer + (i << 1);
            *word = low;
            ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
            if (*(int*)((nint) pBootloader + 8) != 1)
                high = 0;
            else
                high = *(byte*) pBootloader;
            *(byte*) (word + 1) = high;
        }
        // Seeks back to the original address so the caller's position is unchanged.
        SendSetAddress(pBootloader, address);
    }

    internal unsafe static void WritePageFromBuffer(CBootloader* pBootloader, byte* dBuffer)
    {
        ushort address = ReadFlashWord(pBootloader);
        SendSetAddress(pBootloader, (ushort)(address >> 7 << 7));
        // Sends each of the 128 words as the command byte, then the low and high bytes from
        // dBuffer. A word whose command is not echoed is not sent.
        for (ushort i = 0; 128 > i; i++)
        {
            *(sbyte*) pBootloader = 0x54;
            WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
            ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
            if (*(int*)((nint) pBootloader + 8) != 1 || *(sbyte*) pBootloader != 0x54)
                continue;
            byte* word = dBuffer + (i << 1);
            *(byte*) pBootloader = *word;
            WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
            ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
            *(byte*) pBootloader = *(byte*) (word + 1);
            WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
            ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
        }
        // After moving back to the original address, two more command bytes follow; their replies
        // are read but not checked.
        SendSetAddress(pBootloader, address);
        *(sbyte*) pBootloader = 0x45;
        WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
        ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
        *(sbyte*) pBootloader = 0x57;
        WriteFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
        ReadFile(*(nint*)((nint) pBootloader + 0x10), pBootloader, 1, (uint*)((nint) pBootloader + 8), null);
    }

    /// <summary>
    /// Combines two uppercase hex digit characters into one byte. For the characters 3 and F the
    /// result is (0x33-0x30)&lt;&lt;4 = 0x30 plus 70-55 = 15, giving 0x3F.
    /// </summary>
    internal unsafe static byte ParseHexByte(CBootloader* pBootloader, byte High, byte Low)
    {
        byte z = (byte) ((byte) (High >= 65 ? High - 55 : High - 0x30) << 4);
        return (byte) ((Low >= 65 ? Low - 55 : Low - 0x30) + z);
    }

    internal unsafe static void DestroyNumericEdit(CNumericEdit* @this) => CEdit_Destruct((CEdit*) @this);

    internal unsafe static CRuntimeClass* GetCalibrationRuntimeClass() => CDialog_GetThisClass();

    /// <summary>
    /// Control ids are bound to objects at fixed offsets 84 bytes apart from offset 116, and text
    /// ids to ints 4 bytes apart from 1796. Offsets must match the dialog class layout, or data
    /// lands in the wrong member.
    /// </summary>
    internal unsafe static void DoCalibrationDataExchange(CCalibrationDlg* @this, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1019, (CWnd*)((nint) @this + 116));
        DDX_Control(pDX, 1040, (CWnd*)((nint) @this + 200));
        DDX_Control(pDX, 1041, (CWnd*)((nint) @this + 284));
        DDX_Control(pDX, 1042, (CWnd*)((nint) @this + 368));
        DDX_Control(pDX, 1043, (CWnd*)((nint) @this + 452));
        DDX_Control(pDX, 1044, (CWnd*)((nint) @this + 536));
        DDX_Control(pDX, 1045, (CWnd*)((nint) @this + 620));
        DDX_Control(pDX, 1046, (CWnd*)((nint) @this + 704));
        DDX_Control(pDX, 1047, (CWnd*)((nint) @this + 788));
        DDX_Control(pDX, 1048, (CWnd*)((nint) @this + 872));
        DDX_Control(pDX, 1049, (CWnd*)((nint) @this + 956));
        DDX_Control(pDX, 1050, (CWnd*)((nint) @this + 1040));
        DDX_Control(pDX, 1051, (CWnd*)((nint) @this + 1124));
        DDX_Control(pDX, 1052, (CWnd*)((nint) @this + 1208));
        DDX_Control(pDX, 1053, (CWnd*)((nint) @this + 1292));
        DDX_Control(pDX, 1054, (CWnd*)((nint) @this + 1376));
        DDX_Control(pDX, 1055, (CWnd*)((nint) @this + 1460));
        DDX_Control(pDX, 1056, (CWnd*)((nint) @this + 1544));
        DDX_Control(pDX, 1057, (CWnd*)((nint) @this + 1628));
        DDX_Control(pDX, 1058, (CWnd*)((nint) @this + 1712));
        DDX_Text(pDX, 1020, (int*)((nint) @this + 1796));
        DDX_Text(pDX, 1021, (int*)((nint) @this + 1800));
        DDX_Text(pDX, 1022, (int*)((nint) @this + 1804));
        DDX_Text(pDX, 1023, (int*)((nint) @this + 1808));
        DDX_Text(pDX, 1024, (int*)((nint) @this + 1812));
        DDX_Text(pDX, 1025, (int*)((nint) @this + 1816));
        DDX_Text(pDX, 1026, (int*)((nint) @this + 1820));
        DDX_Text(pDX, 1027, (int*)((nint) @this + 1824));
        DDX_Text(pDX, 1028, (int*)((nint) @this + 1828));
        DDX_Text(pDX, 1029, (int*)((nint) @this + 1832));
        DDX_Text(pDX, 1030, (int*)((nint) @this + 1836));
        DDX_Text(pDX, 1031, (int*)((nint) @this + 1840));
        DDX_Text(pDX, 1032, (int*)((nint) @this + 1844));
        DDX_Text(pDX, 1033, (int*)((nint) @this + 1848));
        DDX_Text(pDX, 1034, (int*)((nint) @this + 1852));
        DDX_Text(pDX, 1035, (int*)((nint) @this + 1856));
        DDX_Text(pDX, 1036, (int*)((nint) @this + 1860));
        DDX_Text(pDX, 1037, (int*)((nint) @this + 1864));
        DDX_Text(pDX, 1038, (int*)((nint) @this + 1868));
        DDX_Text(pDX, 1039, (int*)((nint) @this + 1872));
        // Ids 1020 to 1039 are also bound to control objects here, 88 bytes apart from 3660, so
        // each of these fields has both an int value and a control object.
        DDX_Control(pDX, 1020, (CWnd*)((nint) @this + 3660));
        DDX_Control(pDX, 1021, (CWnd*)((nint) @this + 3748));
        DDX_Control(pDX, 1022, (CWnd*)((nint) @this + 3836));
        DDX_Control(pDX, 1023, (CWnd*)((nint) @this + 3924));
        DDX_Control(pDX, 1024, (CWnd*)((nint) @this + 4012));
        DDX_Control(pDX, 1025, (CWnd*)((nint) @this + 4100));
        DDX_Control(pDX, 1026, (CWnd*)((nint) @this + 4188));
        DDX_Control(pDX, 1027, (CWnd*)((nint) @this + 4276));
        DDX_Control(pDX, 1028, (CWnd*)((nint) @this + 4364));
        DDX_Control(pDX, 1029, (CWnd*)((nint) @this + 4452));
        DDX_Control(pDX, 1030, (CWnd*)((nint) @this + 4540));
        DDX_Control(pDX, 1031, (CWnd*)((nint) @this + 4628));
        DDX_Control(pDX, 1032, (CWnd*)((nint) @this + 4716));
        DDX_Control(pDX, 1033, (CWnd*)((nint) @this + 4804));
        DDX_Control(pDX, 1034, (CWnd*)((nint) @this + 4892));
        DDX_Control(pDX, 1035, (CWnd*)((nint) @this + 4980));
        DDX_Control(pDX, 1036, (CWnd*)((nint) @this + 5068));
        DDX_Control(pDX, 1037, (CWnd*)((nint) @this + 5156));
        DDX_Control(pDX, 1038, (CWnd*)((nint) @this + 5244));
        DDX_Control(pDX, 1039, (CWnd*)((nint) @this + 5332));
    }

    internal unsafe static AFX_MSGMAP* GetCalibrationMessageMap(CCalibrationDlg* @this) => CalibrationDlgGetThisMessageMap();

    /// <summary>
    /// Each dialog class has its own static slot, passed by reference to GetClassMessageMap.
    /// </summary>
    private static nint calibrationDlgMessageMap;

    internal unsafe static AFX_MSGMAP* CalibrationDlgGetThisMessageMap() => GetClassMessageMap(ref calibrationDlgMessageMap);

    /// <summary>
    /// The event call of Windows CE: code 1 (EVENT_PULSE) pulses the event, releasing the waiting
    /// worker, and code 2 (EVENT_RESET) resets it. The int is a GCHandle of the managed event, as
    /// the program keeps its managed objects (see GetSocketFromHandle).
    /// </summary>
    internal static void EventModify(uint hEvent, int func)
    {
        // The event was stored as a GCHandle int; the handle is only read here, not freed.
        EventWaitHandle waitHandle = (EventWaitHandle) GCHandle.FromIntPtr(new IntPtr(hEvent)).Target;
        if (1 == func)
        {
            // Set followed right away by Reset lets current waiters go and leaves the event
            // unsignalled. Any other func value does nothing.
            waitHandle.Set();
            waitHandle.Reset();
        }
        else if (2 == func)
            waitHandle.Reset();
    }

    /// <summary>
    /// Waits up to ms milliseconds for the worker thread to end by itself, and ends it if it has
    /// not. The int is a GCHandle of the managed thread, freed here, since the callers drop it.
    /// </summary>
    internal static void KillThread(uint threadId, int ms)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(threadId));
        Thread thread = (Thread) handle.Target;
        // Join returns false once ms runs out, and only then is the thread aborted.
        if (!thread.Join(ms))
            thread.Abort();
        // The handle is freed here, so the caller must clear its stored id; both dialog destroy
        // handlers do this.
        handle.Free();
    }

    internal static void KillThread(int threadId, int ms) => KillThread((uint) threadId, ms);

    internal unsafe static int OnCalibrationThreadMessage(CCalibrationDlg* @this, uint wParam, int lParam)
    {
        // wParam 0 clears the stored thread id. lParam 1 pulses the event stored at 0xE38; any
        // other lParam resets it. A zero event id is skipped.
        if (0 == wParam)
        {
            *(int*)((nint) @this + 0xE34) = 0;
            if (1 == lParam)
            {
                uint uPasscode = (uint) (*(int*)((nint) @this + 0xE38));
                if (0 != uPasscode)
                    EventModify(uPasscode, 1);
            }
            else
            {
                uint uPasscode = (uint) (*(int*)((nint) @this + 0xE38));
                if (0 != uPasscode)
                    EventModify(uPasscode, 2);
            }
        }
        return 0;
    }

    internal unsafe static void OnCalibrationDestroy(CCalibrationDlg* @this)
    {
        CWnd_OnDestroy((CWnd*) @this);
        // The window is torn down first, and then the worker is given up to 3000 ms. Zeroing the
        // field after the call stops a second destroy from freeing the handle twice.
        uint uThreadID = (uint) (*(int*)((nint) @this + 0xE34));
        if (0 != uThreadID)
        {
            KillThread(uThreadID, 3000);
            *(int*)((nint) @this + 0xE34) = 0;
        }
    }

    internal unsafe static int FilterCalibrationMessage(CCalibrationDlg* @this, tagMSG* pMsg)
    {
        // In a Win32 MSG, offset 4 holds the message and offset 8 wParam. 256 is WM_KEYDOWN, and
        // 27 and 13 are the Escape and Enter keys; these return 0 without reaching
        // CDialog_PreTranslateMessage, so the dialog's own key handling there never sees them.
        if (256 == *(int*)((nint) pMsg + 4))
        {
            uint wParam = (uint) (*(int*)((nint) pMsg + 8));
            if (27 == wParam || 13 == wParam)
                return 0;
        }
        return CDialog_PreTranslateMessage((CDialog*) @this, pMsg);
    }

    internal unsafe static CDaldarexDesignerFunction.CDaldarexDesignerHeader GetDesignerHeader(DesignerHeaderHandle* a)
    {
        // The first int of the struct holds a GCHandle; its target is cast to the header type.
        nint ptr = new IntPtr(*(int*) a);
        GCHandle castHandle = GCHandle.FromIntPtr(ptr);
        return (CDaldarexDesignerFunction.CDaldarexDesignerHeader) castHandle.Target;
    }

    internal unsafe static int CreateDialogFromResource(CDialog* obj, uint nIDTemplate, CWnd* pParentWnd) => CDialog_Create(obj, (ushort) nIDTemplate, pParentWnd);

    internal unsafe static int LoadBitmapResource(CBitmap* obj, uint nIDResource)
    {
        ushort id = (ushort) nIDResource;
        // Resource type 2 is RT_BITMAP. The loaded bitmap handle is attached to the CBitmap
        // object, and the attach result is returned.
        return CGdiObject_Attach((CGdiObject*) obj, (void*) LoadBitmapW(AfxFindResourceHandle(id, 2), id));
    }

    /// <summary>
    /// The device context handle is the pointer 4 bytes into each CDC; a null source DC passes a
    /// null handle.
    /// </summary>
    internal unsafe static int CopyBitmapBlock(CDC* obj, int x, int y, int nWidth, int nHeight, CDC* pSrcDC, int xSrc, int ySrc, uint dwRop) => BitBlt(*(HDC__**)((nint) obj + 4), x, y, nWidth, nHeight, null == pSrcDC ? null : *(HDC__**)((nint) pSrcDC + 4), xSrc, ySrc, dwRop);

    internal unsafe static void* GetGdiObjectHandle(CGdiObject* obj) => null == obj ? null : *(void**)((nint) obj + 4);

    internal unsafe static int CreateCompatibleDeviceContext(CDC* obj, CDC* pDC) => CDC_Attach(obj, CreateCompatibleDC(null == pDC ? null : *(HDC__**)((nint) pDC + 4)));

    internal unsafe static void DeleteObjectMemory(void* p) => delete(p);

    internal unsafe static void SerializeObject(CObject* obj, CArchive* ar)
    {
    }

    internal unsafe static void ValidateObject(CObject* obj)
    {
    }

    internal unsafe static void DumpObject(CObject* obj, CDumpContext* dc)
    {
    }

    internal unsafe static void ExchangeWindowData(CWnd* obj, CDataExchange* pDX)
    {
    }

    /// <summary>
    /// The window handle sits at offset 0x20, so both helpers call EnableWindow directly on it.
    /// </summary>
    internal unsafe static void DisableWindowInput(CWnd* obj) => EnableWindow(*(int*)((nint) obj + 0x20), 0);

    internal unsafe static void EnableWindowInput(CWnd* obj) => EnableWindow(*(int*)((nint) obj + 0x20), 1);

    internal unsafe static CRuntimeClass* GetConfigRuntimeClass() => CDialog_GetThisClass();

    internal unsafe static void ExchangeConfigData(CConfigDlg* @this, CDataExchange* pDX)
    {
        // The int at 1760 bound to id 1067 is the one OnConfigInitDialog copies into g_mpsuId and
        // ClampConfigValue caps.
        DDX_Control(pDX, 1085, (CWnd*)((nint) @this + 1156));
        DDX_Control(pDX, 1086, (CWnd*)((nint) @this + 1240));
        DDX_Control(pDX, 1068, (CWnd*)((nint) @this + 1324));
        DDX_Control(pDX, 1069, (CWnd*)((nint) @this + 1408));
        DDX_Control(pDX, 1070, (CWnd*)((nint) @this + 1492));
        DDX_Control(pDX, 1071, (CWnd*)((nint) @this + 1576));
        DDX_Text(pDX, 1068, (int*)((nint) @this + 1660));
        DDX_Text(pDX, 1069, (int*)((nint) @this + 1664));
        DDX_Text(pDX, 1070, (int*)((nint) @this + 1668));
        DDX_Text(pDX, 1071, (int*)((nint) @this + 1672));
        DDX_Control(pDX, 1011, (CWnd*)((nint) @this + 904));
        DDX_Control(pDX, 1012, (CWnd*)((nint) @this + 988));
        DDX_Control(pDX, 1013, (CWnd*)((nint) @this + 1072));
        DDX_Control(pDX, 1067, (CWnd*)((nint) @this + 1676));
        DDX_Text(pDX, 1067, (int*)((nint) @this + 1760));
    }

    internal unsafe static AFX_MSGMAP* GetConfigMessageMap(CConfigDlg* @this) => ConfigDlgGetThisMessageMap();

    private static nint configDlgMessageMap;

    internal unsafe static AFX_MSGMAP* ConfigDlgGetThisMessageMap() => GetClassMessageMap(ref configDlgMessageMap);

    /// <summary>
    /// The MPSU id that the config dialog last took from its field (id 1067).
    /// </summary>
    internal static int g_mpsuId;

    internal unsafe static void NotifyParentConfigChanged(CConfigDlg* @this)
    {
        // Sends WM_COMMAND (273) to the parent. wParam carries this dialog's control id in the low
        // word and 0x66 in the high word; id 0x3ED becomes 0x006603ED.
        CWnd* pParent = CWnd_FromHandle(GetParent(*(int*)((nint) @this + 0x20)));
        uint nIDCtrl = (ushort) CWnd_GetDlgCtrlID((CWnd*) @this) | 0x660000u;
        SendMessageW(*(int*)((nint) pParent + 0x20), 273, nIDCtrl, 0);
    }

    internal unsafe static void OnConfigInitDialog(CConfigDlg* @this)
    {
        // Passing 1 copies control contents into the member fields before the id is read from
        // offset 0x6E0 (1760).
        CWnd_UpdateData((CWnd*) @this, 1);
        g_mpsuId = *(int*)((nint) @this + 0x6E0);
        CWnd* pParent = CWnd_FromHandle(GetParent(*(int*)((nint) @this + 0x20)));
        uint nIDCtrl = (ushort) CWnd_GetDlgCtrlID((CWnd*) @this) | 0x660000u;
        SendMessageW(*(int*)((nint) pParent + 0x20), 273, nIDCtrl, 0);
    }

    internal unsafe static void OnConfigDestroy(CConfigDlg* @this)
    {
        CWnd_OnDestroy((CWnd*) @this);
        // The dialog keeps two worker handles, in adjacent ints at 0x2E0 (736) and 740; each one
        // is stopped and cleared on its own.
        uint uThreadID = (uint) (*(int*)((nint) @this + 0x2E0));
        if (0 != uThreadID)
        {
            KillThread(uThreadID, 3000);
            *(int*)((nint) @this + 0x2E0) = 0;
        }
        uint uThreadID2 = (uint) (*(int*)((nint) @this + 740));
        if (0 != uThreadID2)
        {
            KillThread(uThreadID2, 3000);
            *(int*)((nint) @this + 740) = 0;
        }
    }

    internal unsafe static int FilterConfigMessage(CConfigDlg* @this, tagMSG* pMsg)
    {
        if (256 == *(int*)((nint) pMsg + 4))
        {
            uint wParam = (uint) (*(int*)((nint) pMsg + 8));
            if (27 == wParam || 13 == wParam)
                return 0;
        }
        return CDialog_PreTranslateMessage((CDialog*) @this, pMsg);
    }

    internal unsafe static void ClampConfigValue(CConfigDlg* @this)
    {
        // Controls are read into members, the value is capped at 253 and written back; 300 becomes
        // 253, and values at or below 253 stay the same.
        CWnd_UpdateData((CWnd*) @this, 1);
        int nValue = Math.Min(*(int*)((nint) @this + 0x6E0), 253);
        *(int*)((nint) @this + 0x6E0) = nValue;
        CWnd_UpdateData((CWnd*) @this, 0);
    }

    internal unsafe static void ApplyCheckboxState(CConfigDlg* @this)
    {
        // 240 is BM_GETCHECK, sent to the window handle at 0x4A4, which is 0x20 into the control
        // bound at 1156. Any nonzero state, checked or indeterminate, counts as on.
        int nUserType = (0 == SendMessageW(*(int*)((nint) @this + 0x4A4), 240, 0, 0)) ? 0 : 1;
        bool bAit = 0 != nUserType;
        UpdateWifiControls(@this, bAit);
    }

    internal unsafe static void RefreshCheckboxState(CConfigDlg* @this)
    {
        // Same check as ApplyCheckboxState; both pass the result to UpdateWifiControls.
        int nUserType = (0 == SendMessageW(*(int*)((nint) @this + 0x4A4), 240, 0, 0)) ? 0 : 1;
        bool bAit = 0 != nUserType;
        UpdateWifiControls(@this, bAit);
    }
}
