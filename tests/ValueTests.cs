/*
 * Tests Module1's small value helpers: GDI+ string format and path wrappers, the CImage GDI+
 * initialiser and DC cache, plain 8-byte copies, handle and registry-key ownership moves, and
 * checked arithmetic with HRESULT mapping. Blocks are filled with a set byte before construction,
 * so zeros read back prove that the constructor wrote them. Results are read at the offsets the
 * stub types record, such as the native pointer at 0 and the status at 4.
 */
using System;
using System.Linq;
using ATL;
using Gdiplus;
using GdiPlusNative;
using std;
using Xunit;
using static MemoryTests;

public unsafe class ValueTests
{
	private const int ArithmeticOverflow = unchecked((int)0x80070216);

	[Fact]
	public void StringFormatCopyClonesTheNativeFormat()
	{
		// GdipCloneStringFormat copies as many bytes as the arena recorded for this block, so the
		// clone matches in content at a different address.
		long* native = New<long>(16);
		native[0] = 0x0102030405060708;
		StringFormat* source = New<StringFormat>(8);
		*(int*)source = (int)native;
		StringFormat* copy = Module1.StringFormatCopy(New<StringFormat>(8), source);
		Assert.Equal(0, *(int*)((nint)copy + 4));
		long* clone = (long*)*(int*)copy;
		Assert.True(clone != native);
		Assert.Equal(native[0], clone[0]);
		// The zeroed source has a null native pointer, so cloning fails: the copy is expected to
		// hold pointer 0 and status 2.
		copy = Module1.StringFormatCopy(copy, New<StringFormat>(8));
		Assert.Equal(new[] { 0, (int)Status.InvalidParameter }, new[] { *(int*)copy, *(int*)((nint)copy + 4) });
	}

	[Fact]
	public void GraphicsPathKeepsTheFirstError()
	{
		GraphicsPath* path = New<GraphicsPath>(8);
		Module1.GraphicsPathSetNative(path, (GpPath*)0x1234);
		Assert.Equal(0x1234, *(int*)path);
		// The status given comes back each time, but the stored status stays 2 after Ok, so the
		// first error is kept.
		Assert.Equal(Status.InvalidParameter, Module1.GraphicsPathSetStatus(path, Status.InvalidParameter));
		Assert.Equal(Status.Ok, Module1.GraphicsPathSetStatus(path, Status.Ok));
		Assert.Equal(2, *(int*)((nint)path + 4));
	}

	[Fact]
	public void InitGdiPlusShutsDownOnce()
	{
		// The 0x5A fill shows that the token at 0 and the fields at 28 and 32 are zeroed.
		CImage.CInitGDIPlus* init = Module1.InitGdiPlusConstruct((CImage.CInitGDIPlus*)Module1.memset(Module1.ObjectNew(36), 0x5A, 36));
		Assert.Equal(new[] { 0, 0, 0 }, new[] { *(int*)init, *(int*)((nint)init + 28), *(int*)((nint)init + 32) });
		*(int*)init = 0x7A11;
		int before = Module1.endedGdiplusTokens.Count;
		// Release ends token 0x7A11 and the count grows by exactly one, so Destruct, finding a
		// token of 0, must not shut down again.
		Module1.InitGdiPlusRelease(init);
		Module1.InitGdiPlusDestruct(init);
		Assert.Equal(0, *(int*)init);
		Assert.Equal(before + 1, Module1.endedGdiplusTokens.Count);
		Assert.Contains(0x7A11u, Module1.endedGdiplusTokens);
	}

