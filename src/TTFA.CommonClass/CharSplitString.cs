/*
 * Wraps one piece of a split string, such as a single extension, in a serializable object set by
 * constructor or property.
 */
using System;

namespace TTFA.CommonClass
{
	/// <summary>
	/// 各拡張子リスト用の文字列クラス
	/// </summary>
	[Serializable]
	public class CharSplitString
	{
		private string splitString;
		public string SplitString
		{
			get{ return splitString; }
			set{ splitString = value; }
		}
		public CharSplitString()
		{
			
		}

		public CharSplitString(string splitString)
		{
			this.splitString = splitString;
		}
	}	
}
