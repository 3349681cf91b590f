    internal unsafe partial class Module1
    {
        /// <summary>
        /// FixedAddressValueType keeps this static at one memory address for its whole lifetime, so
        /// a native pointer taken to it stays valid when the garbage collector runs. Every field
        /// below that carries the same attribute behaves this way. As an int it starts at 0 until
        /// something assigns it.
        /// </summary>
        [System.Runtime.CompilerServices.FixedAddressValueType()]
        internal static int guardState1;
        /// <summary>
        /// Holds a value of type e.Progress, fixed in place the same way as the other
        /// attribute-marked statics. It is separate storage from progress2, progress3 and
        /// progress4, so writing one leaves the other three unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.FixedAddressValueType()]
        internal static e.Progress progress1;
        /// <summary>
        /// A second e.Progress slot with its own fixed address, so a pointer to progress1 never
        /// aliases this field.
        /// </summary>
        [System.Runtime.CompilerServices.FixedAddressValueType()]
        internal static e.Progress progress2;
        /// <summary>
        /// A separate int from guardState1, starting at 0. Because its address is fixed, native
        /// code may keep a pointer to it and read or write it directly.
        /// </summary>
        [System.Runtime.CompilerServices.FixedAddressValueType()]
        internal static int guardState2;
        /// <summary>
        /// A bool static defaults to false, so any code that tests this flag sees false until some
        /// code sets it to true.
        /// </summary>
        [System.Runtime.CompilerServices.FixedAddressValueType()]
        internal static bool progressReady;
        /// <summary>
        /// A third independent e.Progress slot at a fixed address.
        /// </summary>
        [System.Runtime.CompilerServices.FixedAddressValueType()]
        internal static e.Progress progress3;
        /// <summary>
        /// The fourth e.Progress slot. Like the others, it starts as the type's default value until
        /// it is written.
        /// </summary>
        [System.Runtime.CompilerServices.FixedAddressValueType()]
        internal static e.Progress progress4;
        /// <summary>
        /// The type is a pointer to a run of managed-convention function pointers that take no
        /// arguments and return nothing; the plain delegate*&lt;void&gt; form uses the managed
        /// calling convention. The field starts null, so any walk over the entries must find it
        /// non-null first.
        /// </summary>
        [System.Runtime.CompilerServices.FixedAddressValueType()]
        internal static delegate*<void>* __onexitend_app_domain;
        /// <summary>
        /// An untyped native pointer that starts null. Whatever it refers to must be given a value
        /// before it is dereferenced, and the fixed address lets native code store into it.
        /// </summary>
        [System.Runtime.CompilerServices.FixedAddressValueType()]
        internal static void* nativeLock;
        /// <summary>
        /// A plain int that starts at 0, kept at a fixed address so native code can read or update
        /// it through a pointer.
        /// </summary>
        [System.Runtime.CompilerServices.FixedAddressValueType()]
        internal static int nativeState;
        /// <summary>
        /// A 64-bit unsigned count that starts at 0. Being unsigned, subtracting past zero wraps to
        /// 18446744073709551615 rather than going negative.
        /// </summary>
        [System.Runtime.CompilerServices.FixedAddressValueType()]
        internal static ulong __exit_list_size_app_domain;
        /// <summary>
        /// Has the same pointer-to-function-pointer type as __onexitend_app_domain and also starts
        /// null. Any code that treats the pair as a range needs both fields set consistently before
        /// it reads between them.
        /// </summary>
        [System.Runtime.CompilerServices.FixedAddressValueType()]
        internal static delegate*<void>* __onexitbegin_app_domain;
        /// <summary>
        /// Binds to the Win32 DecodePointer export, which reverses EncodePointer using a
        /// per-process value. A pointer must be decoded before it is called or dereferenced, and
        /// decoding a value that EncodePointer never produced gives a meaningless address. The
        /// ReliabilityContract declares the call usable inside constrained execution regions
        /// without corrupting state.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("KERNEL32.dll", EntryPoint="DecodePointer")]
        [System.Security.SecurityCriticalAttribute()]
        [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        public static extern void* DecodePointer(void* _Ptr);
        
        /// <summary>
        /// Binds to the Win32 EncodePointer export. The result is only meaningful after
        /// DecodePointer in the same process, so an encoded value must never be called directly or
        /// handed to another process. SuppressUnmanagedCodeSecurity skips the runtime's per-call
        /// permission stack walk.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("KERNEL32.dll", EntryPoint="EncodePointer")]
        [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
        [System.Security.SecurityCriticalAttribute()]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        public static extern void* EncodePointer(void* _Ptr);
        
        /// <summary>
        /// Returns the distinguished name of the entry p1 inside a search result. The string
        /// belongs to the LDAP library and must be released with ldap_memfreeW, not free. On
        /// failure it returns null, and LdapGetLastError gives the reason. SetLastError=true makes
        /// the runtime capture the thread's Win32 error right after the call, and Cdecl means the
        /// caller cleans the stack.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern char* ldap_get_dnW(ldap* p0, ldapmsg* p1);
        
        /// <summary>
        /// Deletes the entry named by the DN p1 and blocks until the server answers. The return
        /// value is an LDAP result code where 0 means success. Any nonzero code can be turned into
        /// text with ldap_err2stringW.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint ldap_delete_sW(ldap* p0, char* p1);
        
        /// <summary>
        /// Applies the changes in p2 to the entry p1 and waits for the server's reply. p2 must be
        /// an array of LDAPModW pointers that ends with a null element; without that terminator the
        /// library reads past the array. It returns 0 on success.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint ldap_modify_sW(ldap* p0, char* p1, ldapmodW** p2);
        
        /// <summary>
        /// Creates the entry p1 with the attributes listed in p2, which uses the same
        /// null-terminated LDAPModW pointer array as ldap_modify_sW. It blocks until the reply
        /// arrives and returns 0 on success, or a result code such as "already exists" when the DN
        /// is taken.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint ldap_add_sW(ldap* p0, char* p1, ldapmodW** p2);
        
        /// <summary>
        /// It has no DllImport, so the runtime binds it to native code inside this module and not
        /// to a DLL export. PreserveSig keeps the signature exactly as declared, with no
        /// HRESULT-to-exception translation. It takes a 64-bit size and returns an untyped pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void* @new(ulong p0);
        
        /// <summary>
        /// Steps from entry p1 to the next entry in the same result chain and returns null after
        /// the last one. A loop that starts with ldap_first_entry and stops on null visits every
        /// entry exactly once.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern ldapmsg* ldap_next_entry(ldap* p0, ldapmsg* p1);
        
        /// <summary>
        /// Frees the whole null-terminated value array returned by ldap_get_valuesW in one call.
        /// The individual strings must not be freed separately, and none of them may be used
        /// afterward.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint ldap_value_freeW(char** p0);
        
        /// <summary>
        /// Releases the BerElement that ldap_first_attributeW produced. When it is used to finish
        /// an attribute walk, p1 should be 0, because the underlying buffer belongs to the search
        /// message and is released by ldap_msgfree.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void ber_free(berelement* p0, int p1);
        
        /// <summary>
        /// Continues the attribute walk started by ldap_first_attributeW, using the same BerElement
        /// p2 as its cursor, and returns null after the last attribute. Each returned name must be
        /// freed with ldap_memfreeW before the next call or later.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern char* ldap_next_attributeW(ldap* p0, ldapmsg* p1, berelement* p2);
        
        /// <summary>
        /// Frees strings the LDAP library allocated, such as DNs from ldap_get_dnW and attribute
        /// names from the first/next attribute calls. Memory from other allocators must not be
        /// passed here.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void ldap_memfreeW(char* p0);
        
        /// <summary>
        /// Returns the string values of attribute p2 on entry p1 as an array ending in a null
        /// pointer. It returns null when the entry has no such attribute, so callers must test for
        /// null before indexing. The array is released with ldap_value_freeW.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern char** ldap_get_valuesW(ldap* p0, ldapmsg* p1, char* p2);
        
        /// <summary>
        /// Starts walking the attribute names of entry p1 and writes a new BerElement cursor
        /// through p2. That cursor must be passed unchanged to each ldap_next_attributeW call and
        /// released with ber_free once the walk ends, even if the walk stops early.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern char* ldap_first_attributeW(ldap* p0, ldapmsg* p1, berelement** p2);
        
        /// <summary>
        /// Returns the first entry of the result message p1, or null when the search matched
        /// nothing. The entry lives inside p1, so it becomes invalid once ldap_msgfree releases p1.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern ldapmsg* ldap_first_entry(ldap* p0, ldapmsg* p1);
        
        /// <summary>
        /// Counts the entries in result p1. On error the native function returns -1, which arrives
        /// in this uint as 4294967295. A loop bounded by this value without checking first would
        /// therefore try to run about four billion times.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint ldap_count_entries(ldap* p0, ldapmsg* p1);
        
        /// <summary>
        /// Runs a blocking search. p1 is the base DN; p2 is the scope, where 0 is the base object
        /// only, 1 is one level and 2 is the whole subtree. p3 is the filter, and p4 is a
        /// null-terminated list of attribute names, or null to return all attributes. A nonzero p5
        /// returns names without values. The result arrives through p6 and must be freed with
        /// ldap_msgfree.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint ldap_search_sW(ldap* p0, char* p1, uint p2, char* p3, char** p4, uint p5, ldapmsg** p6);
        
        /// <summary>
        /// Releases a result message and every entry, DN and value view that points into it. Call
        /// it only after the entries read from that message are no longer needed.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint ldap_msgfree(ldapmsg* p0);
        
        /// <summary>
        /// Authenticates the session with a DN p1 and password p2 using simple bind, which sends
        /// the password as given. Passing null for both performs an anonymous bind. The return
        /// value is 0 on success or an LDAP result code, for example 49 for invalid credentials.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint ldap_simple_bind_sW(ldap* p0, char* p1, char* p2);
        
        /// <summary>
        /// Maps an LDAP result code to a message string owned by the library. The caller must not
        /// free it. For example, code 0 maps to the success message.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern char* ldap_err2stringW(uint p0);
        
        /// <summary>
        /// Returns the LDAP error code for the last failed call on this thread. This is how
        /// failures are read for calls that report errors through a null pointer, such as
        /// ldap_initW and ldap_first_entry, since those calls return no code of their own.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint LdapGetLastError();
        
        /// <summary>
        /// Closes the connection and frees the session handle p0. The handle is released even when
        /// the call reports an error, so it must never be used or unbound again afterward.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint ldap_unbind_s(ldap* p0);
        
        /// <summary>
        /// The first of several C++ exception-runtime helpers declared here. It takes an untyped
        /// pointer and an int and returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void __CxxUnregisterExceptionObject(void* p0, int p1);
        
        /// <summary>
        /// Returns an int size from the C++ exception runtime. The result can size a buffer that is
        /// then passed to the register and unregister calls around it.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int __CxxQueryExceptionSize();
        
        /// <summary>
        /// Takes an untyped pointer and returns an int result from the C++ exception runtime.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int __CxxDetectRethrow(void* p0);
        
        /// <summary>
        /// Takes two untyped pointers and returns an int. Its counterpart
        /// __CxxUnregisterExceptionObject takes the same first pointer, so calls made through these
        /// two need to stay paired.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int __CxxRegisterExceptionObject(void* p0, void* p1);
        
        /// <summary>
        /// Takes three pointers and an int and returns an int from the C++ exception runtime. It
        /// keeps Cdecl like the other helpers here.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);
        
        /// <summary>
        /// Opens the network connection for session p0, waiting at most the time in p1, or the
        /// library default when p1 is null. Options such as the protocol version set with
        /// ldap_set_optionW should be in place before this call. It returns 0 on success.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint ldap_connect(ldap* p0, l_timeval* p1);
        
        /// <summary>
        /// Raises a C++ exception whose object is p0 and whose type description is p1, and never
        /// returns to the caller. Any code placed after the call does not run on that path.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);
        
        /// <summary>
        /// Sets option p1 on session p0 from the value p2 points to. p2 is a pointer to the value,
        /// not the value itself; for example, an int holding 3 selects LDAP version 3. It returns 0
        /// on success.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint ldap_set_optionW(ldap* p0, int p1, void* p2);
        
        /// <summary>
        /// Creates a session handle for host p0 on port p1 (389 is the standard LDAP port) but
        /// contacts no server yet. A null return means failure, and LdapGetLastError gives the
        /// cause. A non-null handle must eventually be closed with ldap_unbind_s.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern ldap* ldap_initW(char* p0, uint p1);
        
        /// <summary>
        /// Compares two wide strings without regard to case. It returns 0 when they are equal, a
        /// negative value when p0 sorts first and a positive value otherwise, so "CN" and "cn"
        /// compare as equal.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int _wcsicmp(char* p0, char* p1);
        
        /// <summary>
        /// This one-argument overload takes only a pointer. The two-argument ReleaseMemory further
        /// down adds a 64-bit size, and callers pick the overload by how many arguments they pass.
        /// Both are bound without DllImport to native code in this module.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void ReleaseMemory(void* p0);
        
        /// <summary>
        /// Returns memory obtained from malloc, calloc, _recalloc or _wcsdup to the C runtime.
        /// Passing null is a no-op, but passing memory from HeapAlloc or the LDAP library is not
        /// allowed.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void free(void* p0);
        
        /// <summary>
        /// Writes the text form of p0 in radix p2, from 2 to 36, into p1 and returns p1. For
        /// example, -45 in radix 10 gives "-45". Radix 2 can need 32 digits plus a terminator, so
        /// the buffer must hold at least 33 characters.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern char* _ltow(int p0, char* p1, int p2);
        
        /// <summary>
        /// Allocates p0 bytes without clearing them and returns null on failure. Callers must check
        /// for null before writing and must release the block with free.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void* malloc(ulong p0);
        
        /// <summary>
        /// The sized overload of ReleaseMemory: the same pointer argument plus a 64-bit value.
        /// Because it is declared PreserveSig, no return value is translated.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void ReleaseMemory(void* p0, ulong p1);
        
        /// <summary>
        /// Takes a pointer and a 64-bit size, is bound to native code in this module and returns
        /// nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void delete(void* p0, ulong p1);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void* NewArray(ulong p0);
        
        /// <summary>
        /// Returns a malloc'd copy of the wide string p0, terminator included, or null when memory
        /// runs out. The copy belongs to the caller and is released with free.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern char* _wcsdup(char* p0);
        
        /// <summary>
        /// Copies p2 bytes from p1 to p0 and handles overlapping ranges correctly, so it can shift
        /// data within a single buffer. It returns p0, and the count is in bytes, not characters.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void* memmove(void* p0, void* p1, ulong p2);
        
        /// <summary>
        /// Returns the calling thread's last Win32 error code. Runtime work between the failing
        /// call and this one can change that value. The value captured through SetLastError=true is
        /// read with Marshal.GetLastWin32Error.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint GetLastError();
        
        /// <summary>
        /// Fills p0 with the current time-zone rules. It returns 0 when no daylight rules apply, 1
        /// during standard time and 2 during daylight time, and 0xFFFFFFFF on failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint GetTimeZoneInformation(_TIME_ZONE_INFORMATION* p0);
        
        /// <summary>
        /// Fills p0 with the current date and time in the machine's local time zone. GetSystemTime
        /// returns the same moment in UTC.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void GetLocalTime(_SYSTEMTIME* p0);
        
        /// <summary>
        /// Closes a key opened with RegOpenKeyExW. It returns 0 (ERROR_SUCCESS) on success, and
        /// each successful open needs exactly one close.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int RegCloseKey(HKEY__* p0);
        
        /// <summary>
        /// Reads value p1 from key p0. p5 is in/out: it holds the buffer size in bytes on entry and
        /// the data size on return. With p4 null, the call only reports the size. A buffer that is
        /// too small yields 234 (ERROR_MORE_DATA). String data may lack a terminator, so the reader
        /// must bound the string by the returned size.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int RegQueryValueExW(HKEY__* p0, char* p1, uint* p2, uint* p3, byte* p4, uint* p5);
        
        /// <summary>
        /// Opens subkey p1 under p0 with the access rights in p3 and writes the handle through p4.
        /// The result is 0 on success or a Win32 error code. Note that a failed open does not
        /// return a handle that can be closed.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int RegOpenKeyExW(HKEY__* p0, char* p1, uint p2, uint p3, HKEY__** p4);
        
        /// <summary>
        /// Splits path p0 into drive, directory, file name and extension, and any output may be
        /// null to skip it. For example, "C:\a\b.txt" gives "C:", "\a\", "b" and ".txt". Each
        /// buffer must be large enough, since this form takes no sizes.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void _wsplitpath(char* p0, char* p1, char* p2, char* p3, char* p4);
        
        /// <summary>
        /// Returns nonzero when the character is in the 0 to 127 ASCII range, so for example 0x41
        /// passes and 0xE9 does not.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int iswascii(ushort p0);
        
        /// <summary>
        /// Flushes and closes the stream, returning 0 on success. The _iobuf pointer must not be
        /// used after this, even if the call fails.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int fclose(_iobuf* p0);
        
        /// <summary>
        /// Reads up to p2 items of p1 bytes each into p0 and returns the number of complete items
        /// read. A short count means end of file or an error, which feof can tell apart.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern ulong fread(void* p0, ulong p1, ulong p2, _iobuf* p3);
        
        /// <summary>
        /// Opens the file named p0 with the mode string p1, such as "rb", and returns null on
        /// failure. A non-null stream must be closed with fclose.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern _iobuf* _wfopen(char* p0, char* p1);
        
        /// <summary>
        /// Closes a kernel handle such as one from CreateFileW and returns nonzero on success.
        /// Search handles from FindFirstFileW are closed with FindClose instead.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int CloseHandle(void* p0);
        
        /// <summary>
        /// Returns the low 32 bits of the file size and writes the high 32 bits through p1 when p1
        /// is not null. For a 5 GiB file (0x140000000 bytes), it returns 0x40000000 and sets the
        /// high part to 1. A return of 0xFFFFFFFF is only an error if GetLastError is also nonzero.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint GetFileSize(void* p0, uint* p1);
        
        /// <summary>
        /// Opens or creates file p0 with access p1, sharing p2 and creation mode p4. On failure it
        /// returns INVALID_HANDLE_VALUE, the all-ones pointer, rather than null, so a null check
        /// alone misses errors.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void* CreateFileW(char* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);
        
        /// <summary>
        /// Reports whether the byte starts a two-byte character in the system ANSI code page. When
        /// it does, the next byte belongs to the same character and must not be examined on its
        /// own.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int IsDBCSLeadByte(byte p0);
        
        /// <summary>
        /// Compares two narrow strings without regard to case. It returns 0 when they are equal,
        /// and its sign gives the order otherwise.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int stricmp(sbyte* p0, sbyte* p1);
        
        /// <summary>
        /// Converts UTF-16 text p2 into code page p0. A length p3 of -1 means p2 is
        /// null-terminated, and the count then includes the terminator, so "abc" yields 4. If p5 is
        /// 0, it only returns the needed byte count. It returns 0 on failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);
        
        /// <summary>
        /// Returns the numeric id of the current process, which stays the same for the process's
        /// lifetime.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint GetCurrentProcessId();
        
        /// <summary>
        /// Takes a narrow string pointer and returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void ThrowMessageError(sbyte* p0);
        
        /// <summary>
        /// Has the same shape as ThrowMessageError: it takes one narrow string pointer and returns
        /// nothing.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void ThrowMessageFailure(sbyte* p0);
        
        /// <summary>
        /// The C runtime's invalid-parameter routine. It does not return to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void _invalid_parameter_noinfo_noreturn();
        
        /// <summary>
        /// Copies exception pointer state from p1 into p0. Each copy is later released through
        /// __ExceptionPtrDestroy.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void __ExceptionPtrCopy(void* p0, void* p1);
        
        /// <summary>
        /// Releases the exception state held at p0. It should be called once for each object set up
        /// by __ExceptionPtrCopy.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void __ExceptionPtrDestroy(void* p0);
        
        /// <summary>
        /// Frees the message storage inside a std::exception data block. After the call, the block
        /// must not be read until it is set again.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void __std_exception_destroy(__std_exception_data* p0);
        
        /// <summary>
        /// Copies the exception data p0 into p1. When the source owns its message, the destination
        /// gets its own copy, so both must be destroyed separately.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);
        
        /// <summary>
        /// Returns the current time as seconds since 1970-01-01 UTC in 64 bits, and also stores it
        /// through p0 when p0 is not null. For example, 86400 is exactly one day after that start.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern long _time64(long* p0);
        
        /// <summary>
        /// Takes a locale-info pointer and an _Cvtvec pointer and returns an _Cvtvec pointer. The
        /// result can be passed to _Mbrtowc as its last argument.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern _Cvtvec* GetConversionVector(std._Locinfo* p0, _Cvtvec* p1);
        
        /// <summary>
        /// Takes a locale-info pointer and returns a pointer to a table of 16-bit values.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern ushort* GetLocaleTable1(std._Locinfo* p0);
        
        /// <summary>
        /// Has the same signature as GetLocaleTable1 and returns a separate 16-bit table pointer
        /// for the same locale-info input.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern ushort* GetLocaleTable2(std._Locinfo* p0);
        
        /// <summary>
        /// Resizes a block to p1 items of p2 bytes each and zero-fills any bytes added. On failure
        /// it returns null and leaves the old block valid, so assigning the result straight to the
        /// only pointer loses that block.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void* _recalloc(void* p0, ulong p1, ulong p2);
        
        /// <summary>
        /// Returns the length of a narrow string in bytes, not counting the terminator. A null
        /// pointer gives 0.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int lstrlenA(sbyte* p0);
        
        /// <summary>
        /// Returns the length of a wide string in characters, not bytes, excluding the terminator.
        /// A null pointer gives 0.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int lstrlenW(char* p0);
        
        /// <summary>
        /// Returns nonzero for letters and digits, so 'a' and '7' pass while '-' and ' ' do not.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int iswalnum(ushort p0);
        
        /// <summary>
        /// Upper-cases one character. The argument must be EOF or a value from 0 to 255, so a
        /// negative sbyte needs converting to its unsigned byte value first; other characters come
        /// back unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int toupper(int p0);
        
        /// <summary>
        /// Returns the upper-case form of a UTF-16 unit, and leaves characters with no upper case
        /// unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern ushort towupper(ushort p0);
        
        /// <summary>
        /// Takes two narrow string pointers and returns a narrow pointer; callers must handle a
        /// null result.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern sbyte* FindSubstring(sbyte* p0, sbyte* p1);
        
        /// <summary>
        /// Converts text p2 in code page p0 to UTF-16 in p4. A length p3 of -1 means
        /// null-terminated and includes the terminator in the count. If p5 is 0, it only returns
        /// the needed size in characters. It returns 0 on failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);
        
        /// <summary>
        /// Takes no arguments and returns nothing. Its Cdecl binding matches the other imports.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void InvokeNativeHandler();
        
        /// <summary>
        /// Allocates p0 items of p1 bytes each, sets them all to zero and returns null on failure
        /// or overflow. The block is released with free.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void* calloc(ulong p0, ulong p1);
        
        /// <summary>
        /// Converts one multibyte character at p1, reading at most p2 bytes, into p0. It uses the
        /// shift state in p3, which must persist between calls on the same input, and the
        /// conversion data in p4.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int _Mbrtowc(char* p0, sbyte* p1, ulong p2, _Mbstatet* p3, _Cvtvec* p4);
        
        /// <summary>
        /// Returns one of the C runtime's standard streams: 0 for stdin, 1 for stdout and 2 for
        /// stderr.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern _iobuf* __acrt_iob_func(uint p0);
        
        /// <summary>
        /// Writes p2 items of p1 bytes from p0 to the stream and returns the number of complete
        /// items written. A result below p2 means an error occurred.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern ulong fwrite(void* p0, ulong p1, ulong p2, _iobuf* p3);
        
        /// <summary>
        /// Appends p2 to p0, where p1 is the total buffer size in characters, terminator included.
        /// It returns 0 on success. If the result would not fit, p0 is emptied and the
        /// invalid-parameter handler runs.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int wcscat_s(char* p0, ulong p1, char* p2);
        
        /// <summary>
        /// Writes p2 bytes from p1 to handle p0 and stores the count actually written in p3. It
        /// returns nonzero on success, and a successful call can still write fewer bytes than
        /// asked.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int WriteFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);
        
        /// <summary>
        /// Reads up to p2 bytes into p1 and stores the count in p3. A nonzero return with a count
        /// of 0 means end of file, so a read loop should stop on that and not only on failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int ReadFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);
        
        /// <summary>
        /// Moves the file position of p0 from the start (p3 = 0), the current position (1) or the
        /// end (2). p1 holds the low 32 bits of the distance and p2 the in/out high 32 bits. It
        /// returns the low 32 bits of the new position. 0xFFFFFFFF can be a valid position when p2
        /// is used, so GetLastError decides whether it was an error.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint SetFilePointer(void* p0, int p1, int* p2, uint p3);
        
        /// <summary>
        /// Closes a search handle from FindFirstFileW and returns nonzero on success.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int FindClose(void* p0);
        
        /// <summary>
        /// Starts a directory search for pattern p0 and fills p1 with the first match. It returns
        /// INVALID_HANDLE_VALUE when nothing matches or on error. A valid handle is closed with
        /// FindClose.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void* FindFirstFileW(char* p0, _WIN32_FIND_DATAW* p1);
        
        /// <summary>
        /// Creates a single directory and returns 0 on failure. It fails with code 183 when the
        /// directory already exists and does not create missing parent directories, so nested paths
        /// must be built one level at a time.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int CreateDirectoryW(char* p0, _SECURITY_ATTRIBUTES* p1);
        
        /// <summary>
        /// Reads at most p1 - 1 bytes or up to and including a newline into p0, then
        /// null-terminates it. For example, with p1 = 5 and input "abcdef", it yields "abcd". It
        /// returns null at end of file or on error.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern sbyte* fgets(sbyte* p0, int p1, _iobuf* p2);
        
        /// <summary>
        /// Converts the UTC time p1 to local time in p2 using the zone p0, or the current zone when
        /// p0 is null. It returns 0 on failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int SystemTimeToTzSpecificLocalTime(_TIME_ZONE_INFORMATION* p0, _SYSTEMTIME* p1, _SYSTEMTIME* p2);
        
        /// <summary>
        /// Converts a FILETIME, counted in 100-nanosecond ticks since 1601-01-01, into calendar
        /// fields, where 10,000,000 ticks equal one second. It fails for values with the top bit
        /// set.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int FileTimeToSystemTime(_FILETIME* p0, _SYSTEMTIME* p1);
        
        /// <summary>
        /// Converts calendar fields to a FILETIME tick count and returns 0 when a field is out of
        /// range, for example month 13.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int SystemTimeToFileTime(_SYSTEMTIME* p0, _FILETIME* p1);
        
        /// <summary>
        /// Sets the buffering of stream p0. The mode p2 is 0 for full buffering, 0x40 for line
        /// buffering and 4 for no buffering, and p3 is the buffer size. It must be called before
        /// any other I/O on the stream, and it returns 0 on success.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int setvbuf(_iobuf* p0, sbyte* p1, int p2, ulong p3);
        
        /// <summary>
        /// Deletes file p0 and returns 0 on failure, for example when the file is missing or open
        /// without delete sharing.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int DeleteFileW(char* p0);
        
        /// <summary>
        /// Parses leading decimal digits from p0 into an int. It reports no error: "42abc" gives 42
        /// and "abc" gives 0, so 0 cannot tell bad input from a real zero.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int _wtoi(char* p0);
        
        /// <summary>
        /// Moves the stream position by p1 bytes from the start (p2 = 0), the current position (1)
        /// or the end (2). It returns 0 on success and clears the end-of-file flag.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int fseek(_iobuf* p0, int p1, int p2);
        
        /// <summary>
        /// Returns the current stream position as a 32-bit value, or -1 on error. Positions past
        /// 2,147,483,647 bytes cannot be represented.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int ftell(_iobuf* p0);
        
        /// <summary>
        /// Returns nonzero only after a read has tried to go past the end. Because it does not look
        /// ahead, checking it before reading leaves one extra loop pass.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int feof(_iobuf* p0);
        
        /// <summary>
        /// Copies at most p2 characters from p1 to p0. If p1 has p2 or more characters, no
        /// terminator is written, so p0 must be terminated by hand. Shorter sources are padded with
        /// zeros up to p2.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern char* wcsncpy(char* p0, char* p1, ulong p2);
        
        /// <summary>
        /// Fills p0 with the current date and time in UTC. For local time, use GetLocalTime or
        /// SystemTimeToTzSpecificLocalTime instead.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void GetSystemTime(_SYSTEMTIME* p0);
        
        /// <summary>
        /// Converts an OLE date (days since 1899-12-30, with the fraction as the time of day) to
        /// calendar fields. For example, 2.5 gives 1900-01-01 at 12:00. It returns nonzero on
        /// success, unlike an HRESULT.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int VariantTimeToSystemTime(double p0, _SYSTEMTIME* p1);
        
        /// <summary>
        /// Lower-cases one character under the same argument range as toupper.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int tolower(int p0);
        
        /// <summary>
        /// Converts calendar fields to an OLE date in p1, ignoring milliseconds. It returns nonzero
        /// on success, and 1900-01-01 at 12:00 becomes 2.5.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int SystemTimeToVariantTime(_SYSTEMTIME* p0, double* p1);
        
        /// <summary>
        /// Upper-cases the narrow string p0 in place, where p1 is the buffer size including the
        /// terminator. It returns 0 on success, or an error code when p1 is too small for the
        /// string.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int _strupr_s(sbyte* p0, ulong p1);
        
        /// <summary>
        /// Takes a wide string and one UTF-16 unit, marshalled as a two-byte value by MarshalAs U2,
        /// and returns a wide pointer that callers must test for null.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern char* FindWideChar(char* p0, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U2)] char p1);
        
        /// <summary>
        /// Takes a narrow string and an int and returns a narrow pointer; callers must handle a
        /// null result.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern sbyte* FindChar(sbyte* p0, int p1);
        
        /// <summary>
        /// Closes a low-level C runtime file descriptor and returns 0 on success or -1 on error.
        /// The descriptor number can be reused by later opens.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int _close(int p0);
        
        /// <summary>
        /// Reads up to p2 bytes from descriptor p0 into p1. It returns the count read, 0 at end of
        /// file or -1 on error.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int _read(int p0, void* p1, uint p2);
        
        /// <summary>
        /// Opens narrow path p0 with open flags p1, share mode p2 and permission p3, and writes a
        /// descriptor through p4. The returned int reports success or failure separately from the
        /// descriptor.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int _sopen_dispatch(sbyte* p0, int p1, int p2, int p3, int* p4, int p5);
        
        /// <summary>
        /// Opens a stream from narrow path p0 and mode p1, returning null on failure. The path uses
        /// the ANSI code page, so names outside it may not open.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern _iobuf* fopen(sbyte* p0, sbyte* p1);
        
        /// <summary>
        /// Returns the numeric id of the calling thread. It is unique among live threads but can be
        /// reused after a thread ends.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint GetCurrentThreadId();
        
        /// <summary>
        /// Writes the local computer name into p0. p1 is in/out: it holds the buffer size in
        /// characters including the terminator on entry, and the name length without it on return.
        /// If the buffer is too small, it returns 0 and sets p1 to the needed size.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int GetComputerNameW(char* p0, uint* p1);
        
        /// <summary>
        /// Prepares the critical section p0 with spin count p1 and flags p2, returning nonzero on
        /// success. It must succeed before the section is entered, and it is paired with
        /// DeleteCriticalSection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int InitializeCriticalSectionEx(_RTL_CRITICAL_SECTION* p0, uint p1, uint p2);
        
        /// <summary>
        /// Takes an ATL.CAtlComModule pointer and returns a pointer of the same type. Together with
        /// DestroyComModule and TermComModule it is bound to native code in this module with
        /// PreserveSig.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern ATL.CAtlComModule* ConstructComModule(ATL.CAtlComModule* p0);
        
        /// <summary>
        /// Takes the same ATL.CAtlComModule pointer type and returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void DestroyComModule(ATL.CAtlComModule* p0);
        
        /// <summary>
        /// Takes the same ATL.CAtlComModule pointer type and returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void TermComModule(ATL.CAtlComModule* p0);
        
        /// <summary>
        /// Returns the default heap of the process. This heap must never be passed to HeapDestroy.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void* GetProcessHeap();
        
        /// <summary>
        /// Releases the resources of a critical section set up by InitializeCriticalSectionEx. No
        /// thread may own or wait on it at that point, and it must be set up again before any
        /// reuse.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);
        
        /// <summary>
        /// Unregisters window class p0 for module p1 and returns 0 on failure. It fails while any
        /// window of that class still exists.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int UnregisterClassW(char* p0, HINSTANCE__* p1);
        
        /// <summary>
        /// Destroys a private heap and every block in it, returning 0 on failure. Pointers into
        /// that heap are invalid afterward.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int HeapDestroy(void* p0);
        
        /// <summary>
        /// Allocates p2 bytes from heap p0. The flag value 8 zeroes the memory. Without the
        /// exception flag, failure returns null, and the block must go back through HeapFree on the
        /// same heap.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void* HeapAlloc(void* p0, uint p1, ulong p2);
        
        /// <summary>
        /// Raises a structured exception with code p0. Flag value 1 makes it non-continuable, and
        /// p2 arguments, at most 15, are read from p3.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void RaiseException(uint p0, uint p1, uint p2, ulong* p3);
        
        /// <summary>
        /// Resizes block p2 in heap p0 to p3 bytes. On failure it returns null and leaves the old
        /// block intact, so the old pointer must be kept until success is confirmed.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void* HeapReAlloc(void* p0, uint p1, void* p2, ulong p3);
        
        /// <summary>
        /// Returns the length of a BSTR in bytes, not characters, so the two-character string "ab"
        /// reports 4. A null pointer gives 0.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern uint SysStringByteLen(char* p0);
        
        /// <summary>
        /// Allocates a BSTR of p1 bytes and copies them from p0, or leaves the contents
        /// uninitialized when p0 is null. The result must be released with SysFreeString, not free.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern char* SysAllocStringByteLen(sbyte* p0, uint p1);
        
        /// <summary>
        /// Copies VARIANT p1 into p0 after first clearing p0, so p0 must already hold a valid
        /// VARIANT. It returns an HRESULT where 0 means success.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);
        
        /// <summary>
        /// Returns the size in bytes of block p2 in heap p0. On failure it returns the all-ones
        /// value, which as a ulong is 18446744073709551615.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern ulong HeapSize(void* p0, uint p1, void* p2);
        
        /// <summary>
        /// Frees block p2 back to heap p0 and returns 0 on failure. The block must come from the
        /// same heap.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int HeapFree(void* p0, uint p1, void* p2);
        
        /// <summary>
        /// Copies at most p2 bytes and does not terminate when the source is that long or longer.
        /// Shorter sources are zero-padded up to p2.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern sbyte* strncpy(sbyte* p0, sbyte* p1, ulong p2);
        
        /// <summary>
        /// Fills p1 with file information for path p0 and returns 0 on success or -1 on error. Its
        /// size field is 32-bit, so it cannot represent files over 2 GiB.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int _wstat64i32(char* p0, _stat64i32* p1);
        
        /// <summary>
        /// Copies p2 into p0, where p1 is the buffer size in characters including the terminator.
        /// It returns 0 on success. If the source does not fit, p0 is emptied and the
        /// invalid-parameter handler runs.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int wcscpy_s(char* p0, ulong p1, char* p2);
        
        /// <summary>
        /// Converts a multibyte string to wide characters under the current C locale, writing at
        /// most p2 characters. It returns the count, or the all-ones value on an invalid sequence.
        /// Results change when setlocale changes the locale.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern ulong mbstowcs(char* p0, sbyte* p1, ulong p2);
        
        /// <summary>
        /// Sets or queries the C locale for category p0, where 0 is LC_ALL. A null p1 only queries,
        /// and an empty string selects the user default. It returns null when the locale is not
        /// available.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern sbyte* setlocale(int p0, sbyte* p1);
        
        /// <summary>
        /// Copies narrow string p2 into p0, where p1 is the buffer size including the terminator.
        /// It returns 0 on success, and a too-small buffer empties p0.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int strcpy_s(sbyte* p0, ulong p1, sbyte* p2);
        
        /// <summary>
        /// Opens a stream and writes it through p0, returning 0 on success or an error number. On
        /// failure, p0 receives null.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int fopen_s(_iobuf** p0, sbyte* p1, sbyte* p2);
        
        /// <summary>
        /// Converts wide text to multibyte under the current C locale, writing at most p2 bytes. It
        /// returns the count, or the all-ones value for a character the locale cannot represent.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern ulong wcstombs(sbyte* p0, char* p1, ulong p2);
        
        /// <summary>
        /// Converts p3 into p1, where p2 is the buffer size in bytes. p4 limits how many characters
        /// are read, and p0 receives the converted count including the terminator. It returns 0 on
        /// success.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int wcstombs_s(ulong* p0, sbyte* p1, ulong p2, char* p3, ulong p4);
        
        /// <summary>
        /// Takes the exception pointers record for a structured exception and returns an int filter
        /// decision.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
        
        /// <summary>
        /// Returns a pointer to a pointer slot. The slot pairs with __current_exception, which has
        /// the same return type.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void** __current_exception_context();
        
        /// <summary>
        /// Ends the program through the C++ terminate handler and never returns.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void terminate();
        
        /// <summary>
        /// Returns a pointer to a pointer slot with the same shape as __current_exception_context.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void** __current_exception();
        
        /// <summary>
        /// Takes no arguments and returns an untyped pointer. It is bound to native code in this
        /// module.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void* _getFiberPtrId();
        
        /// <summary>
        /// Runs the C runtime's exit-time cleanup, such as registered exit handlers and stream
        /// flushing, without ending the process.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void _cexit();
        
        /// <summary>
        /// Suspends the calling thread for p0 milliseconds. A value of 0 only gives up the rest of
        /// the current time slice, and 1000 waits about one second.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void Sleep(uint p0);
        
        /// <summary>
        /// Ends the process at once, without running exit handlers or flushing streams.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void abort();
        
        /// <summary>
        /// Sets up the stack-protection cookie. It must run before any protected function it guards
        /// returns, because a cookie changed under a live frame makes that frame's check fail.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void __security_init_cookie();
        
        /// <summary>
        /// Takes a uint and returns nothing. It is grouped with the notify, unlock and lock calls
        /// that follow.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void _Init_thread_wait(uint p0);
        
        /// <summary>
        /// Takes no arguments and returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void _Init_thread_notify();
        
        /// <summary>
        /// Takes no arguments and returns nothing, and it is the counterpart to _Init_thread_lock
        /// below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void _Init_thread_unlock();
        
        /// <summary>
        /// Takes no arguments and returns nothing. Every call should be matched by a later
        /// _Init_thread_unlock on the same thread.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
        internal static extern void _Init_thread_lock();
    }
