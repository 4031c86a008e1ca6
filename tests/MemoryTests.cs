/*
 * Tests Module1's allocation wrappers, the Win32 heap wrapper, BSTR copies and the variant copy
 * paths, including failing ones. New hands out zeroed arena blocks and Bstr builds a
 * length-prefixed string from raw bytes; the other test classes import both. Addresses are
 * expected below 2^31 because Module1 stores them in 32-bit fields.
 */
using System;
using System.Runtime.InteropServices;
using ATL;
using Xunit;

public unsafe class MemoryTests
{
	// Every object handed to Module1 comes from its own allocator, zeroed.
	internal static T* New<T>(uint size) where T : unmanaged => (T*)Module1.memset(Module1.ObjectNew(size), 0, size);

	/// <summary>
	/// The bytes stay pinned only for the call; SysAllocStringByteLen copies them into its own
	/// block, so the result stays valid after fixed ends.
	/// </summary>
	internal static char* Bstr(params byte[] bytes)
	{
		fixed (byte* p = bytes)
		{
			return Module1.SysAllocStringByteLen(p, (uint)bytes.Length);
		}
	}

	[Fact]
	public void ObjectNewGivesLowAddressesAndPlacementNewKeepsTheAddress()
	{
		void* p = Module1.ObjectNew(40);
		// An address from 1 to int.MaxValue fits the 4-byte pointer fields.
		Assert.InRange((long)p, 1, int.MaxValue);
		Assert.True(Module1.@new(8, p) == p);
		Assert.True(Module1.@new(8, p, default) == p);
		Module1.delete(null, p, default);
		Module1.ObjectDelete(p);
	}

	[Fact]
	public void Win32HeapAllocatesSizesAndReleases()
	{
		CWin32Heap* heap = New<CWin32Heap>(8);
		void* p = Module1.HeapAllocate(heap, 21);
		Assert.InRange((long)p, 1, int.MaxValue);
		// The size asked for, 21, is expected rather than the capacity of 24 that the arena rounds
		// up to and keeps in the header.
		Assert.Equal(21u, Module1.HeapGetSize(heap, p));
		Module1.HeapRelease(heap, p);
		// Releasing null must do nothing; ArenaFree returns at once on null.
		Module1.HeapRelease(heap, null);
	}

	[Fact]
	public void BstrCopyKeepsEmbeddedNullsAndNullStaysNull()
	{
		CComBSTR* src = New<CComBSTR>(4);
		CComBSTR* dst = New<CComBSTR>(4);
		// A zeroed CComBSTR holds a null pointer, and copying it must give another null.
		Assert.True(Module1.BstrIsNull(src));
		Module1.BstrCopyConstruct(dst, src);
		Assert.True(Module1.BstrIsNull(dst));

		*(int*)src = (int)Bstr(65, 0, 66, 0, 0, 67, 1);
		Module1.BstrCopyConstruct(dst, src);
		char* copy = (char*)*(int*)dst;
		Assert.True(copy != (char*)*(int*)src);
		Assert.Equal(7u, Module1.SysStringByteLen(copy));
		Assert.Equal(new byte[] { 65, 0, 66, 0, 0, 67, 1 }, new ReadOnlySpan<byte>(copy, 7).ToArray());
		Assert.False(Module1.BstrIsNull(dst));
	}

	[Fact]
	public void VariantCopiesCopyABstrDeep()
	{
		CComVariant* src = New<CComVariant>(16);
		*(short*)src = 8;
		*(int*)((nint)src + 8) = (int)Bstr(104, 0, 105, 0);
		CComVariant* dst = Module1.VariantCopyConstruct(New<CComVariant>(16), src);
		_variant_t* com = Module1.ComVariantCopyConstruct(New<_variant_t>(16), (_variant_t*)src);
		CComVariant* from = New<CComVariant>(16);
		Assert.Equal(0, Module1.VariantCopyFrom(from, (tagVARIANT*)src));
		CComVariant* inner = New<CComVariant>(16);
		Module1.VariantInternalCopy(inner, (tagVARIANT*)src);
		// Each of the four copy paths must allocate its own BSTR instead of sharing the source's
		// pointer.
		foreach (nint v in new[] { (nint)dst, (nint)com, (nint)from, (nint)inner })
		{
			Assert.Equal(8, *(short*)v);
			char* s = (char*)*(int*)(v + 8);
			Assert.True(s != (char*)*(int*)((nint)src + 8));
			Assert.Equal("hi", new string(s, 0, 2));
		}
	}

	[Fact]
	public void FailingVariantCopiesStoreTheErrorAndThrow()
	{
		const int badVarType = unchecked((int)0x80020008);
		CComVariant* src = New<CComVariant>(16);
		*(short*)src = 0x2003;
		CComVariant* dst = New<CComVariant>(16);
		Assert.Equal(badVarType, Assert.Throws<COMException>(() => Module1.VariantCopyConstruct(dst, src)).HResult);
		Assert.Equal(10, *(short*)dst);
		Assert.Equal(badVarType, *(int*)((nint)dst + 8));
		CComVariant* inner = New<CComVariant>(16);
		Assert.Throws<COMException>(() => Module1.VariantInternalCopy(inner, (tagVARIANT*)src));
		Assert.Equal(10, *(short*)inner);
		// VariantCopyFrom returns the code instead of throwing, while the _variant_t path throws
		// _com_error.
		Assert.Equal(badVarType, Module1.VariantCopyFrom(New<CComVariant>(16), (tagVARIANT*)src));
		Assert.Equal(badVarType, Assert.Throws<_com_error>(() => Module1.ComVariantCopyConstruct(New<_variant_t>(16), (_variant_t*)src)).HResult);
	}
}
