// Stands in for the C runtime heap (operator new/delete, free, memset), the Win32 heap functions
// and COM's BSTR and VARIANT memory. Module1 keeps pointers in 4-byte fields, so every block comes
// from one arena that libc mmap places below 2^31. Each block has an 8-byte header (capacity, then
// the size asked for); a freed block goes on a free list and is handed out again when it fits.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
	private const int ArenaSize = 64 << 20;
	private static readonly object arenaLock = new object();
	private static byte* arenaNext;
	private static byte* arenaEnd;
	private static byte* freeList;

	[DllImport("libc", SetLastError = true)]
	private static extern nint mmap(nint addr, nuint length, int prot, int flags, int fd, nint offset);

	private static void MapArena()
	{
		// PROT_READ | PROT_WRITE; MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE.
		for (nint at = 0x10000000; at < 0x70000000; at += 0x10000000)
		{
			if (mmap(at, ArenaSize, 3, 0x2 | 0x20 | 0x100000, -1, 0) == at)
			{
				arenaNext = (byte*)at;
				arenaEnd = arenaNext + ArenaSize;
				return;
			}
		}
		throw new OutOfMemoryException("no low address range is free for the arena");
	}

	private static void* ArenaAlloc(uint size)
	{
		uint capacity = (Math.Max(size, 8u) + 7u) & ~7u;
		lock (arenaLock)
		{
			if (arenaNext == null)
			{
				MapArena();
			}
			byte* previous = null;
			byte* block = freeList;
			while (block != null && *(uint*)(block - 8) < capacity)
			{
				previous = block;
				block = *(byte**)block;
			}
			if (block != null)
			{
				if (previous == null)
				{
					freeList = *(byte**)block;
				}
				else
				{
					*(byte**)previous = *(byte**)block;
				}
			}
			else
			{
				if (arenaEnd - arenaNext < capacity + 8)
				{
					return null;
				}
				block = arenaNext + 8;
				arenaNext += capacity + 8;
				*(uint*)(block - 8) = capacity;
			}
			*(uint*)(block - 4) = size;
			return block;
		}
	}

	private static void ArenaFree(void* p)
	{
		if (p == null)
		{
			return;
		}
		lock (arenaLock)
		{
			*(byte**)p = freeList;
			freeList = (byte*)p;
		}
	}

	private static uint ArenaSizeOf(void* p) => *(uint*)((byte*)p - 4);

	internal static void* @new(uint size)
	{
		void* p = ArenaAlloc(size);
		return p != null ? p : throw new OutOfMemoryException();
	}

	internal static void delete(void* p) => ArenaFree(p);

	internal static void free(void* p) => ArenaFree(p);

	internal static void* memset(void* dest, int c, uint count)
	{
		Unsafe.InitBlock(dest, (byte)c, count);
		return dest;
	}

	// The heap handle is not used: every heap here is the one arena.
	internal static void* HeapAlloc(HANDLE* hHeap, uint dwFlags, uint dwBytes) => ArenaAlloc(dwBytes);

	internal static int HeapFree(HANDLE* hHeap, uint dwFlags, void* lpMem)
	{
		ArenaFree(lpMem);
		return 1;
	}

	internal static uint HeapSize(HANDLE* hHeap, uint dwFlags, void* lpMem) => ArenaSizeOf(lpMem);

	/// <summary>The byte length is kept in the 4 bytes before the data, which end in a 2-byte null.</summary>
	internal static char* SysAllocStringByteLen(void* psz, uint len)
	{
		byte* block = (byte*)ArenaAlloc(len + 6);
		if (block == null)
		{
			return null;
		}
		*(uint*)block = len;
		if (psz != null)
		{
			Buffer.MemoryCopy(psz, block + 4, len, len);
		}
		else
		{
			Unsafe.InitBlock(block + 4, 0, len);
		}
		*(ushort*)(block + 4 + len) = 0;
		return (char*)(block + 4);
	}

	internal static uint SysStringByteLen(char* bstr) => bstr == null ? 0 : *(uint*)((byte*)bstr - 4);

	internal static void VariantInit(tagVARIANT* pvarg)
	{
		*(short*)pvarg = 0;
	}

	/// <summary>
	/// Copies scalar values and BSTRs (vt 8, copied deep). Interfaces, arrays and references need
	/// COM, which is not here, so those and unknown types give DISP_E_BADVARTYPE.
	/// </summary>
	internal static int VariantCopy(tagVARIANT* pvargDest, tagVARIANT* pvargSrc)
	{
		ushort vt = *(ushort*)pvargSrc;
		if (vt > 23 || vt == 9 || vt == 12 || vt == 13 || vt == 15)
		{
			return unchecked((int)0x80020008);
		}
		if (pvargDest == pvargSrc)
		{
			return 0;
		}
		if (*(ushort*)pvargDest == 8 && *(int*)((nint)pvargDest + 8) != 0)
		{
			ArenaFree((byte*)*(int*)((nint)pvargDest + 8) - 4);
		}
		Buffer.MemoryCopy(pvargSrc, pvargDest, 16, 16);
		char* bstr = (char*)*(int*)((nint)pvargSrc + 8);
		if (vt == 8 && bstr != null)
		{
			char* copy = SysAllocStringByteLen(bstr, SysStringByteLen(bstr));
			if (copy == null)
			{
				*(short*)pvargDest = 0;
				return unchecked((int)0x8007000E);
			}
			*(int*)((nint)pvargDest + 8) = (int)copy;
		}
		return 0;
	}
}
