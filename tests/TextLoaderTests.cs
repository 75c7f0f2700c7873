/*
 * Feeds JSON-like text to TextLoader.loadText and checks the DicEntry tree it fills. It covers
 * booleans, signed ints, floats, escaped quotes, nested objects, mixed lists and empty lists.
 * Malformed input must throw UnityException, with the line number of a missing colon in the
 * message.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TextLoaderTests
{
	[Fact]
	public void EachValueTypeAndNestingIsRead()
	{
		Dictionary<string, DicEntry> tDic = new Dictionary<string, DicEntry>();
		TextLoader.loadText("{ \"A\": true, \"B\": -12, \"C\": 0.5, \"D\": \"x \\\"y\\\"\", \"E\": { \"F\": [1, 2.0, \"G\"] }, \"H\": [] }", tDic);

		Assert.True(tDic["A"].b);
		Assert.Equal(-12, tDic["B"].i);
		Assert.Equal(DicEntry.EntryType.FLOAT, tDic["C"].type);
		Assert.Equal(0.5f, tDic["C"].f);
		Assert.Equal("x \"y\"", tDic["D"].s);
		List<DicEntry> tList = tDic["E"].d["F"].l;
		// 1 reads as INT and 2.0 as FLOAT, so a decimal point decides the type even in a list.
		Assert.Equal(DicEntry.EntryType.INT, tList[0].type);
		Assert.Equal(DicEntry.EntryType.FLOAT, tList[1].type);
		Assert.Equal("G", tList[2].s);
		Assert.Empty(tDic["H"].l);
	}

	[Fact]
	public void AMalformedTableSaysWhere()
	{
		UnityException tError = Assert.Throws<UnityException>(() => TextLoader.loadText("{\n \"A\": 1,\n \"B\" 2\n}", new Dictionary<string, DicEntry>()));
		Assert.Contains("line 3", tError.Message);
		// An unclosed list and a misspelt literal must also throw.
		Assert.Throws<UnityException>(() => TextLoader.loadText("{ \"A\": [1, 2 }", new Dictionary<string, DicEntry>()));
		Assert.Throws<UnityException>(() => TextLoader.loadText("{ \"A\": tru }", new Dictionary<string, DicEntry>()));
	}
}
