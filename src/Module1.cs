/*
 * Holds flat static helpers that stand in for native ATL, MFC, GDI+, COM and C++ runtime member
 * functions. Most take the object as a raw pointer b and read or write its fields at fixed byte
 * offsets, with pointers held as 4-byte ints. The HRESULT helpers fold a positive Win32 error into
 * the 0x8007xxxx form, and the checked arithmetic helpers return that form on overflow instead of
 * writing a result. The copy helpers copy fields, move ownership by zeroing the source, or call a
 * Windows API to duplicate a resource. The CTabellRutiner group returns fixed values, and many
 * construct, destruct and trace-category helpers only hand back b.
 */
using ATL;
using Gdiplus;
using GdiPlusNative;
using ISO20022;
using std;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;

internal partial class Module1
{
	internal static unsafe void ObjectDelete(void* p)
	{
		delete(p);
	}

	internal static unsafe void* ObjectNew(uint nSize)
	{
		return @new(nSize);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringGreaterOrEqual(ca* str1, sbyte* psz2)
	{
		// True when bkm returns zero or a positive value; StringLessOrEqual below is the mirror
		// with <= 0, so both are true when bkm returns 0.
		return bkm(str1, psz2) >= 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringLessOrEqual(ca* str1, sbyte* psz2)
	{
		return bkm(str1, psz2) <= 0;
	}

	internal static unsafe __POSITION* ListGetHeadPosition(cg* b)
	{
		// The head position is the pointer-sized field at byte offset 4 of b; ListAddTailList
		// reads the same field and treats a null position as the end of the list.
		__POSITION* result = (__POSITION*)(*(int*)((int)b + 4));
		return result;
	}

	internal static unsafe CBetalpost** ListGetNext(cg* b, __POSITION** rPosition)
	{
		// The position is the node pointer itself. The node's first word is the next node, and it
		// is written back through rPosition so the caller's loop advances. The element lives at
		// byte offset 8 of the node.
		cg.CNode* ptr = (cg.CNode*)(*(int*)rPosition);
		*(int*)rPosition = *(int*)ptr;
		CBetalpost** result = (CBetalpost**)((int)ptr + 8);
		return result;
	}

	internal static unsafe CWinApp* AfxGetApp()
	{
		// Reads the application pointer from byte offset 4 of the module state that
		// AfxGetModuleState returns.
		CWinApp* result = (CWinApp*)(*(int*)((int)AfxGetModuleState() + 4));
		return result;
	}

	/// <summary>
	/// Placement form: nothing is allocated, the size is ignored and _Where comes back as is; the
	/// matching placement delete below does nothing, so the caller keeps ownership of the storage.
	/// </summary>
	internal static unsafe void* @new(uint __unnamed000, void* _Where, w.__clr_placement_new_t __unnamed002)
	{
		void* result = _Where;
		return result;
	}

	internal static unsafe void delete(void* A_0, void* A_1, w.__clr_placement_new_t A_2)
	{
	}

	internal static unsafe void* @new(uint _Size, void* _Where)
	{
		void* result = _Where;
		return result;
	}

	internal static int HRESULT_FROM_WIN32(uint x)
	{
		uint num;
		// Values that are zero or negative as an int pass through unchanged. Positive codes keep
		// their low 16 bits and gain facility 7 and the failure bit; for example, x = 5 gives
		// 0x80070005.
		if ((int)x <= 0)
		{
			num = x;
		}
		else
		{
			num = (x & 65535) | 0x70000 | 2147483648u;
		}
		return (int)num;
	}

	internal static unsafe int AtlMultiply(uint* piResult, uint iLeft, uint iRight)
	{
		// The overflow code is 534 converted as in HRESULT_FROM_WIN32. Because 534 is positive,
		// the else branch always runs and gives 0x80070216.
		const int num = 534;
		int result;
		// The product is formed in 64 bits so it cannot wrap. For example, 65536 * 65536 =
		// 4294967296 exceeds uint.MaxValue, so the overflow code is returned and *piResult is left
		// untouched.
		ulong num2 = (ulong)iLeft * (ulong)iRight;
		if (num2 > uint.MaxValue)
		{
			int num3;
			if (num <= 0)
			{
				num3 = 534;
			}
			else
			{
				num3 = (534 & 65535 | 458752 | int.MinValue);
			}
			result = num3;
		}
		else
		{
			*piResult = (uint)num2;
			result = 0;
		}
		return result;
	}

	internal static unsafe int AtlMultiplyChecked(uint* piResult, uint iLeft, uint iRight)
	{
		const int num = 534;
		int result;
		// Same logic and results as AtlMultiply: *piResult is written only when the 64-bit product
		// fits in 32 bits.
		ulong num2 = (ulong)iLeft * (ulong)iRight;
		if (num2 > uint.MaxValue)
		{
			int num3;
			if (num <= 0)
			{
				num3 = 534;
			}
			else
			{
				num3 = (534 & 65535 | 458752 | int.MinValue);
			}
			result = num3;
		}
		else
		{
			*piResult = (uint)num2;
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Each numbered NoOperation method has an empty body, so calling any of them changes no state.
	/// </summary>
	internal static void NoOperation01()
	{
	}

	internal static void NoOperation02()
	{
	}

	internal static void NoOperation03()
	{
	}

	internal static void NoOperation04()
	{
	}

	internal static void NoOperation05()
	{
	}

	internal static void NoOperation06()
	{
	}

	internal static void NoOperation07()
	{
	}

	internal static void NoOperation08()
	{
	}

	internal static void NoOperation09()
	{
	}

	internal static void NoOperation10()
	{
	}

	internal static void NoOperation11()
	{
	}

	internal static void NoOperation12()
	{
	}

	internal static void NoOperation13()
	{
	}

	internal static void NoOperation14()
	{
	}

	internal static void NoOperation15()
	{
	}

	internal static void NoOperation16()
	{
	}

	internal static void NoOperation17()
	{
	}

	internal static void NoOperation18()
	{
	}

	internal static void NoOperation19()
	{
	}

	internal static void NoOperation20()
	{
	}

	internal static void NoOperation21()
	{
	}

	internal static void NoOperation22()
	{
	}

	internal static void NoOperation23()
	{
	}

	internal static unsafe void RaiseAtlException(uint dwExceptionCode, uint dwExceptionFlags)
	{
		// Raises a structured exception with the given code and flags and no arguments;
		// ArrayElementAt uses it with flags 1 when an index is out of range.
		RaiseException(dwExceptionCode, dwExceptionFlags, 0u, null);
	}

	internal static void AtlThrow(int hr)
	{
		// -2147024882 is 0x8007000E, the code BstrCopyConstruct passes when allocation fails, and
		// it maps to an MFC memory exception. Any other value becomes an OLE exception, so the
		// callers here pass only failure codes.
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
		}
		else
		{
			AfxThrowOleException(hr);
		}
	}

	internal static unsafe CComCriticalSection* CriticalSectionConstruct(CComCriticalSection* b)
	{
		// Zeroes the 24-byte storage only. CriticalSectionInit must still run before use, and
		// deleting the section is left to CriticalSectionTerm, since CriticalSectionDestruct does
		// nothing.
		memset(b, 0, 24u);
		return b;
	}

	internal static unsafe void CriticalSectionDestruct(CComCriticalSection* b)
	{
	}

	internal static unsafe int CriticalSectionInit(CComCriticalSection* b)
	{
		uint num;
		int num2 = 0;
		// Returns 0 on success. When bkt returns 0, the thread's last Win32 error is converted as
		// in HRESULT_FROM_WIN32, so error 8 becomes 0x80070008.
		if (bkt((_RTL_CRITICAL_SECTION*)b, 0u, 0u) == 0)
		{
			num = GetLastError();
			uint num3;
			if ((int)num <= 0)
			{
				num3 = num;
			}
			else
			{
				num3 = (num & 65535u) | 0x70000u | 2147483648u;
			}
			num2 = (int)num3;
		}
		int result = num2;
		return result;
	}

	internal static unsafe int CriticalSectionTerm(CComCriticalSection* b)
	{
		// Always reports 0; the section must have been initialized by CriticalSectionInit before
		// DeleteCriticalSection is called on it.
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)b);
		int result = 0;
		return result;
	}

	internal static unsafe HINSTANCE__* GetModuleInstance(CAtlBaseModule* b)
	{
		// The module's instance handle is the field at byte offset 4 of b.
		HINSTANCE__* result = (HINSTANCE__*)(*(int*)((int)b + 4));
		return result;
	}

	internal static unsafe void* HeapAllocate(CWin32Heap* b, uint nBytes)
	{
		// The heap handle is the field at byte offset 4 of b. Flags 0 means no zeroing and no
		// exception, so a null return signals failure.
		void* result = HeapAlloc((HANDLE*)(*(int*)((int)b + 4)), 0u, nBytes);
		return result;
	}

	internal static unsafe void HeapRelease(CWin32Heap* b, void* p)
	{
		// A null p is skipped rather than passed to HeapFree.
		if (p != null)
		{
			HeapFree((HANDLE*)(*(int*)((int)b + 4)), 0u, p);
		}
	}

	internal static unsafe uint HeapGetSize(CWin32Heap* b, void* p)
	{
		// p must be a block from the same heap handle stored at offset 4.
		uint result = HeapSize((HANDLE*)(*(int*)((int)b + 4)), 0u, p);
		return result;
	}

	[SpecialName]
	internal static unsafe CComBSTR* BstrCopyConstruct(CComBSTR* b, CComBSTR* src)
	{
		*(int*)b = (int)BstrCopy(src);
		// The copy counts as failed only if the source held a string but the new BSTR is null. A
		// null source yields null legitimately, so only the first case throws the out-of-memory
		// code.
		if (*(int*)src != 0 && *(int*)b == 0)
		{
			AtlThrow(-2147024882);
		}
		return b;
	}

	internal static unsafe char* BstrCopy(CComBSTR* b)
	{
		char* result;
		// A null source gives null without allocating. Otherwise the byte length, not the
		// character count, is copied, so embedded nulls survive.
		if (*(int*)b == 0)
		{
			result = null;
		}
		else if (*(int*)b != 0)
		{
			result = SysAllocStringByteLen((void*)(*(int*)b), SysStringByteLen((char*)(*(int*)b)));
		}
		else
		{
			result = SysAllocStringByteLen(null, 0u);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool BstrIsNull(CComBSTR* b)
	{
		// Tests only the stored BSTR pointer; an allocated but empty string does not count as
		// null.
		return *(int*)b == 0;
	}

	[SpecialName]
	internal static unsafe CComVariant* VariantCopyConstruct(CComVariant* b, CComVariant* varSrc)
	{
		*(short*)b = 0;
		// The type word is set to 0 first so VariantCopy sees an empty destination and has nothing
		// stale to clear. On failure the destination becomes VT_ERROR (10) with the HRESULT at
		// byte offset 8, and then the error is thrown.
		int n = VariantCopy((tagVARIANT*)b, (tagVARIANT*)varSrc);
		if (n < 0)
		{
			*(short*)b = 10;
			*(int*)((nint)b + 8) = n;
			AtlThrow(n);
		}
		CComVariant* result = b;
		return result;
	}

	internal static unsafe int VariantCopyFrom(CComVariant* b, tagVARIANT* pSrc)
	{
		// Returns VariantCopy's HRESULT directly; unlike VariantInternalCopy, it neither marks the
		// variant as an error nor throws.
		int result = VariantCopy((tagVARIANT*)b, pSrc);
		return result;
	}

	internal static unsafe void VariantInternalCopy(CComVariant* b, tagVARIANT* pSrc)
	{
		// Unlike VariantCopyConstruct, this does not reset the destination's type first, so b must
		// already hold a valid variant for VariantCopy to clear.
		int n = VariantCopy((tagVARIANT*)b, pSrc);
		if (n < 0)
		{
			*(short*)b = 10;
			*(int*)((nint)b + 8) = n;
			AtlThrow(n);
		}
	}

	internal static unsafe CNilStringData* NilStringDataConstruct(CNilStringData* b)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 12) = 2;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
		*(short*)((nint)b + 16) = 0;
		*(short*)((nint)b + 18) = 0;
		return b;
	}

	internal static unsafe void NilStringDataSetManager(CNilStringData* b, IAtlStringMgr* pMgr)
	{
		*(int*)b = (int)pMgr;
	}

	[SpecialName]
	internal static unsafe CFileTimeSpan* FileTimeSpanCopy(CFileTimeSpan* b, CFileTimeSpan* span)
	{
		*(long*)b = *(long*)span;
		return b;
	}

	/// <summary>
	/// All four coordinates start at 0, giving an empty rectangle at the origin.
	/// </summary>
	internal static unsafe CRect* RectConstruct(CRect* b)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
		*(int*)((nint)b + 12) = 0;
		return b;
	}

