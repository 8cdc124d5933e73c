/*
 * Command-line tool that takes a comma list of extensions, a target folder and files. For each
 * file it prints whether the extension is listed and its icon index, then copies the matching
 * files in one shell call.
 */
using System;
using System.Collections;
using System.IO;
using TTFA.CommonClass;
using TTFA.Win32;

namespace TTFA.Example
{
	//指定の拡張子のファイルをコピー先へコピーする
	class Program
	{
		static int Main(string[] args)
		{
			// The exit code is 2 for too few arguments and 1 for an empty extension.
			if(args.Length < 3)
			{
				Console.Error.WriteLine("usage: TTFA.Example.exe EXTENSIONS TARGET FILE...");
				return 2;
			}
			CharSplitStrings extensions = new CharSplitStrings();
			if(!extensions.SetCharSplitStringsString(args[0]))
			{
				Console.Error.WriteLine("an empty extension in \"" + args[0] + "\"");
				return 1;
			}
			ArrayList matched = new ArrayList();
			for(int i = 2;i < args.Length;i++)
			{
				// GetExtension keeps the dot, so it is trimmed to compare ".jpg" with "jpg".
				bool match = StaticFunctions.CheckExtension(Path.GetExtension(args[i]).TrimStart('.'),extensions);
				LVITEM item = new LVITEM();
				StaticFunctions.GetListViewItemIcon(ref item,args[i]);
				Console.WriteLine("{0}: {1}, icon {2}",Path.GetFileName(args[i]),match ? "matches" : "does not match",item.iImage);
				if(match)
					matched.Add(args[i]);
			}
			// The shell call is skipped when nothing matched, yet the count line still prints 0.
			if(matched.Count > 0)
				StaticFunctions.SHFileOperation(IntPtr.Zero,(string[])matched.ToArray(typeof(string)),args[1],SHFileOperationFlag.FO_COPY);
			Console.WriteLine("copied {0} file(s) to {1}",matched.Count,args[1]);
			return 0;
		}
	}
}
