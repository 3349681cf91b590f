/*
 * Static helpers work on raw native memory for LDAP client calls, MIME building and parsing, code
 * page conversion and standard-container plumbing. Objects are passed as pointers, and
 * iterator-like handles keep a node pointer in their first 64-bit word. Helpers read that word,
 * overwrite it, compare it with another handle's word, or add a fixed offset to reach the stored
 * value. Allocation helpers return null for zero bytes, use @new below 4096 bytes and ffx from
 * 4096 bytes up, and the count-based ones check an upper bound before multiplying. Conversion
 * helpers wrap the Win32 wide/multibyte functions and return either zero or the GetLastError code.
 */
#pragma warning disable 626, 824
using libcpp;
using mfcx;
using Microsoft.VisualC;
using Microsoft.VisualC.CppOperators;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

internal partial class Module1
{
	/// <summary>
	/// Forwards to the four-argument evc overload with 0 as the last argument; evd differs only by
	/// passing 2.
	/// </summary>
	internal unsafe static uint evc(CLdapClient* a, char* EntryDN, CLdapEntry* Entry)
	{
		return evc(a, EntryDN, Entry, 0u);
	}
	internal unsafe static uint evd(CLdapClient* a, char* EntryDN, CLdapEntry* Entry)
	{
		return evc(a, EntryDN, Entry, 2u);
	}
	internal unsafe static void evi(bl* a)
	{
	}
	/// <summary>
	/// Runs evl first, then passes the pointer held in the object's first 64-bit word to hov, so
	/// evl still sees that pointer before it is handed on.
	/// </summary>
	internal unsafe static void evn(bm* a)
	{
		evl(a);
		hov(*(long*)a);
	}
	/// <summary>
	/// Runs the euj cleanup, then frees the 40-byte block only when bit 0 of A_0 is set, so the
	/// same routine serves both in-place and heap-owned objects. The pointer is returned either
	/// way, and after a free the caller must not use it.
	/// </summary>
	internal unsafe static void* evp(bn* a, uint A_0)
	{
		euj((CLdapValue*)a);
		if ((A_0 & 1u) != 0u)
		{
			delete((void*)a, 40uL);
		}
		return (void*)a;
	}
	internal unsafe static void evq(bn* a)
	{
		euj((CLdapValue*)a);
	}
	internal unsafe static long evs(long* _Time)
	{
		return _time64(_Time);
	}
	/// <summary>
	/// Returns long.MaxValue as a fixed upper value rather than reading any clock.
	/// </summary>
	internal static long evt()
	{
		return long.MaxValue;
	}
	internal unsafe static void ewe(std.exception_ptr* a)
	{
		__ExceptionPtrDestroy((void*)a);
	}
	/// <summary>
	/// Copies _Rhs into a through __ExceptionPtrCopy and returns a, so assignments can be chained.
	/// </summary>
	[SpecialName]
	internal unsafe static std.exception_ptr* ewf(std.exception_ptr* a, std.exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy((void*)a, (void*)_Rhs);
		return a;
	}
	internal unsafe static void* ewh(ulong _Bytes)
	{
		return @new(_Bytes);
	}
	internal unsafe static void ewj(std._Container_base0* a)
	{
	}
	internal unsafe static void ewk(std._Container_base0* a, std._Container_base0* A_0)
	{
	}
	internal unsafe static void ewl(std._Container_base0* a, std._Fake_allocator* A_0)
	{
	}
	internal unsafe static void ewm(std._Iterator_base0* a, void* A_0)
	{
	}
	/// <summary>
	/// Copies only the first 64-bit word of _Right, which is the single field these iterator
	/// objects carry.
	/// </summary>
	internal unsafe static std._Iterator_base12* ewo(std._Iterator_base12* a, std._Iterator_base12* _Right)
	{
		*(ulong*)a = *(ulong*)_Right;
		return a;
	}
	internal unsafe static std._Fake_proxy_ptr_impl* ewp(std._Fake_proxy_ptr_impl* a, std._Fake_allocator* A_0, std._Container_base0* A_1)
	{
		return a;
	}
	internal unsafe static void ewq(std._Fake_proxy_ptr_impl* a)
	{
	}
	[SpecialName]
	internal unsafe static std.fo* ews(std.fo* a, std.fo* A_0)
	{
		return a;
	}
	/// <summary>
	/// Writes a terminator into lpa before converting, so the buffer still holds an empty string if
	/// WideCharToMultiByte fails. The conversion's return value is ignored, and -1 as the source
	/// length makes the terminator of lpt part of the conversion.
	/// </summary>
	internal unsafe static sbyte* exf(char* lpt, sbyte* lpa, int npa, uint codepage)
	{
		*lpa = 0;
		WideCharToMultiByte(codepage, 0u, lpt, -1, lpa, npa, 0L, 0L);
		return lpa;
	}
	/// <summary>
	/// exm runs exo before the exs and ext steps that exn also runs, so the two differ only by that
	/// first step.
	/// </summary>
	internal unsafe static void exm(CMimeMaker* a)
	{
		exo(a);
		exs(a);
		ext(a);
	}
	internal unsafe static void exn(CMimeMaker* a)
	{
		exs(a);
		ext(a);
	}
	/// <summary>
	/// Puts the handle in its empty state by zeroing its node pointer; exy, exz, ezd and ezr do the
	/// same for their own handle types.
	/// </summary>
	internal unsafe static std.fw* exp(std.fw* a)
	{
		*(ulong*)a = 0uL;
		return a;
	}
	internal unsafe static std.fx* exy(std.fx* a)
	{
		*(ulong*)a = 0uL;
		return a;
	}
	internal unsafe static std.fy* exz(std.fy* a)
	{
		*(ulong*)a = 0uL;
		return a;
	}
	/// <summary>
	/// Returns 0 both for a null input and for success, and the Win32 error code only when
	/// WideCharToMultiByte reports zero bytes written. A caller therefore cannot tell "nothing to
	/// convert" from "converted".
	/// </summary>
	internal unsafe static uint eyx(uint CodePage, char* pInput, sbyte* pOutput, int cbOutput)
	{
		if (pInput == null)
		{
			return 0u;
		}
		if (WideCharToMultiByte(CodePage, 0u, pInput, -1, pOutput, cbOutput, 0L, 0L) == 0)
		{
			return GetLastError();
		}
		return 0u;
	}
	/// <summary>
	/// Treats the handle's first word as a node address and returns the payload 16 bytes into that
	/// node. For example, a node at 0x1000 gives a _FILE at 0x1010.
	/// </summary>
	internal unsafe static _FILE* eyz(std.fx* a)
	{
		return (_FILE*)(*(long*)a + 16L);
	}
	/// <summary>
	/// Returns true when the two handles point at different nodes. The nested byte casts only
	/// invert the equality test.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool eza(std.fy* a, std.fy* _Right)
	{
		return (byte)((byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) == 0 ? 1 : 0) != 0;
	}
	internal unsafe static _FILE* ezc(std.fy* a)
	{
		return (_FILE*)(*(long*)a + 16L);
	}
	internal unsafe static std.fz* ezd(std.fz* a)
	{
		*(ulong*)a = 0uL;
		return a;
	}
	/// <summary>
	/// Copies the source's first word into b and returns b, giving an iterator that starts at the
	/// node the source refers to.
	/// </summary>
	internal unsafe static std.fx* ezf(std.fu* a, std.fx* b)
	{
		*(ulong*)b = *(ulong*)a;
		return b;
	}
	internal unsafe static _FIELD* ezi(std.ga* a)
	{
		return (_FIELD*)(*(long*)a + 16L);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ezj(std.gb* a, std.gb* _Right)
	{
		return (byte)((byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) == 0 ? 1 : 0) != 0;
	}
	internal unsafe static std.ga* ezk(std.ft* a, std.ga* b)
	{
		*(ulong*)b = *(ulong*)a;
		return b;
	}
	internal unsafe static _RCPT* ezn(std.gc* a)
	{
		return (_RCPT*)(*(long*)a + 16L);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ezo(std.fw* a, std.fw* _Right)
	{
		return (byte)((byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) == 0 ? 1 : 0) != 0;
	}
	internal unsafe static _RCPT* ezq(std.fw* a)
	{
		return (_RCPT*)(*(long*)a + 16L);
	}
	internal unsafe static std.gd* ezr(std.gd* a)
	{
		*(ulong*)a = 0uL;
		return a;
	}
	internal unsafe static std.gc* ezt(std.fs* a, std.gc* b)
	{
		*(ulong*)b = *(ulong*)a;
		return b;
	}
	/// <summary>
	/// Passes the container's first word, its head or end position, as the insertion point to fdh,
	/// so _Val is added at that position.
	/// </summary>
	internal unsafe static void ezv(std.fv* a, CMimeError* _Val)
	{
		fdh(a, *(long*)a, _Val);
	}
	/// <summary>
	/// Map-style nodes keep their key/value pair 32 bytes past the node start, not 16 as in the
	/// list helpers above.
	/// </summary>
	internal unsafe static std.fr* ezw(std.ge* a)
	{
		return (std.fr*)(*(long*)a + 32L);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ezx(std.gf* a, std.gf* _Right)
	{
		return (byte)((byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) == 0 ? 1 : 0) != 0;
	}
	/// <summary>
	/// Stores the node pointer that fdi finds for _Keyval into b, so b becomes an iterator to the
	/// lookup result.
	/// </summary>
	internal unsafe static std.ge* ezy(std.gg* a, std.ge* b, std.fn* _Keyval)
	{
		*(long*)b = (long)fdi(a, _Keyval);
		return b;
	}
	internal unsafe static std.ge* ezz(std.gg* a, std.ge* b)
	{
		*(ulong*)b = *(ulong*)a;
		return b;
	}
	internal unsafe static std.fn* faf(std.fn* a, std.fn* _Right)
	{
		fah(a, _Right);
		return a;
	}
	/// <summary>
	/// Skips the work when a and _Right are the same object; otherwise fbk would run on the source
	/// before fbr reads from it. fbs makes the same two calls with no such check.
	/// </summary>
	internal unsafe static std.fn* irb(std.fn* a, std.fn* _Right)
	{
		if (a != _Right)
		{
			fbk(a);
			fbr(a, _Right);
		}
		return a;
	}
	/// <summary>
	/// Iterator constructors like this one keep only the node pointer A_0 and ignore the list
	/// argument, so handles carry no owner link.
	/// </summary>
	internal unsafe static std.fx* exy(std.fx* a, std.gj* A_0, std.gk* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static std.ga* fao(std.ga* a, std.gl* A_0, std.gm* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static std.gc* fap(std.gc* a, std.gn* A_0, std.go* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static std.ge* faq(std.ge* a, std.gp* A_0, std.gq* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static void far(std.gt* a)
	{
	}
	internal unsafe static void fas(std.gu* a)
	{
	}
	internal unsafe static std.fy* exz(std.fy* a, std.gj* A_0, std.gk* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static std.gb* fat(std.gb* a, std.gl* A_0, std.gm* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static std.fw* exp(std.fw* a, std.gn* A_0, std.go* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static std.gf* fau(std.gf* a, std.gp* A_0, std.gq* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static void fav(std.gx* a)
	{
	}
	internal unsafe static void faw(std.gy* a)
	{
	}
	internal unsafe static _FILE* fax(_FILE* _Val)
	{
		return _Val;
	}
	/// <summary>
	/// Equality counterpart of eza: true only when both handles hold the same node pointer.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fay(std.fy* a, std.fy* _Right)
	{
		return (byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) != 0;
	}
	internal unsafe static _FILE* faz(std.fy* a)
	{
		return (_FILE*)(*(long*)a + 16L);
	}
	internal unsafe static std.fz* ezd(std.fz* a, std.gj* _Pnode, std.gk* _Plist)
	{
		*(long*)a = (long)_Pnode;
		return a;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fba(std.gb* a, std.gb* _Right)
	{
		return (byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) != 0;
	}
	internal unsafe static _FIELD* fbc(std.gb* a)
	{
		return (_FIELD*)(*(long*)a + 16L);
	}
	internal unsafe static std.ha* fbd(std.ha* a, std.gl* _Pnode, std.gm* _Plist)
	{
		*(long*)a = (long)_Pnode;
		return a;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fbe(std.fw* a, std.fw* _Right)
	{
		return (byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) != 0;
	}
	internal unsafe static std.gd* ezr(std.gd* a, std.gn* _Pnode, std.go* _Plist)
	{
		*(long*)a = (long)_Pnode;
		return a;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fbf(std.gf* a, std.gf* _Right)
	{
		return (byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) != 0;
	}
	internal unsafe static std.fr* fbg(std.gf* a)
	{
		return (std.fr*)(*(long*)a + 32L);
	}
	internal unsafe static std.ej* fbh(std.ej* a, std.gp* _Pnode, std.gq* _Plist)
	{
		*(long*)a = (long)_Pnode;
		return a;
	}
	/// <summary>
	/// These casts reinterpret the same address as another view type and change no data.
	/// </summary>
	internal unsafe static std.gq* fbi(std.gg* a)
	{
		return (std.gq*)(void*)a;
	}
	internal unsafe static std.hd* fbj(std.fn* a)
	{
		return (std.hd*)(void*)a;
	}
	internal unsafe static std.hd* ire(std.fn* a)
	{
		return (std.hd*)(void*)a;
	}
	internal unsafe static void fbs(std.fn* a, std.fn* _Right, std._Equal_allocators param_2)
	{
		fbk(a);
		fbr(a, _Right);
	}
	internal unsafe static void fbt(std.gx._Bxty* a)
	{
	}
	internal unsafe static std.hd* fbv(std.hd* a, std.hd* _Al)
	{
		return a;
	}
	internal unsafe static std.hf* fbw(std.fm* a)
	{
		return (std.hf*)(void*)a;
	}
	internal unsafe static void fcb(std.gy._Bxty* a)
	{
	}
	/// <summary>
	/// Returns the pointer to the larger of the two values and returns _Left on a tie. For example,
	/// values 5 and 5 give _Left, and 3 and 7 give _Right.
	/// </summary>
	internal unsafe static ulong* fce(ulong* _Left, ulong* _Right)
	{
		ulong* a;
		if (*(ulong*)_Left >= *(ulong*)_Right)
		{
			a = _Left;
		}
		else
		{
			a = _Right;
		}
		return a;
	}
	internal unsafe static std.hd* fcf(std.gt* a)
	{
		return (std.hd*)(void*)a;
	}
	internal unsafe static std.hd* iri(std.gt* a)
	{
		return (std.hd*)(void*)a;
	}
	internal unsafe static void fcg(std.fn* a, std.fn* _Right)
	{
	}
	/// <summary>
	/// Reports a fixed maximum size; nothing about a rejects or accepts a request.
	/// </summary>
	internal unsafe static ulong fch(std.fn* a)
	{
		return 9223372036854775806uL;
	}
	internal unsafe static char* fcn(std.hd* a, ulong _Count)
	{
		if (_Count > 9223372036854775807uL)
		{
			ewg();
		}
		ulong num = _Count * 2;
		void* result;
		if (num >= 4096uL)
		{
			result = ffx(num);
		}
		else if (num != 0uL)
		{
			result = @new(num);
		}
		else
		{
			result = null;
		}
		return (char*)result;
	}
	internal unsafe static std.hf* fcp(std.gu* a)
	{
		return (std.hf*)(void*)a;
	}
	internal unsafe static void fcs(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}
	/// <summary>
	/// Uses memmove, so the source and destination ranges may overlap. _Count is in bytes here.
	/// </summary>
	internal unsafe static sbyte* fcu(sbyte* _First1, sbyte* _First2, ulong _Count)
	{
		memmove(_First1, _First2, _Count);
		return _First1;
	}
	internal unsafe static void fcw(char* _Left, char* _Right)
	{
		*_Left = *_Right;
	}
	/// <summary>
	/// _Count counts two-byte chars, so it is doubled to get memmove's byte length.
	/// </summary>
	internal unsafe static char* fcx(char* _First1, char* _First2, ulong _Count)
	{
		memmove(_First1, _First2, _Count * 2);
		return _First1;
	}
	internal unsafe static ulong fda(std.hd* A_0)
	{
		return long.MaxValue;
	}
	/// <summary>
	/// Compares a string object with a char pointer through fes and returns its result unchanged.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fdb(std.fn* _Left, char* _Right)
	{
		return fes(_Left, _Right);
	}
	internal unsafe static std.gk* fdd(std.gk* _Val)
	{
		return _Val;
	}
	internal unsafe static std.gm* fde(std.gm* _Val)
	{
		return _Val;
	}
	internal unsafe static std.go* fdf(std.go* _Val)
	{
		return _Val;
	}
	internal unsafe static CMimeError* fdg(CMimeError* _Arg)
	{
		return _Arg;
	}
	internal static ulong fdk(ulong _Len)
	{
		return _Len;
	}
	internal unsafe static std.fn* fdl(std.fn* _Val)
	{
		return _Val;
	}
	internal unsafe static std.fn* fdm(std.fn* _Val)
	{
		return _Val;
	}
	internal unsafe static std.hd* fdn(std.hd* _Arg)
	{
		return _Arg;
	}
	internal unsafe static _FILE* fdr(_FILE* _Val)
	{
		return _Val;
	}
	internal unsafe static std.gq* fds(std.gq* _Val)
	{
		return _Val;
	}
	internal unsafe static void fdt(char** _Obj)
	{
	}
	internal unsafe static void fdw(std.hd* _Left, std.hd* _Right)
	{
	}
	/// <summary>
	/// Returns the pointer to the smaller value and returns _Left on a tie, because the test is
	/// _Right &gt;= _Left. For example, 4 and 9 give _Left, and 9 and 4 give _Right.
	/// </summary>
	internal unsafe static ulong* fdx(ulong* _Left, ulong* _Right)
	{
		ulong* a;
		if (*(ulong*)_Right >= *(ulong*)_Left)
		{
			a = _Left;
		}
		else
		{
			a = _Right;
		}
		return a;
	}
	internal unsafe static void fdy(char** _Obj, char** a)
	{
		*(ulong*)_Obj = *(ulong*)a;
	}
	internal unsafe static char* fdz(char* _Ptr)
	{
		return _Ptr;
	}
	internal unsafe static void fea(char** _Obj, char** a)
	{
		*(ulong*)_Obj = *(ulong*)a;
	}
	internal unsafe static void feb(std.hd* _Left, std.hd* _Right)
	{
	}
	internal unsafe static void fec(sbyte** _Obj)
	{
	}
	internal unsafe static sbyte* fee(sbyte* _Ptr)
	{
		return _Ptr;
	}
	internal unsafe static std.gx* feh(std.gx* _Val)
	{
		return _Val;
	}
	internal unsafe static std.gx* fei(std.gx* _Val)
	{
		return _Val;
	}
	/// <summary>
	/// Same bound and doubling as fcn, but it only returns the byte count and allocates nothing.
	/// </summary>
	internal static ulong fej(ulong _Count)
	{
		if (_Count > 9223372036854775807uL)
		{
			ewg();
		}
		return _Count * 2;
	}
	internal unsafe static void* fek(ulong _Bytes)
	{
		if (_Bytes >= 4096)
		{
			return ffx(_Bytes);
		}
		if (_Bytes != 0L)
		{
			return @new(_Bytes);
		}
		return null;
	}
	internal unsafe static std.hz* fen(std.fv* a)
	{
		return (std.hz*)(void*)a;
	}
	/// <summary>
	/// Same constant that fgj and fgq use as the largest count they will multiply by 56.
	/// </summary>
	internal unsafe static ulong feo(std.fv* a)
	{
		return 329406144173384850uL;
	}
	/// <summary>
	/// Orders two strings by whether fgi returns a negative value, giving a strict less-than; fgb
	/// computes the same thing without the unused a.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fep(std.hc* a, std.fn* _Left, std.fn* _Right)
	{
		return (byte)((fgi(_Left, _Right) < 0) ? 1 : 0) != 0;
	}
	internal unsafe static std.gq* ird(std.gg* a)
	{
		return (std.gq*)(void*)a;
	}
	internal unsafe static std.hc* feq(std.gg* a)
	{
		return (std.hc*)(void*)a;
	}
	internal unsafe static std.hd* feu(std.hd* a)
	{
		return a;
	}
	internal unsafe static ulong few(std.fm* param_0)
	{
		return 9223372036854775807uL;
	}
	/// <summary>
	/// Allocates a raw byte count with the same thresholds as fek but without any upper bound
	/// check.
	/// </summary>
	internal unsafe static sbyte* fey(std.hf* a, ulong _Count)
	{
		void* result;
		if (_Count >= 4096)
		{
			result = ffx(_Count);
		}
		else if (_Count != 0L)
		{
			result = @new(_Count);
		}
		else
		{
			result = null;
		}
		return (sbyte*)result;
	}
	internal unsafe static std.hf* fez(std.hf* a)
	{
		return a;
	}
	internal unsafe static std.hz* ffd(std.ib* a)
	{
		return (std.hz*)(void*)a;
	}
	internal unsafe static std.hz* irk(std.fv* a)
	{
		return (std.hz*)(void*)a;
	}
	internal unsafe static ulong ffe(std.hz* A_0)
	{
		return 329406144173384850uL;
	}
	internal unsafe static std.hc* fff(std.hx* a)
	{
		return (std.hc*)(void*)a;
	}
	/// <summary>
	/// Zeroes the first word of the buffer union, clearing the stored pointer or leading
	/// characters.
	/// </summary>
	internal unsafe static std.gx._Bxty* ffg(std.gx._Bxty* a)
	{
		*(ulong*)a = 0uL;
		return a;
	}
	internal unsafe static std.hf* irg(std.fm* a)
	{
		return (std.hf*)(void*)a;
	}
	internal unsafe static std.gy._Bxty* ffh(std.gy._Bxty* a)
	{
		*(ulong*)a = 0uL;
		return a;
	}
	internal unsafe static ulong ffi(std.hf* param_0)
	{
		return ulong.MaxValue;
	}
	internal unsafe static std.hz* irl(std.ib* a)
	{
		return (std.hz*)(void*)a;
	}
	internal unsafe static std.hf* irj(std.gu* a)
	{
		return (std.hf*)(void*)a;
	}
	internal unsafe static std.fn* ffk(std.fr* _Val)
	{
		return (std.fn*)(void*)_Val;
	}
	internal unsafe static CMimeError* ffl(CMimeError* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.hd* ffp(std.hd* _Arg)
	{
		return _Arg;
	}
	internal unsafe static char** ffq(char** _Val)
	{
		return _Val;
	}
	internal unsafe static void* ffr(char** _It)
	{
		return _It;
	}
	internal unsafe static char** ffs(char** _Arg)
	{
		return _Arg;
	}
	internal unsafe static char** fft(char** _Arg)
	{
		return _Arg;
	}
	internal unsafe static void ffu(sbyte** _Obj, sbyte** a)
	{
		*(ulong*)_Obj = *(ulong*)a;
	}
	internal unsafe static sbyte** ffv(sbyte** _Val)
	{
		return _Val;
	}
	internal unsafe static void* ffw(sbyte** _It)
	{
		return _It;
	}
	internal unsafe static void ffy(std.hw** _Obj, std.hw** a)
	{
		*(ulong*)_Obj = *(ulong*)a;
	}
	internal unsafe static CMimeError* ffz(CMimeError* _Val)
	{
		return _Val;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fgb(std.fn* _Left, std.fn* _Right)
	{
		return (byte)((fgi(_Left, _Right) < 0) ? 1 : 0) != 0;
	}
	internal unsafe static std.gq* fgc(std.gq* _Val)
	{
		return _Val;
	}
	/// <summary>
	/// Returns true only when both lengths match and ffb reports no difference over that many
	/// elements. The length check runs first, so ffb never reads past the shorter string.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fgd(char* _Left, ulong _Left_size, char* _Right, ulong _Right_size)
	{
		int num;
		if (_Left_size == _Right_size && ffb(_Left, _Right, _Left_size) == 0)
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		return (byte)num != 0;
	}
	internal static ulong fge(ulong _Count)
	{
		return _Count;
	}
	internal unsafe static std.hw* fgj(std.hz* a, ulong _Count)
	{
		if (_Count > 329406144173384850uL)
		{
			ewg();
		}
		ulong num = _Count * 56;
		void* result;
		if (num >= 4096uL)
		{
			result = ffx(num);
		}
		else if (num != 0uL)
		{
			result = @new(num);
		}
		else
		{
			result = null;
		}
		return (std.hw*)result;
	}
	internal unsafe static sbyte** fgl(sbyte** _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.hw** fgm(std.hw** _Val)
	{
		return _Val;
	}
	internal unsafe static void* fgn(std.hw** _It)
	{
		return _It;
	}
	internal unsafe static std.hw** fgo(std.hw** _Arg)
	{
		return _Arg;
	}
	internal static ulong fgq(ulong _Count)
	{
		if (_Count > 329406144173384850uL)
		{
			ewg();
		}
		return _Count * 56;
	}
	internal unsafe static void* fgr(CMimeError* _It)
	{
		return _It;
	}
	/// <summary>
	/// Placement form: no memory is obtained, and the caller's _Where is returned as the object
	/// address.
	/// </summary>
	internal unsafe static void* @new(ulong _Size, void* _Where)
	{
		return _Where;
	}
	/// <summary>
	/// Adds 16 bytes of header space and returns 0 when the sum wraps. For example, _Size = 100
	/// gives 116, while _Size = ulong.MaxValue - 8 wraps to 7, which is not greater than _Size, so
	/// 0 is returned.
	/// </summary>
	internal static ulong _MallocaComputeSize(ulong _Size)
	{
		ulong num = _Size + 16;
		long result;
		if (num <= _Size)
		{
			result = 0L;
		}
		else
		{
			result = (long)num;
		}
		return (ulong)result;
	}
	internal unsafe static void* @new(ulong param_0, void* _Where, o.__clr_placement_new_t param_2)
	{
		return _Where;
	}
	/// <summary>
	/// Writes Size bytes of Data to stream 1 of the C runtime, the standard output, as one-byte
	/// items.
	/// </summary>
	internal unsafe static void fgu(CMimeParserOutput* a, sbyte* Data, int Size)
	{
		fwrite(Data, 1uL, (ulong)Size, __acrt_iob_func(1u));
	}
	/// <summary>
	/// Always answers true and leaves skipPosition untouched.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fgv(CMimeParserOutput* a, long* skipPosition)
	{
		return true;
	}
	/// <summary>
	/// Copies the parent's first word when there is a parent and stores zero for a null parent, so
	/// an unattached iterator holds a null link.
	/// </summary>
	internal unsafe static void fha(std._Iterator_base12* a, std._Container_base12* _Parent)
	{
		if (_Parent != null)
		{
			*(ulong*)a = *(ulong*)_Parent;
		}
		else
		{
			*(ulong*)a = 0uL;
		}
	}
	internal unsafe static void fhc(std._Container_base12* a)
	{
	}
	internal unsafe static std.lg* fhn(std.lg* a)
	{
		*(ulong*)a = 0uL;
		return a;
	}
	/// <summary>
	/// fhq and fhr read and write the object's first 64-bit field, so they form a getter/setter
	/// pair.
	/// </summary>
	internal unsafe static long fhq(CMimeContentEx* a)
	{
		return *(long*)a;
	}
	internal unsafe static void fhr(CMimeContentEx* a, long CP)
	{
		*(long*)a = CP;
	}
	/// <summary>
	/// Same deleting pattern as evp with a 112-byte block: cleanup by fhh always, and a free only
	/// when bit 0 of A_0 is set.
	/// </summary>
	internal unsafe static void* fhw(CMimeFieldEx* a, uint A_0)
	{
		fhh(a);
		if ((A_0 & 1u) != 0u)
		{
			delete((void*)a, 112uL);
		}
		return (void*)a;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fiz(char* A_0)
	{
		return true;
	}
	internal unsafe static std.lo* fjd(std.lo* a)
	{
		fmi((std.nj*)a);
		return a;
	}
	internal unsafe static void fjf(std.lo* a)
	{
		fmh((std.nj*)a);
	}
	/// <summary>
	/// Hands the same address to frj as two different view types; flm does the same for the other
	/// container type.
	/// </summary>
	internal unsafe static void fjv(std.fq* a)
	{
		frj((std.gq*)a, (std.hb*)a);
	}
	/// <summary>
	/// Passes fnc's result plus one to fnl, using ulong.MaxValue as the start for the search on
	/// trimstr, then passes the position fnd returns from offset 0 to fpk. If fnc returns
	/// ulong.MaxValue, adding one wraps to 0.
	/// </summary>
	internal unsafe static void fkh(CMimeParserEx* a, std.fn* str, std.fn* trimstr)
	{
		fnl(str, fnc(str, trimstr, ulong.MaxValue) + 1);
		ulong num = fnd(str, trimstr, 0uL);
		fpk(str, 0uL, num);
	}
	/// <summary>
	/// The charset is first mapped to a code page by fkq. For code page 50225 the input is first
	/// run through fks into a temporary buffer of cchOutput bytes, which is then converted as code
	/// page 949. That buffer is released with hov on both the failure and the success path. Other
	/// code pages are converted directly. Returns 0 on success or the Win32 error code.
	/// </summary>
	internal unsafe static uint fkr(char* Charset, sbyte* pInput, char* pOutput, int cchOutput)
	{
		sbyte* ptr = null;
		uint num = fkq(Charset);
		if (num == 50225)
		{
			ptr = (sbyte*)how((ulong)cchOutput);
			fks(pInput, ptr, cchOutput);
			if (MultiByteToWideChar(949u, 0u, ptr, -1, pOutput, cchOutput) == 0)
			{
				hov(ptr);
				return GetLastError();
			}
			hov(ptr);
		}
		else if (MultiByteToWideChar(num, 0u, pInput, -1, pOutput, cchOutput) == 0)
		{
			return GetLastError();
		}
		return 0u;
	}
	/// <summary>
	/// Maps a hex digit to its value relative to '0'. '0' to '9' give 0 to 9, and 'A' to 'F'
	/// (offsets 17 to 22) give 10 to 15. For example, 'C' is 67, its offset is 19 and the result is
	/// 12. Lowercase letters, ':' to '@' and characters below '0' all fall through to 0.
	/// </summary>
	internal unsafe static byte fkt(CMimeParserEx* A_0, [MarshalAs(UnmanagedType.U2)] char A_1)
	{
		byte result = 0;
		long num = A_1 - 48;
		if (num <= 22L)
		{
			switch (num)
			{
			case 0L:
				result = 0;
				break;
			case 1L:
				result = 1;
				break;
			case 2L:
				result = 2;
				break;
			case 3L:
				result = 3;
				break;
			case 4L:
				result = 4;
				break;
			case 5L:
				result = 5;
				break;
			case 6L:
				result = 6;
				break;
			case 7L:
				result = 7;
				break;
			case 8L:
				result = 8;
				break;
			case 9L:
				result = 9;
				break;
			case 17L:
				result = 10;
				break;
			case 18L:
				result = 11;
				break;
			case 19L:
				result = 12;
				break;
			case 20L:
				result = 13;
				break;
			case 21L:
				result = 14;
				break;
			case 22L:
				result = 15;
				break;
			}
		}
		return result;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fkv(std.ke* a, std.ke* _Right)
	{
		return (byte)((byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) == 0 ? 1 : 0) != 0;
	}
	/// <summary>
	/// These accessors return the first word of the object itself as the data pointer, with no node
	/// offset.
	/// </summary>
	internal unsafe static sbyte* fkx(std.ke* a)
	{
		return (sbyte*)(*(long*)a);
	}
	internal unsafe static char* fkz(std.ku* a)
	{
		return (char*)(*(long*)a);
	}
	internal unsafe static sbyte* fla(ls* a)
	{
		return (sbyte*)(*(long*)a);
	}
	internal unsafe static std.fr* fld(std.ge* a)
	{
		return (std.fr*)(*(long*)a + 32L);
	}
	internal unsafe static std.fr* flf(std.gf* a)
	{
		return (std.fr*)(*(long*)a + 32L);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool flg(std.jx* a, std.jx* _Right)
	{
		return (byte)((byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) == 0 ? 1 : 0) != 0;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool flh(std.jx* a, std.jx* _Right)
	{
		return (byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) != 0;
	}
	internal unsafe static char* flj(std.jx* a)
	{
		return (char*)(*(long*)a);
	}
	internal unsafe static void flm(std.gg* a)
	{
		frj((std.gq*)a, (std.hb*)a);
	}
	internal unsafe static sbyte* fln(ATL.lt* a)
	{
		return (sbyte*)(*(long*)a);
	}
	/// <summary>
	/// List-node accessor: the stored string lies 16 bytes past the node address held in the
	/// iterator.
	/// </summary>
	internal unsafe static std.fn* flq(std.lu* a)
	{
		return (std.fn*)(*(long*)a + 16L);
	}
	internal unsafe static std.fn* fls(std.lv* a)
	{
		return (std.fn*)(*(long*)a + 16L);
	}
	/// <summary>
	/// Inserts _Val at the position held in the container's first word, through frl; fmc, fmn and
	/// fmw follow the same pattern with their own insert helpers.
	/// </summary>
	internal unsafe static void flt(std.lw* a, std.fn* _Val)
	{
		frl(a, *(long*)a, _Val);
	}
	internal unsafe static void flw(std.lw* a)
	{
		fon(a);
	}
	internal unsafe static char* fly(lx* a)
	{
		return (char*)(*(long*)a);
	}
	internal unsafe static void fmc(std.lq* a, CMimeParserErrorEx* _Val)
	{
		frp(a, *(long*)a, _Val);
	}
	internal unsafe static void fmd(std.lo* a)
	{
		fov((std.nj*)a);
	}
	internal unsafe static void fme(std.lo* a, std.fn* _Val)
	{
		ftd((std.nj*)a, _Val);
	}
	internal unsafe static std.fn* fmf(std.lo* a)
	{
		return fox((std.nj*)a);
	}
	/// <summary>
	/// Runs fou, then detaches the container proxy by zeroing the stored pointer before freeing its
	/// 16 bytes. The object therefore never keeps a pointer to freed memory.
	/// </summary>
	internal unsafe static void fmh(std.nj* a)
	{
		fou(a);
		std._Container_proxy* ptr = (std._Container_proxy*)(*(long*)a);
		*(ulong*)a = 0uL;
		delete(ptr, 16uL);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fmj(std.nk* a, std.nk* _Right)
	{
		return (byte)((byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) == 0 ? 1 : 0) != 0;
	}
	/// <summary>
	/// Returns the address of the element slot, 16 bytes into the node, so callers get the stored
	/// field pointer by dereferencing it.
	/// </summary>
	internal unsafe static CMimeFieldEx** fml(std.nk* a)
	{
		return (CMimeFieldEx**)(*(long*)a + 16L);
	}
	internal unsafe static void fmn(std.nl* a, CMimeFieldEx** _Val)
	{
		frw(a, *(long*)a, _Val);
	}
	/// <summary>
	/// Two overloads differ only in the result handle type; both copy the container's first word
	/// into b as the starting position.
	/// </summary>
	internal unsafe static std.nk* fmo(std.nl* a, std.nk* b)
	{
		*(ulong*)b = *(ulong*)a;
		return b;
	}
	internal unsafe static std.nm* fmo(std.nl* a, std.nm* b)
	{
		*(ulong*)b = *(ulong*)a;
		return b;
	}
	internal unsafe static void fmq(std.nl* a)
	{
		fpe(a);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fms(std.lg* a, std.lg* _Right)
	{
		return (byte)((byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) == 0 ? 1 : 0) != 0;
	}
	internal unsafe static CMimeFieldAttrEx** fmu(std.lg* a)
	{
		return (CMimeFieldAttrEx**)(*(long*)a + 16L);
	}
	internal unsafe static std.nn* fmv(std.nn* a)
	{
		*(ulong*)a = 0uL;
		return a;
	}
	internal unsafe static void fmw(std.no* a, CMimeFieldAttrEx** _Val)
	{
		fsa(a, *(long*)a, _Val);
	}
	internal unsafe static std.lg* fmx(std.no* a, std.lg* b)
	{
		*(ulong*)b = *(ulong*)a;
		return b;
	}
	internal unsafe static std.np* fmx(std.no* a, std.np* b)
	{
		*(ulong*)b = *(ulong*)a;
		return b;
	}
	internal unsafe static void fmz(std.no* a)
	{
		fph(a);
	}
	internal unsafe static std.lu* fnu(std.lu* a, std.nq* A_0, std.nr* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static std.nk* fnv(std.nk* a, std.ns* A_0, std.nt* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static std.nm* fnw(std.nm* a, std.ns* A_0, std.nt* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static std.lg* fhn(std.lg* a, std.nu* A_0, std.nv* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static std.np* fnx(std.np* a, std.nu* A_0, std.nv* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	/// <summary>
	/// Unlike the node iterators, this handle stores a raw char position in its first word, and the
	/// container argument is ignored.
	/// </summary>
	internal unsafe static std.ku* fny(std.ku* a, char* A_0, std._Container_base0* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static std.lv* fnz(std.lv* a, std.nq* A_0, std.nr* A_1)
	{
		*(long*)a = (long)A_0;
		return a;
	}
	internal unsafe static std.fr* foa(std.fr* _Val)
	{
		return _Val;
	}
	internal unsafe static std.fr* fob(std.fr* _Val)
	{
		return _Val;
	}
	/// <summary>
	/// Equality on the stored char position; fkv above is its inverse.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool foc(std.ke* a, std.ke* _Right)
	{
		return (byte)((*(ulong*)a == *(ulong*)_Right) ? 1 : 0) != 0;
	}
}