	/// <summary>
	/// Always reports 0.
	/// </summary>
	internal static int _AfxInitManaged()
	{
		int result = 0;
		return result;
	}

	/// <summary>
	/// This and the CObject helpers that follow do nothing beyond returning b where they return
	/// anything.
	/// </summary>
	internal static unsafe CObject* ObjectConstruct(CObject* b)
	{
		return b;
	}

	internal static unsafe void ObjectDestruct(CObject* b)
	{
	}

	internal static unsafe void ObjectSerialize(CObject* b, CArchive* ar)
	{
	}

	internal static unsafe void ObjectAssertValid(CObject* b)
	{
	}

	internal static unsafe void ObjectDump(CObject* b, CDumpContext* dc)
	{
	}

	internal static unsafe int ArchiveIsStoring(CArchive* b)
	{
		// Returns 1 when bit 0 of the mode field at byte offset 24 is clear and 0 when it is set;
		// the result is an int, not a bool.
		return (*(int*)((nint)b + 24) & 1) == 0 ? 1 : 0;
	}

	[SpecialName]
	internal static unsafe CArchive* ArchiveCopy(CArchive* b, CArchive* arSrc)
	{
		// Only the member at byte offset 20 of b is passed to bkk; arSrc is never read.
		bkk((ca*)((nint)b + 20));
		return b;
	}

