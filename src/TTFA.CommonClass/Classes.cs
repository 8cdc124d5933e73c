/*
 * Shared helpers for Windows Forms code: menu entry settings, a timer that adds up intervals, list
 * utilities, case-insensitive extension checks, aspect-ratio fitting, and wrappers around shell32
 * calls. The icon helpers fill LVITEM or TVITEM structs with system image list indexes from
 * SHGetFileInfo. The special-folder variants first get a PIDL and then release it through
 * SHFreeMalloc. The clipboard and SHFileOperation helpers build the native data layouts that the
 * shell reads.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;
using System.IO;
using TTFA.Win32;
using System.Diagnostics;
using System.Resources;
using System.ComponentModel;
namespace TTFA.CommonClass
{
	//アプリケーションが使用するファイル
	public enum TTFACCFileType
	{
		Folder,File,PC,URL,Other
	}

	/// <summary>
	/// Holds one menu entry's name, shortcut, click handlers and the places where it is hidden;
	/// Event forwards a click to the handlers added through eventHandler.
	/// </summary>
	public class MenuChild
	{
		//ショートカットキー
		Shortcut shortCut;
		//mainFormでメニューを作る際に用いるメソッドの設定
		EventHandler menuEventHandler;
		//TTFAシェルに関する設定
		[Flags]
		public enum NotVisible
		{
			/// <summary>
			/// Values are powers of two so several can be combined, e.g. Root | Library = 5.
			/// </summary>
			Root = 1,
			SelectFileFolder = 2,
			Library = 4,
		}
		NotVisible notVisible;
		//メニューの名前
		string menuName;

		public event EventHandler eventHandler 
		{
			add{ menuEventHandler += value;} remove{menuEventHandler -= value;} 
		}
		
		public Shortcut ShortCut
		{
			get{ return shortCut; }
			set{ shortCut = value; }
		}
		public NotVisible NotVisibleValue
		{
			get{ return notVisible; }
			set{ notVisible = value; }
		}
		public string MenuName
		{
			get{ return menuName; }
			set{ menuName = value; }
		}
		public void Event(object sender,EventArgs e)
		{
			this.menuEventHandler(sender,e);
		}
	}

	/// <summary>
	/// Adds up elapsed time over several Start/EndTime pairs, so two 3-second intervals leave
	/// timeSpan at 6 seconds; Clear resets the total but not startTime.
	/// </summary>
	public class CTimeSpan
	{
		public DateTime startTime;
		public TimeSpan timeSpan = TimeSpan.Zero;
		public void Start()
		{
			startTime = DateTime.Now;
		}
		public void Clear()
		{
			timeSpan = TimeSpan.Zero;
		}
		public void EndTime()
		{
			timeSpan += DateTime.Now - startTime;
		}
	}
	public class StaticFunctions
	{
		//禁則文字
		public static char[] NotUsedFileNameChar =
			new char[] {'\\','/',':','*','?','"','<','>','|'};
		/// <summary>
		/// Replaces each listed char in turn, so ReplaceString("a:b?c", NotUsedFileNameChar, '_')
		/// gives "a_b_c".
		/// </summary>
		public static string ReplaceString(string srcString,char[] beforChars,char afterChar)
		{
			foreach(char c in beforChars)
				srcString = srcString.Replace(c,afterChar);
			return srcString;
		}
		
		public static void ReverseOrderArrayList(ArrayList list)
		{
			if (list == null) return;
			// Swaps from both ends toward the middle; for [a,b,c] only positions 0 and 2 swap,
			// then both indexes meet at 1 and the loop ends.
			int left = 0, right = list.Count-1;
			for (; left < right; ++left, --right)
			{
				object temp = list[left];
				list[left] = list[right];
				list[right] = temp;
			}
		}

		public static void ChangeObject(ref object o1,ref object o2)
		{
			object tmpObj = o1;
			o1 = o2;
			o2 = tmpObj;
		}

		public static void FileCopyCut(int DragEffectFlag,string[] filePaths)
		{
			DataObject data = new DataObject();	 //ドラッグドロップするファイルを含んだデータオブジェクトを作成します。
			// Stores the paths as a file-drop list, with autoConvert false so no other formats are
			// derived from it.
			data.SetData(DataFormats.FileDrop,false,filePaths);

			MemoryStream dropEffect = new MemoryStream();
			// The flag is written as a single byte, so only its low byte reaches the clipboard.
			dropEffect.WriteByte((byte)DragEffectFlag);
			data.SetData("Preferred DropEffect", dropEffect);
			
			Clipboard.SetDataObject(data);
		}

		
		
		//存在チェックを行う
		public static bool ExistCheckLVIInLVIS(ListViewItem item,ArrayList items)
		{
			for(int i = 0;i < items.Count;i++)
				if(item == items[i] )	return true;
			return false;
		}
		
		//拡張子の種類をチェックする。
		public static bool CheckExtension(string extension,string[] extensions)
		{
			// Lowercased strings must match exactly, so ".JPG" matches ".jpg" but not "jpg".
			foreach(string selectExtension in extensions)
				if(selectExtension.ToLower() == extension.ToLower())
					return true;
			return false;
		}
		//拡張子の種類をチェックする。
		public static bool CheckExtension(string extension,CharSplitStrings extensions)
		{
			foreach(CharSplitString selectExtension in extensions)
				if(selectExtension.SplitString.ToLower() == extension.ToLower())
					return true;
			return false;
		}

		//拡張子の種類をチェックする。
		public static bool CheckExtension(string extension,ArrayList extensions)
		{
			// foreach casts each element to string, so a non-string element throws
			// InvalidCastException.
			foreach(string selectExtension in extensions)
				if(selectExtension.ToLower() == extension.ToLower())
					return true;
			return false;
		}

		//ウィンドウサイズをアダプトさせる
		public static void adjustWindowSize(int width1,int height1,int width2,int height2,ref int getWidth,ref int getHeight)
		{
			
			// Fits width1×height1 inside width2×height2 keeping its ratio; for 400×200 into
			// 300×300, ratio1 1 is less than ratio2 2, so width becomes 300 and height
			// (int)(200/(400/300.0)) = 150.
			double ratio1 = (double)width2/(double)height2;
			double ratio2 = (double)width1/(double)height1;
			if(ratio1 >= ratio2)
			{  
				getHeight = height2;
				getWidth  = (int)(width1/((double)height1/height2));
			}
			else
			{
				getWidth = width2;
				getHeight = (int)(height1/((double)width1/width2));
			}
		}
		//WinForms用
		public static void GetListViewItemIcon(ref LVITEM item,string filePath)
		{			
			
			SHFILEINFO shfileInfo = new SHFILEINFO();
			//リストビューのイメージリスト取得指定
			item.mask = ListViewItemFlags.LVIF_IMAGE;
			//ICON,小アイコン
			WindowsAPI.SHGetFileInfo(filePath,0,ref shfileInfo,
				Marshal.SizeOf(typeof(SHFILEINFO)),
				ShellFileInfoFlags.SHGFI_ICON | ShellFileInfoFlags.SHGFI_USEFILEATTRIBUTES);
			// SHGFI_USEFILEATTRIBUTES lets the shell choose the icon from the name without opening
			// the file; only the image list index is kept, so the icon handle is destroyed at
			// once.
			item.iImage = shfileInfo.iIcon;
			WindowsAPI.DestroyIcon(shfileInfo.hIcon);
		}

		//WinForms用
		/// <summary>
		/// シェルのフォルダーのアイコンをセットする
		/// </summary>
		/// <param name="Handle">sender.Handle</param>
		/// <param name="item"></param>
		/// <param name="shellSpecialFolder"></param>
		public static void GetListViewItemIcon(IntPtr Handle,ref LVITEM item,ShellSpecialFolder shellSpecialFolder)
		{			
			
			SHFILEINFO shfileInfo = new SHFILEINFO();
			//リストビューのイメージリスト取得指定
			item.mask = ListViewItemFlags.LVIF_IMAGE;
			//PIDL取得
			IntPtr pIDL = IntPtr.Zero;
            // The shell allocates this PIDL; with SHGFI_PIDL the next call takes it in place of a
            // path, and SHFreeMalloc releases it after the index is read.
            WindowsAPI.SHGetSpecialFolderLocation(Handle, shellSpecialFolder, ref pIDL);
            
			//ICON,小アイコン,シェル属性
			ShellFileInfoFlags flg = ShellFileInfoFlags.SHGFI_ICON |
				ShellFileInfoFlags.SHGFI_SMALLICON |
				ShellFileInfoFlags.SHGFI_PIDL;
			WindowsAPI.SHGetFileInfo(pIDL,0,ref shfileInfo,
				Marshal.SizeOf(typeof(SHFILEINFO)),flg);
			item.iImage = shfileInfo.iIcon;
			WindowsAPI.DestroyIcon(shfileInfo.hIcon);
			//PIDLを開放
			SHFreeMalloc(pIDL);
		}

		//WinForms用
		/// <summary>
		/// シェルのフォルダーのアイコンをセットする
		/// </summary>
		/// <param name="Handle">sender.Handle</param>
		/// <param name="item"></param>
		/// <param name="shellSpecialFolder"></param>
		public static void GetTreeViewItemIcon(IntPtr Handle,ref TVITEM item,ShellSpecialFolder shellSpecialFolder)
		{
			SHFILEINFO shfileInfo = new SHFILEINFO();
			//リストビューのイメージリスト取得指定
			item.mask = 2 | 32;
			//PIDL取得
			IntPtr pIDL = IntPtr.Zero;
            WindowsAPI.SHGetSpecialFolderLocation(Handle, shellSpecialFolder, ref  pIDL);

			//ICON,小アイコン,シェル属性
			ShellFileInfoFlags flg = ShellFileInfoFlags.SHGFI_ICON |
				ShellFileInfoFlags.SHGFI_SMALLICON |
				ShellFileInfoFlags.SHGFI_PIDL;
			WindowsAPI.SHGetFileInfo(pIDL,0,ref shfileInfo,
				Marshal.SizeOf(typeof(SHFILEINFO)),flg);
			// Using one index for both images keeps the node icon unchanged when it is selected.
			item.iSelectedImage = shfileInfo.iIcon;
			item.iImage         = shfileInfo.iIcon;
			WindowsAPI.DestroyIcon(shfileInfo.hIcon);
			//PIDLを開放
			SHFreeMalloc(pIDL);
		}

		public static IntPtr GetTreeViewItemIcon(ref TVITEM item,string filePath)
		{
			SHFILEINFO shfileInfo = new SHFILEINFO();
			//リストビューのイメージリスト取得指定
				item.mask = 2 | 32;
			//ICON,小アイコン
			WindowsAPI.SHGetFileInfo(filePath,0,ref shfileInfo,
				Marshal.SizeOf(typeof(SHFILEINFO)),
				ShellFileInfoFlags.SHGFI_ICON | 
				ShellFileInfoFlags.SHGFI_USEFILEATTRIBUTES);
			item.iSelectedImage = shfileInfo.iIcon;
			item.iImage         = shfileInfo.iIcon;
			
			WindowsAPI.DestroyIcon(shfileInfo.hIcon);
			return shfileInfo.hIcon;
		}

		/// <summary>
		/// エクスプローラーが使用したメモリを解放する
		/// </summary>
		/// <param name="handle"></param>
		public static void SHFreeMalloc(IntPtr handle)
		{
			// Gets the shell allocator, frees the PIDL with it and releases the COM reference; any
			// exception only goes to debug output.
			IMalloc malloc = null;
			try
			{
				//shell32.dllが使用したメモリを開放
				WindowsAPI.SHGetMalloc(ref malloc);
				Debug.Assert(malloc != null);
				malloc.Free(handle);
				Marshal.ReleaseComObject(malloc);
			}
			catch(Exception ex)
			{
				Debug.WriteLine(ex.Message);
			}
		}

		//WinForms用
		//リストビューのアイコンを取得
		public static void SetListViewItem(ListView listView,ref LVITEM item)
		{
			// Sends the ANSI LVM_SETITEMA message so that the list view applies the filled LVITEM,
			// including the image index set by the icon helpers.
			WindowsAPI.SendMessage(listView.Handle,
				(int)ListViewMessages.LVM_SETITEMA,0,ref item);
		}

		//IEnumerableにobjが含まれているか
		public static bool CheckExistObjectInIEnumerable(object o, IEnumerable iEnumerable)
		{
			foreach(object checkObject in iEnumerable)
				if(o == checkObject) return true	;
			return false;
		}

		//ファイルコピー・移動
		public static void SHFileOperation(IntPtr handle,string[] fromStrings,string toString,SHFileOperationFlag flag)
		{
			
			string fromString = string.Empty;

			foreach(string s in fromStrings)
			{
                // Builds the double-null-terminated list the shell expects: {"a","b"} becomes
                // "a\0b\0\0".
                fromString += s + '\0';
			}
			fromString += '\0';

			SHFILEOPSTRUCT shfos = new SHFILEOPSTRUCT();
			shfos.hWnd = handle;
			//コピー先
			shfos.wfunc = (int)flag;
			shfos.pfrom = Marshal.StringToCoTaskMemAnsi(fromString);
			// The target also gets an extra '\0', and both ANSI CoTaskMem buffers are freed after
			// the call returns.
			shfos.pto   = Marshal.StringToCoTaskMemAnsi(toString + '\0');
			WindowsAPI.SHFileOperation(ref shfos);

			Marshal.FreeCoTaskMem(shfos.pfrom);
			Marshal.FreeCoTaskMem(shfos.pto);
		}

        /// <summary>
        /// zipファイルで[]を変換する
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetZipStringConv(string path)
        {
            // Only "[" is escaped: "a[1].zip" becomes "a\[1].zip" while "]" stays as is.
            return path.Replace("[", "\\[");
        }	
	}
}
