/*
 * Tests IniFile on temporary files, along with WinApi's message-parameter helpers. Section and key
 * lookups ignore case, an indented line continues the previous value, and typed getters return a
 * given default for a missing key. Every Set or DeleteKey is checked by opening a new IniFile on
 * the same path. Each malformed file must be reported as invalid, with a message and a 1-based
 * line, and must refuse writes.
 */
using System;
using System.IO;
using QuasaVan.Tools;
using QuasaVan.Tools.Win32;
using Xunit;

public class IniFileTests
{
	static string TempFile(string text)
	{
		// A GUID name keeps runs apart; each test deletes its file.
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
		File.WriteAllText(path, text);
		return path;
	}

	[Fact]
	public void ParsesTypedValuesAndRewritesTheFile()
	{
		// Name's indented second line continues its value, and the expected value keeps two spaces
		// between the parts. The file has three sections: Main, Plugin2 and plugin1.
		string path = TempFile("[Main]\nName: first\n  second\nCount : 12\nOn: TRUE \n\n[Plugin2]\nx: 1.5\n[plugin1]\n");
		IniFile ini = new IniFile(path);
		Assert.True(ini.IsValid);
		Assert.Equal("first  second", ini.GetString("MAIN", "name"));
		Assert.Equal(12, ini.GetInt("main", "count"));
		Assert.True(ini.GetBool("main", "on"));
		Assert.Equal(7, ini.GetInt("main", "missing", 7));
		// The matching names come back in lower case and in name order, though the file lists
		// Plugin2 first.
		Assert.Equal(new[] { "plugin1", "plugin2" }, ini.GetSections("plug", "", true));
		Assert.Equal(3, ini.Sections);

		Assert.True(ini.SetInt("New", "Size", 40));
		Assert.True(ini.SetBool("main", "on", false));
		ini.DeleteKey("main", "count");
		// A fresh IniFile rereads the disk, so these checks prove the writes reached the file.
		IniFile again = new IniFile(path);
		Assert.Equal(40, again.GetInt("new", "size"));
		Assert.False(again.GetBool("main", "on", true));
		// A deleted key reads as an empty string.
		Assert.Equal("", again.GetString("main", "count"));
		Assert.Equal("main", again.GetSections("", "", false)[0]);
		File.Delete(path);
	}

	[Fact]
	public void MalformedLinesAreReported()
	{
		string[] files = { "key: before any section\n", "[a]\nk: 1\nk: 2\nx: 3\n", "[a]\n[b]\n[a]\n", "[a]\nno separator\n" };
		string[] messages = { "Section expected", "Duplicate key in section", "Duplicate section name", "Key expected" };
		int[] lines = { 1, 4, 3, 2 };
		for (int i = 0; i < files.Length; i++)
		{
			string path = TempFile(files[i]);
			IniFile ini = new IniFile(path);
			Assert.False(ini.IsValid);
			Assert.Equal(messages[i], ini.ErrorMessage);
			Assert.Equal(lines[i], ini.ErrorLine);
			// A file that failed to parse refuses writes.
			Assert.False(ini.SetString("a", "k", "v"));
			File.Delete(path);
		}
	}

	[Fact]
	public void WinApiParameterHelpersSplitAndPack()
	{
		// The low word 0x64 is x = 100 and the high word 0xC8 is y = 200.
		Assert.Equal(new System.Drawing.Point(100, 200), WinApi.GetPointFromLPARAM(0x00C80064));
		// The high word 0xFFFF is read as a signed -1.
		Assert.Equal(-1, WinApi.Y_LPARAM(unchecked((int)0xFFFF0010)));
		Assert.Equal(0x10, WinApi.LOW_ORDER(unchecked((int)0xFFFF0010)));
		Assert.Equal(2, WinApi.OVERLAYMASKTOINDEX(WinApi.INDEXTOOVERLAYMASK(2)));
		Assert.Equal(1, WinApi.STATEIMAGEMASKTOINDEX(WinApi.INDEXTOSTATEIMAGEMASK(1)));
		// The low word 0xABCD (43981) as a signed short is 43981 - 65536 = -21555.
		Assert.Equal((short)-21555, WinApi.HRESULT_CODE(unchecked((int)0x8007ABCD)));
		Assert.True(WinApi.SUCCEEDED(0) && WinApi.FAILED(-1));
		// Only the low 16 bits are kept: 0x12345 becomes 0x2345.
		Assert.Equal(0x2345, WinApi.MAKEINTRESOURCE(0x12345));
	}
}
