// Stand-in: the parts of the Windows C runtime start-up and of the C++ standard library that the
// module's own code calls but that the native half of the program held. The native entries behind
// them (new, delete, EncodePointer ...) come from stubs/crt.c, built to libcrt.so.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using b;
using Native;
using std;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Marks the method that runs when the assembly is loaded; net48 does not declare it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

/// <summary>
/// How far one start-up stage of the module has come.
/// </summary>
internal enum Progress
{
    NotStarted,
    Started,
    Finished
}

internal enum __scrt_native_startup_state
{
    uninitialized,
    initializing,
    initialized
}

/// <summary>
/// Holds the handle whose target is the message of the start-up stage being run.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct LanguageSupport
{
}

/// <summary>
/// Names the module for getModuleHandle.
/// </summary>
internal class ThisModule
{
}

internal class ModuleLoadException : Exception
{
    public ModuleLoadException(string message) : base(message)
    {
    }

    public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

internal class ModuleLoadExceptionHandlerException : ModuleLoadException
{
    public Exception NestedException { get; }

    public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
    {
        NestedException = nestedException;
    }
}

/// <summary>
/// Runs the module's uninitialize handlers, newest first and once, when the process exits or,
/// outside the default domain, when the domain unloads.
/// </summary>
internal class ModuleUninitializer
{
    internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

    private readonly Stack<EventHandler> handlers = new Stack<EventHandler>();

    private ModuleUninitializer()
    {
        AppDomain.CurrentDomain.ProcessExit += runHandlers;
        if (!AppDomain.CurrentDomain.IsDefaultAppDomain())
        {
            AppDomain.CurrentDomain.DomainUnload += runHandlers;
        }
    }

    internal void AddHandler(EventHandler handler)
    {
        lock (handlers)
        {
            handlers.Push(handler);
        }
    }

    private void runHandlers(object sender, EventArgs e)
    {
        lock (handlers)
        {
            while (handlers.Count > 0)
            {
                handlers.Pop()(sender, e);
            }
        }
    }
}

internal partial class Module1
{
    /// <summary>The per-process stage is done.</summary>
    internal static bool perProcessInitialized;

    /// <summary>The native stage is done.</summary>
    internal static bool nativeInitialized;

    /// <summary>
    /// The native C runtime was started by this module. It stays false: the process's own runtime
    /// is running.
    /// </summary>
    internal static bool nativeRuntimeStarted;

    /// <summary>The native start-up state has been recorded.</summary>
    internal static bool nativeStateSet;

    /// <summary>Domains using the module.</summary>
    internal static int domainCount;

    /// <summary>Process exit list: encoded begin and end, and its size in entries.</summary>
    internal static unsafe void** __onexitbegin_m;
    internal static unsafe void** __onexitend_m;
    internal static uint __exit_list_size_m;

    /// <summary>No DllMain call has been made.</summary>
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

    internal static __scrt_native_startup_state __scrt_current_native_startup_state;

    /**
     *   The module's start, as the module constructor does on Windows.
     **/
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static unsafe void startModule()
    {
        LanguageSupport languageSupport;
        Module1.constructLanguageSupport(&languageSupport);
        try
        {
            Module1.initialize(&languageSupport);
        }
        finally
        {
            Module1.destroyLanguageSupport(&languageSupport);
        }
    }

    /**
     *   Runs the start-up stages in order.
     **/
    internal static unsafe void initializeStages(LanguageSupport* languageSupport)
    {
        Module1.initializedVtables = Progress.Started;
        Module1.initializedVtables = Progress.Finished;

        Module1.isDefaultDomain = AppDomain.CurrentDomain.IsDefaultAppDomain();
        if (Module1.isDefaultDomain)
        {
            Module1.initializeDefaultDomain(languageSupport);
        }

        Module1.initializedNative = Progress.Started;
        Module1.nativeInitialized = true;
        Module1.initializedNative = Progress.Finished;

        Module1.initializedPerProcess = Progress.Started;
        Module1._initatexit_m();
        Module1.perProcessInitialized = true;
        Module1.initializedPerProcess = Progress.Finished;

        Module1.initializedPerAppDomain = Progress.Started;
        Module1._initatexit_app_domain();
        Module1.initializedPerAppDomain = Progress.Finished;

        Module1.initializeUninitializer(languageSupport);
        Module1.initialized = 1;
    }

    internal static void setNativeState()
    {
        Module1.__scrt_current_native_startup_state = __scrt_native_startup_state.initialized;
        Module1.nativeStateSet = true;
    }

