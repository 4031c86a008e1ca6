// Stands in for the Win32 exception, critical-section and last-error functions, the MFC and
// _com_error throw helpers, the C runtime's exit-time registration, std::exception_ptr's copy and
// destroy, and the module start-up helpers that set up ATL's string manager and CImage's GDI+
// initialiser. Each error becomes a .NET exception that carries its code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using ATL;

/// <summary>The archive exception, with the MFC cause code.</summary>
internal sealed class CArchiveException : IOException
{
	internal CArchiveException(int cause, string fileName) : base($"archive error {cause} {fileName}") => Cause = cause;

	internal int Cause { get; }
}

/// <summary>The error that _com_issue_error raises, apart from the OLE exception.</summary>
internal sealed class _com_error : COMException
{
	internal _com_error(int hr) : base($"COM error 0x{hr:X8}", hr)
	{
	}
}

internal unsafe partial class Module1
{
	[ThreadStatic]
	private static uint lastError;
	internal static readonly List<nint> exitFunctions = new List<nint>();
	private static nint nilStringData;
	internal static nint imageInitializer;
	private static bool imageReleaseRegistered;

	internal static void RaiseException(uint dwExceptionCode, uint dwExceptionFlags, uint nNumberOfArguments, uint* lpArguments)
	{
		throw new ExternalException($"exception 0x{dwExceptionCode:X8}, flags {dwExceptionFlags}", (int)dwExceptionCode);
	}

	internal static void AfxThrowMemoryException() => throw new OutOfMemoryException();

	internal static void AfxThrowOleException(int sc) => throw new COMException($"OLE error 0x{sc:X8}", sc);

	internal static void AfxThrowArchiveException(int cause, sbyte* lpszArchiveName)
	{
		throw new CArchiveException(cause, lpszArchiveName == null ? "" : new string(lpszArchiveName));
	}

	internal static void AfxThrowInvalidArgException() => throw new ArgumentException();

	internal static void _com_issue_error(int hr) => throw new _com_error(hr);

	/// <summary>A GC handle to a monitor object is kept in the first 8 of the 24 bytes.</summary>
	internal static int bkt(_RTL_CRITICAL_SECTION* lpCriticalSection, uint dwSpinCount, uint flags)
	{
		// Only the five CRITICAL_SECTION_* flag bits are valid.
		if ((flags & 0xE0FFFFFF) != 0)
		{
			lastError = 87;
			return 0;
		}
		*(nint*)lpCriticalSection = GCHandle.ToIntPtr(GCHandle.Alloc(new object()));
		return 1;
	}

	private static object LockOf(_RTL_CRITICAL_SECTION* cs) => GCHandle.FromIntPtr(*(nint*)cs).Target;

	internal static void EnterCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection) => Monitor.Enter(LockOf(lpCriticalSection));

	internal static void LeaveCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection) => Monitor.Exit(LockOf(lpCriticalSection));

	internal static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection)
	{
		if (*(nint*)lpCriticalSection != 0)
		{
			GCHandle.FromIntPtr(*(nint*)lpCriticalSection).Free();
			*(nint*)lpCriticalSection = 0;
		}
	}

	internal static uint GetLastError() => lastError;

	/// <summary>Functions run at process exit, the last registered first.</summary>
	internal static int _atexit_m(delegate*<void> func)
	{
		lock (exitFunctions)
		{
			if (exitFunctions.Count == 0)
			{
				AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
				{
					for (int i = exitFunctions.Count - 1; i >= 0; i--)
					{
						((delegate*<void>)exitFunctions[i])();
					}
				};
			}
			exitFunctions.Add((nint)func);
		}
		return 0;
	}

	/// <summary>Releases the module's class factories; no COM class factory is registered here.</summary>
	internal static void avi()
	{
	}

	/// <summary>Sets up the static string manager once: its nil string data points back at it.</summary>
	internal static void avq()
	{
		lock (exitFunctions)
		{
			if (nilStringData == 0)
			{
				CNilStringData* nil = NilStringDataConstruct((CNilStringData*)ObjectNew(20));
				NilStringDataSetManager(nil, StringMgrGetInterface((CAtlStringMgr*)ObjectNew(4)));
				nilStringData = (nint)nil;
			}
		}
	}

	/// <summary>Sets up CImage's static GDI+ initialiser once.</summary>
	internal static void awo()
	{
		lock (exitFunctions)
		{
			if (imageInitializer == 0)
			{
				imageInitializer = (nint)InitGdiPlusConstruct((CImage.CInitGDIPlus*)ObjectNew(36));
			}
		}
	}

	/// <summary>Registers the release of CImage's static GDI+ initialiser at exit, once.</summary>
	internal static void awp()
	{
		lock (exitFunctions)
		{
			if (!imageReleaseRegistered)
			{
				imageReleaseRegistered = true;
				_atexit_m(&ReleaseImageInitializer);
			}
		}
	}

	internal static void ReleaseImageInitializer() => InitGdiPlusDestruct((CImage.CInitGDIPlus*)imageInitializer);

	/// <summary>The count at the shared block (offset 4) drops by one; the last one frees the block.</summary>
	internal static void __ExceptionPtrDestroy(void* p)
	{
		int* refs = (int*)*(int*)((nint)p + 4);
		if (refs != null && Interlocked.Decrement(ref *refs) == 0)
		{
			free(refs);
		}
		*(long*)p = 0;
	}

	internal static void __ExceptionPtrCopy(void* dest, void* src)
	{
		int* refs = (int*)*(int*)((nint)src + 4);
		if (refs != null)
		{
			Interlocked.Increment(ref *refs);
		}
		*(long*)dest = *(long*)src;
	}
}
