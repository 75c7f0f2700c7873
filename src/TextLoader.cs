/*
 * Parses a table's text by recursive descent. loadText makes one loader over the text, reads one
 * value, and copies that value's entries into the caller's dictionary. The reading methods share
 * the position field: each starts at the current character, leaves the position just past what it
 * read, and skips whitespace through peek. Every error goes through fail, which throws with the
 * line and column of the current position.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads the game's tables into DicEntry trees. A table is written in JSON syntax: objects give
/// DICT, arrays give LIST, true and false give BOOL, whole numbers give INT, numbers with a
/// decimal point give FLOAT and quoted text gives STRING.
/// </summary>
public class TextLoader
{
	private string pText;
	private int pPosition;

	private TextLoader(string aText)
	{
		pText = aText;
		pPosition = 0;
	}

	/// <summary>
	/// Adds the top-level entries of the table to aDic; a malformed table throws a UnityException
	/// that gives the line and column.
	/// </summary>
	public static void loadText(string aText, Dictionary<string, DicEntry> aDic)
	{
		TextLoader tLoader = new TextLoader(aText);
		DicEntry tTable = tLoader.readValue();
		tLoader.skipWhiteSpace();
		// Anything but whitespace after the first value is an error.
		if(tLoader.pPosition < aText.Length)
		{
			tLoader.fail("Unexpected text after the table");
		}
		foreach(KeyValuePair<string, DicEntry> tEntry in tTable.d)
		{
			// Assignment rather than Add: a key already in aDic is replaced, so a later table
			// wins.
			aDic[tEntry.Key] = tEntry.Value;
		}
	}

	private void fail(string aReason)
	{
		int tLine = 1;
		int tColumn = 1;
		for(int i = 0; i < pPosition && i < pText.Length; i++)
		{
			tColumn++;
			if(pText[i] == '\n')
			{
				tLine++;
				tColumn = 1;
			}
		}
		throw new UnityException(aReason + " at line " + tLine + ", column " + tColumn);
	}

	private void skipWhiteSpace()
	{
		while(pPosition < pText.Length && char.IsWhiteSpace(pText[pPosition]))
		{
			pPosition++;
		}
	}

	private char peek()
	{
		// Ending the text here as an error means the readers never index past the end.
		skipWhiteSpace();
		if(pPosition >= pText.Length)
		{
			fail("Unexpected end of the table");
		}
		return pText[pPosition];
	}

	private void expect(char aChar)
	{
		if(peek() != aChar)
		{
			fail("Expected '" + aChar + "'");
		}
		pPosition++;
	}

	private DicEntry readValue()
	{
		char tChar = peek();
		if(tChar == '{')
		{
			return readDictionary();
		}
		if(tChar == '[')
		{
			return readList();
		}
		if(tChar == '"')
		{
			return new DicEntry(readString());
		}
		if(tChar == '-' || char.IsDigit(tChar))
		{
			return readNumber();
		}
		// Only the exact letters match, so a word such as "null" gets the Unexpected error.
		if(string.CompareOrdinal(pText, pPosition, "true", 0, 4) == 0)
		{
			pPosition += 4;
			return new DicEntry(true);
		}
		if(string.CompareOrdinal(pText, pPosition, "false", 0, 5) == 0)
		{
			pPosition += 5;
			return new DicEntry(false);
		}
		fail("Unexpected '" + tChar + "'");
		// fail always throws, so this return is never reached.
		return null;
	}

	private DicEntry readDictionary()
	{
		Dictionary<string, DicEntry> tDic = new Dictionary<string, DicEntry>();
		expect('{');
		if(peek() == '}')
		{
			pPosition++;
			return new DicEntry(tDic);
		}
		while(true)
		{
			if(peek() != '"')
			{
				fail("Expected a quoted key");
			}
			string tKey = readString();
			expect(':');
			// A repeated key keeps its last value.
			tDic[tKey] = readValue();
			if(peek() == '}')
			{
				pPosition++;
				return new DicEntry(tDic);
			}
			// After a comma a quoted key must follow, so a trailing comma fails.
			expect(',');
		}
	}

	private DicEntry readList()
	{
		List<DicEntry> tList = new List<DicEntry>();
		expect('[');
		if(peek() == ']')
		{
			pPosition++;
			return new DicEntry(tList);
		}
		while(true)
		{
			tList.Add(readValue());
			if(peek() == ']')
			{
				pPosition++;
				return new DicEntry(tList);
			}
			expect(',');
		}
	}

	private string readString()
	{
		StringBuilder tText = new StringBuilder();
		expect('"');
		while(pPosition < pText.Length && pText[pPosition] != '"')
		{
			char tChar = pText[pPosition++];
			// A quoted text can't span lines.
			if(tChar == '\n')
			{
				fail("Unclosed text");
			}
			// A backslash takes the next character as it stands: \" gives a quote, \\ a backslash
			// and \n the letter n.
			if(tChar == '\\' && pPosition < pText.Length)
			{
				tChar = pText[pPosition++];
			}
			tText.Append(tChar);
		}
		if(pPosition >= pText.Length)
		{
			fail("Unclosed text");
		}
		pPosition++;
		return tText.ToString();
	}

	private DicEntry readNumber()
	{
		int tStart = pPosition;
		bool tFloat = false;
		// readValue has already checked the first character, a digit or '-'; the rest may be
		// digits and dots only, so 1e5 stops after the 1.
		pPosition++;
		while(pPosition < pText.Length && ("0123456789.".IndexOf(pText[pPosition]) >= 0))
		{
			tFloat = tFloat || pText[pPosition] == '.';
			pPosition++;
		}
		string tNumber = pText.Substring(tStart, pPosition - tStart);
		int tInt;
		float tValue;
		// Without a dot the text must fit an int, so "-" alone or a value past the int range is
		// malformed and never read as a float.
		if(!tFloat && int.TryParse(tNumber, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out tInt))
		{
			return new DicEntry(tInt);
		}
		if(tFloat && float.TryParse(tNumber, NumberStyles.Float, CultureInfo.InvariantCulture, out tValue))
		{
			return new DicEntry(tValue);
		}
		// The position goes back to the number's start so the error points at it.
		pPosition = tStart;
		fail("Malformed number '" + tNumber + "'");
		return null;
	}
}