	[Fact]
	public void DCCacheDeletesOnlyHeldDCs()
	{
		// The 0x33 fill shows that all four slots are zeroed.
		CImage.CDCCache* cache = Module1.DCCacheConstruct((CImage.CDCCache*)Module1.memset(Module1.ObjectNew(16), 0x33, 16));
		Assert.Equal(0L, *(long*)cache | *(long*)((nint)cache + 8));
		int dc1 = (int)Module1.ObjectNew(4), dc3 = (int)Module1.ObjectNew(4);
		((int*)cache)[1] = dc1;
		((int*)cache)[3] = dc3;
		// Only slots 1 and 3 hold DCs; both must be deleted and no zero slot passed to DeleteDC.
		Module1.DCCacheDestruct(cache);
		Assert.Contains(dc1, Module1.deletedDCs);
		Assert.Contains(dc3, Module1.deletedDCs);
		Assert.DoesNotContain(0, Module1.deletedDCs);
	}

	[Fact]
	public void ValueCopiesCopyEveryField()
	{
		long* src = New<long>(16);
		src[0] = 0x1122334455667788;
		src[1] = -5;
		// Each type here is 8 bytes, so only src[0] is copied and src[1] is left unread.
		Assert.Equal(src[0], *(long*)Module1.FileTimeSpanCopy(New<CFileTimeSpan>(8), (CFileTimeSpan*)src));
		Assert.Equal(src[0], *(long*)Module1.SizeCopy(New<Size>(8), (Size*)src));
		Assert.Equal(src[0], *(long*)Module1.SizeFCopy(New<SizeF>(8), (SizeF*)src));
		Assert.Equal(src[0], *(long*)Module1.PointCopy(New<Point>(8), (Point*)src));
		Assert.Equal(src[0], *(long*)Module1.PointFCopy(New<PointF>(8), (PointF*)src));
		// RectConstruct works in place on src, zeroing all 16 bytes.
		CRect* rect = Module1.RectConstruct((CRect*)src);
		Assert.Equal(0L, *(long*)rect | *(long*)((nint)rect + 8));

		CNilStringData* nil = Module1.NilStringDataConstruct((CNilStringData*)Module1.memset(Module1.ObjectNew(20), 0x77, 20));
		// A constructed nil string data is expected to have a reference count of 2 at offset 12
		// and zeros elsewhere.
		Assert.Equal(new[] { 0, 0, 0, 2, 0 }, new[] { *(int*)nil, ((int*)nil)[1], ((int*)nil)[2], ((int*)nil)[3], ((int*)nil)[4] });
		Module1.NilStringDataSetManager(nil, (IAtlStringMgr*)0x4444);
		Assert.Equal(0x4444, *(int*)nil);
		// The data is expected 8 bytes past the start of the CPlex header.
		Assert.True(Module1.PlexData((CPlex*)src) == (byte*)src + 8);

		_Iterator_base12* right = New<_Iterator_base12>(8);
		*(long*)right = 0x0000000900000003;
		// right holds 3 in its low word and 9 in its high word; the copy keeps 3 and zeroes the
		// high word despite the 0x66 fill.
		_Iterator_base12* copy = Module1.IteratorBaseCopyConstruct((_Iterator_base12*)Module1.memset(Module1.ObjectNew(8), 0x66, 8), right);
		Assert.Equal(3L, *(long*)copy);
		*(int*)((nint)copy + 4) = 6;
		// Assigning from a zeroed iterator clears the low word but keeps the 6 written at offset
		// 4, giving 6 shifted left by 32.
		Module1.IteratorBaseAssign(copy, New<_Iterator_base12>(8));
		Assert.Equal(6L << 32, *(long*)copy);
	}

