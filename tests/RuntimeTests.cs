using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using ATL;
using std;
using Xunit;
using static MemoryTests;

public unsafe class RuntimeTests
{
	[Fact]
	public void CriticalSectionLocksAndIsReentrant()
	{
		// The 0xAB fill shows that construction zeroes all 24 bytes.
		CComCriticalSection* cs = (CComCriticalSection*)Module1.memset(Module1.ObjectNew(24), 0xAB, 24);
		Module1.CriticalSectionConstruct(cs);
		Assert.Equal(0L, *(long*)cs + *(long*)((nint)cs + 8) + *(long*)((nint)cs + 16));
		Assert.Equal(0, Module1.CriticalSectionInit(cs));
		var rtl = (_RTL_CRITICAL_SECTION*)cs;
		Module1.EnterCriticalSection(rtl);
		// Entering twice on one thread must not block, because Monitor is reentrant.
		Module1.EnterCriticalSection(rtl);
		Task other = Task.Run(() =>
		{
			Module1.EnterCriticalSection(rtl);
			Module1.LeaveCriticalSection(rtl);
		});
		// While this thread holds the section the other task must stay blocked, and the 100 ms
		// wait is expected to time out; only after both leaves can it finish.
		Assert.False(other.Wait(100));
		Module1.LeaveCriticalSection(rtl);
		Module1.LeaveCriticalSection(rtl);
		Assert.True(other.Wait(5000));
		Assert.Equal(0, Module1.CriticalSectionTerm(cs));
		Module1.CriticalSectionDestruct(cs);
	}

	[Fact]
	public void WinModuleInitChecksTheSizeAndInitialisesTheLock()
	{
		const int invalidArg = unchecked((int)0x80070057);
		// The 0x11 fill shows that a null module and a wrong cbSize are rejected before the lock
		// at offset 4 is touched; once cbSize is 44, the word at 28 is zeroed.
		_ATL_WIN_MODULE70* module = (_ATL_WIN_MODULE70*)Module1.memset(Module1.ObjectNew(44), 0x11, 44);
		Assert.Equal(invalidArg, Module1.WinModuleInit(null));
		Assert.Equal(invalidArg, Module1.WinModuleInit(module));
		Assert.Equal(0x11111111, *(int*)((nint)module + 28));
		*(int*)module = 44;
		Assert.Equal(0, Module1.WinModuleInit(module));
		Assert.Equal(0, *(int*)((nint)module + 28));
		var cs = (_RTL_CRITICAL_SECTION*)((nint)module + 4);
		Module1.EnterCriticalSection(cs);
		Module1.LeaveCriticalSection(cs);
	}

	[Fact]
	public void ErrorsAreThrownWithTheirCodes()
	{
		var seh = Assert.Throws<ExternalException>(() => Module1.RaiseAtlException(0xC000008C, 1));
		Assert.Equal(unchecked((int)0xC000008C), seh.ErrorCode);
		// Out-of-memory 0x8007000E becomes OutOfMemoryException; other codes become COMException
		// carrying the same HResult.
		Assert.Throws<OutOfMemoryException>(() => Module1.AtlThrow(unchecked((int)0x8007000E)));
		Assert.Equal(unchecked((int)0x80004005), Assert.Throws<COMException>(() => Module1.AtlThrow(unchecked((int)0x80004005))).HResult);
		// Only negative values throw, so 0 and 1 pass.
		Module1.ComCheckError(0);
		Module1.ComCheckError(1);
		Assert.Equal(unchecked((int)0x80070005), Assert.Throws<_com_error>(() => Module1.ComCheckError(unchecked((int)0x80070005))).HResult);
	}

	[Fact]
	public void StartUpRegistersReleasesAndSetsUpStatics()
	{
		Module1.RegisterClassFactoriesRelease();
		Assert.Contains((nint)(delegate*<void>)&Module1.avi, Module1.exitFunctions);

		Module1.StringMgrInitializerConstruct(null);
		Module1.InitializeStringMgr();
		// bkk points the string 16 bytes into the nil data, at its empty string, so 16 is
		// subtracted to reach the block; references are expected at 2 and the manager at 0 is set.
		ca* str = Module1.bkk(New<ca>(4));
		var nil = (CNilStringData*)(*(int*)str - 16);
		Assert.Equal(0, *(short*)((nint)nil + 16));
		Assert.Equal(2, *(int*)((nint)nil + 12));
		Assert.NotEqual(0, *(int*)nil);

		Module1.ImageInitializerConstruct(null);
		Module1.InitializeImage();
		Assert.NotEqual(0, Module1.imageInitializer);
		// Assert.Single requires exactly one entry, so the release is registered once even though
		// exitFunctions is shared.
		Assert.Single(Module1.exitFunctions, f => f == (nint)(delegate*<void>)&Module1.ReleaseImageInitializer);
	}

	[Fact]
	public void ExceptionPtrCopySharesAndDestroyReleases()
	{
		exception_ptr* first = New<exception_ptr>(8);
		int* refs = New<int>(4);
		*refs = 1;
		*(int*)((nint)first + 4) = (int)refs;
		// The copy shares the count block and raises it from 1 to 2; each destroy lowers it and
		// zeroes the 8 bytes, so the last destroy finds a null block and only clears.
		exception_ptr* second = Module1.ExceptionPtrCopy(New<exception_ptr>(8), first);
		Assert.Equal(2, *refs);
		Assert.Equal(*(long*)first, *(long*)second);
		Module1.ExceptionPtrDestroy(first);
		Assert.Equal(1, *refs);
		Assert.Equal(0L, *(long*)first);
		Module1.ExceptionPtrDestroy(second);
		Module1.ExceptionPtrDestroy(second);
	}
}