	internal static unsafe void ArchiveEnsureRead(CArchive* b, void* lpBuf, uint nCount)
	{
		// Any count other than nCount is treated as failure and raises an archive exception with
		// cause 3, so a short read never returns to the caller.
		uint num = bkx(b, lpBuf, nCount);
		if (num != nCount)
		{
			AfxThrowArchiveException(3, null);
		}
	}

	[SpecialName]
	internal static unsafe CDumpContext* DumpContextCopy(CDumpContext* b, CDumpContext* dcSrc)
	{
		// Returns b unchanged without reading dcSrc.
		return b;
	}

	[SpecialName]
	internal static unsafe CHandle* HandleCopyConstruct(CHandle* b, CHandle* h)
	{
		*(int*)b = 0;
		// Moves ownership: the handle is taken from h and h is zeroed, so only b still holds it.
		void* num = (void*)(*(int*)h);
		*(int*)h = 0;
		*(int*)b = (int)num;
		return b;
	}

	/// <summary>
	/// A handle already in b is overwritten, not closed.
	/// </summary>
	internal static unsafe void HandleAttach(CHandle* b, void* h)
	{
		*(int*)b = (int)h;
	}

	internal static unsafe void* HandleDetach(CHandle* b)
	{
		// Returns the handle and empties b, which passes the duty to close it to the caller.
		void* h = (void*)(*(int*)b);
		*(int*)b = 0;
		return h;
	}

