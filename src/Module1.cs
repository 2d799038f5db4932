/*
 * Bridges a native engine and the managed runtime. It declares imports from the C runtime, Win32
 * and native engine code, and reimplements container, string and buffer helpers that read raw
 * memory at fixed byte offsets; the move helpers hand storage over and empty the source. It
 * forwards client networking calls to the ClientServices singleton and keeps module load and
 * unload state. initialize counts the domain and keeps a failure message in a GCHandle, and
 * domainUnload and cleanup undo that count. A reference-counted monitor lock guards the encoded
 * exit lists that _atexit_helper appends to. Pointers live in 4-byte slots throughout.
 */
#pragma warning disable 626

using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using b;
using Native;
using pugi;
using sfs;
using SmartFoxClient;
using std;
using sys;

internal partial class Module1
{
    /// <summary>
    /// Each [FixedAddressValueType] static keeps one fixed storage location, so its address stays
    /// stable for the life of the domain. This one is put back to Progress.NotStarted by
    /// resetInitializedVtables.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress initializedVtables;

    /// <summary>
    /// Set to 1 by the first domainUnload that passes its check; the Interlocked.Exchange on it
    /// makes the unload body run at most once, and resetUninitialized puts it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int uninitialized;

    /// <summary>
    /// Returned to Progress.NotStarted by resetInitializedNative.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress initializedNative;

    /// <summary>
    /// domainUnload does nothing while this is 0; resetInitialized clears it.
    /// </summary>
    [FixedAddressValueType]
    internal static int initialized;

    /// <summary>
    /// Returned to Progress.NotStarted by resetInitializedPerProcess.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress initializedPerProcess;

    /// <summary>
    /// Cleared to false by resetIsDefaultDomain.
    /// </summary>
    [FixedAddressValueType]
    internal static bool isDefaultDomain;

    /// <summary>
    /// Returned to Progress.NotStarted by resetInitializedPerAppDomain.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress initializedPerAppDomain;

    /// <summary>
    /// Encoded end pointer of the app-domain exit list; _initatexit_app_domain sets it equal to the
    /// begin pointer, so a new list holds no entries.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void** __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value for the shared lock object, where null means no handle is stored.
    /// getLockHandle turns it back into a GCHandle, and setLockObject clears it before a new one is
    /// stored.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* lockHandle;

    /// <summary>
    /// Number of references taken through addLockReference. It is zeroed when the lock object is
    /// created, and releaseLockReference frees the handle when it falls back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int lockReferenceCount;

    /// <summary>
    /// Capacity of the app-domain exit list in 4-byte entries, set to 32 by _initatexit_app_domain
    /// to match its 128-byte block.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// Encoded start of the app-domain exit list block, allocated with Marshal.AllocHGlobal by
    /// _initatexit_app_domain.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void** __onexitbegin_app_domain;

    /// <summary>
    /// Decodes a pointer stored through EncodePointer; _atexit_helper decodes both list ends before
    /// using them and encodes them again afterwards.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* DecodePointer(void *_Ptr);

    /// <summary>
    /// Encodes a pointer before it is stored in the exit list fields, so those fields never hold
    /// the raw block address.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    public static extern unsafe void* EncodePointer(void *_Ptr);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint _WinMainCRTStartup();

    /// <summary>
    /// Reached when an allocation returns null or when deallocate finds an inconsistent header; the
    /// helpers here call it instead of returning an error code.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "_invalid_parameter_noinfo_noreturn", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _invalid_parameter_noinfo_noreturn();


    /// <summary>
    /// C runtime conversion from a null-terminated sbyte buffer to int; strtol below also reports
    /// where parsing stopped and takes a radix.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "atoi", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int atoi(sbyte *p0);

