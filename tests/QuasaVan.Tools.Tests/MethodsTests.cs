/*
 * Exercises the static helpers of Methods against a temporary directory: folder copy and
 * mirroring, folder size with a limit, wildcard name matching, size formatting, colour conversion,
 * rectangle centring, sorting, registry export and import, and shell and resource lookups. Write
 * creates a file of a given size together with its parent folders. Tree lists a folder's entries
 * relative to that folder and sorted, so two trees can be compared directly. xUnit makes a new
 * instance for each test and calls Dispose afterwards. Tests that write no files still create the
 * folder, because Dispose enumerates it and would throw if it were absent.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using QuasaVan.Tools;
using Xunit;

public class MethodsTests : IDisposable
{
	/// <summary>
	/// A GUID makes the folder unique to each test instance.
	/// </summary>
	readonly string _dir = Path.Combine(Path.GetTempPath(), "qvm" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		// A read-only file such as ro.txt can make the recursive delete fail, so every file is
		// reset to Normal first.
		foreach (string f in Directory.GetFiles(_dir, "*", SearchOption.AllDirectories)) File.SetAttributes(f, FileAttributes.Normal);
		Directory.Delete(_dir, true);
	}

	string Write(string rel, int size)
	{
		string path = Path.Combine(_dir, rel);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		// Each 'x' is written as one byte, so the file length equals size; the folder-size checks
		// depend on this.
		File.WriteAllText(path, new string('x', size));
		return path;
	}

	static string[] Tree(string dir)
	{
		// Substring(dir.Length + 1) drops the folder and its separator, leaving relative paths
		// such as "sub/b.txt".
		return Directory.GetFileSystemEntries(dir, "*", SearchOption.AllDirectories).Select(p => p.Substring(dir.Length + 1)).OrderBy(p => p).ToArray();
	}

	// The copy tests see paths joined with '\' only when run without MONO_IOMAP, as build.sh runs them.
	[Fact]
	public void CloneDirectoryMirrorsAFolderTree()
	{
		string src = Path.Combine(_dir, "src"), dest = Path.Combine(_dir, "dest");
		Write("src/a.txt", 10); Write("src/sub/b.txt", 20); Write("src/sub/deep/c.txt", 30);
		// dest starts with a.txt holding different content, plus an orphan file and an orphan
		// folder that the clone must replace or remove.
		Write("dest/a.txt", 99); Write("dest/orphan.txt", 1); Write("dest/sub/gone/x.txt", 1);
		string error;
		Assert.True(Methods.CloneDirectory(src, dest, out error));
		Assert.Null(error);
		// Equal trees show that the orphans were deleted and every source entry arrived.
		Assert.Equal(Tree(src), Tree(dest));
		Assert.Equal(new string('x', 10), File.ReadAllText(Path.Combine(dest, "a.txt")));
		string d2 = Path.Combine(_dir, "d2");	// a source ending in a separator, as the file picker's Path
		// A source path with a trailing separator must produce the same relative layout.
		Assert.True(Methods.CloneDirectory(src + Path.DirectorySeparatorChar, d2, out error));
		Assert.Equal(Tree(src), Tree(d2));
		bool larger;
		// 10 + 20 + 30 = 60 bytes, far under the limit, so larger stays false.
		Assert.Equal(60, Methods.GetFolderSize(dest, long.MaxValue, true, out larger));
		Assert.False(larger);
	}

	[Fact]
	public void CopyDirectoryFollowsItsFlags()
	{
		string src = Path.Combine(_dir, "src"), error;
		Write("src/a.txt", 1); Write("src/.hidden", 1); Write("src/sub/b.txt", 1);
		File.SetAttributes(Write("src/ro.txt", 1), FileAttributes.ReadOnly);
		string missing = Path.Combine(_dir, "none");

		// With flags 0, failures are reported through the return value and the error text instead
		// of an exception.
		Assert.False(Methods.CopyDirectory(missing, src, 0, out error));
		Assert.StartsWith("Source directory not found", error);
		Assert.Throws<DirectoryNotFoundException>(() => Methods.CopyDirectory(missing, src, CopyFlags.ThrowExceptions, out error));
		Assert.False(Methods.CopyDirectory(src, missing, 0, out error));
		Assert.StartsWith("Destination directory not found", error);

		string top = Path.Combine(_dir, "top");
		// Only a.txt arrives: the hidden and read-only files are skipped, and sub is not copied
		// under these flags.
		Assert.True(Methods.CopyDirectory(src, top, CopyFlags.CreateDirectory | CopyFlags.IgnoreHidden | CopyFlags.IgnoreReadOnly, out error));
		Assert.Equal(new[] { "a.txt" }, Tree(top));
		Assert.False(Methods.CopyDirectory(src, top, 0, out error));      // a.txt exists, no overwrite
		Assert.Equal("Error copying file: " + Path.Combine(src, "a.txt"), error);
		Assert.Throws<IOException>(() => Methods.CopyDirectory(src, top, CopyFlags.ThrowExceptions, out error));

		Write("top/orphan.txt", 1); Write("top/keep/x.txt", 1);
		// Now .hidden and ro.txt are copied, orphan.txt is removed, and the folder keep with its
		// file stays; sub is still not copied.
		Assert.True(Methods.CopyDirectory(src, top, CopyFlags.OverwriteExistingFiles | CopyFlags.DeleteOrphanDestFiles, out error));
		Assert.Equal(new[] { ".hidden", "a.txt", "keep", "keep/x.txt".Replace('/', Path.DirectorySeparatorChar), "ro.txt" }, Tree(top));
	}

	[Fact]
	public void GetFolderSizeStopsPastTheLimit()
	{
		// Top-level files a and b hold 60 and 50 bytes, and sub/c holds 100.
		Write("a", 60); Write("b", 50); Write("sub/c", 100);
		bool larger;
		// 60 + 50 = 110 is already past the limit of 100, so the count stops at 110 before
		// reaching sub, and larger is true.
		Assert.Equal(110, Methods.GetFolderSize(_dir, 100, true, out larger));
		Assert.True(larger);
		// When not recursive, only a and b count, giving 110, which is under the limit of 1000.
		Assert.Equal(110, Methods.GetFolderSize(_dir, 1000, false, out larger));
		Assert.False(larger);
		Assert.Equal(210, Methods.GetFolderSize(_dir, 1000, true, out larger));
		// A missing folder gives 0 rather than an error.
		Assert.Equal(0, Methods.GetFolderSize(Path.Combine(_dir, "none"), 1000, true, out larger));
	}

	[Fact]
	public void FileNamesMatchTemplatesAndSizesAreFormatted()
	{
		Directory.CreateDirectory(_dir);
		// '?' stands for exactly one character and '*' for any run of characters, including one
		// that spans dots.
		string[,] yes = { { "report.txt", "*.txt" }, { "abc", "a?c" }, { "a.tar.gz", "*.gz" }, { "x.cs", "*.*" }, { "ab.c", "ab.?" }, { "a.txt", "a.*" } };
		// Matching is case-sensitive ("a.TXT" fails against "*.txt"), "??" needs exactly two
		// characters, and an empty name fails even against "*".
		string[,] no = { { "ab.txt", "a??.txt" }, { "a.txt", "a" }, { "a.TXT", "*.txt" }, { "", "*" }, { "abc.d", "ab.d" }, { "a.c", "a.cs" } };
		for (int i = 0; i < yes.GetLength(0); i++) Assert.True(Methods.FileNameMatch(yes[i, 0], yes[i, 1]), yes[i, 0] + " " + yes[i, 1]);
		for (int i = 0; i < no.GetLength(0); i++) Assert.False(Methods.FileNameMatch(no[i, 0], no[i, 1]), no[i, 0] + " " + no[i, 1]);
		Assert.Equal("1023", Methods.FormatFileSize(1023));
		// 1535 / 1024 ≈ 1.499 rounds to 1K, while 1536 / 1024 = 1.5 rounds up to 2K.
		Assert.Equal("1K", Methods.FormatFileSize(1535));
		Assert.Equal("2K", Methods.FormatFileSize(1536));
		// 2621440 = 2.5 × 1048576, shown with one decimal in the current culture.
		Assert.Equal(2.5.ToString("F01") + "M", Methods.FormatFileSize(2621440));
	}

	[Fact]
	public void HsbAndRgbConvertBothWays()
	{
		Directory.CreateDirectory(_dir);
		int h, s, l, r, g, b;
		// Pure blue gives hue 240, saturation 100 and brightness 100.
		Methods.RgbToHsbInt(0, 0, 255, out h, out s, out l);
		Assert.Equal(new[] { 240, 100, 100 }, new[] { h, s, l });
		float fh, fs, fl;
		Methods.RgbToHsb(255, 0, 128, out fh, out fs, out fl);
		// The float version returns hue as a fraction of a full turn, so 255,0,128 gives 330/360.
		Assert.Equal(330, (int)Math.Round(fh * 360));
		Methods.HsbToRgb(30, 100, 100, out r, out g, out b);
		// Hue 30 at full saturation and brightness gives green 127.5, which rounds to 128.
		Assert.Equal(new[] { 255, 128, 0 }, new[] { r, g, b });
		Assert.Equal(Color.FromArgb(128, 128, 128), Methods.HsbToColor(0, 0, 50));
		// A hue of 360 wraps round to red.
		Assert.Equal(Color.FromArgb(255, 0, 0), Methods.HsbToColor(360f, 100f, 100f));
		foreach (Color c in new[] { Color.Orange, Color.Teal, Color.Indigo, Color.Olive, Color.HotPink })
		{
			Methods.RgbToHsbInt(c.R, c.G, c.B, out h, out s, out l);
			Color back = Methods.HsbToColor(h, s, l);
			// Integer h, s and l lose precision, so a round trip is allowed up to 3 off per
			// channel.
			Assert.True(Math.Abs(back.R - c.R) <= 3 && Math.Abs(back.G - c.G) <= 3 && Math.Abs(back.B - c.B) <= 3, c.Name + " " + back);
		}
	}

	[Fact]
	public void CenteredRectAndQuickSort()
	{
		Directory.CreateDirectory(_dir);
		// Width 40 is centred in 100 starting at 10, so x = 10 + 60/2 = 40; a height of 80 does
		// not fit in 50, so the result keeps y 20 and height 50.
		Assert.Equal(new Rectangle(40, 20, 40, 50), Methods.CenteredRect(new Rectangle(10, 20, 100, 50), 40, 80));
		Random rnd = new Random(7);
		foreach (int n in new[] { 0, 1, 9, 200 })
		{
			// Values below 50 guarantee duplicates in the larger lists; the sizes include 0 and 1.
			ArrayList al = new ArrayList(Enumerable.Range(0, n).Select(i => rnd.Next(50)).ToArray());
			int[] expected = al.Cast<int>().OrderBy(i => i).ToArray();
			Methods.QuickSort(al, Comparer.Default);
			Assert.Equal(expected, al.Cast<int>());
		}
		ArrayList words = new ArrayList(new[] { "delta", "Alpha", "charlie", "Bravo" });
		// With a null comparer the strings still sort into the expected order.
		Methods.QuickSort(words, null);
		Assert.Equal(new[] { "Alpha", "Bravo", "charlie", "delta" }, words.Cast<string>());
	}

	[Fact]
	public void RegistryRoundTripsThroughAFile()
	{
		string name = @"Software\QuasaVanTest" + Guid.NewGuid().ToString("N"), file = Write("reg.txt", 0);
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(name))
		{
			// The quote and backslash make sure the value's escaping survives export and import.
			key.SetValue("Path", @"C:\a""b's");
			key.SetValue("Count", 31);
			using (RegistryKey sub = key.CreateSubKey("Child")) sub.SetValue("Name", "x");
			Assert.True(Methods.SerializeRegistry(file, key));
		}
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(name))	// opened to read only
			Assert.True(Methods.SerializeRegistry(file, key));
		// 31 is exported as an 8-digit hex dword, 0000001f.
		Assert.Contains("\"Count\"=dword:0000001f", File.ReadAllText(file));
		Registry.CurrentUser.DeleteSubKeyTree(name);
		// The key was deleted first, so loading the file must recreate it, its values and its
		// subkey.
		Assert.True(Methods.LoadRegistry(file));
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(name))
		{
			Assert.Equal(@"C:\a""b's", key.GetValue("Path"));
			Assert.Equal(31, key.GetValue("Count"));
			Assert.Equal("x", key.OpenSubKey("Child").GetValue("Name"));
		}
		Registry.CurrentUser.DeleteSubKeyTree(name);
		// A key's header may follow the values before it with no blank line between.
		File.WriteAllText(file, "REGEDIT4\n\n[HKEY_CURRENT_USER\\" + name + "]\n\"A\"=\"1\"\n[HKEY_CURRENT_USER\\" + name + "\\Child]\n\"B\"=\"2\"\n");
		Assert.True(Methods.LoadRegistry(file));
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(name))
			Assert.Equal("2", key.OpenSubKey("Child").GetValue("B"));
		Registry.CurrentUser.DeleteSubKeyTree(name);
		// A header other than REGEDIT4 is rejected.
		File.WriteAllText(file = Path.Combine(_dir, "bad1.txt"), "REGEDIT5\n");
		Assert.False(Methods.LoadRegistry(file));
		// An unknown root key name makes the load fail.
		File.WriteAllText(file = Path.Combine(_dir, "bad2.txt"), "REGEDIT4\n\n[HKEY_NOWHERE\\x]\n");
		Assert.False(Methods.LoadRegistry(file));
	}

	[Fact]
	public void ShellHelpersFallBackWhereTheShellHasNothing()
	{
		string file = Write("a.txt", 1);
		// Where the shell has no icon, the icon helpers return null instead of throwing.
		Assert.Null(Methods.GetSmallIcon(file));
		Assert.Null(Methods.GetLargelIcon(new FileInfo(file)));
		Assert.Null(Methods.GetSmallIcon(IntPtr.Zero));
		Assert.Null(Methods.IconToImage(null));
		Assert.Equal(new System.Drawing.Printing.PrinterSettings().PrinterName, Methods.GetDefaultPrinterName()); // CUPS's default
		// The embedded bitmap is cut into 12×12 images, five of them here, with magenta as the
		// colour to make transparent.
		System.Windows.Forms.ImageList strip = Methods.LoadImageStrip(typeof(Methods), "QuasaVan.Tools.Resources.ImagesBranodexTabBar.bmp", 12, true, Color.Magenta);
		Assert.Equal(5, strip.Images.Count);
		Assert.Equal(new Size(12, 12), strip.ImageSize);
	}
}
