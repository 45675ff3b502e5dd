// Stands in for the C runtime of the mixed-mode build: its heap (kept below 4 GiB, since the
// program keeps pointers in ints), the module start-up and atexit machinery, and the few
// string, COM-support and STL helpers the code calls.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using CrtImplementationDetails;

internal partial class Module1
{
    [DllImport("libc", EntryPoint = "mmap")]
    static extern unsafe void* mmap(void* addr, nuint length, int prot, int flags, int fd, nint offset);

    [DllImport("libc", EntryPoint = "munmap")]
    static extern unsafe int munmap(void* addr, nuint length);

    static readonly Dictionary<nint, nuint> HeapBlocks = new();

    // Each block is its own zero-filled anonymous mapping, taken with MAP_32BIT so its address
    // fits the program's 32-bit pointer slots.
    internal static unsafe void* OperatorNew(uint size)
    {
        nuint length = size == 0 ? 1 : size;
        void* p = mmap(null, length, 3, 0x02 | 0x20 | 0x40, -1, 0);
        if (p == (void*)-1)
            return null;
        lock (HeapBlocks)
            HeapBlocks[(nint)p] = length;
        return p;
    }

    internal static unsafe void OperatorDelete(void* p)
    {
        nuint length;
        lock (HeapBlocks)
        {
            if (p == null || !HeapBlocks.TryGetValue((nint)p, out length))
                return;
            HeapBlocks.Remove((nint)p);
        }
        munmap(p, length);
    }

    internal static unsafe void OperatorDeleteArray(sbyte* p) => OperatorDelete(p);

    internal static unsafe void delete(void* p) => OperatorDelete(p);

    internal static unsafe void delete(int p) => OperatorDelete((void*)(uint)p);

    internal static unsafe void* malloc(uint size) => OperatorNew(size);

    internal static unsafe void free(uint p) => OperatorDelete((void*)p);

    // The start-up state of the module: the CRT's fields.
    internal static uint __native_dllmain_reason = 0xFFFFFFFF, __native_vcclrit_reason = 0xFFFFFFFF;
    internal static __enative_startup_state __native_startup_state;
    internal static int CurrentDomainUninitialized, CurrentDomainInitialized, AllDomainsCount, AtExitLockRefCount;
    internal static bool IsDefaultDomain, InitializedPerProcess, InitializedNative, InitializedNativeFromCCTOR;
    internal static Progress.State InitProgress, UnloadProgress, LoadProgress, RegisterProgress;
    internal static unsafe void* AtExitLockHandle;
    // The atexit lists (begin, end) of function pointers. Mono cannot load a pointer-to-function-
    // pointer type, so they are kept as void*.
    internal static unsafe void* __onexitbegin_m, __onexitend_m, __onexitbegin_app_domain, __onexitend_app_domain;
    internal static uint __exit_list_size, __exit_list_size_app_domain;

    // The module has per-process initializers: its two file-scope registrars.
    internal static bool HasPerProcess() => true;

    // The native part of the module is its process atexit list.
    internal static bool HasNative() => true;

    internal static unsafe void InitializeDefaultDomain()
    {
        if (HasNative() && !InitializedNative)
        {
            __native_startup_state = __enative_startup_state.__initializing;
            _initatexit_m();
            __native_startup_state = __enative_startup_state.__initialized;
            InitializedNative = true;
            InitializedNativeFromCCTOR = true;
        }
        if (HasPerProcess() && !InitializedPerProcess)
        {
            RegisterExitHandler();
            RegisterFileScopeDestructor();
            InitializedPerProcess = true;
        }
    }

    internal static unsafe void InitializeLanguageSupport(LanguageSupport* a)
    {
        IsDefaultDomain = AppDomain.CurrentDomain.IsDefaultAppDomain();
        if (IsDefaultDomain)
            InitializeDefaultAppDomain(a);
        _initatexit_app_domain();
        InitializeUninitializer(a);
        CurrentDomainInitialized = 1;
    }