	internal static unsafe CAtlReleaseManagedClassFactories* ReleaseClassFactoriesConstruct(CAtlReleaseManagedClassFactories* b)
	{
		return b;
	}

	internal static unsafe void RegisterClassFactoriesRelease()
	{
		// Queues avi with _atexit_m so it is called when the module shuts down.
		_atexit_m(&avi);
	}

	[SpecialName]
	internal static unsafe CRegKey* RegKeyCopyConstruct(CRegKey* b, CRegKey* key)
	{
		*(int*)b = 0;
		// Moves all three fields from key into b: the key at 0, the transaction manager pointer at
		// 4 and the key value at 8. It then zeroes key so the source no longer holds the handle.
		void* num = (void*)(*(int*)key);
		HKEY__* num2 = (HKEY__*)(*(int*)((nint)key + 8));
		CAtlTransactionManager* num3 = (CAtlTransactionManager*)(*(int*)((nint)key + 4));
		*(int*)key = 0;
		*(int*)((nint)key + 4) = 0;
		*(int*)((nint)key + 8) = 0;
		*(int*)b = (int)num;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
		*(int*)((nint)b + 4) = (int)num3;
		*(int*)((nint)b + 8) = (int)num2;
		CRegKey* result = b;
		return result;
	}

	internal static unsafe HKEY__* RegKeyDetach(CRegKey* b)
	{
		// Returns the key and clears all three fields, so b no longer holds it and the caller
		// becomes responsible.
		HKEY__* hKey = (HKEY__*)(*(int*)b);
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
		return hKey;
	}

	internal static unsafe void RegKeyAttach(CRegKey* b, HKEY__* hKey)
	{
		*(int*)b = (int)hKey;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
	}

	internal static unsafe int WinModuleInit(_ATL_WIN_MODULE70* pWinModule)
	{
		int result;
		// A null pointer or a first word other than 44 is rejected with -2147024809 before
		// anything is written. On success, the word at 28 is cleared and the critical section at
		// offset 4 is initialized, and its HRESULT is returned.
		if (pWinModule == null)
		{
			result = -2147024809;
		}
		else if (*(int*)pWinModule != 44)
		{
			result = -2147024809;
		}
		else
		{
			*(int*)((nint)pWinModule + 28) = 0;
			result = CriticalSectionInit((CComCriticalSection*)((nint)pWinModule + 4));
		}
		return result;
	}

	internal static unsafe IAtlStringMgr* StringMgrGetInterface(CAtlStringMgr* b)
	{
		// The manager pointer is used directly as its interface pointer, so the interface sits at
		// offset 0.
		IAtlStringMgr* result = (IAtlStringMgr*)b;
		return result;
	}

	internal static unsafe ATLImplementationDetails.CAtlStringMgrStaticInitializer* StringMgrInitializerConstruct(ATLImplementationDetails.CAtlStringMgrStaticInitializer* b)
	{
		// Constructing the initializer and calling InitializeStringMgr both run avq.
		avq();
		return b;
	}

	internal static unsafe void* StringMgrInitializerAddress(ATLImplementationDetails.CAtlStringMgrStaticInitializer* b)
	{
		return b;
	}

	internal static unsafe void InitializeStringMgr()
	{
		avq();
	}

	internal static unsafe void* PlexData(CPlex* b)
	{
		// The payload starts 8 bytes into the block, after its header.
		void* result = (void*)((nint)b + 8);
		return result;
	}

