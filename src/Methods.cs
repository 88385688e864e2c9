/*
 * Static helpers for a Windows Forms program, kept in one class whose only shared state is a
 * cached desktop shell folder and its display name. Directory copying runs through CopyDirectory,
 * which CloneDirectory calls with mirroring flags. Folder sizing recurses through GetDirSize and
 * stops early once a limit is passed. The icon lookups all go through three private GetIcon
 * overloads that call SHGetFileInfo. Registry export writes a REGEDIT4 text file that LoadRegistry
 * reads back, and the message box and Show helpers set a skin on forms and controls through a
 * reflected property named GalveVel.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using QuasaVan.Tools.Win32;


namespace QuasaVan.Tools
{
public class Methods 
{
	/// <summary>
	/// Shrinks a requested size to fit inside r and centres it; a dimension equal to or larger than
	/// r's is clamped and starts at r's edge. For r = (10, 20, 100, 50), width 40, height 80: left
	/// = 10 + 30 = 40, height clamps to 50 with top 20, giving (40, 20, 40, 50).
	/// </summary>
	public static Rectangle CenteredRect(Rectangle r, int width, int height)
	{
		int top = r.Top;
		int left = r.Left;
		

		if (width < r.Width)
			left = r.Left + (r.Width - width)/2;
		else
			width = r.Width;

		if (height < r.Height)
			top = r.Top + (r.Height - height)/2;
		else
			height = r.Height;

		return new Rectangle(left, top, width, height);
	}


	/// <summary>
	/// Sorts the whole list in place, ascending by comp; a null comparer falls back to
	/// CaseInsensitiveComparer. An empty list gives end = -1, which reaches SelectionSort and does
	/// nothing.
	/// </summary>
	public static void QuickSort(ArrayList al, IComparer comp)
	{
		if (comp == null)
			comp = new CaseInsensitiveComparer();

		QuasaVan.Tools.Methods.QuickSort(al, 0, al.Count - 1, comp);
	}

	/// <summary>
	/// Ranges with fewer than eleven items (end - beg &lt; 10) go to SelectionSort, which also
	/// absorbs the empty ranges (end &lt; beg) produced when the pivot lands at either end of its
	/// range.
	/// </summary>
	private static void QuickSort(ArrayList al, int beg, int end, IComparer comp)
	{
		if (beg == end)
			return;

		if ((end - beg) < 10)
		{
			QuasaVan.Tools.Methods.SelectionSort(al, beg, end, comp);
			return;
		}

		// QuickSortPivot leaves the pivot at its final index i, so both halves exclude it.
		int i = QuickSortPivot(al, beg, end, comp);
		QuickSort(al, beg, i - 1, comp);
		QuickSort(al, i + 1, end, comp);
	}


	/// <summary>
	/// Partitions around the first element: i scans right for an item greater than the pivot, j
	/// scans left for one not greater, and out-of-place pairs are swapped until the scans cross.
	/// For [5, 8, 1, 9, 3] the first scans stop at i = 1 and j = 4, the swap gives [5, 3, 1, 9, 8],
	/// the next scans stop at i = 3 and j = 2, and the pivot swap yields [1, 3, 5, 9, 8] with 2
	/// returned.
	/// </summary>
	private static int QuickSortPivot(ArrayList al, int beg, int end, IComparer comp)
	{
		object pivot = al[beg];
		int i = beg;
		int j = end + 1;

		do
		{
			// The i < end guard stops this scan at the last element when every item compares <=
			// pivot.
			i++;
		} while ((comp.Compare(al[i], pivot) <= 0) && (i < end));


		do
		{
			// This scan stops at beg at the latest, because al[beg] is the pivot and never
			// compares greater than itself.
			j--;
		} while (comp.Compare(al[j], pivot) > 0);


		while (i < j)
		{
			object temp = al[i];
			al[i] = al[j];
			al[j] = temp;

			do
			{
				i++;
			} while (comp.Compare(al[i], pivot) <= 0);


			do
			{
				j--;
			} while (comp.Compare(al[j], pivot) > 0);
		}


		// al[j] compares <= pivot, so moving it to beg keeps everything left of j on the pivot's
		// lower side.
		object temp1 = al[j];
		al[j] = pivot;
		al[beg] = temp1;

		return j;
	}


	/// <summary>
	/// Sorts al[beg..end] inclusive in place by selecting the smallest remaining item for each
	/// position; of equal minima the first is kept, since the test is strictly less than. Called
	/// directly, it needs a non-null comp.
	/// </summary>
	public static void SelectionSort(ArrayList al, int beg, int end, IComparer comp)
	{
		for(int i = beg; i < end; i++)
		{
			int min = i;
			object minValue = al[i];
			for(int j = i + 1; j <= end; j++)
			{
				if (comp.Compare(al[j], minValue) < 0) 
				{
					min = j;
					minValue = al[j]; 
				}
			}
			// Swaps the minimum into position i; when min == i both writes store the same item.
			al[min] = al[i];
			al[i] = minValue;
		}
	}

	/// <summary>
	/// Starts as a literal and is replaced by the shell's display name for the desktop on the first
	/// GetDesktopShellFolder call.
	/// </summary>
	private static string _desktopFolderName = "Desktop";
	/// <summary>
	/// Filled on the first GetDesktopShellFolder call and shared by all later callers.
	/// </summary>
	private static IShellFolder _desktopFolder = null;

	[DllImport("user32.dll")]
	private static extern bool DestroyIcon(IntPtr hIcon);


	/// <summary>
	/// Mirrors srcDir into destDir: creates the destination if needed, recurses into subfolders,
	/// overwrites existing files and deletes destination files and folders with no same-named
	/// source counterpart. Returns false with a message in error on the first failure.
	/// </summary>
	public static bool CloneDirectory(string srcDir, string destDir, out string error)
	{
		CopyFlags flags = CopyFlags.CreateDirectory | 
										  CopyFlags.IncludeSubDirs | 
										  CopyFlags.OverwriteExistingFiles | 
										  CopyFlags.DeleteOrphanDestFiles;

		return QuasaVan.Tools.Methods.CopyDirectory(srcDir, destDir, flags, out error);
	}
	

	/// <summary>
	/// Copies one folder level, optionally prunes orphans at that level, then recurses per
	/// subfolder with the same flags, depth-first, stopping at the first failing level. error is
	/// null only on full success; with ThrowExceptions the exception propagates instead of
	/// returning false.
	/// </summary>
	public static bool CopyDirectory(string srcDir, string destDir, CopyFlags flags, out string error)
	{
		// Process individual flags
		bool createDir = ((flags & CopyFlags.CreateDirectory) == CopyFlags.CreateDirectory);
		// Each option is a single CopyFlags bit tested independently, so any combination is
		// allowed.
		bool ignorePermError = ((flags & CopyFlags.IgnorePermissionErrors) == CopyFlags.IgnorePermissionErrors);
		bool ignoreReadOnly = ((flags & CopyFlags.IgnoreReadOnly) == CopyFlags.IgnoreReadOnly);
		bool ignoreHidden = ((flags & CopyFlags.IgnoreHidden) == CopyFlags.IgnoreHidden);
		bool ignoreSystem = ((flags & CopyFlags.IgnoreSystem) == CopyFlags.IgnoreSystem);
		bool includeSubDirs = ((flags & CopyFlags.IncludeSubDirs) == CopyFlags.IncludeSubDirs);
		bool throwExceptions = ((flags & CopyFlags.ThrowExceptions) == CopyFlags.ThrowExceptions);
		bool overwriteExisting = ((flags & CopyFlags.OverwriteExistingFiles) == CopyFlags.OverwriteExistingFiles);
		bool deleteOrphans = ((flags & CopyFlags.DeleteOrphanDestFiles) == CopyFlags.DeleteOrphanDestFiles);

		// Turn a path location into an actual directory object
		DirectoryInfo srcDirInfo = new DirectoryInfo(srcDir);

		if (!srcDirInfo.Exists)
		{
			error = "Source directory not found: " + srcDirInfo.FullName;
			if (throwExceptions) throw new DirectoryNotFoundException(error);
			
			return false;
		}

		DirectoryInfo destDirInfo = new DirectoryInfo(destDir);
		if (!destDirInfo.Exists)
		{
			if (createDir)
			{
				// The message is set before Create so it is already in place if Create fails; with
				// ThrowExceptions the exception from Create propagates instead.
				error = "Failed to create directory: " + destDirInfo.FullName;
				if (throwExceptions) 
					destDirInfo.Create();
				else
				{
					try {destDirInfo.Create();} catch {return false;}
				}
			}
			else
			{
				error = "Destination directory not found: " + destDirInfo.FullName;
				if (throwExceptions) throw new DirectoryNotFoundException(error);
				return false;
			}
		}

		// Copy all files from the base directory
		FileInfo[] fileList = srcDirInfo.GetFiles();
		// The trailing separator is added once so each destination path is a plain concatenation;
		// a drive root's FullName already ends with one.
		string destDirName = destDirInfo.FullName;
		if (!destDirName.EndsWith(Path.DirectorySeparatorChar.ToString())) destDirName += Path.DirectorySeparatorChar;
		System.IO.FileAttributes attributes;

		foreach (FileInfo file in fileList)
		{
			// Files with a skipped attribute are neither copied nor treated as errors; they still
			// count in the orphan check, which lists every source file.
			attributes = file.Attributes;
			if (ignoreReadOnly && (attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly) continue;
			if (ignoreHidden && (attributes & System.IO.FileAttributes.Hidden) == System.IO.FileAttributes.Hidden) continue;
			if (ignoreSystem && (attributes & System.IO.FileAttributes.System) == System.IO.FileAttributes.System) continue;

			string destFilename = destDirName + file.Name;
			try
			{
				// With overwriteExisting false, CopyTo throws IOException for an existing target,
				// which the general catch below turns into a failure.
				file.CopyTo(destFilename, overwriteExisting);
			}
			catch (UnauthorizedAccessException e)
			{
				// With IgnorePermissionErrors the file is skipped and the loop continues; error
				// keeps this message until the final success assignment clears it.
				error = "Insufficient permissions to access: " + file.FullName;
				if (!ignorePermError)
				{
					if (throwExceptions) throw e;
					return false;
				}
			}
			catch (Exception e)
			{
				error = "Error copying file: " + file.FullName;
				if (throwExceptions) throw e;
				return false;
			}
		}


		// Delete files and directories in the destination that are not in the source
		if (deleteOrphans)
		{
			// Both listings are cut to bare names, so names can be compared across the two trees
			// with an exact string match.
			string[] srcFileList = Directory.GetFiles(srcDirInfo.FullName);
			string[] destFileList = Directory.GetFiles(destDirInfo.FullName);

			for(int i = 0; i < srcFileList.Length; i++) 
				srcFileList[i] = Path.GetFileName(srcFileList[i]);
						
			for(int i = 0; i < destFileList.Length; i++) 
				destFileList[i] = Path.GetFileName(destFileList[i]);


			foreach (string destFile in destFileList)
			{
				if (Array.IndexOf(srcFileList, destFile) < 0)
				{
					// Orphans are removed after the copy loop, so only names absent from the
					// source listing are deleted and freshly copied files remain.
					FileInfo orphanFile = new FileInfo(Path.Combine(destDirInfo.FullName, destFile));
					try
					{
						orphanFile.Delete();
					}
					catch (Exception e)
					{
						error = "Cannot delete file: " + orphanFile.FullName;
						if (throwExceptions) throw e;
						return false;
					}
				}
			}


			// Orphan subfolders are removed whole with recursive Delete; folders present in both
			// trees are pruned by the recursive call for that subfolder.
			if (includeSubDirs)
			{
				string[] srcDirList = Directory.GetDirectories(srcDirInfo.FullName);
				string[] destDirList = Directory.GetDirectories(destDirInfo.FullName);

				for(int i = 0; i < srcDirList.Length; i++) 
					srcDirList[i] = Path.GetFileName(srcDirList[i]);
						
				for(int i = 0; i < destDirList.Length; i++) 
					destDirList[i] = Path.GetFileName(destDirList[i]);


				foreach (string destSubDir in destDirList)
				{
					if (Array.IndexOf(srcDirList, destSubDir) < 0)
					{
						DirectoryInfo orphanDir = new DirectoryInfo(Path.Combine(destDirInfo.FullName, destSubDir));
						try
						{
							orphanDir.Delete(true);
						}
						catch (Exception e)
						{
							error = "Cannot delete directory: " + orphanDir.FullName;
							if (throwExceptions) throw e;
							return false;
						}
					}
				}
			}
		}



		// Each subfolder's name is joined to the caller's destDir: dir "C:\a\x" gives
		// destDir\x. On failure, error holds that subfolder call's message.
		if (includeSubDirs)
		{
			string[] dirList = Directory.GetDirectories(srcDir);
			foreach (string dir in dirList)
			{
				string destDirPath = Path.Combine(destDir, Path.GetFileName(dir));
				if (!QuasaVan.Tools.Methods.CopyDirectory(dir, destDirPath, flags, out error)) return false;
			}
		}

		// Clears any message left behind by a skipped permission error.
		error = null;
		return true;
	}

/// <summary>
/// Paints a two-pixel sunken frame inside the client area: light lines along the bottom and right
/// and darker lines along the top and left, the innermost light lines being a lightened BackColor.
/// Call it with the Graphics of the control being painted.
/// </summary>
public static void Draw3DBorder(System.Windows.Forms.Control c, Graphics g)
{
	int T = c.ClientRectangle.Top;
	int B = c.ClientRectangle.Bottom;
	int L = c.ClientRectangle.Left;
	int R = c.ClientRectangle.Right;
	// Draw the white bottom and right line
	g.DrawLine(Pens.White, L, B-1, R-1, B-1);
	g.DrawLine(Pens.White, R-1, T, R-1, B-1);
	// Draw the shadow top and left line
	Pen newPen = new Pen(SystemColors.ControlDarkDark);
	// The inner shadow lines stop short of R-2 and B-2 so they do not overwrite the inner light
	// lines there.
	g.DrawLine(newPen, L+1, T+1, R-2-1, T+1);
	g.DrawLine(newPen, L+1, T+1, L+1, B-2-1);
	newPen.Dispose();

	// druk een border lijn
	newPen = new Pen(SystemColors.ControlDark);
	g.DrawLine(newPen, L, T, R-2, T);
	g.DrawLine(newPen, L, T, L, B-2);
	newPen.Dispose();

	// Draw the illusion of shadings
	newPen = new Pen(System.Windows.Forms.ControlPaint.Light(c.BackColor));
	g.DrawLine(newPen, L+1, B-2, R-2, B-2);
	g.DrawLine(newPen, R-2, T+1, R-2, B-2);
	newPen.Dispose();	
}

/// <summary>
/// Width and height lose one because DrawRectangle covers width + 1 pixels, which keeps the right
/// and bottom lines inside the client area.
/// </summary>
public static void DrawSingleBorder(System.Windows.Forms.Control c, Graphics g)
{
	int T = c.ClientRectangle.Top;
	int W = c.ClientRectangle.Width - 1;
	int L = c.ClientRectangle.Left;
	int H = c.ClientRectangle.Height - 1;
	// Draw a black rectangle around the client area
	g.DrawRectangle(Pens.Black, L, T, W, H);
	
}
	/// <summary>
	/// Matches a name against a DOS-style template, comparing the parts before and after the last
	/// dot separately; '*' matches the rest of its part and '?' one character. Characters compare
	/// exactly, so matching is case-sensitive, and an empty name or template never matches.
	/// </summary>
	public static bool FileNameMatch(string strFileName, string strTemplate)
	{
		int nPName = 0;
		int nPTemplate = 0;
		int 
			nLenName = strFileName.Length,
			nLenTemplate = strTemplate.Length;

		if(nLenName == 0 || nLenTemplate == 0)
			return false;

		// A name or template without a dot gets one appended so both split into base and
		// extension; "abc" against "a?c" becomes "abc." against "a?c.", whose bases match and
		// whose empty extensions end together, giving true.
		if(strFileName.LastIndexOf('.') < 0)
		{
			strFileName += ".";
			nLenName++;
		}

		if(strTemplate.LastIndexOf('.') < 0)
		{
			strTemplate += ".";
			nLenTemplate++;
		}

		char cNameChar, cTemplateChar;
		int nLenNameBase = strFileName.LastIndexOf('.'), 
			nLenTemplateBase = strTemplate.LastIndexOf('.');

		while(nPTemplate < nLenTemplateBase)
		{
			cTemplateChar = strTemplate[nPTemplate];
			// A '*' in the base moves both cursors to their dots, ignoring template characters
			// after it in the base. For "report.txt" against "*.txt" the cursors land on 6 and 1,
			// step past the dots, and "txt" then matches character by character.
			if(cTemplateChar == '*')
			{
				nPName = nLenNameBase ;
				nPTemplate = nLenTemplateBase; 
				break;
			}
			else
			{
				if(nPName >= nLenName)
					return false;

				cNameChar = strFileName[nPName];
				if(cTemplateChar == '?')
				{
					// '?' in the base must still consume a real base character, so "ab.txt" does
					// not match "a??.txt".
					if(nPName >= nLenNameBase)
						return false;

					nPName++;nPTemplate++;
				}
				else
				{
					if(cNameChar.Equals(cTemplateChar))
					{
						nPName++;nPTemplate++;
					}
					else
						return false;
				}
			}
		}

		// The template base is used up here; name base characters left over without a '*' to
		// absorb them mean no match.
		if(nPName < nLenNameBase)
			return false;

		// Steps both cursors past their dots into the extensions.
		nPName++;nPTemplate++;

		// A name with extension characters left when the template has none fails, so "a.txt" does
		// not match "a".
		if(nPName < nLenName && nPTemplate >= nLenTemplate)
			return false;

		while(nPTemplate < nLenTemplate)
		{
			cTemplateChar = strTemplate[nPTemplate];
			// A '*' in the extension matches whatever remains, including nothing.
			if(cTemplateChar == '*')
				return true;
			else
			{
				if(nPName >= nLenName)
					return false;

				cNameChar = strFileName[nPName];
				if(cTemplateChar == '?')
				{
					nPName++;nPTemplate++;
				}
				else
				{
					if(cNameChar.Equals(cTemplateChar))
					{
						nPName++;nPTemplate++;
					}
					else
						return false;
				}
			}
		}

		// Once the template extension is used up, the name extension must be used up too.
		if(nPName < nLenName)
			return false;

		return true;
	}

	/// <summary>
	/// Formats a byte count as plain bytes below 1024, rounded kilobytes below 1024 * 1024 and
	/// megabytes with one decimal above that: 1023 gives "1023", 1500 gives "1K" and 2621440 gives
	/// "2.5M". The decimal separator follows the current culture.
	/// </summary>
	public static string FormatFileSize(long l)
	{
		string strSize = "";
		double fl = Convert.ToDouble(l);

		if(l < 1024)
			strSize = l.ToString();
		else if(l < 1024 * 1024)
		{
			// Adding 512 before the integer division rounds to the nearest kilobyte, so 1535 gives
			// "1K" and 1536 gives "2K".
			l = (l + 512)/1024;
			strSize = l.ToString() + "K";
		}
		else
		{
			fl /= (1024 * 1024);
			strSize = fl.ToString("F01") + "M"; // Size in mb with 1 decimal position
		}

		return strSize;
	}


	/// <summary>
	/// The small and large overloads differ only in the size flag passed to the matching private
	/// GetIcon.
	/// </summary>
	public static Icon GetSmallIcon(System.IO.FileInfo fi)
	{
		// Call private method with flag added
		return GetIcon(fi, QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_SMALLICON);
	}

	public static Icon GetSmallIcon(string strFilename)
	{
		// Call private method with flag added
		return GetIcon(strFilename, QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_SMALLICON);
	}

	/// <summary>
	/// A zero pidl returns null without calling the shell.
	/// </summary>
	public static Icon GetSmallIcon(IntPtr pidl)
	{
		if (pidl == IntPtr.Zero) return null;

		// Call private method with flag added
		return GetIcon(pidl, QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_SMALLICON);
	}


	public static Icon GetLargelIcon(System.IO.FileInfo fi)
	{
		// Call private method with flag added
		return GetIcon(fi, QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_LARGEICON);
	}

	public static Icon GetLargelIcon(string strFilename)
	{
		// Call private method with flag added
		return GetIcon(strFilename, QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_LARGEICON);
	}

	public static Icon GetLargelIcon(IntPtr pidl)
	{
		if (pidl == IntPtr.Zero) return null;

		// Call private method with flag added
		return GetIcon(pidl, QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_LARGEICON);
	}

	/// <summary>
	/// nSize tells GetDefaultPrinter the buffer capacity of 256 characters; whatever the call
	/// leaves in the buffer is returned.
	/// </summary>
	public static string GetDefaultPrinterName()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
		int nSize = 256;
			
		QuasaVan.Tools.Win32.WinApi.GetDefaultPrinter(sb, ref nSize);

		return sb.ToString();
	}


	/// <summary>
	/// Returns the desktop folder from SHGetDesktopFolder, fetched on the first call only and
	/// reused from the static cache afterwards. The first call also looks up the desktop's item id
	/// and stores its display name in _desktopFolderName.
	/// </summary>
	public static IShellFolder GetDesktopShellFolder()
	{
		// See http://support.microsoft.com/support/kb/articles/Q190/6/91.ASP

		if (_desktopFolder == null)
		{
			IntPtr pidl = IntPtr.Zero;

			// Get desktop IShellFolder
			QuasaVan.Tools.Win32.WinApi.SHGetDesktopFolder(out _desktopFolder);

			// Get name of desktop (needs pidl)
			QuasaVan.Tools.Win32.WinApi.SHGetSpecialFolderLocation(System.IntPtr.Zero, 
									QuasaVan.Tools.Win32.ShellSpecialFolders.CSIDL_DESKTOP, 
									out pidl);

			_desktopFolderName = GetDisplayName(pidl);
		}

		return _desktopFolder;
	}


	/// <summary>
	/// Sums file lengths under strFolder and stops once the running total passes lMaxSize, setting
	/// fLarger; the result is then the partial total. With lMaxSize 100 and files of 60 and 50
	/// bytes it returns 110 with fLarger true. Errors, a missing folder included, are swallowed, so
	/// unreadable parts count as zero.
	/// </summary>
	public static long GetFolderSize(string strFolder, long lMaxSize, bool fIncludeSubFolders, out bool fLarger)
	{
		long folderSize = 0;
		fLarger = false;

		try
		{
			System.IO.DirectoryInfo di = new DirectoryInfo(strFolder);
			GetDirSize(di, ref folderSize, lMaxSize, fIncludeSubFolders, ref fLarger);
		}
		catch{}
		return folderSize;
	}

	/// <summary>
	/// size and fLarger are shared by reference through the recursion, so every level adds to one
	/// total and a true fLarger makes each caller return at once. A folder's files are counted
	/// before its subfolders, and a folder whose files cannot be listed still has its subfolders
	/// visited.
	/// </summary>
	private static void GetDirSize(System.IO.DirectoryInfo di, ref long size, long max, bool include, ref bool fLarger)
	{
		try
		{
			System.IO.FileInfo[] fiArr = di.GetFiles();
			foreach (System.IO.FileInfo fi in fiArr)
			{
				size += fi.Length;
				if (size > max)
				{
					fLarger = true;
					return;
				}
			}
		}
		catch{}

		if (!include) return;

		try
		{
			System.IO.DirectoryInfo[] diArr = di.GetDirectories();
			foreach (System.IO.DirectoryInfo diSub in diArr)
			{
				GetDirSize(diSub, ref size, max, true, ref fLarger);
				if (fLarger) return;
			}
		}
		catch{}

	}


	/// <summary>
	/// SHGFI_PIDL has SHGetFileInfo read pidl as an item id list rather than a path; the name comes
	/// back in szDisplayName, and any exception yields an empty string.
	/// </summary>
	public static string GetDisplayName(IntPtr pidl)
	{
		QuasaVan.Tools.Win32.SHFILEINFO shfi = new QuasaVan.Tools.Win32.SHFILEINFO();
		QuasaVan.Tools.Win32.ShellFileInfoFlags flags = QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_DISPLAYNAME | 
						QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_PIDL;

		int fileAttributes = 0;
		int cbFileInfo = Marshal.SizeOf(shfi);

		try
		{
			// Ask the shell for the display name
			QuasaVan.Tools.Win32.WinApi.SHGetFileInfo(pidl, fileAttributes, out shfi, cbFileInfo, flags);
			return shfi.szDisplayName;
		}
		catch{}

		return "";
	}

	/// <summary>
	/// SHGFI_USEFILEATTRIBUTES has the shell choose the icon from the name and the supplied
	/// attributes rather than reading the file. The returned Icon is a copy of the shell's icon,
	/// whose handle is destroyed; null comes back if the call or the wrapping throws.
	/// </summary>
	private static Icon GetIcon(System.IO.FileInfo fi, QuasaVan.Tools.Win32.ShellFileInfoFlags sizeFlag)
	{
		QuasaVan.Tools.Win32.SHFILEINFO shfi = new QuasaVan.Tools.Win32.SHFILEINFO();
		QuasaVan.Tools.Win32.ShellFileInfoFlags flags = QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_ICON | 
						QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_USEFILEATTRIBUTES | sizeFlag;

		int fileAttributes = (int)fi.Attributes;
		int cbFileInfo = Marshal.SizeOf(shfi);

		try
		{
			// Ask the shell for the icon
			QuasaVan.Tools.Win32.WinApi.SHGetFileInfo(fi.FullName, fileAttributes, out shfi, cbFileInfo, flags);
			Icon icon = (Icon)Icon.FromHandle(shfi.hIcon).Clone();
			DestroyIcon(shfi.hIcon);
			return icon;
		}
		catch{}

		return null;
	}

	/// <summary>
	/// Without SHGFI_USEFILEATTRIBUTES the shell looks at the actual item named by strFilename, so
	/// the path must exist.
	/// </summary>
	private static Icon GetIcon(string strFilename, QuasaVan.Tools.Win32.ShellFileInfoFlags sizeFlag)
	{
		QuasaVan.Tools.Win32.SHFILEINFO shfi = new QuasaVan.Tools.Win32.SHFILEINFO();
		QuasaVan.Tools.Win32.ShellFileInfoFlags flags = QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_ICON | sizeFlag;

		int fileAttributes = 0;
		int cbFileInfo = Marshal.SizeOf(shfi);

		try
		{
			// Ask the shell for the icon
			QuasaVan.Tools.Win32.WinApi.SHGetFileInfo(strFilename, fileAttributes, 
						out shfi, cbFileInfo, flags);
			Icon icon = (Icon)Icon.FromHandle(shfi.hIcon).Clone();
			DestroyIcon(shfi.hIcon);
			return icon;
		}
		catch{}

		return null;
	}

	/// <summary>
	/// Like the path overloads, but SHGFI_PIDL makes the shell treat the first argument as an item
	/// id list.
	/// </summary>
	private static Icon GetIcon(IntPtr pidl, QuasaVan.Tools.Win32.ShellFileInfoFlags sizeFlag)
	{
		QuasaVan.Tools.Win32.SHFILEINFO shfi = new QuasaVan.Tools.Win32.SHFILEINFO();
		QuasaVan.Tools.Win32.ShellFileInfoFlags flags = QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_ICON | 
						QuasaVan.Tools.Win32.ShellFileInfoFlags.SHGFI_PIDL | sizeFlag;

		int fileAttributes = 0;
		int cbFileInfo = Marshal.SizeOf(shfi);

		try
		{
			// Ask the shell for the icon
			QuasaVan.Tools.Win32.WinApi.SHGetFileInfo(pidl, fileAttributes, out shfi, cbFileInfo, flags);
			Icon icon = (Icon)Icon.FromHandle(shfi.hIcon).Clone();
			DestroyIcon(shfi.hIcon);
			return icon;
		}
		catch{}

		return null;
	}

	//
	// NOTE: The h value is the actual hue multiplied by 360, the s and l
	//       values are the actual saturation and brightness multiplied by 100.
	public static void RgbToHsbInt(int r, int g, int b, out int h, out int s, out int l)
	{
		float fH, fS, fL;

		RgbToHsb(r, g, b, out fH, out fS, out fL);

		// Convert.ToInt32 rounds to the nearest whole number instead of truncating, so pure blue's
		// hue of about 0.6667 becomes 240.
		h = Convert.ToInt32(fH*360);
		s = Convert.ToInt32(fS*100);
		l = Convert.ToInt32(fL*100);
	}

	/// <summary>
	/// Converts 0–255 channels to hue, saturation and brightness, each 0–1, with brightness the
	/// largest channel and saturation (max - min) / max. (255, 0, 0) gives h 0, s 1, l 1; (255, 0,
	/// 128) gives fBlue = 127/255 and fGreen = 1, so h = (0.498 - 1) / 6 + 1, about 0.916 or 330
	/// degrees.
	/// </summary>
	public static void RgbToHsb(int r, int g, int b, out float h, out float s, out float l)
	{
		int theMax, theMin;
		float fRed, fBlue, fGreen, delta;

		// Max = maximum of r,g,b
		if(r > g)
			theMax = r;
		else
			theMax = g;

		if(b > theMax)
			theMax = b;

		// Min = minimum value of r,g,b
		if(r < g)
			theMin = r;
		else
			theMin = g;

		if(b < theMin)
			theMin = b;

		// Brightness is Max
		// divide by 255 to bring it into range 0 to 1
		l = theMax/255f;

		// Saturation (S)
		// if max = 0 then S = 0;
		// if max != 0 then
		//    S = delta/max;

		if(theMax != 0)
			s = (float)(theMax - theMin)/(float)theMax;
		else
			s = 0f;

		if(s == 0f)
		{
			// Achromatic: When saturation = zero, hue is undefined
			h = 0f;
		}
		else
		{
			// Each term is the channel's distance from the max as a fraction of the spread, so the
			// max channel gets 0 and the min channel 1; s != 0 guarantees theMax > theMin, so the
			// divisor is never zero.
			fRed = (float)(theMax - r)/(float)(theMax - theMin);
			fGreen = (float)(theMax - g)/(float)(theMax - theMin);
			fBlue = (float)(theMax - b)/(float)(theMax - theMin);

			// Hue (h)
			// if r = max, (h = b-g)
			// if g = max, (h = 2 + r - b)
			// if b = max, (h = 4 + g - r)
			//
			// Divide by 6 to convert to [0 - 1] scale and create positive values
			// by adding 1 if h is negative
			if(r == theMax)
				h = fBlue - fGreen;
			else if(g == theMax)
				h = 2f + fRed - fBlue;
			else
				h = 4f + fGreen - fRed;

			h /= 6f;

			// Only the red-max case can go negative, when blue exceeds green; adding 1 wraps it
			// into 0–1.
			if(h < 0f)
				h += 1f;
		}
	}

	/// <summary>
	/// Takes the same scaled ranges as HsbToRgb (hue 0–360, saturation and brightness 0–100), not
	/// the 0–1 values RgbToHsb returns.
	/// </summary>
	public static Color HsbToColor(float h, float s, float l)
	{
		int r, g, b;

		HsbToRgb(h, s, l, out r, out g, out b);

		return Color.FromArgb(r, g, b);
	}

	/// <summary>
	/// The ints convert implicitly to float and reach the same HsbToRgb, so the scaling is
	/// identical.
	/// </summary>
	public static Color HsbToColor(int h, int s, int l)
	{
		int r, g, b;

		HsbToRgb(h, s, l, out r, out g, out b);

		return Color.FromArgb(r, g, b);
	}

	/// <summary>
	/// Hue in degrees and s, l as percentages are scaled to 0–1, and the hue circle is split into
	/// six 60-degree regions; in each region one channel is fL, one is n2 = fL(1 - fS) and the
	/// third ramps by the fraction n1. For h 30, s 100, l 100: fH becomes 0.5, region 0, n1 0.5, n2
	/// 0 and n4 0.5, giving (255, 128, 0).
	/// </summary>
	public static void HsbToRgb(float h, float s, float l, out int r, out int g, out int b)
	{
		// We receive a modified version of Hsb in which the Hue is really 360
		// and the Sat and Lum is really 100. So convert Hue to be 0-1 and 
		// Sat and Lum to be 0-1.

		r = 0;
		g = 0;
		b = 0;

		double fH = h;	// Hue in degress
		double fS = s;
		double fL = l;

		fH /= 360d;
		fS /= 100d;
		fL /= 100d;

		// With zero or negative saturation every channel equals the brightness, so l 50 gives
		// Convert.ToInt32(127.5) = 128 grey.
		if(fS > 0)
		{
			// Hue is 0-1 mapped to color wheel from red to red again
			// See if it is within a certain region and create the 
			// proper direct RGB color accordingly, using the Light
			// and SaturIntation to offset the value of RGB.
			fH *= 6;
			int region = Convert.ToInt32(Math.Floor(fH));
			float n1 = (float)fH - (float)region;  // Fractional part of fH
			float n2 = (float)(fL * (1 - fS) );
			float n3 = (float)(fL * (1 - fS*n1) );
			float n4 = (float)(fL * (1 - fS*(1-n1)) );

			// h = 360 produces region 6, which is folded back onto region 0 (red).
			if(region >= 6)
				region = 0;

			switch(region)
			{
				case 0:
					r = (int)(fL * 255 + 0.5);
					g = (int)(n4 * 255 + 0.5f);
					b = (int)(n2 * 255 + 0.5f);
					break;

				case 1:
					r = (int)(n3 * 255 + 0.5f);
					g = (int)(fL * 255 + 0.5);
					b = (int)(n2 * 255 + 0.5f);
					break;

				case 2:
					r = (int)(n2 * 255 + 0.5f);
					g = (int)(fL * 255 + 0.5);
					b = (int)(n4 * 255 + 0.5f);
					break;

				case 3:
					r = (int)(n2 * 255 + 0.5f);
					g = (int)(n3 * 255 + 0.5f);
					b = (int)(fL * 255 + 0.5);
					break;

				case 4:
					r = (int)(n4 * 255 + 0.5f);
					g = (int)(n2 * 255 + 0.5f);
					b = (int)(fL * 255 + 0.5);
					break;

				case 5:
					r = (int)(fL * 255 + 0.5);
					g = (int)(n2 * 255 + 0.5f);
					b = (int)(n3 * 255 + 0.5f);
					break;
			}
		}
		else
			r = g = b = Convert.ToInt32(fL * 255);
	}

	/// <summary>
	/// Copies the icon into a new Bitmap through its handle; a null icon gives null.
	/// </summary>
	public static Image IconToImage(Icon icon)
	{
		if (icon == null) return null;
		return System.Drawing.Bitmap.FromHicon(icon.Handle);
	}



	/// <summary>
	/// Loads a horizontal strip from the embedded resources of assemblyType's assembly and cuts it
	/// into images imageWidth wide and as tall as the strip, so a 160 × 16 strip with width 16
	/// yields ten images. imageName is the full manifest resource name. Transparency is applied
	/// before the split, so every image shares the transparent colour.
	/// </summary>
	public static ImageList LoadImageStrip(Type assemblyType, string imageName, 
		int imageWidth, bool setTransparency, Color transparentColor)
	{
		ImageList newIL = new ImageList();
		Assembly myAssembly = Assembly.GetAssembly(assemblyType);
		Stream s = myAssembly.GetManifestResourceStream(imageName);
		Bitmap imageStrip = new Bitmap(s);
		newIL.ImageSize = new Size(imageWidth, imageStrip.Height);
		if (setTransparency)
			imageStrip.MakeTransparent(transparentColor);
		newIL.Images.AddStrip(imageStrip);

		return newIL;
	}

	/// <summary>
	/// Reads a REGEDIT4 text file such as SerializeRegistry writes, creating each key and setting
	/// its string and dword values. Returns false when the first line is not exactly "REGEDIT4", a
	/// key names an unknown hive, or any exception occurs; keys written before a failure stay
	/// written.
	/// </summary>
	public static bool LoadRegistry(string filename)
	{
		StreamReader sw = null;
		try
		{
			int nIndex, dWord;
			string strLine, strKey, strValue;
			RegistryKey reg, regSub;

			sw = File.OpenText(filename);
			if((strLine = sw.ReadLine()) == null || !strLine.Equals("REGEDIT4"))
				return false;

			while((strLine != null && strLine.StartsWith("[")) || (strLine = sw.ReadLine()) != null)
			{
				if(strLine.StartsWith("["))
				{
					// "[HKEY_CURRENT_USER\Software\X]" loses its brackets and gains a trailing
					// backslash, giving "HKEY_CURRENT_USER\Software\X\", so every segment, the
					// last included, ends in a separator the loops below can find.
					strLine = strLine.Substring(1, strLine.Length - 2) + @"\";
					// Hive names are upper-cased before comparison, so the hive part of a header
					// is case-insensitive.
					string strCheck = strLine.Substring(0, strLine.IndexOf(@"\")).ToUpper();

					if(strCheck.Equals("HKEY_CURRENT_USER")) reg = Registry.CurrentUser;
					else if(strCheck.Equals("HKEY_CURRENT_CONFIG")) reg = Registry.CurrentConfig;
					else if(strCheck.Equals("HKEY_CLASSES_ROOT"))	reg = Registry.ClassesRoot;
					else if(strCheck.Equals("HKEY_LOCAL_MACHINE")) reg = Registry.LocalMachine;
					else if(strCheck.Equals("HKEY_USERS")) reg = Registry.Users;
					else
					{
						sw.Close();
						return false;
					}

					// "Software\X\" remains; each pass opens or creates one segment with
					// CreateSubKey and closes the parent, so reg ends on the deepest key.
					strLine = strLine.Substring(strLine.IndexOf('\\') + 1);

					while((nIndex = strLine.IndexOf('\\')) >= 0)
					{
						regSub = reg.CreateSubKey(strLine.Substring(0, nIndex));
						reg.Close();
						reg = regSub;
						if(strLine.Length > nIndex + 1)
							strLine = strLine.Substring(nIndex + 1);
						else
							break;
					}

					// The first line that does not start with a quote ends this key's values; a
					// header read here is taken up by the outer loop as the next key.
					while((strLine = sw.ReadLine()) != null && strLine.StartsWith("\""))
					{
						nIndex = strLine.IndexOf("\"=");
						strKey = strLine.Substring(1, nIndex-1);
						strValue = strLine.Substring(nIndex + 2).Trim();
						if(strValue.ToLower().StartsWith("dword:"))
						{
							// "\"Count\"=dword:0000001f" gives the name Count and hex text
							// 0000001f parsed to 31; the name runs up to the first "\"=". Values
							// that are neither dword nor quoted strings are skipped.
							dWord = int.Parse(strValue.Substring(strValue.IndexOf("dword:") + 6), System.Globalization.NumberStyles.HexNumber);
							reg.SetValue(strKey, dWord);
						}
						else if(strValue.StartsWith("\""))
						{
							// The surrounding quotes are removed and the \\, \" and \' escapes
							// written by SerializeRegistryString are undone.
							strValue = strValue.Substring(1, strValue.Length - 2);
							strValue = strValue.Replace(@"\\",@"\");
							strValue = strValue.Replace(@"\""","\"");
							strValue = strValue.Replace(@"\'","'");
							reg.SetValue(strKey, strValue);
						}
					}

					reg.Close();
				}
			}

			sw.Close();
		}
		catch(Exception ex)
		{
			string strError = ex.Message;
			return false;
		}
		finally
		{
			if (sw != null)
				sw.Close();
		}

		return true;
	}

	/// <summary>
	/// Every overload builds a FormMessageBox, sets only the properties it takes and shows it
	/// modally through ShowDialog, which applies the skin only when it is not null.
	/// </summary>
	public static DialogResult MessageBox(string msg)
	{
		return QuasaVan.Tools.Methods.MessageBox(msg, (GalveVel)null);
	}

	public static DialogResult MessageBox(string msg, GalveVel skin)
	{
		FormMessageBox msgBox = new FormMessageBox();
		msgBox.Message = msg;
		return QuasaVan.Tools.Methods.ShowMessageBox(msgBox, skin);
	}

	public static DialogResult MessageBox(string msg, string title, GalveVel skin)
	{
		FormMessageBox msgBox = new FormMessageBox();
		msgBox.Message = msg;
		msgBox.Title = title;
		return QuasaVan.Tools.Methods.ShowMessageBox(msgBox, skin);
	}

	public static DialogResult MessageBox(string msg, string title, MessageBoxButtons buttons, GalveVel skin)
	{
		FormMessageBox msgBox = new FormMessageBox();
		msgBox.Message = msg;
		msgBox.Title = title;
		msgBox.MessageBoxButtons = buttons;
		return QuasaVan.Tools.Methods.ShowMessageBox(msgBox, skin);
	}

	public static DialogResult MessageBox(string msg, string title, MessageBoxButtons buttons, MessageBoxIcon icon, GalveVel skin)
	{
		FormMessageBox msgBox = new FormMessageBox();
		msgBox.Message = msg;
		msgBox.Title = title;
		msgBox.MessageBoxButtons = buttons;
		msgBox.MessageBoxIcon = icon;
		return QuasaVan.Tools.Methods.ShowMessageBox(msgBox, skin);
	}

	public static DialogResult MessageBox(string msg, string title, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton button, GalveVel skin)
	{
		FormMessageBox msgBox = new FormMessageBox();
		msgBox.Message = msg;
		msgBox.Title = title;
		msgBox.MessageBoxButtons = buttons;
		msgBox.MessageBoxIcon = icon;
		msgBox.MessageBoxDefaultButton = button;
		return QuasaVan.Tools.Methods.ShowMessageBox(msgBox, skin);
	}

	private static DialogResult ShowMessageBox(FormMessageBox msgBox, GalveVel skin)
	{
		try
		{
			return QuasaVan.Tools.Methods.ShowDialog(msgBox, skin);
		}
		finally
		{
			msgBox.Dispose();
		}
	}

	/// <summary>
	/// Walks every descendant of ctl depth-first and sets a property named GalveVel wherever the
	/// control's type has one, matched by name through reflection. A null skin leaves all controls
	/// unchanged.
	/// </summary>
	public static void PropogateSkin(Control ctl, GalveVel s)
	{
		if (s == null) return;

		IEnumerator en = ctl.Controls.GetEnumerator();

		while (en.MoveNext())
		{
			Control child = (Control)en.Current;
			Type t = child.GetType();
			
			PropertyInfo prop = t.GetProperty("GalveVel");
			if (prop != null)
				prop.SetValue(child, s, null);
	
			QuasaVan.Tools.Methods.PropogateSkin(child, s);
		}
	}

	/// <summary>
	/// TrackMouseEvent with TME_HOVER asks Windows to post a hover message to handle after
	/// initialDelay milliseconds. Convert.ToUInt16 throws OverflowException for a delay below 0 or
	/// above 65535.
	/// </summary>
	public static void ResetMouseHover(IntPtr handle, int initialDelay)
	{
		QuasaVan.Tools.Win32.TRACKMOUSEEVENT trackMouseEvent = new QuasaVan.Tools.Win32.TRACKMOUSEEVENT();
		trackMouseEvent.cbSize = (uint)Marshal.SizeOf(trackMouseEvent);
		trackMouseEvent.dwFlags = QuasaVan.Tools.Win32.TrackEventFlags.TME_HOVER;
		trackMouseEvent.hWnd = handle;
		trackMouseEvent.dwHoverTime = Convert.ToUInt16(initialDelay);
		QuasaVan.Tools.Win32.WinApi.TrackMouseEvent(ref trackMouseEvent);
	}


	/// <summary>
	/// Writes reg and all its subkeys as a REGEDIT4 file that LoadRegistry can read; header lines
	/// end in "\n" while value lines use WriteLine's newline, and ReadLine accepts both. Any
	/// exception returns false.
	/// </summary>
	public static bool SerializeRegistry(string filename, RegistryKey reg)
	{
		StreamWriter sw = null;
		try
		{
			sw = File.CreateText(filename);
			sw.Write("REGEDIT4\n\n");
			sw.Write("[" + reg.Name + "]" + "\n");
			QuasaVan.Tools.Methods.SerializeRegistryLoop(sw, reg);
			sw.Close();
		}
		catch(Exception ex)
		{
			string strError = ex.Message;
			return false;
		}
		finally
		{
			if (sw != null)
				sw.Close();
		}

		return true;
	}

	/// <summary>
	/// Writes the current key's values, then recurses into each subkey behind a blank line and its
	/// full name in brackets. Only string and int values are written, as quoted strings and as
	/// eight lower-case hex digits (31 gives dword:0000001f); values of other types are left out.
	/// </summary>
	internal static void SerializeRegistryLoop(StreamWriter sw, RegistryKey reg)
	{
		string[] strValues = reg.GetValueNames();
		foreach(string strValue in strValues)
		{
			object objValue = reg.GetValue(strValue);
			if ( objValue.GetType() == typeof(string))
				sw.WriteLine(string.Format("\"{0}\"=\"{1}\"", strValue, QuasaVan.Tools.Methods.SerializeRegistryString((string)objValue)));
			else if (objValue.GetType() == typeof(int))
				sw.WriteLine(string.Format("\"{0}\"=dword:{1:x8}", strValue, (int)objValue));
		}

		string[] strSubKeys = reg.GetSubKeyNames();
		foreach (string strKey in strSubKeys)
		{
			RegistryKey regSub = reg.OpenSubKey(strKey);
			sw.Write("\n[" + regSub.Name + "]" + "\n");
			QuasaVan.Tools.Methods.SerializeRegistryLoop(sw, regSub);
			regSub.Close();
		}
	}

	/// <summary>
	/// Escapes backslashes, double quotes and single quotes with a backslash, so C:\a"b becomes
	/// C:\\a\"b.
	/// </summary>
	private static string SerializeRegistryString(string s)
	{
		string n = "";
		for(int i = 0; i < s.Length; i++)
		{
			if(s[i] == '\\')
				n += @"\\";
			else if(s[i] == '"')
				n += "\\\"";
			else if(s[i] == '\'')
				n += "\\'";
			else
				n += s.Substring(i, 1);
		}
		return n;
	}

	/// <summary>
	/// Sets the skin through a property named GalveVel when the form's type has one and the skin is
	/// not null, then shows the form modelessly.
	/// </summary>
	public static void Show(Form form, GalveVel s)
	{
		PropertyInfo prop = form.GetType().GetProperty("GalveVel");
		
		if ((prop != null) && (s != null))
			prop.SetValue(form, s, null);

		form.Show();
	}

	/// <summary>
	/// Same skin step as Show, then shows the form modally and returns the dialog result.
	/// </summary>
	public static DialogResult ShowDialog(Form form, GalveVel s)
	{
		PropertyInfo prop = form.GetType().GetProperty("GalveVel");
		
		if ((prop != null) && (s != null))
			prop.SetValue(form, s, null);

		return form.ShowDialog();;
	}

	/// <summary>
	/// Once i reaches 32768 its low 16 bits are read as a signed value, so 65535 gives -1 and 40000
	/// gives 40000 - 65536 = -25536; smaller values return unchanged.
	/// </summary>
	public static int SignExtend(int i)
	{
		if (i >= 32768)
		{
			i &= 0xFFFF;
			i -= 65536;
		}
		return i;
	}

	/// <summary>
	/// Reinterprets the 32 bits of ui as a signed int: values below 2^31 are unchanged, and larger
	/// ones lose the top bit and are shifted down by 2^31, so 0xFFFFFFFF gives 2147483647 -
	/// 2147483648 = -1.
	/// </summary>
	public static int UintToInt(uint ui)
	{
		// Check that int's highest bit is not set
		if (ui < 2147483648)
			return Convert.ToInt32(ui);

		ui &= 0x7FFFFFFF;	
		// Will be a positive integer at this point
		int i = Convert.ToInt32(ui);
		// Written as -2147483647 - 1 because 2147483648 does not fit in an int literal.
		return i + -2147483647 - 1;
	}
}
}
