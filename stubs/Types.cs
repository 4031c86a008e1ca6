// Stands in for the MFC, ATL, C++ runtime, Win32, COM and GDI+ types that Module1 points at.
// Module1 only reads and writes them at fixed 32-bit offsets, so each one is an empty struct whose
// size covers those offsets. The layouts the replacement functions use are noted beside each type.
using System.Runtime.InteropServices;

/// <summary>CStringA: the character pointer at 0 points just past a CNilStringData-style header.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ca { }

/// <summary>CList of CBetalpost pointers: head at 4, tail at 8, count at 12.</summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct cg
{
	/// <summary>Next at 0, previous at 4, element at 8.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}

/// <summary>CList of uint: the same layout as cg.</summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct kb
{
	[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}

/// <summary>Array of ushort: data at 0, count at 4, allocated at 8.</summary>
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct gj { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct fc { }
internal struct __POSITION { }
internal struct CWinApp { }
internal struct w { internal struct __clr_placement_new_t { } }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _RTL_CRITICAL_SECTION { }
internal struct HINSTANCE__ { }
internal struct HANDLE { }
internal struct HKEY__ { }
internal struct HDC__ { }
/// <summary>vt at 0, value at 8.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct tagVARIANT { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _variant_t { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CRect { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CObject { }
/// <summary>Read position at 0, end of the data at 4, name string at 20, mode flags at 24.</summary>
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct CArchive { }
internal struct CDumpContext { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CPlex { }
/// <summary>cbSize at 0, critical section at 4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct _ATL_WIN_MODULE70 { }
internal struct gz { }
internal struct hb { }
internal struct hd { }
internal struct hf { }
internal struct hh { }
internal struct hj { }
internal struct hl { }
internal struct hn { }
internal struct hp { }
internal struct hs { }
internal struct hu { }
internal struct hw { }
internal struct hy { }
internal struct ia { }
internal struct ic { }
internal struct ie { }
internal struct ih { }
internal struct ij { }
internal struct il { }
internal struct io { }
internal struct iq { }
internal struct it { }
internal struct iv { }

namespace ATL
{
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CComBSTR { }
	[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CComVariant { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct CComCriticalSection { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CAtlBaseModule { }
	/// <summary>Heap handle at 4.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CWin32Heap { }
	/// <summary>Manager at 0, length at 4, allocated at 8, references at 12, the empty string at 16.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct CNilStringData { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct IAtlStringMgr { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CFileTimeSpan { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CHandle { }
	/// <summary>Key at 0, transaction manager at 4, view flags at 8.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CRegKey { }
	internal struct CAtlTransactionManager { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CAtlStringMgr { }
	internal struct CAtlReleaseManagedClassFactories { }

	internal struct CImage
	{
		/// <summary>Token at 0, lock at 4 to 28, fields at 28 and 32.</summary>
		[StructLayout(LayoutKind.Sequential, Size = 36)] internal struct CInitGDIPlus { }
		/// <summary>Four DC slots.</summary>
		[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CDCCache { }
	}

	internal struct ATLImplementationDetails
	{
		internal struct CAtlStringMgrStaticInitializer { }
		internal struct CImageStaticInitializer { }
	}
}

namespace Gdiplus
{
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SizeF { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Size { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct PointF { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Point { }
	/// <summary>Native pointer at 0, status at 4.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct StringFormat { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct GraphicsPath { }

	internal enum Status
	{
		Ok = 0,
		InvalidParameter = 2
	}
}

namespace GdiPlusNative
{
	internal struct GpStringFormat { }
	internal struct GpPath { }
}

namespace std
{
	/// <summary>Exception at 0, shared reference count block at 4.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct exception_ptr { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Iterator_base12 { }
}
