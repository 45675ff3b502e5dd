// Stands in for kernel32: files and ports as devices registered under handles, events and
// threads under handles, modules, Sleep and the interlocked counters.
using System.Collections.Generic;
using System.Threading;

internal partial class Module1
{
    internal abstract unsafe class HandleDevice
    {
        internal abstract uint Write(byte* data, uint count);
        internal abstract uint Read(byte* buffer, uint count);
    }

    internal static readonly Dictionary<nint, HandleDevice> HandleDevices = new();

    internal static unsafe int WriteFile(nint h, void* buffer, uint count, uint* written, void* overlapped)
    {
        if (!HandleDevices.TryGetValue(h, out var device))
        {
            *written = 0;
            return 0;
        }
        *written = device.Write((byte*)buffer, count);
        return 1;
    }

    internal static unsafe int ReadFile(nint h, void* buffer, uint count, uint* read, void* overlapped)
    {
        if (!HandleDevices.TryGetValue(h, out var device))
        {
            *read = 0;
            return 0;
        }
        *read = device.Read((byte*)buffer, count);
        return 1;
    }

    internal static int CloseHandle(nint h) => HandleDevices.Remove(h) | HostEvents.Remove(h) | ThreadHandles.Remove(h) ? 1 : 0;

    // Events and threads of the program, registered under their handle or id by whoever makes them.
    internal static readonly Dictionary<nint, EventWaitHandle> HostEvents = new();
    internal static readonly Dictionary<uint, Thread> HostThreads = new();
    static readonly Dictionary<nint, Thread> ThreadHandles = new();

    internal static int PulseEvent(nint h)
    {
        if (!HostEvents.TryGetValue(h, out var e))
            return 0;
        e.Set();
        e.Reset();
        return 1;
    }

    internal static int ResetEvent(nint h) => HostEvents.TryGetValue(h, out var e) && e.Reset() ? 1 : 0;

    internal static nint OpenThread(uint access, int inheritHandle, uint threadId)
    {
        if (!HostThreads.TryGetValue(threadId, out var thread))
            return 0;
        nint h = NewHostHandle();
        ThreadHandles[h] = thread;
        return h;
    }

    // WAIT_OBJECT_0 (0) once the object is signalled, WAIT_TIMEOUT (0x102) if not in time,
    // WAIT_FAILED for an unknown handle.
    internal static uint WaitForSingleObject(nint h, uint ms)
    {
        int timeout = ms == 0xFFFFFFFF ? Timeout.Infinite : (int)ms;
        if (ThreadHandles.TryGetValue(h, out var thread))
            return thread.Join(timeout) ? 0u : 0x102u;
        if (HostEvents.TryGetValue(h, out var e))
            return e.WaitOne(timeout) ? 0u : 0x102u;
        return 0xFFFFFFFF;
    }

    internal static int TerminateThread(nint h, uint exitCode)
    {
        if (!ThreadHandles.TryGetValue(h, out var thread))
            return 0;
        thread.Abort();
        return 1;
    }

    internal static void Sleep(uint ms) => Thread.Sleep((int)ms);

    internal static void Sleep(int ms) => Thread.Sleep(ms);

    internal static unsafe int InterlockedIncrement(int* value) => Interlocked.Increment(ref *value);

    internal static unsafe int InterlockedDecrement(int* value) => Interlocked.Decrement(ref *value);

    // No library of the host's is mapped or can be loaded here: each lookup fails as for a
    // missing file.
    internal static unsafe HINSTANCE__* GetModuleHandleW(char* name) => null;

    internal static unsafe HINSTANCE__* LoadLibraryW(char* name) => null;
}