    /// <summary>
    /// C runtime hooks used by C++ exception handling: size query, throw, rethrow detection, object
    /// registration and unregistration, and filtering.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "__CxxQueryExceptionSize", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    internal static extern int __CxxQueryExceptionSize();


    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "_CxxThrowException", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo *p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "strtol", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int strtol(sbyte *p0, sbyte **p1, int p2);


    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "__CxxDetectRethrow", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);


    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "__CxxUnregisterExceptionObject", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport("msvcrt.dll", EntryPoint = "_errno", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int* _errno();

    [DllImport("msvcrt.dll", EntryPoint = "__CxxExceptionFilter", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    /// <summary>
    /// Three overloads of delete. The sized and debug forms carry only Unmanaged flags, while the
    /// single-pointer form is imported from msvcrt.dll and is the one deallocate calls.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void *p0, int p1, sbyte *p2, int p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void *p0, uint p1);

    [DllImport("msvcrt.dll")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void *p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void main_kill();


    /// <summary>
    /// These raise native length, range, argument and allocation errors; allocate calls
    /// throwBadAlloc when a byte count would overflow 32 bits.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "throwLengthError", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void throwLengthError(sbyte *p0);


    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "throwOutOfRange", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void throwOutOfRange(sbyte *p0);


    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "throwInvalidArgument", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void throwInvalidArgument(sbyte *p0);


    [DllImport("msvcrt.dll", EntryPoint = "throwBadAlloc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void throwBadAlloc();

    /// <summary>
    /// Native engine start, per-frame tick and shutdown; main_init takes a count, an array of sbyte
    /// strings and an int, and returns a one-byte bool.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool main_init(int p0, sbyte **p1, int p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(uint p0, int p1, sbyte *p2, int p3);

    [DllImport("msvcrt.dll")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(uint p0);


    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "__CxxRegisterExceptionObject", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);


    /// <summary>
    /// memmove handles overlapping source and destination, so both copyRange overloads work even
    /// when the ranges overlap.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "memmove", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern void main_tick();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void deleteArray(void *p0, uint p1);


    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "__std_exception_destroy", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data *p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* newArray(uint p0, int p1, sbyte *p2, int p3);

    /// <summary>
    /// File helpers wrap a native file object: construct, open for reading or writing, query its
    /// size, read or write a byte buffer, close and destroy.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe File* constructFile(File *p0, sbyte *p1, [MarshalAs(UnmanagedType.U1)] bool p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void closeFile(File *p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool isFileOpen(File *p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void destroyFile(File *p0);

    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe bool openFile(File *p0, sbyte *p1, uint p2, [MarshalAs(UnmanagedType.U1)] bool p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool readFile(File *p0, byte *p1, uint p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe uint getFileSize(File *p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeStringBuffer* replaceString(NativeStringBuffer *p0, NativeStringBuffer *p1, NativeStringBuffer *p2, NativeStringBuffer *p3, NativeStringBuffer *p4, [MarshalAs(UnmanagedType.U1)] bool p5);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void deleteArray(void *p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void setEngineWidth(EngineSDL *p0, int p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void setEngineHeight(EngineSDL *p0, int p1);


    /// <summary>
    /// Win32 conversions between UTF-16 text and multibyte code pages.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("KERNEL32.dll", EntryPoint = "WideCharToMultiByte", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char *p2, int p3, sbyte *p4, int p5, sbyte *p6, int *p7);


    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("KERNEL32.dll", EntryPoint = "MultiByteToWideChar", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int MultiByteToWideChar(uint p0, uint p1, sbyte *p2, int p3, char *p4, int p5);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void postDataEvent(SimpleDataEvents *p0, SimpleDataEvents.Event *p1);


    /// <summary>
    /// Stream and stream-buffer routines declared ThisCall, so the first pointer is the object the
    /// routine acts on. tidyStringBuffer uses the get and put area calls to find and release an
    /// owned buffer.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "destroyStream", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    internal static extern unsafe void destroyStream(cy *p0);


    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "destroyStreamBuffer", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void destroyStreamBuffer(da *p0);

  
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "destroyIos", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    internal static extern unsafe void destroyIos(db *p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "constructStream", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe cy* constructStream(cy *p0, da *p1, int p2);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "setPutArea", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void setPutArea(da *p0, sbyte *p1, sbyte *p2);
  
    [DllImport("msvcrt.dll", EntryPoint = "endOfPutArea", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* endOfPutArea(da *p0);
  
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "setGetArea", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    internal static extern unsafe void setGetArea(da *p0, sbyte *p1, sbyte *p2, sbyte *p3);
    
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "endOfGetArea", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* endOfGetArea(da *p0);
    
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "putPointer", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    internal static extern unsafe sbyte* putPointer(da *p0);
 
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "getPointer", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* getPointer(da *p0);
    
    [DllImport("msvcrt.dll", EntryPoint = "beginOfPutArea", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* beginOfPutArea(da *p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "beginOfGetArea", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* beginOfGetArea(da *p0);

    [DllImport("msvcrt.dll", EntryPoint = "constructIos", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe db* constructIos(db *p0);

    [DllImport("msvcrt.dll", EntryPoint = "constructStreamBuffer", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe da* constructStreamBuffer(da *p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern void setRandomSeed(uint p0);

    /// <summary>
    /// Typed reads and writes of named values on a node passed by value; each getter also takes a
    /// default value of its own type.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int getXmlInt(xml_node p0, sbyte *p1, int p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long getXmlLong(xml_node p0, sbyte *p1, long p2);
   
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe NativeStringBuffer* getXmlString(NativeStringBuffer *p0, xml_node p1, sbyte *p2, NativeStringBuffer *p3);
  
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void setXmlInt(xml_node p0, sbyte *p1, int p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void setXmlLong(xml_node p0, sbyte *p1, long p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void setXmlString(xml_node p0, sbyte *p1, sbyte *p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void setXmlString(xml_node p0, sbyte *p1, NativeStringBuffer *p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe File* constructFile(File *p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool openFileForWrite(File *p0, sbyte *p1, [MarshalAs(UnmanagedType.U1)] bool p2, [MarshalAs(UnmanagedType.U1)] bool p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void writeFile(File *p0, byte *p1, uint p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void setLoggingEnabled([MarshalAs(UnmanagedType.U1)] bool p0);

    /// <summary>
    /// Native XML document lifecycle and navigation: construct, reset, destroy, load a buffer into
    /// a parse result, test success, and read or append child and sibling nodes.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe xml_document* constructXmlDocument(xml_document *p0);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void resetXmlDocument(xml_document *p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void destroyXmlDocument(xml_document *p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe xml_parse_result* loadXmlBuffer(xml_document *p0, xml_parse_result *p1, void *p2, uint p3, uint p4, xml_encoding p5);

    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe bool isParseSuccessful(xml_parse_result *p0);

    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe bool isXmlNodeEmpty(xml_node *p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe xml_node* getXmlChild(xml_node *p0, xml_node *p1, sbyte *p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe xml_node* getXmlChild(xml_node *p0, xml_node *p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe xml_node* appendXmlChild(xml_node *p0, xml_node *p1, sbyte *p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe xml_node* getNextXmlSibling(xml_node *p0, xml_node *p1, sbyte *p2);

    /// <summary>
    /// Output stream state, width, fill, tie, flush and character output routines, all ThisCall on
    /// the stream object.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "isStreamGood", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool isStreamGood(ios_base *p0);
 
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "getStreamState", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    internal static extern unsafe int getStreamState(ios_base *p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "streamWidth", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe long streamWidth(ios_base *p0);
    
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "streamWidth", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long streamWidth(ios_base *p0, long p1);
    
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "writeInt", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe cz* writeInt(cz *p0, int p1);

    [DllImport("msvcrt.dll", EntryPoint = "getFillChar", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte getFillChar(db *p0);

    [DllImport("msvcrt.dll", EntryPoint = "getStreamBuffer", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe da* getStreamBuffer(db *p0);

    [DllImport("msvcrt.dll", EntryPoint = "setStreamState", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void setStreamState(db *p0, int p1, [MarshalAs(UnmanagedType.U1)] bool p2);

    [DllImport("msvcrt.dll", EntryPoint = "flushStream", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe cz* flushStream(cz *p0);
    
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "finishOutput", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    internal static extern unsafe void finishOutput(cz *p0);
   
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "getTiedStream", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe cz* getTiedStream(db *p0);
   
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "putChar", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int putChar(da *p0, sbyte p1);
   
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "putChars", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe long putChars(da *p0, sbyte *p1, long p2);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "isExceptionUncaught", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    internal static extern bool isExceptionUncaught();

    /// <summary>
    /// Message receiver lifecycle and delivery into the native message system.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe MsgReceiver* constructMsgReceiver(MsgReceiver *p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void destroyMsgReceiver(MsgReceiver *p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void receiveMessage(MsgReceiver *p0, MsgBase *p1, int p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void* _getFiberPtrId();


    /// <summary>
    /// uninitializeDefaultDomain calls _cexit only when the native runtime was started.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcrt.dll", EntryPoint = "_cexit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _cexit();


    [DllImport("KERNEL32.dll", EntryPoint = "Sleep", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("msvcrt.dll", EntryPoint = "abort", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();


    [DllImport("msvcrt.dll", EntryPoint = "__FrameUnwindFilter", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS *p0);

    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern bool _Init_thread_wait(uint p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern void _Init_thread_notify();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_unlock();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern void _Init_thread_lock();


    [DllImport("msvcrt.dll", EntryPoint = "terminate", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void terminate();
    
    /// <summary>
    /// Readers for named values in a native object wrapper. The scalar getters take a default of
    /// their own type, and the string, array and object getters take an extra pointer of their
    /// result type besides the key.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void destroySFSObject(SFSObjectWrapper *p0);
 
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe SFSBaseData* getSFSData(SFSObjectWrapper *p0, NativeStringBuffer *p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool getSFSBool(SFSObjectWrapper *p0, NativeStringBuffer *p1, [MarshalAs(UnmanagedType.U1)] bool p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe float getSFSFloat(SFSObjectWrapper *p0, NativeStringBuffer *p1, float p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double getSFSDouble(SFSObjectWrapper *p0, NativeStringBuffer *p1, double p2);
    
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe short getSFSShort(SFSObjectWrapper *p0, NativeStringBuffer *p1, short p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int getSFSInt(SFSObjectWrapper *p0, NativeStringBuffer *p1, int p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long getSFSLong(SFSObjectWrapper *p0, NativeStringBuffer *p1, long p2);
  
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe NativeStringBuffer* getSFSString(SFSObjectWrapper *p0, NativeStringBuffer *p1, NativeStringBuffer *p2, NativeStringBuffer *p3);
  
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe dh* getSFSIntArray(SFSObjectWrapper *p0, dh *p1, NativeStringBuffer *p2, dh *p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe dg* getSFSByteArray(SFSObjectWrapper *p0, dg *p1, NativeStringBuffer *p2, dg *p3);
   
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe cw* getSFSStringArray(SFSObjectWrapper *p0, cw *p1, NativeStringBuffer *p2, cw *p3);
   
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe RefCountedPointer* getSFSObject(SFSObjectWrapper *p0, RefCountedPointer *p1, NativeStringBuffer *p2);
    
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SFSArrayWrapper* getSFSArray(SFSObjectWrapper *p0, NativeStringBuffer *p1);
 
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe SFSArrayWrapper* copySFSArray(SFSArrayWrapper *p0, SFSArrayWrapper *p1);

    /// <summary>
    /// Returns null for a zero count without allocating. Otherwise it checks _Count*_Sz for 32-bit
    /// overflow and either allocates exactly that many bytes or, for aligned requests of at least
    /// 4096 bytes, over-allocates. In that case it returns a 32-byte-aligned address whose
    /// preceding 4 bytes hold the raw pointer for deallocate.
    /// </summary>
    internal static unsafe void* allocate(uint _Count, uint _Sz, [MarshalAs(UnmanagedType.U1)] bool _Try_aligned_allocation)
    {
        void* ptr = null;
        if (_Count != 0u)
        {
            // The product is computed before the overflow check but is only used once that check
            // has passed.
            uint num = _Count * _Sz;
            // Dividing the maximum by _Sz keeps the check itself from overflowing; for _Sz 8 the
            // largest accepted _Count is 536870911.
            if (uint.MaxValue / _Sz < _Count)
            {
                Module1.throwBadAlloc();
            }
            // Only large aligned requests take the padded path. deallocate uses the same 4096-byte
            // threshold to decide whether to read the stored raw pointer, so the two must agree.
            if (_Try_aligned_allocation && 4096u <= num)
            {
                // The 35 extra bytes cover up to 31 bytes of alignment slack plus the 4-byte slot
                // for the raw pointer. If the addition wraps, the sum is not above num and the
                // request fails.
                uint num2 = num + 35u;
                if (num2 <= num)
                {
                    Module1.throwBadAlloc();
                }
                uint num3 = (uint)Module1.@new(num2);
                if (num3 == 0u)
                {
                    Module1._invalid_parameter_noinfo_noreturn();
                }
                // Rounds up to the next multiple of 32 past raw+4. For a raw block at 4100,
                // (4100+35) & ~31 gives 4128, leaving 28 bytes below it, and 4100 is written at
                // 4124.
                ptr = (void*)(num3 + 35u & 4294967264u);
                *(int*)((uint)ptr - 4u) = (int)num3;
            }
            else
            {
                // Small or unaligned requests use the plain allocation with no header.
                ptr = (void*)Module1.@new(num);
                if (ptr == null)
                {
                    Module1._invalid_parameter_noinfo_noreturn();
                }
            }
        }
        return ptr;
    }

    /// <summary>
    /// Undoes allocate. For blocks of at least 4096 bytes it reads the raw pointer stored 4 bytes
    /// below _Ptr, checks that _Ptr is 32-byte aligned and that the gap is 4 to 35 bytes, then
    /// frees the raw pointer; smaller blocks are freed directly. _Count and _Sz must match the
    /// values given to allocate, and large blocks must have come from its aligned path.
    /// </summary>
    internal static unsafe void deallocate(void* _Ptr, uint _Count, uint _Sz)
    {
        if (_Count > uint.MaxValue / _Sz)
        {
            Module1._invalid_parameter_noinfo_noreturn();
        }
        if (4096u <= _Count * _Sz)
        {
            if (((uint)_Ptr & 31u) != 0L)
            {
                Module1._invalid_parameter_noinfo_noreturn();
            }
            // With the example from allocate, address 4124 holds 4100, the gap is 28, and 4100 is
            // the address freed.
            uint num = (uint)(*(int*)((uint)_Ptr - 4u));
            if (!(num < (uint)_Ptr))
            {
                Module1._invalid_parameter_noinfo_noreturn();
            }
            uint num2 = (uint)((int)((uint)_Ptr - num));
            if (4u > num2)
            {
                Module1._invalid_parameter_noinfo_noreturn();
            }
            if (num2 > 35u)
            {
                Module1._invalid_parameter_noinfo_noreturn();
            }
            _Ptr = (void*)num;
        }
        Module1.delete(_Ptr);
    }

    /// <summary>
    /// Each getTypeId overload returns a static value chosen only by the static type of its
    /// argument; the pointer itself is never read.
    /// </summary>
    internal static unsafe int getTypeId(bv* P_0)
    {
        return jc;
    }

    internal static unsafe int getTypeId(bu* P_0)
    {
        return qj;
    }

    internal static unsafe int getTypeId(bt* P_0)
    {
        return tf;
    }

    internal static unsafe int getTypeId(bs* P_0)
    {
        return kl;
    }

    internal static unsafe int getTypeId(br* P_0)
    {
        return qc;
    }

    internal static unsafe int getTypeId(bq* P_0)
    {
        return nx;
    }

    internal static unsafe int getTypeId(bp* P_0)
    {
        return kt;
    }

    internal static unsafe int getTypeId(bo* P_0)
    {
        return np;
    }

    internal static unsafe int getTypeId(bn* P_0)
    {
        return js;
    }

    internal static unsafe int getTypeId(bz* P_0)
    {
        return iy;
    }

    internal static unsafe int getTypeId(bl* P_0)
    {
        return jh;
    }

    internal static unsafe int getTypeId(bk* P_0)
    {
        return qw;
    }

    internal static unsafe int getTypeId(ca* P_0)
    {
        return mr;
    }

    internal static unsafe int getTypeId(bh* P_0)
    {
        return jt;
    }

    internal static unsafe void releaseObject(RefCountedPointer* P_0)
    {
        Module1.releasePointer(P_0);
    }

    /// <summary>
    /// Guards against self-assignment, then copies from position 0 with the largest possible count
    /// into _Left. It returns _Left so calls can chain.
    /// </summary>
    internal static unsafe NativeStringBuffer* assignString(NativeStringBuffer* _Left, NativeStringBuffer* _Right)
    {
        if (_Left != _Right)
        {
            Module1.assignSubstring(_Left, _Right, 0u, uint.MaxValue);
        }
        return _Left;
    }

    /// <summary>
    /// Move-assign: _Left is tidied first, releasing what it held, and then takes over _Right's
    /// contents through moveString. The self check matters because tidying _Left would otherwise
    /// destroy the source before it is read.
    /// </summary>
    internal static unsafe NativeStringBuffer* moveAssignString(NativeStringBuffer* _Left, NativeStringBuffer* _Right)
    {
        if (_Left != _Right)
        {
            Module1.tidyString(_Left, true, 0u);
            Module1.moveString(_Left, _Right);
        }
        return _Left;
    }

    internal static unsafe void releaseBuffer(df._Bxty* P_0)
    {
    }

    /// <summary>
    /// Compares two byte ranges lexicographically as unsigned bytes and returns -1, 0 or 1. Only
    /// the shorter length is scanned; if all those bytes match, the shorter range ranks first. For
    /// example, "ab" (2) against "abc" (3) matches 2 bytes, then 2 &lt; 3 yields -1. Two empty
    /// ranges compare equal.
    /// </summary>
    internal static unsafe int compareChars(sbyte* _Left, uint _Left_size, sbyte* _Right, uint _Right_size)
    {
        uint val = (_Left_size < _Right_size) ? _Left_size : _Right_size;
        for (uint i = 0u; i < val; i++)
        {
            // Reading through byte* makes values 128 to 255 rank above ASCII rather than below, as
            // signed sbyte values would.
            byte left = ((byte*)_Left)[i];
            byte right = ((byte*)_Right)[i];
            if (left < right)
            {
                return -1;
            }
            if (left > right)
            {
                return 1;
            }
        }
        if (_Left_size < _Right_size)
        {
            return -1;
        }
        return (_Left_size > _Right_size) ? 1 : 0;
    }

    /// <summary>
    /// Moves the string at _Right into _Left and then resets _Right. When the word at offset 20 is
    /// below 16, the length at offset 16 plus one byte is copied from the object itself. Otherwise
    /// only the first word, a pointer, is handed over and zeroed in _Right so _Right no longer
    /// refers to that storage. Offsets 16 and 20 are then copied, and _Right is tidied without
    /// release.
    /// </summary>
    internal static unsafe void moveString(NativeStringBuffer* _Left, NativeStringBuffer* _Right)
    {
        if ((uint)(*(int*)((uint)_Right + 20u)) < 16u)
        {
            // For example, a length of 5 copies 6 bytes: the text plus one byte.
            int num = *(int*)((uint)_Right + 16u) + 1;
            if (num != 0)
            {
                Module1.memmove((void*)_Left, (void*)_Right, (uint)num);
            }
        }
        else
        {
            if (_Left != null)
            {
                *(int*)_Left = *(int*)_Right;
            }
            *(int*)_Right = 0;
        }
        *(int*)((uint)_Left + 16u) = *(int*)((uint)_Right + 16u);
        *(int*)((uint)_Left + 20u) = *(int*)((uint)_Right + 20u);
        Module1.tidyString(_Right, false, 0u);
    }

    /// <summary>
    /// Treats the three words at P_0 as begin, end and capacity-end. It frees the block for
    /// capacity-end minus begin one-byte elements and zeroes all three words, so a second call does
    /// nothing; an object whose begin is 0 is left untouched.
    /// </summary>
    internal static unsafe void tidyVector(dg* P_0)
    {
        uint num = (uint)(*(int*)P_0);
        if (num != 0u)
        {
            Module1.deallocate((void*)num, (uint)(*(int*)((uint)P_0 + 8u)) - num, 1u);
            *(int*)P_0 = 0;
            *(int*)((uint)P_0 + 4u) = 0;
            *(int*)((uint)P_0 + 8u) = 0;
        }
    }

    /// <summary>
    /// Same as the byte version but with 4-byte elements: the byte span is shifted right by 2, so
    /// begin 1000 and capacity-end 1040 release 10 elements.
    /// </summary>
    internal static unsafe void tidyVector(dh* P_0)
    {
        uint num = (uint)(*(int*)P_0);
        if (num != 0u)
        {
            Module1.deallocate((void*)num, (uint)((int)((uint)(*(int*)((uint)P_0 + 8u)) - num) >> 2), 4u);
            *(int*)P_0 = 0;
            *(int*)((uint)P_0 + 4u) = 0;
            *(int*)((uint)P_0 + 8u) = 0;
        }
    }

    /// <summary>
    /// vectorBegin and vectorEnd write the first or second word into the caller's slot and return
    /// that slot.
    /// </summary>
    internal static unsafe an* vectorEnd(dg* P_0, an* P_1)
    {
        *(int*)P_1 = *(int*)((uint)P_0 + 4u);
        return P_1;
    }

    internal static unsafe an* vectorBegin(dg* P_0, an* P_1)
    {
        *(int*)P_1 = *(int*)P_0;
        return P_1;
    }

    internal static unsafe ao* vectorEnd(dh* P_0, ao* P_1)
    {
        *(int*)P_1 = *(int*)((uint)P_0 + 4u);
        return P_1;
    }

    internal static unsafe ao* vectorBegin(dh* P_0, ao* P_1)
    {
        *(int*)P_1 = *(int*)P_0;
        return P_1;
    }

    internal static unsafe void destroyPointer(dy* P_0, sbyte** P_1)
    {
    }

    internal static unsafe void destroyVector(cw* P_0)
    {
        Module1.tidyVector(P_0);
    }

    /// <summary>
    /// Destroys each 24-byte element from begin up to end with destroyString, then frees the block
    /// sized from capacity-end and zeroes the three words.
    /// </summary>
    internal static unsafe void tidyVector(cw* P_0)
    {
        uint num = (uint)(*(int*)P_0);
        if (num != 0u)
        {
            NativeStringBuffer* ptr = (NativeStringBuffer*)(*(int*)((uint)P_0 + 4u));
            NativeStringBuffer* ptr2 = (NativeStringBuffer*)num;
            if (ptr2 != ptr)
            {
                do
                {
                    Module1.destroyString(ptr2, 0u);
                    ptr2 = (NativeStringBuffer*)((uint)ptr2 + 24u);
                }
                while (ptr2 != ptr);
            }
            num = (uint)(*(int*)P_0);
            // Capacity is the byte span divided by 24, so a span of 240 bytes releases 10
            // elements.
            Module1.deallocate((void*)num, (uint)((*(int*)((uint)P_0 + 8u) - (int)num) / 24), 24u);
            *(int*)P_0 = 0;
            *(int*)((uint)P_0 + 4u) = 0;
            *(int*)((uint)P_0 + 8u) = 0;
        }
    }

    internal static unsafe void releaseAllocator(de* P_0)
    {
    }

    /// <summary>
    /// Ignores the Playback pointer and tells the ReplayInterface singleton to refresh its methods
    /// from the UI.
    /// </summary>
    internal static unsafe void updateReplayMethods(Playback* P_0)
    {
        ReplayInterface.instance().updateMethodsFromUI();
    }

    /// <summary>
    /// The freeHeadNode overloads free the single node referenced by the first word; the size
    /// passed must match the one the node was allocated with, 64 bytes here.
    /// </summary>
    internal static unsafe void freeHeadNode(go* P_0)
    {
        Module1.deallocate((void*)(*(int*)P_0), 1u, 64u);
    }

    internal static unsafe gq* containerHead(gn* P_0, gq* P_1)
    {
        *(int*)P_1 = *(int*)P_0;
        return P_1;
    }

    /// <summary>
    /// Frees a chain of 64-byte nodes. Starting at _Rootnode, it recurses into the node at offset
    /// 8, follows the pointer at offset 0, destroys the pair at offset 16 and frees the node. It
    /// repeats until it reaches a node whose byte at offset 13 is nonzero, and that node is not
    /// freed. Recursion depth grows with offset-8 chains, while offset-0 chains are handled by the
    /// loop.
    /// </summary>
    internal static unsafe void eraseTree(gn* P_0, gp* _Rootnode)
    {
        gp* ptr = (gp*)_Rootnode;
        if (*(sbyte*)((uint)_Rootnode + 13u) == 0)
        {
            do
            {
                // The next pointer is read after the recursive call but before the current node is
                // freed, since the node's memory is gone after deallocate.
                Module1.eraseTree(P_0, (gp*)(*(int*)((uint)ptr + 8u)));
                ptr = (gp*)(*(int*)ptr);
                Module1.destroyStringPair((gs*)((uint)_Rootnode + 16u), 0u);
                Module1.deallocate((void*)_Rootnode, 1u, 64u);
                _Rootnode = ptr;
            }
            while (*(sbyte*)((uint)ptr + 13u) == 0);
        }
    }

    internal static unsafe void delete(void* A_0, void* A_1)
    {
    }

    /// <summary>
    /// The buffer part at offset 104 is tidied first, releasing any owned storage, and then the
    /// base object at the same address is destroyed.
    /// </summary>
    internal static unsafe void destroyStringStream(bw* P_0)
    {
        bw* ptr = (bw*)((uint)P_0 + 104u);
        Module1.tidyStringBuffer(ptr);
        Module1.destroyIos((db*)ptr);
    }

    /// <summary>
    /// Tears down the two saver blocks at offsets 464 and 136, in that order. For each, the XML
    /// document at offset 120 inside it is destroyed before the file at its start. Six words from
    /// offset 56 to 76 are then zeroed.
    /// </summary>
    internal static unsafe void destroyPlayback(Playback* P_0)
    {
        XmlLogSaver* ptr = (XmlLogSaver*)((uint)P_0 + 464u);
        Module1.destroyXmlDocument((xml_document*)((uint)ptr + 120u));
        Module1.destroyFile((File*)ptr);
        XmlLogSaver* ptr2 = (XmlLogSaver*)((uint)P_0 + 136u);
        Module1.destroyXmlDocument((xml_document*)((uint)ptr2 + 120u));
        Module1.destroyFile((File*)ptr2);
        *(int*)((uint)P_0 + 56u) = 0;
        *(int*)((uint)P_0 + 60u) = 0;
        *(int*)((uint)P_0 + 64u) = 0;
        *(int*)((uint)P_0 + 68u) = 0;
        *(int*)((uint)P_0 + 72u) = 0;
        *(int*)((uint)P_0 + 76u) = 0;
    }

    /// <summary>
    /// The containerHead overloads copy the container's first word into the caller's slot and
    /// return that slot.
    /// </summary>
    internal static unsafe cq* containerHead(cs* P_0, cq* P_1)
    {
        *(int*)P_1 = *(int*)P_0;
        return P_1;
    }

    internal static unsafe ae* containerHead(ct* P_0, ae* P_1)
    {
        *(int*)P_1 = *(int*)P_0;
        return P_1;
    }

    internal static unsafe cu* containerHead(cv* P_0, cu* P_1)
    {
        *(int*)P_1 = *(int*)P_0;
        return P_1;
    }

    /// <summary>
    /// Frees a 36-byte node; the overload below frees 20 bytes.
    /// </summary>
    internal static unsafe void freeHeadNode(dc* P_0)
    {
        Module1.deallocate((void*)(*(int*)P_0), 1u, 36u);
    }

    internal static unsafe void freeHeadNode(dd* P_0)
    {
        Module1.deallocate((void*)(*(int*)P_0), 1u, 20u);
    }

    /// <summary>
    /// Bit 0 of the word at offset 60 marks that this object owns its buffer, and only then is the
    /// block freed. The block runs from the start of the get area to the end of the put area, or to
    /// the end of the get area if there is no put pointer. In every case both areas are cleared,
    /// offset 56 is zeroed and bit 0 is dropped, so a second call frees nothing.
    /// </summary>
    internal static unsafe void tidyStringBuffer(cx* P_0)
    {
        if ((*(int*)((uint)P_0 + 60u) & 1) != 0)
        {
            sbyte* end;
            if (Module1.putPointer((da*)P_0) != null)
            {
                end = Module1.endOfPutArea((da*)P_0);
            }
            else
            {
                end = Module1.endOfGetArea((da*)P_0);
            }
            // For example, a get area beginning at 2000 and a put area ending at 2064 free 64
            // one-byte elements.
            uint num = (uint)((int)((uint)end - (uint)Module1.beginOfGetArea((da*)P_0)));
            Module1.deallocate((void*)Module1.beginOfGetArea((da*)P_0), num, 1u);
        }
        Module1.setGetArea((da*)P_0, null, null, null);
        Module1.setPutArea((da*)P_0, null, null);
        *(int*)((uint)P_0 + 56u) = 0;
        *(int*)((uint)P_0 + 60u) = *(int*)((uint)P_0 + 60u) & -2;
    }

    /// <summary>
    /// Frees one 36-byte node; the container pointer is not used.
    /// </summary>
    internal static unsafe void freeNode(dv* P_0, du* _Pnode)
    {
        Module1.deallocate((void*)_Pnode, 1u, 36u);
    }

    /// <summary>
    /// Builds flags from _Mode bit by bit: 4 unless bit 1 is set, plus 2 unless bit 2 is set, plus
    /// 8 when bit 8 is set, and plus 16 when bit 4 is set. For example, _Mode 0 gives 6, _Mode 3
    /// gives 0, _Mode 4 gives 22 and _Mode 9 gives 10.
    /// </summary>
    internal static unsafe int getBufferState(cx* P_0, int _Mode)
    {
        int result = 0;
        int num;
        if ((_Mode & 1) != 0)
        {
            num = result;
        }
        else
        {
            num = 4;
        }
        result = num;
        if ((_Mode & 2) == 0)
        {
            result |= 2;
        }
        if ((_Mode & 8) != 0)
        {
            result |= 8;
        }
        if ((_Mode & 4) != 0)
        {
            result |= 16;
        }
        return result;
    }

    /// <summary>
    /// Destroys the element held at offset 16 of the node, then frees the node's 28 bytes; the
    /// container argument is not used.
    /// </summary>
    internal static unsafe void destroyNode(cs* P_0, dp* _Newnode)
    {
        Module1.destroyVector((cr*)((uint)_Newnode + 16u), 0u);
        Module1.deallocate((void*)_Newnode, 1u, 28u);
    }

    /// <summary>
    /// Replaces the managed client singleton. An existing instance is disconnected first, then a
    /// new ClientServices with a fresh SFSClientHandler and false is installed. The native
    /// SFSClient pointer is not read.
    /// </summary>
    internal static unsafe void resetClient(SFSClient* P_0)
    {
        if (ClientServices.Instance != null)
        {
            ClientServices.Instance.Disconnect();
        }
        ClientServices.Instance = new ClientServices(new SFSClientHandler(), false);
    }

    /// <summary>
    /// This and the other forwarding methods below use ClientServices.Instance without a null
    /// check, so an instance must already exist, such as the one resetClient creates. Native
    /// strings are converted with ManagedUtilities before the call.
    /// </summary>
    internal static unsafe void connect(SFSClient* P_0, NativeStringBuffer* server, int port)
    {
        ClientServices.Instance.Connect(ManagedUtilities.ConvertToManagedString(server), port);
    }

    internal static unsafe void disconnect(SFSClient* P_0)
    {
        ClientServices.Instance.Disconnect();
    }

    /// <summary>
    /// Forwards to loginWithParams and drops the SFSClient pointer.
    /// </summary>
    internal static unsafe void login(SFSClient* P_0, NativeStringBuffer* username, NativeStringBuffer* password, NativeStringBuffer* zone, SFSObjectWrapper* @params)
    {
        Module1.loginWithParams(username, password, zone, @params);
    }

    internal static unsafe void logout(SFSClient* P_0)
    {
        ClientServices.Instance.Logout();
    }

    internal static unsafe void keepAlive(SFSClient* P_0)
    {
        ClientServices.Instance.KeepAlive();
    }

    internal static unsafe void send(SFSClient* P_0, NativeStringBuffer* request, SFSObjectWrapper* @params)
    {
        Module1.sendRequest(P_0, request, @params);
    }

    /// <summary>
    /// A zero float at offset 16 of the native client is replaced by 0.001 before each send, so
    /// after any send that field is nonzero; a nonzero value is left alone. The parameters are
    /// converted before the request name.
    /// </summary>
    internal static unsafe void sendRequest(SFSClient* P_0, NativeStringBuffer* request, SFSObjectWrapper* @params)
    {
        if (*(float*)((uint)P_0 + 16u) == 0f)
        {
            *(float*)((uint)P_0 + 16u) = 0.001f;
        }
        Sfs2X.Entities.Data.SFSObject data = ManagedUtilities.ConvertToManagedSFSObject(@params);
        ClientServices.Instance.SendRequest(ManagedUtilities.ConvertToManagedString(request), data);
    }

    /// <summary>
    /// Converts the three native strings and the extra parameter object to managed values, then
    /// calls Login on the current instance.
    /// </summary>
    internal static unsafe void loginWithParams(NativeStringBuffer* username, NativeStringBuffer* password, NativeStringBuffer* zone, SFSObjectWrapper* additionalParams)
    {
        string userName = ManagedUtilities.ConvertToManagedString(username);
        string passwordText = ManagedUtilities.ConvertToManagedString(password);
        string zoneName = ManagedUtilities.ConvertToManagedString(zone);
        Sfs2X.Entities.Data.SFSObject data = ManagedUtilities.ConvertToManagedSFSObject(additionalParams);
        ClientServices.Instance.Login(userName, passwordText, zoneName, data);
    }

    /// <summary>
    /// The update message is ignored; each call just drives the managed client's FixedUpdate.
    /// </summary>
    internal static unsafe void fixedUpdate(SFSClient* P_0, sys.msg.MsgUpdate* P_1)
    {
        ClientServices.Instance.FixedUpdate();
    }

    internal static unsafe void leaveRoom(SFSClient* P_0)
    {
        ClientServices.Instance.LeaveRoom();
    }

    internal static unsafe void onAttach(bx* P_0)
    {
    }

    internal static unsafe void onDetach(bx* P_0)
    {
    }

    /// <summary>
    /// Carries both the exception that stopped loading and one raised later during cleanup;
    /// nestedException is null when the later failure was not an Exception.
    /// </summary>
    internal static void throwNestedLoadException(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void throwLoadException(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void throwLoadException(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds handler to the uninitializer's list; initializeUninitializer registers domainUnload
    /// this way.
    /// </summary>
    internal static void registerUninitializeHandler(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Builds a Guid from 16 raw bytes: a 4-byte field, two 2-byte fields and eight single bytes,
    /// read in order from offsets 0 through 15 to match the Guid constructor's arguments.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Guid toGuid(_GUID* P_0)
    {
        return new Guid((uint)(*(int*)P_0), *(ushort*)((uint)P_0 + 4u), *(ushort*)((uint)P_0 + 6u), *(byte*)((uint)P_0 + 8u), *(byte*)((uint)P_0 + 9u), *(byte*)((uint)P_0 + 10u), *(byte*)((uint)P_0 + 11u), *(byte*)((uint)P_0 + 12u), *(byte*)((uint)P_0 + 13u), *(byte*)((uint)P_0 + 14u), *(byte*)((uint)P_0 + 15u));
    }

    /// <summary>
    /// True only when the stored native startup reason is greater than 1.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        return Module1.__scrt_native_dllmain_reason > 1u;
    }

    /// <summary>
    /// Ignores cookie and returns 0.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe int doNothing(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True when per-process startup began but did not finish, or when native startup began, did
    /// not finish, and the native startup state is still uninitialized; &amp;&amp; binds before ||.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    [SecuritySafeCritical]
    internal static bool needsUninitialization()
    {
        return Module1.isPerProcessStarted() && !Module1.perProcessInitialized || Module1.isNativeStarted() && !Module1.nativeInitialized && Module1.__scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isNativeStateSet()
    {
        return Module1.nativeStateSet;
    }

    /// <summary>
    /// The reset methods put each load-state field back to its zero, false or NotStarted value.
    /// </summary>
    internal static void resetInitialized()
    {
        Module1.initialized = 0;
    }

    internal static void resetUninitialized()
    {
        Module1.uninitialized = 0;
    }

    internal static void resetIsDefaultDomain()
    {
        Module1.isDefaultDomain = false;
    }

    internal static void resetInitializedPerAppDomain()
    {
        Module1.initializedPerAppDomain = Progress.NotStarted;
    }

    internal static void resetInitializedPerProcess()
    {
        Module1.initializedPerProcess = Progress.NotStarted;
    }

    internal static void resetInitializedVtables()
    {
        Module1.initializedVtables = Progress.NotStarted;
    }

    internal static void resetInitializedNative()
    {
        Module1.initializedNative = Progress.NotStarted;
    }

    /// <summary>
    /// Stores the default-domain failure message before setting native state, so a failure inside
    /// setNativeState is reported with that message.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe void initializeDefaultDomain(LanguageSupport* P_0)
    {
        Module1.setHandleTarget((hc*)P_0, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        Module1.setNativeState();
    }

    /// <summary>
    /// Records its own failure message, then registers domainUnload so that unload runs the exit
    /// callbacks and, for the last domain, process teardown.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void initializeUninitializer(LanguageSupport* _this)
    {
        Module1.setHandleTarget((hc*)_this, "The C++ module failed to load during registration for the unload events.\n");
        Module1.registerUninitializeHandler(new EventHandler(Module1.domainUnload));
    }

    [SecurityCritical]
    internal static void callAppExitCallbacks()
    {
        Module1._app_exit_callback();
    }

    /// <summary>
    /// Tears down in order: run the exit callbacks, mark per-process state uninitialized, and, only
    /// if the native runtime was started, run _cexit and reset the native startup state and flag.
    /// The cookie is unused and 0 is always returned.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int uninitializeDefaultDomain(void* cookie)
    {
        Module1._exit_callback();
        Module1.perProcessInitialized = false;
        if (Module1.nativeRuntimeStarted)
        {
            Module1._cexit();
            Module1.__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            Module1.nativeRuntimeStarted = false;
        }
        Module1.nativeInitialized = false;
        return 0;
    }

    /// <summary>
    /// Does its work at most once: only when initialized is nonzero and this call is the one that
    /// swaps uninitialized from 0 to 1. It then decrements domainCount and runs the app exit
    /// callbacks; only the call that brings domainCount to 0 uninitializes the process.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    [SecurityCritical]
    internal static void domainUnload(object sender, EventArgs e)
    {
        if (Module1.initialized != 0 && Interlocked.Exchange(ref Module1.uninitialized, 1) == 0)
        {
            // The decrement is taken before the callbacks run, so the last-domain decision rests
            // on this domain's own decrement.
            bool flag = Interlocked.Decrement(ref Module1.domainCount) == 0;
            Module1.callAppExitCallbacks();
            if (flag)
            {
                Module1.uninitializeProcess();
            }
        }
    }

    /// <summary>
    /// Rolls back the domain count taken by initialize after a load failure, using the same
    /// last-domain rule as domainUnload. Any failure here is rethrown as a nested load exception
    /// carrying the original innerException.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void cleanup(LanguageSupport* _this, Exception innerException)
    {
        try
        {
            bool flag = Interlocked.Decrement(ref Module1.domainCount) == 0;
            Module1.callAppExitCallbacks();
            if (flag)
            {
                Module1.uninitializeProcess();
            }
        }
        catch (Exception ex)
        {
            Module1.throwNestedLoadException(innerException, ex);
        }
        catch
        {
            Module1.throwNestedLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Allocates the GCHandle that holds the failure message; destroyLanguageSupport frees it, so
    /// each constructed object is paired with one destroy.
    /// </summary>
    [SecurityCritical]
    internal static unsafe LanguageSupport* constructLanguageSupport(LanguageSupport* result)
    {
        Module1.allocateHandle((hc*)result);
        return result;
    }

    [SecurityCritical]
    internal static unsafe void destroyLanguageSupport(LanguageSupport* _this)
    {
        Module1.freeHandle((hc*)_this);
    }

    /// <summary>
    /// Loads the module. The failure message is set before any work, and domainCount is incremented
    /// inside a finally so the increment and the incremented flag cannot be split by an
    /// asynchronous abort; then the stages run. On any failure, cleanup undoes the increment only
    /// if it happened, and a ModuleLoadException is thrown with the message the handle last held.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void initialize(LanguageSupport* _this)
    {
        bool incremented = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            Module1.setHandleTarget((hc*)_this, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The try block is empty so that the work happens in the finally block, which a
            // constrained region runs without interruption.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref Module1.domainCount);
                incremented = true;
            }
            Module1.initializeStages(_this);
        }
        catch (Exception ex)
        {
            if (incremented)
            {
                Module1.cleanup(_this, ex);
            }
            // getHandleTarget reads the most recent message, so a stage that stored its own text
            // is reported with that text rather than the generic one set above.
            Module1.throwLoadException(Module1.getHandleTarget((hc*)_this), ex);
        }
        catch
        {
            if (incremented)
            {
                Module1.cleanup(_this, null);
            }
            Module1.throwLoadException(Module1.getHandleTarget((hc*)_this), null);
        }
    }

    /// <summary>
    /// The first word of P_0 holds a GCHandle as a 32-bit int, and its target is read back as the
    /// stored string.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe string getHandleTarget(hc* P_0)
    {
        GCHandle gchandle = GCHandle.FromIntPtr(new IntPtr(*(int*)P_0));
        return (string)gchandle.Target;
    }

    /// <summary>
    /// Replaces the handle's target in place; the handle value in P_0 stays the same.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe hc* setHandleTarget(hc* P_0, string value)
    {
        GCHandle gchandle = GCHandle.FromIntPtr(new IntPtr(*(int*)P_0));
        gchandle.Target = value;
        return P_0;
    }

    /// <summary>
    /// Frees the GCHandle and zeroes the slot that held it.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void freeHandle(hc* P_0)
    {
        GCHandle gchandle = GCHandle.FromIntPtr(new IntPtr(*(int*)P_0));
        gchandle.Free();
        *(int*)P_0 = 0;
    }

    /// <summary>
    /// Allocates a handle with a null target and stores it in the first word; setHandleTarget later
    /// fills in the message.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe hc* allocateHandle(hc* P_0)
    {
        *(int*)P_0 = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToPointer();
        return P_0;
    }

    /// <summary>
    /// Returns the lock handle boxed as a GCHandle, or null when none is stored.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ValueType getLockHandle()
    {
        if (Module1.lockHandle != null)
        {
            return GCHandle.FromIntPtr(new IntPtr(Module1.lockHandle));
        }
        return null;
    }

    /// <summary>
    /// Clears lockHandle before allocateLockHandle stores a handle for the new object.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void setLockObject(object value)
    {
        Module1.lockHandle = null;
        Module1.allocateLockHandle(value);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isLockCreated()
    {
        return Module1.getLockObject() != null;
    }

    /// <summary>
    /// Creates the lock object on first use and restarts the count at 0 before counting this
    /// reference; the count is a plain increment, not an interlocked one.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void addLockReference()
    {
        if (!Module1.isLockCreated())
        {
            Module1.setLockObject(new object());
            Module1.lockReferenceCount = 0;
        }
        Module1.lockReferenceCount++;
    }

    /// <summary>
    /// Drops one reference. At 0 the lock handle is freed, and the next addLockReference creates a
    /// new object.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void releaseLockReference()
    {
        Module1.lockReferenceCount--;
        if (Module1.lockReferenceCount == 0)
        {
            Module1.freeLockHandle();
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void enterLock()
    {
        Monitor.Enter(Module1.getLockObject());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void exitLock()
    {
        Monitor.Exit(Module1.getLockObject());
    }

    /// <summary>
    /// Enters the monitor only if the lock exists and reports whether it did; _atexit_helper enters
    /// through this and leaves through tryExitLock in a finally.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool tryEnterLock()
    {
        bool result = false;
        if (Module1.isLockCreated())
        {
            Module1.enterLock();
            result = true;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool tryExitLock()
    {
        bool result = false;
        if (Module1.isLockCreated())
        {
            Module1.exitLock();
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Takes a lock reference and reports whether the lock now exists.
    /// </summary>
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    [SecurityCritical]
    internal static bool initializeLock()
    {
        Module1.addLockReference();
        return Module1.isLockCreated();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void releaseLock()
    {
        Module1.releaseLockReference();
    }

    /// <summary>
    /// Appends func to an exit list whose begin and end pointers are stored encoded and whose
    /// capacity counts 4-byte entries. Under the lock it decodes both ends, grows the block when it
    /// is full, writes func at the end, advances the end, and stores both pointers encoded again.
    /// It returns 0 when func was added, and -1 when func is null, no lock exists, or memory ran
    /// out.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, void*** __ponexitend_e, void*** __ponexitbegin_e)
    {
        int result = -1;
        if (func != null)
        {
            if (Module1.tryEnterLock())
            {
                bool added = false;
                try
                {
                    void** value = (void**)Module1.DecodePointer(*__ponexitbegin_e);
                    void** value2 = (void**)Module1.DecodePointer(*__ponexitend_e);
                    // This is the byte distance between the ends; shifted right by 2, it gives the
                    // number of entries already stored.
                    int num = (int)((byte*)value2 - (byte*)value);
                    // True once the stored count reaches the capacity: with capacity 32 and 32
                    // entries, 31 < 32 triggers growth.
                    if ((*__pexit_list_size - 1u) < (uint)num >> 2)
                    {
                        try
                        {
                            // Grows by the current byte size capped at 2048 bytes, and raises the
                            // entry capacity by the same amount capped at 512. From 32 entries,
                            // 128 bytes become 256 and the capacity becomes 64; from 600 entries,
                            // 2400 bytes become 4448 and the capacity becomes 1112.
                            uint num2 = *__pexit_list_size * 4u;
                            uint num3;
                            if (num2 < 2048u)
                            {
                                num3 = num2;
                            }
                            else
                            {
                                num3 = 2048u;
                            }
                            IntPtr block = Marshal.ReAllocHGlobal(new IntPtr(value), new IntPtr((int)(num2 + num3)));
                            // The end pointer is rebuilt from its saved byte offset, because
                            // ReAllocHGlobal may move the block.
                            value2 = (void**)((byte*)block.ToPointer() + num);
                            value = (void**)block.ToPointer();
                            uint val2 = *__pexit_list_size;
                            uint val3;
                            if (512u < val2)
                            {
                                val3 = 512u;
                            }
                            else
                            {
                                val3 = val2;
                            }
                            *__pexit_list_size = val2 + val3;
                        }
                        catch (OutOfMemoryException)
                        {
                            // If the doubled growth fails, a smaller increase of 8 bytes is tried,
                            // and the recorded size rises by the same 2 entries.
                            IntPtr block = Marshal.ReAllocHGlobal(new IntPtr(value), new IntPtr((int)(*__pexit_list_size * 4u + 8u)));
                            // The end pointer is again rebuilt relative to the new block.
                            value2 = (void**)((byte*)block.ToPointer() + ((byte*)value2 - (byte*)value));
                            value = (void**)block.ToPointer();
                            *__pexit_list_size = *__pexit_list_size + 2u;
                        }
                    }
                    *value2 = (void*)func;
                    // added is set only after func is written and the end advanced, so a failure
                    // before this point leaves the result at -1.
                    value2++;
                    added = true;
                    *__ponexitbegin_e = (void**)Module1.EncodePointer((void*)value);
                    *__ponexitend_e = (void**)Module1.EncodePointer((void*)value2);
                }
                catch (OutOfMemoryException)
                {
                }
                finally
                {
                    // The lock is released in every case, including when an allocation failure was
                    // swallowed.
                    Module1.tryExitLock();
                }
                if (added)
                {
                    result = 0;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Takes a lock reference and, only if a lock exists, allocates a 128-byte block for 32 entries
    /// and sets begin and end to the same encoded pointer, giving an empty list. Returns 1 on
    /// success and 0 otherwise.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        int result = 0;
        if (Module1.initializeLock())
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            Module1.__onexitbegin_m = (void**)Module1.EncodePointer((void*)intPtr);
            Module1.__onexitend_m = Module1.__onexitbegin_m;
            Module1.__exit_list_size_m = 32u;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Same setup for the app-domain list, except that it returns 1 even when no lock exists and no
    /// list was created.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        if (Module1.initializeLock())
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            Module1.__onexitbegin_app_domain = (void**)Module1.EncodePointer((void*)intPtr);
            Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
            Module1.__exit_list_size_app_domain = 32u;
        }
        return 1;
    }


    [DebuggerStepThrough]
    internal static ModuleHandle getModuleHandle()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the pointer value as a metadata method token, resolves it in this module, and returns
    /// the resulting native function pointer.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> resolveMethod(delegate*<void*> methodToken)
    {
        ModuleHandle moduleHandle = Module1.getModuleHandle();
        RuntimeMethodHandle o = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
        IntPtr functionPointer = o.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }

    /// <summary>
    /// Releases each element through tidyVector, which calls releasePointer on every 4-byte slot
    /// before freeing the block.
    /// </summary>
    internal static unsafe void destroySFSArray(SFSArrayWrapper* P_0)
    {
        Module1.tidyVector((cn*)P_0);
    }

    /// <summary>
    /// Moves the three words from _Right into _Left and zeroes _Right, so only _Left refers to the
    /// block afterwards; whatever _Left held before is overwritten without being released.
    /// </summary>
    internal static unsafe cw* moveVector(cw* _Left, cw* _Right)
    {
        *(int*)_Left = *(int*)_Right;
        *(int*)((uint)_Left + 4u) = *(int*)((uint)_Right + 4u);
        *(int*)((uint)_Left + 8u) = *(int*)((uint)_Right + 8u);
        *(int*)_Right = 0;
        *(int*)((uint)_Right + 4u) = 0;
        *(int*)((uint)_Right + 8u) = 0;
        return _Left;
    }

    internal static unsafe void destroyVector(dg* P_0)
    {
        Module1.tidyVector(P_0);
    }

    /// <summary>
    /// Same three-word transfer as the overload above.
    /// </summary>
    internal static unsafe dg* moveVector(dg* _Left, dg* _Right)
    {
        *(int*)_Left = *(int*)_Right;
        *(int*)((uint)_Left + 4u) = *(int*)((uint)_Right + 4u);
        *(int*)((uint)_Left + 8u) = *(int*)((uint)_Right + 8u);
        *(int*)_Right = 0;
        *(int*)((uint)_Right + 4u) = 0;
        *(int*)((uint)_Right + 8u) = 0;
        return _Left;
    }

    internal static unsafe void destroyVector(dh* P_0)
    {
        Module1.tidyVector(P_0);
    }

    internal static unsafe dh* moveVector(dh* _Left, dh* _Right)
    {
        *(int*)_Left = *(int*)_Right;
        *(int*)((uint)_Left + 4u) = *(int*)((uint)_Right + 4u);
        *(int*)((uint)_Left + 8u) = *(int*)((uint)_Right + 8u);
        *(int*)_Right = 0;
        *(int*)((uint)_Right + 4u) = 0;
        *(int*)((uint)_Right + 8u) = 0;
        return _Left;
    }

    internal static unsafe am* containerHead(cm* P_0, am* P_1)
    {
        *(int*)P_1 = *(int*)P_0;
        return P_1;
    }

    /// <summary>
    /// Zeroes both words, then stores a newly allocated head node in the first word; the second
    /// word stays 0.
    /// </summary>
    internal static unsafe bg* constructContainer(bg* P_0)
    {
        *(int*)P_0 = 0;
        *(int*)((uint)P_0 + 4u) = 0;
        *(int*)P_0 = (int)Module1.allocateHeadNode((dm*)P_0);
        return P_0;
    }

    internal static unsafe hh* vectorEnd(cn* P_0, hh* P_1)
    {
        *(int*)P_1 = *(int*)((uint)P_0 + 4u);
        return P_1;
    }

    internal static unsafe hh* vectorBegin(cn* P_0, hh* P_1)
    {
        *(int*)P_1 = *(int*)P_0;
        return P_1;
    }

    /// <summary>
    /// Appends a copy of the counted pointer at _Val, growing storage when end reaches
    /// capacity-end. Unless the copied pointer is null, the copy raises the referenced object's
    /// word at offset 4 by one; the end then advances by 4 bytes.
    /// </summary>
    internal static unsafe void pushBack(cn* P_0, RefCountedPointer* _Val)
    {
        int num = *(int*)((uint)P_0 + 4u);
        // If _Val lies inside the current elements, its index is saved first in case growVector
        // moves the storage, and the element is then re-addressed from the new begin. For example,
        // begin 1000 and _Val 1012 give index 3, which is read again at the new begin plus 12.
        if ((uint)_Val < (uint)num && !((uint)(*(int*)P_0) > (uint)_Val))
        {
            RefCountedPointer* ptr = (RefCountedPointer*)(*(int*)P_0);
            int num2 = (int)((uint)_Val - (uint)ptr >> 2);
            if (num == *(int*)((uint)P_0 + 8u))
            {
                Module1.growVector(P_0, 1u);
            }
            RefCountedPointer* ptr2 = (RefCountedPointer*)(num2 * 4u + *(int*)P_0);
            RefCountedPointer* ptr3 = (RefCountedPointer*)(*(int*)((uint)P_0 + 4u));
            RefCountedPointer* ptr4 = ptr3;
            bool flag = false;
            try
            {
                if (ptr3 == null)
                {
                    flag = true;
                }
                else
                {
                    int ptr5 = *(int*)ptr2;
                    *(int*)ptr3 = ptr5;
                    if (ptr5 == 0)
                    {
                        flag = true;
                    }
                    else
                    {
                        RefObj* ptr6 = (RefObj*)ptr5;
                        *(int*)((uint)ptr6 + 4u) = *(int*)((uint)ptr6 + 4u) + 1;
                        flag = true;
                    }
                }
            }
            finally
            {
                // delete runs in this finally only if the copy did not complete.
                if (!flag)
                {
                    Module1.delete((void*)ptr4, (void*)ptr3);
                }
            }
            *(int*)((uint)P_0 + 4u) = *(int*)((uint)P_0 + 4u) + 4;
            return;
        }
        // A _Val outside the storage is read directly, since growing does not touch it.
        if (num == *(int*)((uint)P_0 + 8u))
        {
            Module1.growVector(P_0, 1u);
        }
        RefCountedPointer* ptr7 = (RefCountedPointer*)(*(int*)((uint)P_0 + 4u));
        RefCountedPointer* ptr8 = ptr7;
        bool flag2 = false;
        try
        {
            if (ptr7 == null)
            {
                flag2 = true;
            }
            else
            {
                int ptr9 = *(int*)_Val;
                *(int*)ptr7 = ptr9;
                if (ptr9 == 0)
                {
                    flag2 = true;
                }
                else
                {
                    RefObj* ptr10 = (RefObj*)ptr9;
                    *(int*)((uint)ptr10 + 4u) = *(int*)((uint)ptr10 + 4u) + 1;
                    flag2 = true;
                }
            }
        }
        finally
        {
            if (!flag2)
            {
                Module1.delete((void*)ptr8, (void*)ptr7);
            }
        }
        *(int*)((uint)P_0 + 4u) = *(int*)((uint)P_0 + 4u) + 4;
    }

    internal static unsafe hg* vectorEnd(cw* P_0, hg* P_1)
    {
        *(int*)P_1 = *(int*)((uint)P_0 + 4u);
        return P_1;
    }

    internal static unsafe hg* vectorBegin(cw* P_0, hg* P_1)
    {
        *(int*)P_1 = *(int*)P_0;
        return P_1;
    }

    /// <summary>
    /// Frees a 44-byte head node.
    /// </summary>
    internal static unsafe void freeHeadNode(dm* P_0)
    {
        Module1.deallocate((void*)(*(int*)P_0), 1u, 44u);
    }

    /// <summary>
    /// Releases each 4-byte counted pointer from begin to end, then frees the whole capacity and
    /// zeroes the three words.
    /// </summary>
    internal static unsafe void tidyVector(cn* P_0)
    {
        uint num = (uint)(*(int*)P_0);
        if (num != 0u)
        {
            RefCountedPointer* ptr = (RefCountedPointer*)(*(int*)((uint)P_0 + 4u));
            RefCountedPointer* ptr2 = (RefCountedPointer*)num;
            if (ptr2 != ptr)
            {
                do
                {
                    Module1.releasePointer(ptr2);
                    ptr2 = (RefCountedPointer*)((uint)ptr2 + 4u);
                }
                while (ptr2 != ptr);
            }
            num = (uint)(*(int*)P_0);
            Module1.deallocate((void*)num, (uint)((int)((uint)(*(int*)((uint)P_0 + 8u)) - num) >> 2), 4u);
            *(int*)P_0 = 0;
            *(int*)((uint)P_0 + 4u) = 0;
            *(int*)((uint)P_0 + 8u) = 0;
        }
    }

    internal static unsafe dk* containerHead(cm* P_0, dk* P_1)
    {
        *(int*)P_1 = *(int*)P_0;
        return P_1;
    }

    /// <summary>
    /// Stores the string's address in the first word of P_0 and returns P_0.
    /// </summary>
    internal static unsafe eg* setTarget(eg* P_0, NativeStringBuffer* P_1)
    {
        *(int*)P_0 = (int)P_1;
        return P_0;
    }

    /// <summary>
    /// Copies the bytes from _First up to _Last into _Dest and returns the address just past the
    /// copy. For example, 10 bytes copied to 5000 return 5010, and an empty range copies nothing
    /// and returns _Dest.
    /// </summary>
    internal static unsafe sbyte* copyRange(sbyte* _First, sbyte* _Last, sbyte* _Dest)
    {
        uint num = (uint)((int)((uint)_Last - (uint)_First));
        Module1.memmove((void*)_Dest, (void*)_First, num);
        return (sbyte*)((int)num + (uint)_Dest);
    }

    /// <summary>
    /// Same for ints: the count is in bytes, so three ints move 12 bytes and the result is _Dest +
    /// 3.
    /// </summary>
    internal static unsafe int* copyRange(int* _First, int* _Last, int* _Dest)
    {
        uint num = (uint)((int)((uint)_Last - (uint)_First));
        Module1.memmove((void*)_Dest, (void*)_First, num);
        return (int*)((int)num + (uint)_Dest);
    }
}
