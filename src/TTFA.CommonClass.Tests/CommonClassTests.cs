/*
 * xUnit facts that pin down the CommonClass helpers. They cover comma-split extension lists and
 * case-insensitive extension checks over arrays, CharSplitStrings and ArrayLists, file-name
 * character replacement, list reversal and reference lookups, clipboard file drops, window
 * fitting, zip path escaping, MenuChild event dispatch and CTimeSpan totals. Each fact builds its
 * own objects and shares no state with the others. The exception is FileCopyCut, which goes
 * through the system clipboard.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TTFA.CommonClass;
using Xunit;

namespace TTFA.CommonClass.Tests
{
	public class CommonClassTests
	{
		[Fact]
		public void CharSplitStringsSplitsTrimsAndExtends()
		{
			CharSplitStrings list = new CharSplitStrings();
			// Spaces around each part are trimmed, so " jpg", " png " and "gif" become jpg, png
			// and gif.
			Assert.True(list.SetCharSplitStringsString(" jpg, png ,gif"));
			list.AppendSelectExtension(new CharSplitString("bmp"));
			// Walking the list in order yields "jpg;png;gif;bmp;", which shows the appended entry
			// goes last.
			string joined = "";
			foreach(CharSplitString s in list)
				joined += s.SplitString + ";";
			Assert.Equal(4, list.Length);
			Assert.Equal("jpg;png;gif;bmp;", joined);
		}

		[Fact]
		public void CharSplitStringsRefusesAnEmptyPartAndTakesAnotherChar()
		{
			// A part that is empty after trimming makes the whole call return false.
			Assert.False(new CharSplitStrings().SetCharSplitStringsString("jpg, ,png"));
			CharSplitStrings list = new CharSplitStrings();
			// With ';' as the separator, commas stay inside a part, so the second entry is
			// "png,gif".
			Assert.True(list.SetCharSplitStringsString("jpg;png,gif",';'));
			Assert.Equal("png,gif", list[1].SplitString);
		}

		[Fact]
		public void CheckExtensionIgnoresCaseInEachList()
		{
			CharSplitStrings list = new CharSplitStrings();
			list.SetCharSplitStringsString("Jpg,png");
			string[] array = {"Jpg","png"};
			// Case is ignored on both sides: "jPG" matches "Jpg".
			Assert.True(StaticFunctions.CheckExtension("jPG",array));
			Assert.True(StaticFunctions.CheckExtension("jPG",list));
			Assert.True(StaticFunctions.CheckExtension("jPG",new ArrayList(array)));
			// An extension absent from the list fails in all three list forms.
			Assert.False(StaticFunctions.CheckExtension("gif",array) || StaticFunctions.CheckExtension("gif",list)
				|| StaticFunctions.CheckExtension("gif",new ArrayList(array)));
		}

		[Fact]
		public void ReplaceStringReplacesEachNotUsedChar()
		{
			// Each of \ / : * ? " < > | becomes '_', while letters and the dot are kept.
			Assert.Equal("a_b_c_d_e_f_g_h_i_j.txt",
				StaticFunctions.ReplaceString("a\\b/c:d*e?f\"g<h>i|j.txt",StaticFunctions.NotUsedFileNameChar,'_'));
		}

		[Fact]
		public void ListHelpersReverseSwapAndFindTheSameObject()
		{
			ArrayList list = new ArrayList(new object[] {1,2,3,4});
			StaticFunctions.ReverseOrderArrayList(list);
			// A null list is expected to return without throwing.
			StaticFunctions.ReverseOrderArrayList(null);
			Assert.Equal(new object[] {4,3,2,1}, list.ToArray());
			object a = "a", b = "b";
			StaticFunctions.ChangeObject(ref a,ref b);
			Assert.Equal(new object[] {"b","a"}, new object[] {a,b});

			ListViewItem item = new ListViewItem("a");
			ArrayList items = new ArrayList {new ListViewItem("b"), item};
			Assert.True(StaticFunctions.ExistCheckLVIInLVIS(item,items));
			// A new item with the same text is not found, so the lookup compares references, not
			// text.
			Assert.False(StaticFunctions.ExistCheckLVIInLVIS(new ListViewItem("a"),items));
			// new string makes a separate instance, so a second "xxx" built the same way is not
			// found even though its text matches.
			string s = new string('x',3);
			Assert.True(StaticFunctions.CheckExistObjectInIEnumerable(s,new string[] {"y",s}));
			Assert.False(StaticFunctions.CheckExistObjectInIEnumerable(new string('x',3),new string[] {"y",s}));
		}

		[Fact]
		public void FileCopyCutPutsPathsAndDropEffect()
		{
			string[] paths = {"/tmp/a.jpg","/tmp/b.png"};
			// The first argument comes back as the single byte of the "Preferred DropEffect"
			// stream.
			StaticFunctions.FileCopyCut(2,paths);
			IDataObject data = Clipboard.GetDataObject();
			Assert.Equal(paths, (string[])data.GetData(DataFormats.FileDrop));
			Assert.Equal(new byte[] {2}, ((MemoryStream)data.GetData("Preferred DropEffect")).ToArray());
		}

		[Fact]
		public void AdjustWindowSizeFitsHeightOrWidth()
		{
			int w = 0, h = 0;
			// A 400x300 size in 800x300 is bound by height (300/300), giving 400x300. In 200x600
			// it is bound by width (200/400), giving 200x150.
			StaticFunctions.adjustWindowSize(400,300,800,300,ref w,ref h);
			Assert.Equal(new int[] {400,300}, new int[] {w,h});
			StaticFunctions.adjustWindowSize(400,300,200,600,ref w,ref h);
			Assert.Equal(new int[] {200,150}, new int[] {w,h});
		}

		[Fact]
		public void GetZipStringConvEscapesBrackets()
		{
			// Every '[' gains a leading backslash, while ']' and '/' are left alone.
			Assert.Equal("a\\[1]/b\\[2].zip", StaticFunctions.GetZipStringConv("a[1]/b[2].zip"));
		}

		[Fact]
		public void MenuChildRaisesAddedHandlersOnly()
		{
			MenuChild menu = new MenuChild();
			int first = 0, second = 0;
			// The delegate is held in a variable so the same instance can be removed later.
			EventHandler firstHandler = delegate { first++; };
			menu.eventHandler += firstHandler;
			menu.eventHandler += delegate { second++; };
			menu.Event(this,EventArgs.Empty);
			menu.eventHandler -= firstHandler;
			menu.Event(this,EventArgs.Empty);
			// first ran only before its removal; second ran on both calls.
			Assert.Equal(new int[] {1,2}, new int[] {first,second});
		}

		[Fact]
		public void CTimeSpanAddsIntervalsAndClears()
		{
			CTimeSpan span = new CTimeSpan();
			span.Start();
			// The test sleeps 30 ms but checks for 25 ms, leaving slack for timer resolution.
			Thread.Sleep(30);
			span.EndTime();
			TimeSpan first = span.timeSpan;
			span.Start();
			Thread.Sleep(30);
			span.EndTime();
			// The second interval is measured as growth of timeSpan, which shows EndTime adds to
			// the total.
			Assert.True(first.TotalMilliseconds >= 25 && (span.timeSpan - first).TotalMilliseconds >= 25);
			span.Clear();
			Assert.Equal(TimeSpan.Zero, span.timeSpan);
		}
	}
}
