/*
 * P/Invoke declarations and native struct layouts for shell32 and user32: file info and icons,
 * special folder lookups, the shell allocator, file operations, icon release and list view
 * messages. Every struct is sequential, so its field order and types must match the native layout
 * exactly. Strings are marshalled as ANSI.
 */
using System;
using System.Runtime.InteropServices;

namespace TTFA.Win32
{
	//Windows API (ANSI版)
	public class WindowsAPI
	{
		[DllImport("shell32.dll")]
		public static extern IntPtr SHGetFileInfo(string pszPath,int dwFileAttributes,ref SHFILEINFO psfi,int cbFileInfo,ShellFileInfoFlags uFlags);
		/// <summary>
		/// Same entry point taking an item ID list pointer instead of a path, for use with
		/// SHGFI_PIDL.
		/// </summary>
		[DllImport("shell32.dll")]
		public static extern IntPtr SHGetFileInfo(IntPtr pIDL,int dwFileAttributes,ref SHFILEINFO psfi,int cbFileInfo,ShellFileInfoFlags uFlags);
		/// <summary>
		/// The pointer returned in ppidl belongs to the caller and is freed through the shell
		/// allocator.
		/// </summary>
		[DllImport("shell32.dll")]
		public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner,ShellSpecialFolder nFolder,ref IntPtr ppidl);
		//Monoは[In, Out]が無いとmallocを返さない
		[DllImport("shell32.dll")]
		public static extern int SHGetMalloc([In, Out] ref IMalloc ppMalloc);
		[DllImport("shell32.dll")]
		public static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);
		[DllImport("user32.dll")]
		public static extern bool DestroyIcon(IntPtr hIcon);
		/// <summary>
		/// The ref struct is passed by address as lParam, as list view item messages expect.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd,int msg,int wParam,ref LVITEM lParam);
	}

	/// <summary>
	/// COM calls go by vtable slot, so these methods must keep this order; only the first three are
	/// declared.
	/// </summary>
	[ComImport, Guid("00000002-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IMalloc
	{
		/// <summary>
		/// PreserveSig returns native results as they are, with no HRESULT-to-exception conversion.
		/// </summary>
		[PreserveSig] IntPtr Alloc(int cb);
		[PreserveSig] IntPtr Realloc(IntPtr pv,int cb);
		[PreserveSig] void Free(IntPtr pv);
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public int dwAttributes;
		/// <summary>
		/// Fixed inline buffers of 260 and 80 characters, matching the native struct size.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct LVITEM
	{
		public ListViewItemFlags mask;
		public int iItem;
		public int iSubItem;
		public int state;
		public int stateMask;
		public IntPtr pszText;
		public int cchTextMax;
		public int iImage;
		public IntPtr lParam;
		public int iIndent;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct TVITEM
	{
		public int mask;
		public IntPtr hItem;
		public int state;
		public int stateMask;
		public IntPtr pszText;
		public int cchTextMax;
		public int iImage;
		public int iSelectedImage;
		public int cChildren;
		public IntPtr lParam;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SHFILEOPSTRUCT
	{
		public IntPtr hWnd;
		public int wfunc;
		/// <summary>
		/// pfrom and pto point to native strings that SHFileOperation reads as
		/// double-null-terminated lists.
		/// </summary>
		public IntPtr pfrom;
		public IntPtr pto;
		/// <summary>
		/// fFlags is 16 bits in the native struct, so short keeps the following fields at the right
		/// offsets.
		/// </summary>
		public short fFlags;
		public int fAnyOperationsAborted;
		public IntPtr hNameMappings;
		public IntPtr lpszProgressTitle;
	}

	public enum ListViewItemFlags
	{
		LVIF_IMAGE = 0x0002,
	}

	[Flags]
	public enum ShellFileInfoFlags
	{
		SHGFI_SMALLICON = 0x0001,
		SHGFI_PIDL = 0x0008,
		SHGFI_USEFILEATTRIBUTES = 0x0010,
		SHGFI_ICON = 0x0100,
	}

	public enum ListViewMessages
	{
		/// <summary>
		/// 0x1000 is the list view message base; the A suffix matches the ANSI declarations.
		/// </summary>
		LVM_SETITEMA = 0x1000 + 6,
	}

	public enum SHFileOperationFlag
	{
		FO_MOVE = 1,
		FO_COPY = 2,
		FO_DELETE = 3,
		FO_RENAME = 4,
	}

	public enum ShellSpecialFolder
	{
		CSIDL_DESKTOP = 0x0000,
		CSIDL_DRIVES = 0x0011,
	}
}