    internal static unsafe void uninitializeProcess()
    {
        Module1.uninitializeDefaultDomain(null);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isPerProcessStarted()
    {
        return Module1.initializedPerProcess != Progress.NotStarted;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isNativeStarted()
    {
        return Module1.initializedNative != Progress.NotStarted;
    }

    internal static unsafe void _exit_callback()
    {
        fixed (void*** begin = &Module1.__onexitbegin_m, end = &Module1.__onexitend_m)
        {
            Module1.runExitList(begin, end);
        }
    }

    internal static unsafe void _app_exit_callback()
    {
        fixed (void*** begin = &Module1.__onexitbegin_app_domain, end = &Module1.__onexitend_app_domain)
        {
            Module1.runExitList(begin, end);
        }
    }

    /**
     *   Calls the functions of an exit list, newest first, then frees the list.
     **/
    private static unsafe void runExitList(void*** begin, void*** end)
    {
        void** first = (void**)Module1.DecodePointer(*begin);
        void** last = (void**)Module1.DecodePointer(*end);
        while (last > first)
        {
            last--;
            ((delegate*<void>)*last)();
        }
        Marshal.FreeHGlobal(new IntPtr(first));
        *begin = (void**)Module1.EncodePointer(null);
        *end = *begin;
    }

    internal static unsafe void allocateLockHandle(object value)
    {
        Module1.lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    internal static unsafe object getLockObject()
    {
        if (Module1.lockHandle == null)
        {
            return null;
        }
        return GCHandle.FromIntPtr(new IntPtr(Module1.lockHandle)).Target;
    }

    internal static unsafe void freeLockHandle()
    {
        if (Module1.lockHandle != null)
        {
            GCHandle.FromIntPtr(new IntPtr(Module1.lockHandle)).Free();
            Module1.lockHandle = null;
        }
    }

    /**
     *   Releases one reference-counted pointer.
     **/
    internal static unsafe void releasePointer(RefCountedPointer* pointer)
    {
        RefCountedPointer.Release(pointer);
    }

    /**
     *   Assigns count characters of right, from pos on, to left.
     **/
    internal static unsafe NativeStringBuffer* assignSubstring(NativeStringBuffer* left, NativeStringBuffer* right, uint pos, uint count)
    {
        uint size = *(uint*)((byte*)right + 16);
        if (pos > size)
        {
            fixed (byte* message = outOfRangeMessage)
            {
                Module1.throwOutOfRange((sbyte*)message);
            }
        }
        if (count > size - pos)
        {
            count = size - pos;
        }
        return NativeStringBuffer.assign(left, NativeStringBuffer.data(right) + pos, count);
    }

    private static readonly byte[] outOfRangeMessage = System.Text.Encoding.ASCII.GetBytes("invalid string position\0");

    /**
     *   Frees the heap buffer of s when built and the buffer is on the heap, then leaves an
     *   inline string of newSize characters.
     **/
    internal static unsafe void tidyString(NativeStringBuffer* s, [MarshalAs(UnmanagedType.U1)] bool built, uint newSize)
    {
        uint* capacity = (uint*)((byte*)s + 20);
        if (built && *capacity >= 16u)
        {
            sbyte* buffer = NativeStringBuffer.data(s);
            Module1.deallocate(buffer, *capacity + 1u, 1u);
        }
        *capacity = 15u;
        *(uint*)((byte*)s + 16) = newSize;
        ((sbyte*)s)[newSize] = 0;
    }

    /**
     *   Destroys a string; flag 1 also deletes the string itself.
     **/
    internal static unsafe void destroyString(NativeStringBuffer* s, uint flags)
    {
        Module1.tidyString(s, true, 0u);
        if ((flags & 1u) != 0u)
        {
            Module1.delete(s);
        }
    }

    /**
     *   Destroys both strings of a pair.
     **/
    internal static unsafe void destroyStringPair(gs* pair, uint flags)
    {
        Module1.destroyString((NativeStringBuffer*)pair, 0u);
        Module1.destroyString((NativeStringBuffer*)((byte*)pair + 24), 0u);
    }

    /**
     *   Frees the vector held by a cr.
     **/
    internal static unsafe void destroyVector(cr* value, uint flags)
    {
        // Only the byte size counts for deallocate, so the vector is freed as bytes.
        Module1.tidyVector((dg*)value);
    }

    /**
     *   Tidies the string buffer of the string stream whose ios part is given.
     **/
    internal static unsafe void tidyStringBuffer(bw* ios)
    {
        // Assumed: the 64-byte string buffer lies just before the ios part.
        Module1.tidyStringBuffer((cx*)((byte*)ios - 64));
    }

    /**
     *   Grows a vector of pointers so that count more fit, by half again or to what is needed.
     **/
    internal static unsafe void growVector(cn* vector, uint count)
    {
        byte* begin = (byte*)*(uint*)vector;
        uint size = (uint)((byte*)*(uint*)((byte*)vector + 4) - begin) / 4u;
        uint capacity = (uint)((byte*)*(uint*)((byte*)vector + 8) - begin) / 4u;
        uint newCapacity = capacity + capacity / 2u;
        if (newCapacity < size + count)
        {
            newCapacity = size + count;
        }
        byte* storage = (byte*)Module1.allocate(newCapacity, 4u, true);
        if (size != 0u)
        {
            Module1.memmove(storage, begin, size * 4u);
        }
        if (begin != null)
        {
            Module1.deallocate(begin, capacity, 4u);
        }
        // Storage comes from Module1.allocate, below 2 GB, so each address fits 4 bytes.
        *(uint*)vector = (uint)(ulong)storage;
        *(uint*)((byte*)vector + 4) = (uint)(ulong)(storage + size * 4u);
        *(uint*)((byte*)vector + 8) = (uint)(ulong)(storage + newCapacity * 4u);
    }

    /**
     *   Buys the head node of a tree: linked to itself, black and nil.
     **/
    internal static unsafe void* allocateHeadNode(dm* tree)
    {
        byte* head = (byte*)Module1.allocate(1u, 44u, true);
        uint address = (uint)(ulong)head;
        *(uint*)head = address;
        *(uint*)(head + 4) = address;
        *(uint*)(head + 8) = address;
        head[12] = 1;
        head[13] = 1;
        return head;
    }
}
