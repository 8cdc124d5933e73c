/*
 * Splits a delimited string into trimmed CharSplitString items kept in an ArrayList, and exposes
 * them by index, by count and through a hand-written enumerator. The enumerator reads the live
 * list through the indexer, so items appended during iteration are also visited.
 */
using System;
using System.Collections;

namespace TTFA.CommonClass
{
	/// <summary>
	/// 各拡張子リスト用の文字列クラスのリスト
	/// </summary>
	[Serializable]
	public class CharSplitStrings : IEnumerable
	{
		//拡張子
		ArrayList charSplitStrings = new ArrayList();

		public bool SetCharSplitStringsString(string srcString)
		{
			return SetCharSplitStringsString(srcString,',');			
		}

		public bool SetCharSplitStringsString(string srcString,char splitChar)
		{
			string[] exts = srcString.Split(splitChar);
			foreach(string s in exts)
			{
				string trimString = s.Trim();
				// Stops at the first blank part and returns false, but parts before it stay added,
				// so "jpg, ,png" leaves only "jpg" in the list.
				if(trimString == "")
					return false;
				CharSplitString splitString = new CharSplitString();
				splitString.SplitString = trimString;
				charSplitStrings.Add(splitString);
			}
			return true;
		}

		public void AppendSelectExtension(CharSplitString charSplitString)
		{
			charSplitStrings.Add(charSplitString);
		}

		//配列の長さを返す
		public int Length
		{
			get{ return charSplitStrings.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return new CharSplitStringsEnumerator(this);
		}
		public CharSplitString this[int index]
		{
			get
			{
				return (CharSplitString)charSplitStrings[index];
			}	
		}			
	}

	public class CharSplitStringsEnumerator: IEnumerator
	{
		CharSplitStrings charSplitStrings;
		/// <summary>
		/// Starts before the first item, so Current works only after MoveNext returns true; with
		/// two items MoveNext returns true, true, then false.
		/// </summary>
		int index = -1;
		public CharSplitStringsEnumerator(CharSplitStrings charSplitStrings)
		{
			this.charSplitStrings = charSplitStrings; 
		}

		public object Current
		{
			get
			{
				return charSplitStrings[index];
			}
		}

		public bool MoveNext()
		{
			if(index < charSplitStrings.Length - 1)
			{
				index++;
				return true;
			}
			return false;
		}

		public void Reset()
		{
			index = -1;
		}

	}
}
