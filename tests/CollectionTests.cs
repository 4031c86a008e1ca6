/*
 * Checks Module1's string comparisons, list walking and appending, array bounds and cleanup,
 * module-state lookup and archive reads against layouts built by hand. Each object is a zeroed
 * block from Module1's allocator, with pointers written at the offsets the stubs use: list head at
 * 4, tail at 8 and count at 12; node next at 0 and element at 8; array data at 0, count at 4 and
 * allocated size at 8. CString and Values are shared helpers: one puts a null-terminated byte
 * string in the arena, the other reads a uint list into an array.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using ISO20022;
using Xunit;
using static MemoryTests;

public unsafe class CollectionTests
{
	/// <summary>
	/// The bytes go into the arena because Module1 keeps pointers in 4-byte fields; ASCII encoding
	/// turns any non-ASCII character into '?'.
	/// </summary>
	internal static sbyte* CString(string s)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(s + "\0");
		sbyte* p = New<sbyte>((uint)bytes.Length);
		Marshal.Copy(bytes, 0, (nint)p, bytes.Length);
		return p;
	}

	[Fact]
	public void StringComparesAgainstACString()
	{
		// Only the character pointer at offset 0 is set; the expected results follow byte order:
		// "abc" is above "ab" because its 'c' meets the terminator, and below both "abd" and "b".
		ca* str = New<ca>(4);
		*(int*)str = (int)CString("abc");
		Assert.True(Module1.StringGreaterOrEqual(str, CString("abc")));
		Assert.True(Module1.StringLessOrEqual(str, CString("abc")));
		Assert.True(Module1.StringGreaterOrEqual(str, CString("ab")));
		Assert.False(Module1.StringLessOrEqual(str, CString("ab")));
		Assert.False(Module1.StringGreaterOrEqual(str, CString("abd")));
		Assert.True(Module1.StringLessOrEqual(str, CString("b")));
	}

	[Fact]
	public void ListGetNextWalksFromHeadToTail()
	{
		cg* list = New<cg>(28);
		// A zeroed list has a head of 0, so there is no head position.
		Assert.True(Module1.ListGetHeadPosition(list) == null);
		int* second = New<int>(12);
		int* first = New<int>(12);
		// first links to second through the next field at 0; second's next stays 0, which ends the
		// walk.
		first[0] = (int)second;
		first[2] = 0x1000;
		second[2] = 0x2000;
		*(int*)((nint)list + 4) = (int)first;
		__POSITION* pos = Module1.ListGetHeadPosition(list);
		Assert.Equal(0x1000, *(int*)Module1.ListGetNext(list, &pos));
		// ListGetNext is expected to return the address of the element at offset 8 of the current
		// node and move pos on; after the last node pos is null.
		CBetalpost** last = Module1.ListGetNext(list, &pos);
		Assert.Equal(0x2000, *(int*)last);
		Assert.True(last == (CBetalpost**)((nint)second + 8));
		Assert.True(pos == null);
	}

	internal static uint[] Values(kb* list)
	{
		var values = new System.Collections.Generic.List<uint>();
		for (int* node = (int*)*(int*)((nint)list + 4); node != null; node = (int*)node[0])
		{
			values.Add((uint)node[2]);
		}
		return values.ToArray();
	}

	[Fact]
	public void ListAddTailListAppendsInOrderAndRejectsNull()
	{
		kb* target = New<kb>(28);
		kb* source = New<kb>(28);
		uint value = 1;
		Module1.bcf(target, &value);
		foreach (uint v in new uint[] { 7, 8, 9 })
		{
			value = v;
			Module1.bcf(source, &value);
		}
		// The source nodes are expected to follow the target's own in order, the target count to
		// go from 1 to 4, and the source to stay unchanged; a null source throws
		// ArgumentException.
		Module1.ListAddTailList(target, source);
		Assert.Equal(new uint[] { 1, 7, 8, 9 }, Values(target));
		Assert.Equal(4, *(int*)((nint)target + 12));
		Assert.Equal(new uint[] { 7, 8, 9 }, Values(source));
		Assert.Throws<ArgumentException>(() => Module1.ListAddTailList(target, null));
	}

	[Fact]
	public void ArrayChecksIndexesAndFreesOnce()
	{
		gj* array = Module1.ArrayConstruct((gj*)Module1.ObjectNew(12));
		Assert.Equal(0, Module1.ArrayGetCount(array));
		ushort* data = New<ushort>(8);
		data[3] = 42;
		*(int*)array = (int)data;
		*(int*)((nint)array + 4) = 4;
		*(int*)((nint)array + 8) = 4;
		Assert.Equal(4, Module1.ArrayGetCount(array));
		Assert.Equal(42, *Module1.ArrayElementAt(array, 3));
		Assert.True(Module1.ArrayElementAt(array, 0) == data);
		// Valid indexes run from 0 to count minus one, so both -1 and 4 must raise the same code.
		foreach (int bad in new[] { -1, 4 })
		{
			Assert.Equal(unchecked((int)0xC000008C), Assert.Throws<ExternalException>(() => Module1.ArrayElementAt(array, bad)).ErrorCode);
		}
		// RemoveAll clears the data pointer, the count and the allocated size; with the count at
		// 0, any index fails after ArrayDestruct.
		Module1.ArrayRemoveAll(array);
		Assert.Equal(new long[] { 0, 0, 0 }, new[] { (long)*(int*)array, Module1.ArrayGetCount(array), *(int*)((nint)array + 8) });
		Module1.ArrayDestruct(array);
		Assert.Throws<ExternalException>(() => Module1.ArrayElementAt(array, 0));
	}

	[Fact]
	public void AfxGetAppReadsTheModuleState()
	{
		CWinApp* app = New<CWinApp>(4);
		*(int*)((nint)Module1.AfxGetModuleState() + 4) = (int)app;
		Assert.True(Module1.AfxGetApp() == app);
	}

	[Fact]
	public void ArchiveReadsAndThrowsOnShortRead()
	{
		CArchive* ar = New<CArchive>(28);
		// The mode flags at 24 are 0 in a zeroed archive, which reads as storing; setting them to
		// 1 makes it loading.
		Assert.Equal(1, Module1.ArchiveIsStoring(ar));
		*(int*)((nint)ar + 24) = 1;
		Assert.Equal(0, Module1.ArchiveIsStoring(ar));
		// Copying the archive onto itself still leaves the name at offset 20 pointing at an empty
		// string.
		Module1.ArchiveCopy(ar, ar);
		Assert.Equal(0, *(sbyte*)*(int*)((nint)ar + 20));
		sbyte* data = CString("12345");
		*(int*)ar = (int)data;
		*(int*)((nint)ar + 4) = (int)data + 5;
		byte* buf = New<byte>(8);
		// With the read position at the data and the end 5 bytes on, the first read takes "123";
		// only 2 bytes are left, so a second 3-byte read is short and throws with cause 3.
		Module1.ArchiveEnsureRead(ar, buf, 3);
		Assert.Equal("123", Encoding.ASCII.GetString(buf, 3));
		Assert.Equal(3, Assert.Throws<CArchiveException>(() => Module1.ArchiveEnsureRead(ar, buf, 3)).Cause);
	}
}
