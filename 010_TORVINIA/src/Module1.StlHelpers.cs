/*
 * Low-level helpers for the container, string, file and error code elsewhere in Module1. Iterators
 * are handled as structs whose first 8 bytes hold a node pointer, and element accessors add a
 * fixed offset to that pointer. Allocators check the element count against a 64-bit overflow
 * bound, multiply by the element size, and send large requests to ffx, small nonzero ones to @new
 * and zero to null. The deleters free with fixed sizes that match one element of the allocator for
 * the same type. Many methods return their argument unchanged or have empty bodies, and most casts
 * assume that views of one object share its address.
 */
using System.Runtime.InteropServices;
using ATL;
using System.Numerics;
using System.Collections; //ArrayList List
using System.Collections.Generic; //Dictionary KeyValuePair

internal unsafe partial class Module1
{
/// <summary>
/// Counts the pointers between two positions. Both arguments are read as raw 64-bit addresses,
/// subtracted, and shifted right by 3 because each element is 8 bytes. Example: 0x1000 and 0x1018
/// differ by 24 bytes, which gives 3. If _Last is below _First the count is negative.
/// </summary>
internal static long ggs(char ***_First, char ***_Last)
{
return((*(long *)_Last - *(long *)_First) >> 3
)
;
}
/// <summary>
/// Returns the pointer in *_It moved forward by _Off elements. Since *_It is a char**, each step is
/// 8 bytes, so an _Off of 2 adds 16 bytes. _It itself is left unchanged.
/// </summary>
internal static char **ggt(char ***_It, long _Off)
{
return(*_It
+ _Off
)
;
}
internal static void ggv(char **_First, char **_Last)
{
}
/// <summary>
/// Reads the position an iterator holds, which is the pointer stored in the struct's first 8 bytes.
/// </summary>
internal static char *ghd(std.ku *self)
{
return(*(char **)self);
}
internal static void ghe(std.jx *self, long _Off)
{
}
internal static void ghk(std.ku *_First, std.ku *_Last)
{
}
/// <summary>
/// Overwrites the iterator's 8-byte position with the one in _UIt, the inverse of ghd.
/// </summary>
internal static void ghm(std.ku *_It, char **_UIt)
{
*(long *)_It = *(long *)_UIt;
}
internal static void *ghn(char *_It)
{
return((void *)_It);
}
internal static std.ld *ghq(std.ld *_It)
{
return(_It
)
;
}
internal static void ghs(std.ld *_First, std.ld *_Last)
{
}
internal static void ghu(char ***_First, char ***_Last)
{
}
internal static void ghw(char ***_It, char ***_UIt)
{
*_It = *_UIt;
}
internal static char **ghy(char ***_Val)
{
return(*_Val
)
;
}
internal static void gia(std.rc *self)
{
}
/// <summary>
/// Stores _It as the iterator's position in its first 8 bytes.
/// </summary>
internal static void gid(std.jx *self, char *_It)
{
*(char **)self = _It;
}
internal static char *gii(char **_Val)
{
return(*_Val
)
;
}
internal static char **gij(char **_Arg)
{
return(_Arg
)
;
}
/// <summary>
/// Swaps two 16-bit values. The value at _Left is saved, _Right's value is copied over it, and the
/// saved value is written to _Right. Because char is 16 bits in C#, no bits are lost, and passing
/// the same pointer twice leaves the value as it was.
/// </summary>
internal static void gik(char *_Left, char *_Right)
{
var _Tmp = ((char)(*(short *)(_Left)))
;
*(short *)(_Left) = *(short *)(_Right)
;
*_Right = _Tmp;
}
internal static std.ld *gil(std.ld *_Arg)
{
return(_Arg
)
;
}
internal static char ***gip(char ***_Arg)
{
return(_Arg
)
;
}
/// <summary>
/// Reads the held pointer from the first field and passes it to fbk only when it is nonzero, so an
/// empty holder does nothing.
/// </summary>
internal static void gir(std.rd *self)
{
ulong _Ptr = (ulong)(*(long *)self);
if (_Ptr != 0UL)
{
fbk(_Ptr);
}
}
internal static char *gis(char *_Arg)
{
return(_Arg
)
;
}
/// <summary>
/// Stores hr in the first 4 bytes of the exception object and returns that same pointer.
/// </summary>
internal static CAtlException *git(CAtlException *self, int hr)
{
*(int *)self = hr;
return(self
)
;
}
/// <summary>
/// Maps a Win32 error code to an HRESULT. A code that is zero or negative when read as signed is
/// returned unchanged. Otherwise the low 16 bits are kept, facility 7 is placed at bit 16, and the
/// top bit is set. Example: 5 becomes 0x80070005, while 0 stays 0, so success still means success.
/// </summary>
internal static int HRESULT_FROM_WIN32(uint x)
{
return(unchecked((int)((((int)(x
))<=0
)?x
:((x
)&65535U
)|((((ushort)(7U
)))<<16
)|2147483648U
)
)
)
;
}
/// <summary>
/// Reads the thread's last Win32 error, applies the same mapping as HRESULT_FROM_WIN32 inline, and
/// hands the result to giu. A last error of 0 reaches giu as 0.
/// </summary>
internal static void giv()
{
uint _Err = GetLastError()
;
giu(unchecked((int)((((int)(_Err
))<=0
)?_Err
:((_Err
)&65535U
)|((((ushort)(7U
)))<<16
)|2147483648U
)
)
)
;
}
/// <summary>
/// Returns the constant 3 in every case.
/// </summary>
internal static uint giw()
{
return(3U
)
;
}
/// <summary>
/// Forwards the search to isj and returns its result unchanged.
/// </summary>
internal static sbyte *strstr(sbyte *_String, sbyte *_SubString)
{
return(isj(_String
, _SubString
)
)
;
}
/// <summary>
/// Placement form of new. It allocates nothing, ignores _Size and the tag, and returns _Where so
/// the caller can build the object in memory it already owns.
/// </summary>
internal static void *@new(ulong _Size, void *_Where, aa.__clr_placement_new_t _Tag)
{
return(_Where
)
;
}
internal static void gjs(CMsgParserEx.CMimeParserOutput2 *self, int ContentSize)
{
}
/// <summary>
/// Reports that there is no skip position by writing -1 through skipPosition, which must therefore
/// be non-null, and returns true every time.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static bool gka(CMsgParserEx.CFileNoSaveOutput *self, long *skipPosition)
{
*skipPosition = -1L;
return(true
)
;
}
/// <summary>
/// Resets the iterator to a null node and returns it.
/// </summary>
internal static std.tj *gkb(std.tj *self)
{
*(long *)self = 0L;
return(self);
}
/// <summary>
/// Two iterators differ when the node pointers in their first 8 bytes differ. gme and gmh below are
/// the equality versions.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static bool gln(std.lv *self, std.lv *_Right)
{
return(*(long *)self != *(long *)_Right);
}
/// <summary>
/// Passes the list's first 8-byte field as the position argument to gmo, together with the value.
/// </summary>
internal static void glo(std.tl *self, TRecipientEx *_Val)
{
gmo(self, *(long *)self, _Val);
}
internal static void glq(std.lq *self)
{
gmg(self);
}
[return: MarshalAs(UnmanagedType.U1)]
internal static bool gls(std.tj *self, std.tj *_Right)
{
return(*(long *)self != *(long *)_Right);
}
/// <summary>
/// Returns the address of the element that sits 16 bytes into the iterator's current node.
/// </summary>
internal static TAttachContentEx **glu(std.tj *self)
{
return((TAttachContentEx **)(*(long *)self + 16L));
}
internal static std.tn *glv(std.tn *self)
{
*(long *)self = 0L;
return(self
)
;
}
/// <summary>
/// Copies the first 8-byte field of self into _Result, giving an iterator at that node.
/// </summary>
internal static std.lu *glw(std.lw *self, std.lu *_Result)
{
*(long *)_Result = *(long *)self;
return(_Result);
}
internal static void glx(std.tk *self, TAttachContentEx **_Val)
{
gmq(self, *(long *)self, _Val);
}
internal static std.tj *glz(std.tk *self, std.tj *_Result)
{
*(long *)_Result = *(long *)self;
return(_Result);
}
internal static std.to *glz(std.tk *self, std.to *_Result)
{
*(long *)_Result = *(long *)self;
return(_Result);
}
internal static void gmb(std.tk *self)
{
gmj(self);
}
/// <summary>
/// Builds an iterator from a node pointer. _Plist is accepted but not stored, so the iterator holds
/// only the node.
/// </summary>
internal static std.tj *gkb(std.tj *self, std.tp *_Pnode, std.tq *_Plist)
{
*(std.tp **)self = _Pnode;
return(self);
}
internal static std.to *gmd(std.to *self, std.tp *_Pnode, std.tq *_Plist)
{
*(std.tp **)self = _Pnode;
return(self);
}
[return: MarshalAs(UnmanagedType.U1)]
internal static bool gme(std.lv *self, std.lv *_Right)
{
return(*(long *)self == *(long *)_Right);
}
[return: MarshalAs(UnmanagedType.U1)]
internal static bool gmh(std.tj *self, std.tj *_Right)
{
return(*(long *)self == *(long *)_Right);
}
internal static std.tn *glv(std.tn *self, std.tp *_Pnode, std.tq *_Plist)
{
*(std.tp **)self = _Pnode;
return(self);
}
/// <summary>
/// Tears the container down. gmw runs first with the node pointer read from the first field, and
/// only then is that node freed as a 24-byte block. Freeing first would hand gmw released memory.
/// </summary>
internal static void gmj(std.tk *self)
{
gmw((std.tr *)self, *(long *)self);
delete((void *)(*(long *)self), 24UL);
}
internal static std.tr *gmk(std.tk *self)
{
return((std.tr *)self);
}
internal static std.tp *gml(std.tr *self, ulong _Count)
{
if (_Count > 768614336404564650UL)
{
ewg();
}
ulong _Bytes = _Count * 24UL;
void *_Mem;
if (_Bytes >= 4096UL)
{
_Mem = ffx(_Bytes);
}
else if (_Bytes != 0UL)
{
_Mem = @new(_Bytes);
}
else
{
_Mem = null;
}
return((std.tp *)_Mem);
}
internal static std.tr *gmm(std.ts *self)
{
return((std.tr *)self);
}
internal static TRecipientEx *gmn(TRecipientEx *_Arg)
{
return(_Arg);
}
internal static std.tq *gmr(std.tq *_Val)
{
return(_Val);
}
internal static std.tq *gms(std.tq *_Val)
{
return(_Val);
}
internal static void gmu(std.ov **_Obj, std.ov **_Src)
{
*_Obj = *_Src;
}
internal static void gmv(std.tp **_Obj, std.tp **_Src)
{
*_Obj = *_Src;
}
/// <summary>
/// Frees one 24-byte node. The allocator argument is not used.
/// </summary>
internal static void gmx(std.tr *_Al, std.tp *_Ptr)
{
delete((void *)_Ptr, 24UL);
}
internal static void gmz(std.tu *self)
{
gnk((std.ty *)self);
}
internal static void gnb(std.tv *self)
{
gnl((std.tz *)self);
}
internal static std.tw *gnc(std.tl *self)
{
return((std.tw *)self);
}
/// <summary>
/// Returns the count ceiling for 528-byte elements, the same bound that gol and gos check.
/// </summary>
internal static ulong gnd(std.tl *self)
{
return(34937015291116575UL);
}
internal static std.ob *gnf(std.ob *self)
{
return(self
)
;
}
/// <summary>
/// Returns the count ceiling for 24-byte nodes, the same bound that gml checks.
/// </summary>
internal static ulong gnh(std.tk *self)
{
return(768614336404564650UL);
}
internal static std.tr *gnj(std.tr *self)
{
return(self);
}
internal static std.tw *gnm(std.ua *self)
{
return((std.tw *)self);
}
internal static std.tw *ism(std.tl *self)
{
return((std.tw *)self);
}
internal static ulong gnn(std.tw *_Al)
{
return(34937015291116575UL);
}
internal static std.tr *isk(std.tk *self)
{
return((std.tr *)self);
}
internal static ulong gno(std.tr *_Al)
{
return(768614336404564650UL);
}
internal static std.tw *isn(std.ua *self)
{
return((std.tw *)self);
}
internal static std.tr *isl(std.ts *self)
{
return((std.tr *)self);
}
internal static TRecipientEx *gnr(TRecipientEx *_Arg)
{
return(_Arg);
}
internal static TAttachContentEx **gnt(TAttachContentEx **_Arg)
{
return(_Arg);
}
internal static std.ov **gnv(std.ov **_Arg)
{
return(_Arg);
}
internal static std.tp **gnw(std.tp **_Val)
{
return(_Val);
}
internal static void *gnx(std.tp **_It)
{
return((void *)_It);
}
internal static std.tp **gny(std.tp **_Arg)
{
return(_Arg);
}
internal static void gnz(std.tr *_Al, std.tp *_Ptr)
{
delete((void *)_Ptr, 24UL);
}
internal static void goa(std.tp **_Obj)
{
}
internal static void gob(std.tp **_Obj, std.tp **_Src)
{
*_Obj = *_Src;
}
internal static TAttachContentEx **goc(TAttachContentEx **_Val)
{
return(_Val);
}
internal static void god(std.tr *_Al, TAttachContentEx **_Ptr)
{
}
internal static void goe(std.tt **_Obj, std.tt **_Src)
{
*_Obj = *_Src;
}
internal static TRecipientEx *gof(TRecipientEx *_Val)
{
return(_Val);
}
internal static void gog(std.tw *_Al, TRecipientEx *_Ptr)
{
}
internal static std.tt *gol(std.tw *self, ulong _Count)
{
if (_Count > 34937015291116575UL)
{
ewg();
}
ulong _Bytes = _Count * 528UL;
void *_Mem;
if (_Bytes >= 4096UL)
{
_Mem = ffx(_Bytes);
}
else if (_Bytes != 0UL)
{
_Mem = @new(_Bytes);
}
else
{
_Mem = null;
}
return((std.tt *)_Mem);
}
internal static void gon(std.tr *_Al, TAttachContentEx **_Ptr, TAttachContentEx **_Src)
{
*_Ptr = *_Src;
}
internal static std.tp **goo(std.tp **_Arg)
{
return(_Arg);
}
internal static std.tt **gop(std.tt **_Val)
{
return(_Val);
}
internal static void *goq(std.tt **_It)
{
return((void *)_It);
}
internal static std.tt **gor(std.tt **_Arg)
{
return(_Arg);
}
/// <summary>
/// Converts a count of 528-byte elements into bytes after the same bound check as gol, without
/// allocating anything.
/// </summary>
internal static ulong gos(ulong _Count)
{
if (_Count > 34937015291116575UL)
{
ewg();
}
return(_Count * 528UL);
}
internal static void *got(TRecipientEx *_It)
{
return((void *)_It);
}
internal static void *gou(TAttachContentEx **_It)
{
return((void *)_It);
}
/// <summary>
/// Forwards to the wide-character Win32 call and returns its result unchanged, which is nonzero on
/// success.
/// </summary>
internal static int CreateDirectory(char *lpPathName, _SECURITY_ATTRIBUTES *lpSecurityAttributes)
{
return(CreateDirectoryW(lpPathName, lpSecurityAttributes));
}
internal static int DeleteFile(char *lpFileName)
{
return(DeleteFileW(lpFileName));
}
internal static void *@new(ulong _Size, void *_Where, z.__clr_placement_new_t _Tag)
{
return(_Where
)
;
}
/// <summary>
/// Returns false in every case and leaves vcfData untouched.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static bool gpe(VCardLib.CVCardMaker *self, sbyte **vcfData)
{
return(false);
}
internal static void *@new(ulong _Size, void *_Where, y.__clr_placement_new_t _Tag)
{
return(_Where
)
;
}
/// <summary>
/// Passes self to grv under two casts, one as the tree type and one as its allocator type. Both
/// views rely on sharing the object's address.
/// </summary>
internal static void gpx(std.uv *self)
{
grv((std.vd *)self, (std.vg *)self);
}
internal static char *gqm(ATL.ux *self)
{
return(*(char **)self);
}
[return: MarshalAs(UnmanagedType.U1)]
internal static bool gqp(std.uy *self, std.uy *_Right)
{
return(*(long *)self != *(long *)_Right);
}
/// <summary>
/// Returns the element that sits 32 bytes into the iterator's current node.
/// </summary>
internal static std.uz *gqq(std.uy *self)
{
return((std.uz *)(*(long *)self + 32L));
}
/// <summary>
/// Looks up _Keyval with grt and stores the node pointer it returns as the result iterator.
/// </summary>
internal static std.uy *gqs(std.va *self, std.uy *_Result, std.fm *_Keyval)
{
*(long *)_Result = (long)grt(self, _Keyval);
return(_Result);
}
internal static std.uy *gqu(std.va *self, std.uy *_Result)
{
*(long *)_Result = *(long *)self;
return(_Result);
}
internal static void gqv(std.va *self)
{
grv((std.vd *)self, (std.vg *)self);
}
internal static std.uy *gqz(std.uy *self, std.vb *_Pnode, std.vd *_Plist)
{
*(std.vb **)self = _Pnode;
return(self);
}
internal static std.uz *gra(std.uz *_Val)
{
return(_Val);
}
[return: MarshalAs(UnmanagedType.U1)]
internal static bool grc(std.uy *self, std.uy *_Right)
{
return(*(long *)self == *(long *)_Right);
}
internal static std.uz *grd(std.uy *self)
{
return((std.uz *)(*(long *)self + 32L));
}
internal static std.vf *gre(std.vf *self, std.vb *_Pnode, std.vd *_Plist)
{
*(std.vb **)self = _Pnode;
return(self);
}
internal static void grf(std.vd *self, std.vb *_Ptr)
{
}
internal static std.vd *grg(std.va *self)
{
return((std.vd *)self);
}
internal static std.vd *iso(std.va *self)
{
return((std.vd *)self);
}
internal static std.vg *grh(std.va *self)
{
return((std.vg *)self);
}
internal static std.hf *grj(std.fm *self, std.hf *_Result)
{
return(_Result);
}
internal static std.vg *grk(std.vi *self)
{
return((std.vg *)self);
}
/// <summary>
/// Stores the result of gsf, computed from the allocator view of the same object, into the object's
/// first field.
/// </summary>
internal static void grl(std.va *self)
{
*(long *)self = (long)gsf((std.vg *)self);
}
/// <summary>
/// Frees pBuff only when it is not the caller's fixed buffer, so stack or inline storage is never
/// passed to free. nFixedBufferLength is not read.
/// </summary>
internal static void grs(char *pBuff, char *pszFixedBuffer, int nFixedBufferLength)
{
if (pBuff != pszFixedBuffer)
{
free((void *)pBuff);
}
}
internal static std.uz *grz(std.uz *_Val)
{
return(_Val);
}
internal static std.vd *gsb(std.vd *_Val)
{
return(_Val);
}
internal static std.vd *gsc(std.vd *_Val)
{
return(_Val);
}
internal static std.vb *gsi(std.vg *self, ulong _Count)
{
if (_Count > 192153584101141162UL)
{
ewg();
}
ulong _Bytes = _Count * 96UL;
void *_Mem;
if (_Bytes >= 4096UL)
{
_Mem = ffx(_Bytes);
}
else if (_Bytes != 0UL)
{
_Mem = @new(_Bytes);
}
else
{
_Mem = null;
}
return((std.vb *)_Mem);
}
internal static d.vj *gsk(d.vj *_Arg)
{
return(_Arg);
}
internal static d.de *gsl(d.de *_Arg)
{
return(_Arg);
}
internal static std.uw *gsm(std.uw *_Arg)
{
return(_Arg);
}
internal static std.fm *gso(std.fm *_Arg)
{
return(_Arg);
}
/// <summary>
/// Exchanges pointers. If *_Val held node A and *_New_val held node B, then afterwards *_Val holds
/// B and A is returned.
/// </summary>
internal static std.vb *gsr(std.vb **_Val, std.vb **_New_val)
{
std.vb *_Old = *_Val;
*_Val = *_New_val;
return(_Old);
}
internal static void gst(std.vg *_Al, std.vb *_Ptr)
{
delete((void *)_Ptr, 96UL);
}
internal static std.vh *gsu(std.vh *_Arg)
{
return(_Arg);
}
internal static std.hf *gsv(std.hf *_Arg)
{
return(_Arg);
}
internal static void gsw(std.vb **_Obj, std.vb **_Src)
{
*_Obj = *_Src;
}
internal static std.vo *gsx(std.vo *self, std.vb *_Pnode, std.vd *_Plist)
{
*(std.vb **)self = _Pnode;
return(self);
}
/// <summary>
/// Orders keys by returning true only when gtw reports a negative value. Equal keys give false in
/// both directions, and self is ignored.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static bool gsz(std.vh *self, std.fm *_Left, std.fm *_Right)
{
return(gtw(_Left, _Right) < 0);
}
internal static std.vh *gta(std.va *self)
{
return((std.vh *)self);
}
internal static std.vg *gtc(std.vg *self)
{
return(self);
}
internal static std.vh *gte(std.vm *self)
{
return((std.vh *)self);
}
internal static std.fm *gth(std.uz *_Val)
{
return((std.fm *)_Val);
}
internal static std.uz *gti(std.uz *_Val)
{
return(_Val);
}
internal static void gtk(std.vb **_Obj)
{
}
internal static std.vb **gtl(std.vb **_Val)
{
return(_Val);
}
internal static void *gtm(std.vb **_It)
{
return((void *)_It);
}
internal static std.vb **gtn(std.vb **_Arg)
{
return(_Arg);
}
[return: MarshalAs(UnmanagedType.U1)]
internal static bool gto(std.fm *_Left, std.fm *_Right)
{
return(gtw(_Left, _Right) < 0);
}
internal static std.fm *gtt(std.uw *_Val)
{
return((std.fm *)_Val);
}
internal static void gtx(std.vv *self)
{
gty((std.vt *)self);
}
internal static ulong gub(std.va *self)
{
return(192153584101141162UL);
}
internal static std.vg *isp(std.va *self)
{
return((std.vg *)self);
}
internal static ulong guc(std.vg *_Al)
{
return(192153584101141162UL);
}
internal static std.vg *isq(std.vi *self)
{
return((std.vg *)self);
}
internal static std.vo *guh(std.vo *_Arg)
{
return(_Arg);
}
/// <summary>
/// Works like gsr, except the new value is read through a void** and cast to a node pointer.
/// </summary>
internal static std.vb *gui(std.vb **_Val, void **_New_val)
{
std.vb *_Old = *_Val;
*_Val = (std.vb *)(*_New_val);
return(_Old);
}
internal static std.vb **gun(std.vb **_Arg)
{
return(_Arg);
}
/// <summary>
/// Builds the element at _Ptr from _Src by calling gur. The allocator is not used.
/// </summary>
internal static void guo(std.vg *_Al, std.uz *_Ptr, std.uw *_Src)
{
gur(_Ptr, _Src);
}
internal static void gup(std.vb **_Obj, std.vb **_Src)
{
*_Obj = *_Src;
}
internal static std.vb **guq(std.vb **_Arg)
{
return(_Arg);
}
internal static void *gus(std.uz *_It)
{
return((void *)_It);
}
internal static std.fm *gut(std.fm *_Arg)
{
return(_Arg);
}
internal static void *@new(ulong _Size, void *_Where, i.__clr_placement_new_t _Tag)
{
return(_Where
)
;
}
internal static char *wcschr(char *_String, [MarshalAs(UnmanagedType.U2)] char _C)
{
return(isr(_String
, _C
)
)
;
}
internal static sbyte *strchr(sbyte *_String, int _Ch)
{
return(iss(_String
, _Ch
)
)
;
}
/// <summary>
/// Processes exactly one 64-byte MD4 block by passing a block count of 1, so data must hold a full
/// block.
/// </summary>
internal static void MD4_Transform(MD4_CTX *c, byte *data)
{
md4_block_host_order(c
, (void *)(data
)
, 1);
}
/// <summary>
/// Reads 2 bytes at p in host byte order. The bytes are not reordered, so the result is the
/// in-memory value. SwapDWord and SwapDDWord do the same for 4 and 8 bytes.
/// </summary>
internal static ushort SwapWord(byte *p)
{
return(*(ushort *)(p)
)
;
}
internal static uint SwapDWord(byte *p)
{
return((uint)(*(int *)(p))
)
;
}
internal static ulong SwapDDWord(byte *p)
{
return((ulong)(*(long *)(p))
)
;
}
/// <summary>
/// Ignores every argument and returns 0.
/// </summary>
internal static int TNEFRecipTable(TNEFStruct *TNEF, int id, byte *data, int size)
{
return(0
)
;
}
/// <summary>
/// Returns 0 when sig equals the expected constant and -2 for any other value.
/// </summary>
internal static int TNEFCheckForSignature(uint sig)
{
int _Result;
if ((0
+574529400U
)!=sig
){
_Result = -2;
}
else{
_Result=0
;
}
return(_Result
)
;
}
/// <summary>
/// Returns 0 without touching IO.
/// </summary>
internal static int TNEFMemory_Close(_TNEFIOStruct *IO)
{
return(0
)
;
}
/// <summary>
/// Forwards pText to gvi for this buffer output.
/// </summary>
internal static void gvg(CMimeBufferOutput *self, sbyte *pText)
{
gvi(self
, pText
)
;
}
internal static void gvl(CMimeMaker.CCharset *self)
{
}
internal static void gvo(CMimeMaker *self)
{
}
/// <summary>
/// Calls gvm with the maker object cast to its CCharset type, which relies on that part starting at
/// offset 0.
/// </summary>
internal static void gvr(CMimeMaker *self, char *charset)
{
gvm((CMimeMaker.CCharset *)self
, charset
)
;
}
/// <summary>
/// Deleting-destructor pattern. gxc runs on the object first, then bit 0 of __flags decides whether
/// the 16-byte object itself is freed. self is returned in both cases, so after a deleting call it
/// must not be used.
/// </summary>
internal static void *gvx(std.fv *self, uint __flags)
{
gxc(self);
if ((__flags
&1U
)!=0
)
delete((void *)self, 16UL);
return (void *)self;
}
/// <summary>
/// Applies the same flag rule with no cleanup call first; the freed block is 304 bytes.
/// </summary>
internal static void *gvy(CMimeMaker *self, uint __flags)
{
if ((__flags
&1U
)!=0
)
delete((void *)self, 304UL);
return (void *)self;
}
internal static void *gvz(std.fs *self, uint __flags)
{
gxa(self);
if ((__flags
&1U
)!=0
)
delete((void *)self, 16UL);
return (void *)self;
}
internal static void *gwa(std.ft *self, uint __flags)
{
gwy(self);
if ((__flags
&1U
)!=0
)
delete((void *)self, 16UL);
return (void *)self;
}
internal static void *gwb(std.fu *self, uint __flags)
{
gww(self);
if ((__flags
&1U
)!=0
)
delete((void *)self, 16UL);
return (void *)self;
}
/// <summary>
/// Returns the CMimeError stored 16 bytes into the iterator's node.
/// </summary>
internal static CMimeError *gwc(std.wt *self)
{
return((CMimeError *)(*(long *)self + 16L));
}
/// <summary>
/// Passes the container's first 8-byte field as the position to gxp, together with _Val.
/// </summary>
internal static void gwd(std.fu *self, _FILE *_Val)
{
gxp(self, *(long *)self, _Val);
}
internal static void gwe(std.fu *self)
{
gww(self);
}
internal static void gwg(std.ft *self, _FIELD *_Val)
{
gxr(self, *(long *)self, _Val);
}
internal static void gwh(std.ft *self)
{
gwy(self);
}
internal static void gwj(std.fs *self, _RCPT *_Val)
{
gxt(self, *(long *)self, _Val);
}
internal static void gwk(std.fs *self)
{
gxa(self);
}
internal static void gwo(std.fv *self)
{
gxc(self);
}
internal static std.wt *gwq(std.wt *self, std.hw *_Pnode, std.wu *_Plist)
{
*(std.hw **)self = _Pnode;
return(self);
}
internal static std.wv *gwr(std.wv *self, std.hw *_Pnode, std.wu *_Plist)
{
*(std.hw **)self = _Pnode;
return(self);
}
internal static CMimeError *gws(CMimeError *_Val)
{
return(_Val);
}
internal static CMimeError *gwt(std.wt *self)
{
return((CMimeError *)(*(long *)self + 16L));
}
internal static std.wx *gwu(std.wx *self, std.hw *_Pnode, std.wu *_Plist)
{
*(std.hw **)self = _Pnode;
return(self);
}
internal static CMimeError *gxd(std.wv *self)
{
return((CMimeError *)(*(long *)self + 16L));
}
internal static std.wy *gxe(std.fu *self)
{
return((std.wy *)self);
}
/// <summary>
/// Allocates 200-byte elements under the bound 92233720368547758. Example: 21 elements need 4200
/// bytes and take the ffx path.
/// </summary>
internal static std.gj *gxf(std.wy *self, ulong _Count)
{
if (_Count > 92233720368547758UL)
{
ewg();
}
ulong _Bytes = _Count * 200UL;
void *_Mem;
if (_Bytes >= 4096UL)
{
_Mem = ffx(_Bytes);
}
else if (_Bytes != 0UL)
{
_Mem = @new(_Bytes);
}
else
{
_Mem = null;
}
return((std.gj *)_Mem);
}
internal static std.wz *gxg(std.ft *self)
{
return((std.wz *)self);
}
internal static std.gl *gxh(std.wz *self, ulong _Count)
{
if (_Count > 230584300921369395UL)
{
ewg();
}
ulong _Bytes = _Count * 80UL;
void *_Mem;
if (_Bytes >= 4096UL)
{
_Mem = ffx(_Bytes);
}
else if (_Bytes != 0UL)
{
_Mem = @new(_Bytes);
}
else
{
_Mem = null;
}
return((std.gl *)_Mem);
}
internal static std.xa *gxi(std.fs *self)
{
return((std.xa *)self);
}
internal static std.gn *gxj(std.xa *self, ulong _Count)
{
if (_Count > 209622091746699450UL)
{
ewg();
}
ulong _Bytes = _Count * 88UL;
void *_Mem;
if (_Bytes >= 4096UL)
{
_Mem = ffx(_Bytes);
}
else if (_Bytes != 0UL)
{
_Mem = @new(_Bytes);
}
else
{
_Mem = null;
}
return((std.gn *)_Mem);
}
internal static std.wy *gxk(std.xb *self)
{
return((std.wy *)self);
}
internal static std.wz *gxl(std.xc *self)
{
return((std.wz *)self);
}
internal static std.xa *gxm(std.xd *self)
{
return((std.xa *)self);
}
internal static std.wu *gxv(std.wu *_Val)
{
return(_Val);
}
internal static void gxx(std.gj **_Obj, std.gj **_Src)
{
*_Obj = *_Src;
}
internal static void gxz(std.wy *_Al, std.gj *_Ptr)
{
delete((void *)_Ptr, 200UL);
}
internal static void gya(std.gl **_Obj, std.gl **_Src)
{
*_Obj = *_Src;
}
internal static void gyc(std.wz *_Al, std.gl *_Ptr)
{
delete((void *)(_Ptr)
, 80UL
)
;
}
internal static void gyd(std.gn **_Obj, std.gn **_Src)
{
*_Obj = *_Src;
}
internal static void gyf(std.xa *_Al, std.gn *_Ptr)
{
delete((void *)(_Ptr)
, 88UL
)
;
}
internal static void gyg(std.hw **_Obj, std.hw **_Src)
{
*_Obj = *_Src;
}
/// <summary>
/// Frees one 56-byte node. The allocator argument is not used.
/// </summary>
internal static void gyi(std.hz *_Al, std.hw *_Ptr)
{
delete((void *)_Ptr, 56UL);
}
/// <summary>
/// Returns the byte size of _Count 200-byte elements after the same bound check as gxf; gyk and gyl
/// do the same for 80 and 88 bytes.
/// </summary>
internal static ulong gyj(ulong _Count)
{
if (_Count > 92233720368547758UL)
{
ewg();
}
return(_Count * 200UL);
}
internal static ulong gyk(ulong _Count)
{
if (_Count > 230584300921369395UL)
{
ewg();
}
return(_Count * 80UL);
}
internal static ulong gyl(ulong _Count)
{
if (_Count > 209622091746699450UL)
{
ewg();
}
return(_Count * 88UL);
}
/// <summary>
/// Returns the count ceiling that gxf checks for 200-byte elements.
/// </summary>
internal static ulong gyt(std.fu *self)
{
return(92233720368547758UL);
}
internal static std.wy *gyv(std.wy *self)
{
return(self);
}
internal static ulong gyx(std.ft *self)
{
return(230584300921369395UL);
}
internal static std.wz *gyz(std.wz *self)
{
return(self);
}
internal static ulong gzb(std.fs *self)
{
return(209622091746699450UL);
}
internal static std.xa *gzd(std.xa *self)
{
return(self);
}
internal static std.hz *gzg(std.hz *self)
{
return(self);
}
internal static std.wy *ist(std.fu *self)
{
return((std.wy *)self);
}
internal static ulong gzk(std.wy *_Al)
{
return(92233720368547758UL);
}
internal static std.wz *isu(std.ft *self)
{
return((std.wz *)self);
}
internal static ulong gzl(std.wz *_Al)
{
return(230584300921369395UL);
}
internal static std.xa *isv(std.fs *self)
{
return((std.xa *)self);
}
internal static ulong gzm(std.xa *_Al)
{
return(209622091746699450UL);
}
internal static std.wy *isw(std.xb *self)
{
return((std.wy *)self);
}
internal static std.wz *isx(std.xc *self)
{
return((std.wz *)self);
}
internal static std.xa *isy(std.xd *self)
{
return((std.xa *)self);
}
internal static char **gzq(char **_Arg)
{
return(_Arg);
}
internal static std.fr *gzr(std.fr *_Arg)
{
return(_Arg);
}
internal static _FILE *gzt(_FILE *_Arg)
{
return(_Arg);
}
internal static _FIELD *gzv(_FIELD *_Arg)
{
return(_Arg);
}
internal static _RCPT *gzx(_RCPT *_Arg)
{
return(_Arg);
}
internal static std.gj **gzz(std.gj **_Val)
{
return(_Val);
}
internal static void *haa(std.gj **_It)
{
return((void *)_It);
}
internal static std.gj **hab(std.gj **_Arg)
{
return(_Arg);
}
/// <summary>
/// Destroying a pointer element does nothing, because a raw pointer holds nothing to release.
/// </summary>
internal static void had(std.gj **_Obj)
{
}
internal static std.gl **hae(std.gl **_Val)
{
return(_Val);
}
internal static void *haf(std.gl **_It)
{
return((void *)_It);
}
internal static std.gl **hag(std.gl **_Arg)
{
return(_Arg);
}
internal static void hai(std.gl **_Obj)
{
}
internal static std.gn **haj(std.gn **_Val)
{
return(_Val);
}
internal static void *hak(std.gn **_It)
{
return((void *)_It);
}
internal static std.gn **hal(std.gn **_Arg)
{
return(_Arg);
}
internal static void han(std.gn **_Obj)
{
}
internal static std.hw **hao(std.hw **_Arg)
{
return(_Arg);
}
internal static void haq(std.hw **_Obj)
{
}
internal static void har(std.gn **_Obj, std.gn **_Src)
{
*_Obj = *_Src;
}
internal static _RCPT *has(_RCPT *_Val)
{
return(_Val);
}
internal static void hau(std.gl **_Obj, std.gl **_Src)
{
*_Obj = *_Src;
}
}