	/// <summary>
	/// Copies both 4-byte members; PointFCopy, SizeCopy and PointCopy below follow the same
	/// pattern.
	/// </summary>
	[SpecialName]
	internal static unsafe SizeF* SizeFCopy(SizeF* b, SizeF* size)
	{
		*(float*)b = *(float*)size;
		*(float*)((nint)b + 4) = *(float*)((nint)size + 4);
		return b;
	}

	[SpecialName]
	internal static unsafe Size* SizeCopy(Size* b, Size* size)
	{
		*(int*)b = *(int*)size;
		*(int*)((nint)b + 4) = *(int*)((nint)size + 4);
		return b;
	}

	[SpecialName]
	internal static unsafe PointF* PointFCopy(PointF* b, PointF* point)
	{
		*(float*)b = *(float*)point;
		*(float*)((nint)b + 4) = *(float*)((nint)point + 4);
		return b;
	}

	[SpecialName]
	internal static unsafe Point* PointCopy(Point* b, Point* point)
	{
		*(int*)b = *(int*)point;
		*(int*)((nint)b + 4) = *(int*)((nint)point + 4);
		return b;
	}

	/// <summary>
	/// b's native pointer is zeroed first, then GdipCloneStringFormat writes the clone into it. The
	/// Status it returns goes into the field at offset 4.
	/// </summary>
	[SpecialName]
	internal static unsafe StringFormat* StringFormatCopy(StringFormat* b, StringFormat* source)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = (int)GdipCloneStringFormat((GpStringFormat*)(*(int*)source), (GpStringFormat**)b);
		return b;
	}

	internal static unsafe void GraphicsPathSetNative(GraphicsPath* b, GpPath* nativePathArg)
	{
		*(int*)b = (int)nativePathArg;
	}

	internal static unsafe Status GraphicsPathSetStatus(GraphicsPath* b, Status status)
	{
		// Only failures are recorded at offset 4, so an Ok status never clears an earlier failure,
		// and each later failure overwrites the one stored.
		if (status != Status.Ok)
		{
			*(int*)((nint)b + 4) = (int)status;
		}
		return status;
	}

	internal static unsafe ATLImplementationDetails.CImageStaticInitializer* ImageInitializerConstruct(ATLImplementationDetails.CImageStaticInitializer* b)
	{
		// Runs awo and then awp, the same pair InitializeImage runs.
		awo();
		awp();
		return b;
	}

	internal static unsafe void InitializeImage()
	{
		awo();
		awp();
	}

	internal static unsafe CImage.CInitGDIPlus* InitGdiPlusConstruct(CImage.CInitGDIPlus* b)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 28) = 0;
		*(int*)((nint)b + 32) = 0;
		// The GDI+ token at 0 and the words at 28 and 32 start at 0. If bkt returns 0, the last
		// error, converted as in HRESULT_FROM_WIN32, is kept at offset 32.
		if (bkt((_RTL_CRITICAL_SECTION*)((nint)b + 4), 0u, 0u) == 0)
		{
			uint num = GetLastError();
			int num2;
			if ((int)num <= 0)
			{
				num2 = (int)num;
			}
			else
			{
				num2 = (int)(num & 65535) | 0x70000 | int.MinValue;
			}
			*(int*)((nint)b + 32) = num2;
		}
		return b;
	}

	internal static unsafe void InitGdiPlusDestruct(CImage.CInitGDIPlus* b)
	{
		// Destruction only releases GDI+; the critical section at offset 4 is not deleted here.
		InitGdiPlusRelease(b);
	}

	internal static unsafe void InitGdiPlusRelease(CImage.CInitGDIPlus* b)
	{
		// Under the lock, GdiplusShutdown runs only when a token is stored, and the token is then
		// zeroed, so a second release does nothing.
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)b + 4));
		if (*(int*)b != 0)
		{
			GdiplusShutdown((uint)(*(int*)b));
		}
		*(int*)b = 0;
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)b + 4));
	}

	internal static unsafe CImage.CDCCache* DCCacheConstruct(CImage.CDCCache* b)
	{
		// Clears the four cached DC slots.
		for (int num = 0; num < 4; num++)
		{
			*(int*)((nint)b + num * 4) = 0;
		}
		return b;
	}

	internal static unsafe void DCCacheDestruct(CImage.CDCCache* b)
	{
		for (int num = 0; num < 4; num++)
		{
			// Each non-zero slot is passed to DeleteDC and empty slots are skipped; the slots are
			// not zeroed afterwards.
			if (*(int*)((nint)b + num * 4) != 0)
			{
				DeleteDC((HDC__*)(*(int*)((nint)b + num * 4)));
			}
		}
	}

	internal static void ComCheckError(int hr)
	{
		// Only negative HRESULTs reach _com_issue_error; success codes, positive ones included,
		// return silently.
		if (hr < 0)
		{
			_com_issue_error(hr);
		}
	}

	[SpecialName]
	internal static unsafe _variant_t* ComVariantCopyConstruct(_variant_t* b, _variant_t* varSrc)
	{
		// VariantInit leaves b empty so VariantCopy has nothing to clear; a negative result goes
		// to _com_issue_error.
		VariantInit((tagVARIANT*)b);
		int num = VariantCopy((tagVARIANT*)b, (tagVARIANT*)varSrc);
		if (num < 0)
		{
			_com_issue_error(num);
		}
		_variant_t* result = b;
		return result;
	}

	internal static unsafe void ExceptionPtrDestroy(exception_ptr* b)
	{
		__ExceptionPtrDestroy((void*)b);
	}

	[SpecialName]
	internal static unsafe exception_ptr* ExceptionPtrCopy(exception_ptr* b, exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy((void*)b, (void*)_Rhs);
		return b;
	}

	/// <summary>
	/// Both words start at 0, then only the first is copied from _Right, so the word at offset 4
	/// stays 0 in the copy.
	/// </summary>
	[SpecialName]
	internal static unsafe _Iterator_base12* IteratorBaseCopyConstruct(_Iterator_base12* b, _Iterator_base12* _Right)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		*(int*)b = *(int*)_Right;
		return b;
	}

	/// <summary>
	/// Copies only the first word; b's word at offset 4 is left as it was.
	/// </summary>
	internal static unsafe _Iterator_base12* IteratorBaseAssign(_Iterator_base12* b, _Iterator_base12* _Right)
	{
		*(int*)b = *(int*)_Right;
		_Iterator_base12* result = b;
		return result;
	}

	[SpecialName]
	internal static unsafe fc* ContainerBaseCopy(fc* b, fc* source)
	{
		return b;
	}

	/// <summary>
	/// This and the assign form return b without reading source.
	/// </summary>
	internal static unsafe IBlockLogger* BlockLoggerCopyConstruct(IBlockLogger* b, IBlockLogger* source)
	{
		IBlockLogger* result = b;
		return result;
	}

	internal static unsafe IBlockLogger* BlockLoggerAssign(IBlockLogger* b, IBlockLogger* source)
	{
		IBlockLogger* result = b;
		return result;
	}

	/// <summary>
	/// The CTabellRutiner methods that follow ignore b and their other arguments. Status methods
	/// always give TableErr_None and TableIsOpen gives true. TableGetPageSize gives 50, and the
	/// active, current and count index queries give 1, as do TableIsRecordLocked and
	/// TableIsValidPosition. Sizes, counts, offsets and error codes give 0.
	/// </summary>
	internal static unsafe void TableSetIndex(CTabellRutiner* b, ushort index)
	{
	}

	internal static unsafe void TableSetVersion(CTabellRutiner* b, int version)
	{
	}

	internal static unsafe void TableSetPosition(CTabellRutiner* b, ushort pos)
	{
	}

	internal static unsafe TA_STATUS TableReadInDirection(CTabellRutiner* b, ushort riktning)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe TA_STATUS TableReadFirst(CTabellRutiner* b)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe TA_STATUS TableReadLast(CTabellRutiner* b)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe TA_STATUS TableReadCurrent(CTabellRutiner* b)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe TA_STATUS TableSearch(CTabellRutiner* b, ushort index, ushort villk, ushort n, void* pek)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe TA_STATUS TableMoveRelative(CTabellRutiner* b, int relpos)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe ushort TableGetActiveIndex(CTabellRutiner* b)
	{
		ushort result = 1;
		return result;
	}

	internal static unsafe TA_STATUS TableLockRecord(CTabellRutiner* b, ushort postref)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe TA_STATUS TableUnlockRecord(CTabellRutiner* b, ushort postref)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe byte TableIsRecordLocked(CTabellRutiner* b, ushort postref)
	{
		byte result = 1;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TableIsOpen(CTabellRutiner* b)
	{
		bool result = true;
		return result;
	}

	internal static unsafe int TableGetPageSize(CTabellRutiner* b)
	{
		int result = 50;
		return result;
	}

	internal static unsafe byte TableIsValidPosition(CTabellRutiner* b, ushort pos)
	{
		byte result = 1;
		return result;
	}

	internal static unsafe ushort TableGetCurrentIndex(CTabellRutiner* b)
	{
		ushort result = 1;
		return result;
	}

	internal static unsafe int TableGetRecordCount(CTabellRutiner* b)
	{
		// Because the count is always 0 while TableIsOpen reports true, a loop bounded by this
		// count runs zero times.
		int result = 0;
		return result;
	}

	internal static unsafe ushort TableGetIndexCount(CTabellRutiner* b)
	{
		ushort result = 1;
		return result;
	}

	internal static unsafe ushort TableGetKeyLength(CTabellRutiner* b)
	{
		ushort result = 0;
		return result;
	}

	internal static unsafe ushort TableGetRecordSize(CTabellRutiner* b)
	{
		ushort result = 0;
		return result;
	}

	internal static unsafe byte TableIsModified(CTabellRutiner* b)
	{
		byte result = 0;
		return result;
	}

	internal static unsafe ushort TableGetFieldCount(CTabellRutiner* b)
	{
		ushort result = 0;
		return result;
	}

	internal static unsafe ushort TableGetIndexKeyLength(CTabellRutiner* b, ushort index)
	{
		ushort result = 0;
		return result;
	}

	internal static unsafe ushort TableGetIndexFieldCount(CTabellRutiner* b, ushort index)
	{
		ushort result = 0;
		return result;
	}

	internal static unsafe ushort TableGetIndexFieldOffset(CTabellRutiner* b, ushort index, ushort i)
	{
		ushort result = 0;
		return result;
	}

	internal static unsafe ushort TableGetIndexFieldLength(CTabellRutiner* b, ushort index, ushort i)
	{
		ushort result = 0;
		return result;
	}

	internal static unsafe byte TableIsIndexUnique(CTabellRutiner* b, ushort index)
	{
		byte result = 0;
		return result;
	}

	internal static unsafe TA_STATUS TableLock(CTabellRutiner* b, ushort lastyp)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe void TableSeek(CTabellRutiner* b, int origin)
	{
	}

	internal static unsafe TA_STATUS TableWrite(CTabellRutiner* b, ushort A_0)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe TA_STATUS TableUpdate(CTabellRutiner* b)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe TA_STATUS TableDelete(CTabellRutiner* b)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe void TableClear(CTabellRutiner* b)
	{
	}

	internal static unsafe TA_STATUS TableOpen(CTabellRutiner* b)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe TA_STATUS TableClose(CTabellRutiner* b)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe TA_STATUS TableCreate(CTabellRutiner* b)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe TA_STATUS TableFlush(CTabellRutiner* b)
	{
		TA_STATUS result = TA_STATUS.TableErr_None;
		return result;
	}

	internal static unsafe void TableReset(CTabellRutiner* b)
	{
	}

	internal static unsafe int TableGetPosition(CTabellRutiner* b)
	{
		int result = 0;
		return result;
	}

	internal static unsafe void TableGetPositions(CTabellRutiner* b, uint* posp1, uint* posp2)
	{
	}

	internal static unsafe void TableGotoPosition(CTabellRutiner* b, uint pos)
	{
	}

	internal static unsafe void TableSavePosition(CTabellRutiner* b)
	{
	}

	internal static unsafe void TableRestorePosition(CTabellRutiner* b)
	{
	}

	internal static unsafe void TableSetOrigin(CTabellRutiner* b, int origin)
	{
	}

	internal static unsafe void TableClearIndex(CTabellRutiner* b)
	{
	}

	internal static unsafe void TableSelectIndex(CTabellRutiner* b, ushort indexnr)
	{
	}

	internal static unsafe void TableClearBuffer(CTabellRutiner* b)
	{
	}

	internal static unsafe void TableBuildKey(CTabellRutiner* b, ushort indexnr, sbyte* buf)
	{
	}

	internal static unsafe ushort TableGetErrorCode(CTabellRutiner* b)
	{
		ushort result = 0;
		return result;
	}

	internal static unsafe CTabellRutiner* TableCopy(CTabellRutiner* b, CTabellRutiner* source)
	{
		CTabellRutiner* result = b;
		return result;
	}

	internal static unsafe ushort* ArrayElementAt(gj* b, int nIndex)
	{
		// The index must lie in 0 to count - 1, with the count at offset 4; otherwise a structured
		// exception is raised. The address is the buffer at offset 0 plus 2 bytes per element, so
		// index 3 lies 6 bytes past the buffer.
		if (nIndex < 0 || nIndex >= *(int*)((nint)b + 4))
		{
			RaiseAtlException(3221225612u, 1u);
		}
		ushort* result = (ushort*)(*(int*)b + nIndex * 2);
		return result;
	}

	internal static unsafe void ArrayRemoveAll(gj* b)
	{
		// The buffer is released with free, so it must come from the C heap. Zeroing the pointer
		// and both size words leaves an empty array that can be reused.
		if (*(int*)b != 0)
		{
			free((void*)(*(int*)b));
			*(int*)b = 0;
		}
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
	}

	internal static unsafe int ArrayGetCount(gj* b)
	{
		// The count is the word at offset 4, the same one ArrayElementAt checks against.
		int result = *(int*)((nint)b + 4);
		return result;
	}

	internal static unsafe gj* ArrayConstruct(gj* b)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
		return b;
	}

	internal static unsafe int AtlAdd(uint* ptResult, uint tLeft, uint tRight)
	{
		const int num = 534;
		int result;
		// Overflow is found without forming the sum: the room left above tLeft is compared with
		// tRight. With tLeft = 4294967295 and tRight = 1, the code 0x80070216 is returned and
		// *ptResult is not written.
		if (uint.MaxValue - tLeft < tRight)
		{
			int num2;
			if (num <= 0)
			{
				num2 = 534;
			}
			else
			{
				num2 = (534 & 65535 | 458752 | int.MinValue);
			}
			result = num2;
		}
		else
		{
			*(int*)ptResult = (int)(tLeft + tRight);
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Each TraceCategoryConstruct overload returns b unchanged and ignores the category name.
	/// </summary>
	internal static unsafe gz* TraceCategoryConstruct(gz* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe hb* TraceCategoryConstruct(hb* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe hd* TraceCategoryConstruct(hd* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe hf* TraceCategoryConstruct(hf* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe hh* TraceCategoryConstruct(hh* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe hj* TraceCategoryConstruct(hj* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe hl* TraceCategoryConstruct(hl* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe hn* TraceCategoryConstruct(hn* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe hp* TraceCategoryConstruct(hp* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe hs* TraceCategoryConstruct(hs* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe hu* TraceCategoryConstruct(hu* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe hw* TraceCategoryConstruct(hw* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe hy* TraceCategoryConstruct(hy* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe ia* TraceCategoryConstruct(ia* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe ic* TraceCategoryConstruct(ic* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe ie* TraceCategoryConstruct(ie* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe ih* TraceCategoryConstruct(ih* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe ij* TraceCategoryConstruct(ij* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe il* TraceCategoryConstruct(il* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe io* TraceCategoryConstruct(io* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe iq* TraceCategoryConstruct(iq* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe it* TraceCategoryConstruct(it* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe iv* TraceCategoryConstruct(iv* b, sbyte* pszCategoryName)
	{
		return b;
	}

	internal static unsafe int AtlAddChecked(uint* ptResult, uint tLeft, uint tRight)
	{
		const int num = 534;
		int result;
		// Same check and results as AtlAdd.
		if (uint.MaxValue - tLeft < tRight)
		{
			int num2;
			if (num <= 0)
			{
				num2 = 534;
			}
			else
			{
				num2 = (534 & 65535 | 458752 | int.MinValue);
			}
			result = num2;
		}
		else
		{
			*(int*)ptResult = (int)(tLeft + tRight);
			result = 0;
		}
		return result;
	}

	internal static unsafe int AtlAddInt(int* ptResult, int tLeft, int tRight)
	{
		const int num = 534;
		int result;
		// For non-negative tLeft, the room up to int.MaxValue is checked; for negative tLeft, the
		// room down to int.MinValue. For example, tLeft = -2147483647 and tRight = -2 fails,
		// because int.MinValue - tLeft = -1, which is greater than -2.
		if (tLeft >= 0 ? int.MaxValue - tLeft < tRight : int.MinValue - tLeft > tRight)
		{
			int num2;
			if (num <= 0)
			{
				num2 = 534;
			}
			else
			{
				num2 = (534 & 65535 | 458752 | int.MinValue);
			}
			result = num2;
		}
		else
		{
			*ptResult = tLeft + tRight;
			result = 0;
		}
		return result;
	}

	internal static unsafe void ArrayDestruct(gj* b)
	{
		// Destroying the array frees its buffer through ArrayRemoveAll.
		ArrayRemoveAll(b);
	}

	internal static int AlignUp(int n, uint nAlign)
	{
		// Rounds n up to a multiple of nAlign, which must be a power of two for the mask to hold.
		// For example, n = 13 and nAlign = 8 give (13 + 7) & ~7 = 16, and an already aligned 16
		// stays 16.
		return n + (int)(nAlign - 1) & (int)(~(nAlign - 1));
	}

	internal static unsafe void ListAddTailList(kb* b, kb* pNewList)
	{
		// A null list throws an invalid-argument exception before any node is read.
		if (pNewList == null)
		{
			AfxThrowInvalidArgException();
		}
		// The walk starts at pNewList's head at offset 4 and reads each node's next link before
		// passing its element at offset 8 to bcf, so the link is captured before bcf runs; an
		// empty list adds nothing.
		__POSITION* ptr = (__POSITION*)(*(int*)((nint)pNewList + 4));
		while (ptr != null)
		{
			kb.CNode* ptr2 = (kb.CNode*)ptr;
			ptr = (__POSITION*)(*(int*)ptr2);
			bcf(b, (uint*)((nint)ptr2 + 8));
		}
	}
}