    internal static unsafe void UninitializeDefaultDomain() => RunExitCleanup(null);

    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        AppDomain.CurrentDomain.DomainUnload += handler;
        AppDomain.CurrentDomain.ProcessExit += handler;
    }

    internal static void ThrowModuleLoadException(string message, Exception inner) => throw new ModuleLoadException(message, inner);

    internal static void ThrowNestedModuleLoadException(Exception inner, Exception nested) =>
        throw new ModuleLoadException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", inner) { Nested = nested };

    internal static unsafe void AtExitLockSet(object value)
    {
        AtExitLockHandle = (void*)GCHandle.ToIntPtr(GCHandle.Alloc(value));
    }

    internal static unsafe object AtExitLockGet() => AtExitLockHandle == null ? null : GCHandle.FromIntPtr((nint)AtExitLockHandle).Target;

    internal static unsafe void AtExitLockDestruct()
    {
        if (AtExitLockHandle != null)
            GCHandle.FromIntPtr((nint)AtExitLockHandle).Free();
        AtExitLockHandle = null;
    }

    internal static unsafe void* _encode_pointer(void* p) => p;

    // The lists were sized as 32 entries of 4 bytes; an entry here takes sizeof(void*), so a list
    // grows when its bytes are used up.
    static unsafe int AddExitEntry(ref void* begin, ref void* end, ref uint size, delegate*<void> function)
    {
        if (begin == null)
            return -1;
        long count = (void**)end - (void**)begin;
        if ((count + 1) * sizeof(void*) > size * 4L)
        {
            begin = (void*)Marshal.ReAllocHGlobal((nint)begin, (nint)(size * 8L));
            end = (void**)begin + count;
            size *= 2;
        }
        *(void**)end = function;
        end = (void**)end + 1;
        return 0;
    }

    // The entries run last registered first, then the list is freed.
    static unsafe void RunExitEntries(ref void* begin, ref void* end)
    {
        if (begin == null)
            return;
        while (end > begin)
        {
            end = (void**)end - 1;
            ((delegate*<void>)*(void**)end)();
        }
        Marshal.FreeHGlobal((nint)begin);
        begin = end = null;
    }

    internal static unsafe int _atexit_m(delegate*<void> function)
    {
        TryEnterLock();
        try { return AddExitEntry(ref __onexitbegin_m, ref __onexitend_m, ref __exit_list_size, function); }
        finally { TryExitLock(); }
    }

    internal static unsafe void _exit_callback() => RunExitEntries(ref __onexitbegin_m, ref __onexitend_m);

    internal static unsafe void _app_exit_callback() => RunExitEntries(ref __onexitbegin_app_domain, ref __onexitend_app_domain);

    internal static void _cexit()
    {
        Console.Out.Flush();
        Console.Error.Flush();
    }

    internal static void _invalid_parameter_noinfo() => throw new ArgumentException("Invalid parameter passed to a C runtime function.");

    internal static void _com_issue_error(int hr) => throw new COMException(null, hr);

    internal static unsafe int wcscpy_s(char* destination, uint size, char* source)
    {
        uint n = 0;
        while (source[n] != 0)
            if (++n >= size)
            {
                destination[0] = '\0';
                return 34;
            }
        for (uint i = 0; i <= n; i++)
            destination[i] = source[i];
        return 0;
    }

    // The arguments follow the 32-bit layout (4 bytes each); %d %i %u %x %X %c %s and %% are
    // formatted, widths and flags are not.
    internal static unsafe int _vswprintf(char* buffer, char* format, sbyte* args)
    {
        var text = new System.Text.StringBuilder();
        for (char* f = format; *f != 0; f++)
        {
            if (*f != '%' || *++f == '%') { text.Append(*f); continue; }
            int value = *(int*)args;
            args += 4;
            text.Append(*f switch
            {
                'u' => ((uint)value).ToString(),
                'x' => value.ToString("x"),
                'X' => value.ToString("X"),
                'c' => ((char)value).ToString(),
                's' => new string((char*)(uint)value),
                _ => value.ToString(),
            });
        }
        for (int i = 0; i < text.Length; i++)
            buffer[i] = text[i];
        buffer[text.Length] = '\0';
        return text.Length;
    }

    // std::string::c_str of the 32-bit layout: the text is inline at +0 while the capacity at
    // +20 is below 16, else +0 holds its pointer.
    internal static unsafe sbyte* basic_string_c_str(std.basic_string* s) => *(uint*)((nint)s + 20) < 16 ? (sbyte*)s : (sbyte*)*(uint*)s;

    // std::list::insert(where, first, last): a copy of each node's value (4 bytes at +8) goes in
    // before where; the list keeps its head at +4 and its size at +8, a node its next at +0 and
    // its previous at +4.
    internal static unsafe void NodeList_Insert(std.NodeList* list, std.NodeList.NodeIteratorB position, std.NodeList.NodeIteratorB first, std.NodeList.NodeIteratorB last, std.forward_iterator_tag tag)
    {
        uint where = *(uint*)((nint)(&position) + 4);
        for (uint node = *(uint*)((nint)(&first) + 4); node != *(uint*)((nint)(&last) + 4); node = *(uint*)node)
        {
            uint added = (uint)OperatorNew(12u);
            uint prev = *(uint*)(where + 4);
            *(uint*)added = where;
            *(uint*)(added + 4) = prev;
            *(int*)(added + 8) = *(int*)(node + 8);
            *(uint*)prev = added;
            *(uint*)(where + 4) = added;
            (*(uint*)((nint)list + 8))++;
        }
    }
}

namespace CrtImplementationDetails
{
    internal sealed class ModuleLoadException : Exception
    {
        internal Exception Nested;
        internal ModuleLoadException(string message, Exception inner) : base(message, inner) { }
    }
}
