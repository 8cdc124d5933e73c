/*
 * xUnit facts that check the shell helpers against real Windows shell calls. They cover system
 * image list indexes for list and tree items, icon handle release, and copy, move, rename and
 * delete through SHFileOperation. Icon indexes come from the running system, so the facts compare
 * indexes with each other rather than with fixed values. The file fact works inside its own random
 * temp folder and deletes it at the end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using TTFA.CommonClass;
using TTFA.Win32;
using Xunit;

namespace TTFA.CommonClass.Tests
{
	//SHFreeMallocが失敗するとDebugに書く
	class WrittenListener : TraceListener
	{
		/// <summary>
		/// Messages are appended without newlines; the text is only checked for being empty.
		/// </summary>
		public string Written = "";
		public override void Write(string message) { Written += message; }
		public override void WriteLine(string message) { Written += message; }
	}

	public class ShellTests
	{
		/// <summary>
		/// Returns the list view icon index for a path and checks that the mask holds only
		/// LVIF_IMAGE.
		/// </summary>
		static int ListViewIcon(string path)
		{
			LVITEM item = new LVITEM();
			StaticFunctions.GetListViewItemIcon(ref item,path);
			Assert.Equal(ListViewItemFlags.LVIF_IMAGE, item.mask);
			return item.iImage;
		}

		[Fact]
		public void ListViewIconsFollowTheTypeOfFile()
		{
			int jpg = ListViewIcon("/tmp/a.jpg");
			// The test never creates these files, so an index that follows the extension
			// regardless of case or folder depends on the name alone.
			Assert.Equal(jpg, ListViewIcon("/x/b.JPG"));
			Assert.NotEqual(jpg, ListViewIcon("/tmp/a.png"));

			LVITEM drives = new LVITEM(), desktop = new LVITEM();
			WrittenListener listener = new WrittenListener();
			// The listener is registered only around the two special-folder lookups. An empty
			// Written proves nothing was sent to Debug there.
			Debug.Listeners.Add(listener);
			StaticFunctions.GetListViewItemIcon(IntPtr.Zero,ref drives,ShellSpecialFolder.CSIDL_DRIVES);
			StaticFunctions.GetListViewItemIcon(IntPtr.Zero,ref desktop,ShellSpecialFolder.CSIDL_DESKTOP);
			// The listener is removed before the asserts so the global listener list stays as it
			// was.
			Debug.Listeners.Remove(listener);
			Assert.Equal("", listener.Written);
			Assert.Equal(ListViewItemFlags.LVIF_IMAGE, drives.mask);
			Assert.NotEqual(drives.iImage, desktop.iImage);
			Assert.NotEqual(jpg, drives.iImage);
			// This only has to run on a fresh ListView without throwing; nothing is asserted.
			using(ListView listView = new ListView())
				StaticFunctions.SetListViewItem(listView,ref drives);
		}

		[Fact]
		public void TreeViewIconsSetImageAndSelectedImage()
		{
			TVITEM file = new TVITEM(), folder = new TVITEM();
			LVITEM drives = new LVITEM();
			IntPtr icon = StaticFunctions.GetTreeViewItemIcon(ref file,"/tmp/a.txt");
			Assert.NotEqual(IntPtr.Zero, icon);
			StaticFunctions.GetTreeViewItemIcon(IntPtr.Zero,ref folder,ShellSpecialFolder.CSIDL_DRIVES);
			StaticFunctions.GetListViewItemIcon(IntPtr.Zero,ref drives,ShellSpecialFolder.CSIDL_DRIVES);
			// Both items get the same mask, 2 | 32, whichever overload filled them.
			Assert.Equal(new int[] {2 | 32,2 | 32}, new int[] {file.mask,folder.mask});
			// The tree image equals the list index of another ".TXT" path, and the selected image
			// equals the image.
			Assert.Equal(new int[] {ListViewIcon("/tmp/b.TXT"),file.iImage}, new int[] {file.iImage,file.iSelectedImage});
			Assert.Equal(folder.iImage, folder.iSelectedImage);
			Assert.NotEqual(file.iImage, folder.iImage);
			//アイコンがどれも破棄されていれば、同じハンドルが空いている
			Assert.Equal(icon, StaticFunctions.GetTreeViewItemIcon(ref file,"/tmp/a.txt"));
		}

		[Fact]
		public void SHFileOperationCopiesMovesRenamesAndDeletes()
		{
			// A random folder under the temp path keeps runs from touching each other's files.
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(),Path.GetRandomFileName())).FullName;
			string file = Path.Combine(dir,"a.txt"), folder = Path.Combine(dir,"sub"), target = Path.Combine(dir,"target");
			File.WriteAllText(file,"text");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder,"b.txt"),"b");
			Directory.CreateDirectory(target);

			// One call copies a file and a folder; the folder arrives with its contents.
			StaticFunctions.SHFileOperation(IntPtr.Zero,new string[] {file,folder},target,SHFileOperationFlag.FO_COPY);
			Assert.Equal("text", File.ReadAllText(Path.Combine(target,"a.txt")));
			Assert.Equal("b", File.ReadAllText(Path.Combine(target,"sub","b.txt")));
			StaticFunctions.SHFileOperation(IntPtr.Zero,new string[] {file},folder,SHFileOperationFlag.FO_MOVE);
			Assert.False(File.Exists(file));
			// Renaming the moved copy back onto the original path restores the file.
			StaticFunctions.SHFileOperation(IntPtr.Zero,new string[] {Path.Combine(folder,"a.txt")},file,SHFileOperationFlag.FO_RENAME);
			Assert.Equal("text", File.ReadAllText(file));
			// A null target is enough for delete, and removing the whole folder also cleans up
			// after the test.
			StaticFunctions.SHFileOperation(IntPtr.Zero,new string[] {dir},null,SHFileOperationFlag.FO_DELETE);
			Assert.False(Directory.Exists(dir));
		}
	}
}
