/*
 * Provides a global lock that can be tested, created and disposed, two exit lists set up in
 * 256-byte unmanaged blocks, and a way to turn method tokens of this module into native function
 * pointers. Exit-list setup runs only when AllocGlobalLock succeeds.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1 {
    [DebuggerStepThrough, SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GlobalLock()
    {
        bool locked = false;
        // The lock is entered only if it is initialized, so a false result means nothing was taken
        // and the caller has nothing to release.
        if (IsGlobalLockInitialized())
        {
            EnterGlobalLock();
            locked = true;
        }
        return locked;
    }

    [SecurityCritical, DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AllocGlobalLock()
    {
        InitializeGlobalLock();
        return IsGlobalLockInitialized();
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static void DeallocGlobalLock()
    {
        DisposeGlobalLock();
    }

    [SecurityCritical, DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        int result = 0;
        if (AllocGlobalLock())
        {
            IntPtr block = Marshal.AllocHGlobal(256);
            // Begin and end start at the same encoded address, so the list starts with no entries;
            // when the lock cannot be allocated no block is made and 0 is returned.
            __onexitbegin_m = (delegate*<void>*)EncodePointer(block.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32ul;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static int _initatexit_app_domain()
    {
        if (AllocGlobalLock())
        {
            IntPtr block = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(block.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32ul;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle() => typeof(e.ThisModule).Module.ModuleHandle;

    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        ModuleHandle module = GetThisModuleHandle();
        // The pointer is never called: its value is cast down to an int, resolved as a metadata
        // token in this module, and the runtime entry point of that method is returned.
        RuntimeMethodHandle method = module.ResolveMethodHandle((int)(nint)methodToken);
        IntPtr pointer = method.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }
}
