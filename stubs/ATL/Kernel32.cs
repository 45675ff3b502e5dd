// Stands in for kernel32: files and ports as devices registered under handles, modules, Sleep
// and the interlocked counters.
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

    internal static int CloseHandle(nint h) => HandleDevices.Remove(h) ? 1 : 0;

    internal static void Sleep(uint ms) => Thread.Sleep((int)ms);

    internal static unsafe int InterlockedIncrement(int* value) => Interlocked.Increment(ref *value);

    internal static unsafe int InterlockedDecrement(int* value) => Interlocked.Decrement(ref *value);

    // No library of the host's is mapped or can be loaded here: each lookup fails as for a
    // missing file.
    internal static unsafe HINSTANCE__* GetModuleHandleW(char* name) => null;

    internal static unsafe HINSTANCE__* LoadLibraryW(char* name) => null;
}