	[Fact]
	public void HandleAndRegKeyMoveOwnership()
	{
		CHandle* from = New<CHandle>(4);
		Module1.HandleAttach(from, (void*)77);
		// The copy constructor moves the handle: the source ends up 0 and the target holds 77.
		CHandle* to = Module1.HandleCopyConstruct(New<CHandle>(4), from);
		Assert.Equal(new[] { 0, 77 }, new[] { *(int*)from, *(int*)to });
		Assert.Equal(77, (int)Module1.HandleDetach(to));
		Assert.Equal(0, *(int*)to);

		int* key = New<int>(12);
		key[0] = 10; key[1] = 20; key[2] = 30;
		// All three fields move and the source is zeroed; Attach then stores 40 with 0 at 4 and 8,
		// and Detach returns 40 and zeroes all three, including the 5 written at 4.
		int* moved = (int*)Module1.RegKeyCopyConstruct(New<CRegKey>(12), (CRegKey*)key);
		Assert.Equal(new[] { 0, 0, 0, 10, 20, 30 }, new[] { key[0], key[1], key[2], moved[0], moved[1], moved[2] });
		Module1.RegKeyAttach((CRegKey*)moved, (HKEY__*)40);
		Assert.Equal(new[] { 40, 0, 0 }, new[] { moved[0], moved[1], moved[2] });
		moved[1] = 5;
		Assert.Equal(40, (int)Module1.RegKeyDetach((CRegKey*)moved));
		Assert.Equal(new[] { 0, 0, 0 }, new[] { moved[0], moved[1], moved[2] });
	}

	[Fact]
	public void CheckedArithmeticReportsOverflowAndLeavesTheResult()
	{
		// Win32 code 5 becomes 0x80070005, 0 stays 0, and a value already with its top bit set
		// passes through unchanged.
		Assert.Equal(unchecked((int)0x80070005), Module1.HRESULT_FROM_WIN32(5));
		Assert.Equal(0, Module1.HRESULT_FROM_WIN32(0));
		Assert.Equal(unchecked((int)0x80004005), Module1.HRESULT_FROM_WIN32(0x80004005));

		uint u = 9;
		// 65536 × 65536 is 2^32, uint.MaxValue × 2 and both sums also need 33 bits, so every call
		// fails and u keeps 9.
		Assert.Equal(ArithmeticOverflow, Module1.AtlMultiply(&u, 65536, 65536));
		Assert.Equal(ArithmeticOverflow, Module1.AtlMultiplyChecked(&u, uint.MaxValue, 2));
		Assert.Equal(ArithmeticOverflow, Module1.AtlAdd(&u, 0xFFFFFFF0, 0x20));
		Assert.Equal(ArithmeticOverflow, Module1.AtlAddChecked(&u, uint.MaxValue, 1));
		Assert.Equal(9u, u);
		// 65536 × 65535 is 0xFFFF0000, which fits, and 0xFFFFFFF0 + 0xF is exactly uint.MaxValue.
		Assert.Equal(0, Module1.AtlMultiply(&u, 65536, 65535));
		Assert.Equal(0xFFFF0000u, u);
		Assert.Equal(0, Module1.AtlMultiplyChecked(&u, 3, 5));
		Assert.Equal(15u, u);
		Assert.Equal(0, Module1.AtlAdd(&u, 0xFFFFFFF0, 0xF));
		Assert.Equal(uint.MaxValue, u);
		Assert.Equal(0, Module1.AtlAddChecked(&u, 2, 3));
		Assert.Equal(5u, u);

		int i = 9;
		// int.MaxValue + 1 and int.MinValue + -1 both leave the signed range; int.MaxValue - 1 + 1
		// is the largest sum that fits.
		Assert.Equal(ArithmeticOverflow, Module1.AtlAddInt(&i, int.MaxValue, 1));
		Assert.Equal(9, i);
		Assert.Equal(0, Module1.AtlAddInt(&i, int.MaxValue - 1, 1));
		Assert.Equal(int.MaxValue, i);
		Assert.Equal(ArithmeticOverflow, Module1.AtlAddInt(&i, int.MinValue, -1));
		Assert.Equal(0, Module1.AtlAddInt(&i, -1, 5));
		Assert.Equal(4, i);

		// AlignUp rounds up to a multiple of 8: 13 → 16, 17 → 24, while 16 and 0 are already
		// aligned.
		Assert.Equal(new[] { 16, 16, 0, 24 }, new[] { 13, 16, 0, 17 }.Select(n => Module1.AlignUp(n, 8)));
	}
}
