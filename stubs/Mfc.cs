// Stands in for the MFC string, list, archive and module-state members that Module1 calls, and for
// the GDI+ and GDI calls it makes. There is no renderer here: a GDI+ string format is an arena
// block that a clone copies, and the tokens that GdiplusShutdown ends and the DCs that DeleteDC
// releases are recorded (and the DC blocks freed) so a caller can see what was released.
using System;
using System.Collections.Concurrent;
using Gdiplus;
using GdiPlusNative;

internal unsafe partial class Module1
{
	private static nint moduleState;
	internal static readonly ConcurrentQueue<uint> endedGdiplusTokens = new ConcurrentQueue<uint>();
	internal static readonly ConcurrentQueue<nint> deletedDCs = new ConcurrentQueue<nint>();

	/// <summary>Compares the string's bytes with psz2 as unsigned chars, as strcmp does.</summary>
	internal static int bkm(ca* str, sbyte* psz2)
	{
		byte* s1 = (byte*)*(int*)str;
		byte* s2 = (byte*)psz2;
		while (*s1 != 0 && *s1 == *s2)
		{
			s1++;
			s2++;
		}
		return *s1 - *s2;
	}

	/// <summary>An empty string points at the nil string of the static string manager.</summary>
	internal static ca* bkk(ca* str)
	{
		avq();
		*(int*)str = (int)(nilStringData + 16);
		return str;
	}

	internal static __POSITION* bcf(kb* list, uint* newElement)
	{
		int* node = (int*)@new(12);
		int tail = *(int*)((nint)list + 8);
		node[0] = 0;
		node[1] = tail;
		node[2] = (int)*newElement;
		*(int*)(tail != 0 ? tail : (nint)list + 4) = (int)node;
		*(int*)((nint)list + 8) = (int)node;
		(*(int*)((nint)list + 12))++;
		return (__POSITION*)node;
	}

	/// <summary>Reads from the read position at 0 up to the end of the data at 4.</summary>
	internal static uint bkx(CArchive* ar, void* lpBuf, uint nMax)
	{
		byte* cur = (byte*)*(int*)ar;
		uint n = Math.Min(nMax, (uint)(*(int*)((nint)ar + 4) - (int)cur));
		Buffer.MemoryCopy(cur, lpBuf, nMax, n);
		*(int*)ar = (int)(cur + n);
		return n;
	}

	/// <summary>The one module state; the current app is at 4.</summary>
	internal static void* AfxGetModuleState()
	{
		lock (exitFunctions)
		{
			if (moduleState == 0)
			{
				moduleState = (nint)memset(ObjectNew(8), 0, 8);
			}
			return (void*)moduleState;
		}
	}

	internal static Status GdipCloneStringFormat(GpStringFormat* format, GpStringFormat** newFormat)
	{
		if (format == null || newFormat == null)
		{
			return Status.InvalidParameter;
		}
		uint size = ArenaSizeOf(format);
		void* copy = ObjectNew(size);
		Buffer.MemoryCopy(format, copy, size, size);
		*(int*)newFormat = (int)copy;
		return Status.Ok;
	}

	internal static void GdiplusShutdown(uint token) => endedGdiplusTokens.Enqueue(token);

	internal static int DeleteDC(HDC__* hdc)
	{
		deletedDCs.Enqueue((nint)hdc);
		delete(hdc);
		return 1;
	}
}
