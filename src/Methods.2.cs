/*
 * Static helpers shared by the UI and tools code, grouped around a few jobs: laying out and
 * painting controls, copying or mirroring directory trees under a set of flags, matching and
 * sizing files, fetching shell icons and display names through SHGetFileInfo, converting between
 * HSB and RGB, and moving registry keys to and from a REGEDIT4 text file. The registry reader and
 * writer are built as a pair: the writer's header layout and string escaping are what the reader
 * parses back. Dialog and form helpers apply a skin object by reflection to any public property
 * named "GalveVel", down through child controls. The one piece of shared state is the desktop
 * shell folder and its display name, cached in static fields on the first GetDesktopShellFolder
 * call. The rest is stateless, apart from the in-place sort of an ArrayList.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using QuasaVan.Tools.Win32;


namespace QuasaVan.Tools { 

	/// <summary>
	/// Every member is static, so the class is used without an instance; the constructor sets up
	/// nothing.
	/// </summary>
	public class Methods
	{
		public Methods()
		{

		}

		/// <summary>
		/// Function that generates a rectangle of a desired size that is
		/// centered within another rectangle
		/// </summary>
		/// <param name="r">The rectangle to center within</param>
		/// <param name="width">The desired width of the resulting rectangle</param>
		/// <param name="height">The desired height of the resulting rectangle</param>
		/// <returns>The centered rectangle</returns>
		public static Rectangle CenteredRect(Rectangle r, int width, int height) {
            // A dimension that fits is centered on that axis; one that does not fit is clamped to
            // r's size and keeps r's edge, so the result is never wider or taller than r. Example:
            // r = (10, 20, 100, 50), width 40, height 80 gives left = 10 + 60/2 = 40, height
            // clamped to 50, top 20, so the result is (40, 20, 40, 50).
            int top = r.Top;
            int left = r.Left;

            // Center horizontally
            if (width < r.Width) {
                // Integer division drops the odd pixel. With r.Width 100 and width 41, the left
                // gap is 29 and the right gap is 30.
                left = r.Left + (r.Width - width) / 2;
            }
            else {
                width = r.Width;
            }

            // Center vertically
            if (height < r.Height) {
                top = r.Top + (r.Height - height) / 2;
            }
            else {
                height = r.Height;
            }

            return new Rectangle(left, top, width, height);
        }

		public static bool CloneDirectory(string srcDir, string destDir, out string error) {
            // Mirrors srcDir into destDir. It creates the destination, recurses into subfolders,
            // overwrites existing files and removes destination entries that have no source
            // counterpart. ThrowExceptions is not set, so failures come back as false with a
            // message in error.
            CopyFlags flags = CopyFlags.CreateDirectory | CopyFlags.IncludeSubDirs |
                CopyFlags.OverwriteExistingFiles | CopyFlags.DeleteOrphanDestFiles;
            return CopyDirectory(srcDir, destDir, flags, out error);
        }

        /// <summary>
        /// Copy a directory and its contents
        /// </summary>
        /// <param name="srcDir">Source directory</param>
        /// <param name="destDir">Destination directory</param>
        /// <param name="flags">Copy directory flags</param>
        /// <param name="error">Error string in the event of failure</param>
        /// <returns>true if the directory copy succeeded, false otherwise</returns>
        public static bool CopyDirectory(string srcDir, string destDir, 
            CopyFlags flags, out string error) {
            // Initialize flags
            bool fCreate = (flags & CopyFlags.CreateDirectory) == CopyFlags.CreateDirectory;
            // Each flag is decoded once here. The same flags value is passed unchanged to every
            // recursive call, so all levels of the tree follow the same rules.
            bool fIgnorePerm = (flags & CopyFlags.IgnorePermissionErrors) == CopyFlags.IgnorePermissionErrors;
            bool fIgnoreReadOnly = (flags & CopyFlags.IgnoreReadOnly) == CopyFlags.IgnoreReadOnly;
            bool fIgnoreHidden = (flags & CopyFlags.IgnoreHidden) == CopyFlags.IgnoreHidden;
            bool fIgnoreSystem = (flags & CopyFlags.IgnoreSystem) == CopyFlags.IgnoreSystem;
            bool fIncludeSubDirs = (flags & CopyFlags.IncludeSubDirs) == CopyFlags.IncludeSubDirs;
            bool fThrow = (flags & CopyFlags.ThrowExceptions) == CopyFlags.ThrowExceptions;
            bool fOverwrite = (flags & CopyFlags.OverwriteExistingFiles) == CopyFlags.OverwriteExistingFiles;
            bool fDelOrphans = (flags & CopyFlags.DeleteOrphanDestFiles) == CopyFlags.DeleteOrphanDestFiles;

            // Initialize source and destination directory info
            DirectoryInfo srcDirInfo = new DirectoryInfo(srcDir);
            // A missing source is reported before anything is created or copied at the
            // destination.
            if (!srcDirInfo.Exists) {
                error = "Source directory not found: " + srcDirInfo.FullName;
                if (fThrow) {
                    throw new DirectoryNotFoundException(error);
                }
                return false;
            }

            DirectoryInfo destDirInfo = new DirectoryInfo(destDir);
            if (!destDirInfo.Exists) {
                if (fCreate) {
                    // The message is assigned before Create runs, so the out parameter already
                    // holds it when the catch returns false. In throw mode the exception from
                    // Create propagates as it is.
                    error = "Failed to create directory: " + destDirInfo.FullName;
                    if (fThrow) {
                        destDirInfo.Create();
                    }
                    else {
                        try {
                            destDirInfo.Create();
                        }
                        catch {
                            return false;
                        }
                    }
                }
                else {
                    error = "Destination directory not found: " + destDirInfo.FullName;
                    if (fThrow) {
                        throw new DirectoryNotFoundException(error);
                    }
                    return false;
                }
            }

            // Copy all files to destination directory
            FileInfo[] srcFiles = srcDirInfo.GetFiles();
            // Ensures exactly one trailing backslash, so each file name can be appended directly
            // to form the destination path.
            string destFullPath = destDirInfo.FullName;
            if (!destFullPath.EndsWith(@"\")) {
                destFullPath = destFullPath + @"\";
            }

            // Only files directly in this directory are handled here; subdirectories come later. A
            // file is skipped if any enabled attribute filter matches it, tested in the order
            // read-only, hidden, system.
            foreach (FileInfo fi in srcFiles) {
                // Check if we should exclude this record
                FileAttributes attribs = fi.Attributes;
                if (fIgnoreReadOnly && (attribs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                    continue;
                }
                else if (fIgnoreHidden && (attribs & FileAttributes.Hidden) == FileAttributes.Hidden) {
                    continue;
                }
                else if (fIgnoreSystem && (attribs & FileAttributes.System) == FileAttributes.System) {
                    continue;
                }
                
                // Copy the file
                string destFilePath = destFullPath + fi.Name;
                try {
                    // Without OverwriteExistingFiles, copying onto an existing file throws. That
                    // exception falls into the general catch below and fails the whole copy, not
                    // just this file.
                    fi.CopyTo(destFilePath, fOverwrite);
                }
                catch (UnauthorizedAccessException ex) {
                    // Insufficient permissions to access requested file
                    error = "Insufficient permissions to access: " + fi.FullName;
                    // With IgnorePermissionErrors, the file is skipped and the loop continues. The
                    // message left in error is replaced by null if the whole copy later succeeds.
                    if (!fIgnorePerm) {
                        if (fThrow) {
                            throw ex;
                        }
                        else {
                            return false;
                        }
                    }
                }
                catch (Exception ex) {
                    // All other failures
                    error = "Error copying file: " + fi.FullName;
                    if (fThrow) {
                        throw ex;
                    }
                    else {
                        return false;
                    }
                }
            }

            // Check for orphaned destination files
            if (fDelOrphans) {
                // Orphan detection compares names relative to each directory's FullName. Files
                // skipped by the attribute filters are still listed on the source side, so an
                // existing destination copy of them is kept rather than deleted.
                string[] files1 = System.IO.Directory.GetFiles(srcDirInfo.FullName);
                string[] files2 = System.IO.Directory.GetFiles(destDirInfo.FullName);
                
                // Convert absolute to relative file paths
                for (int x = 0; x < files1.Length; x++) {
                    files1[x] = files1[x].Substring(srcDirInfo.FullName.Length + 1);
                }

                for (int x = 0; x < files2.Length; x++) {
                    files2[x] = files2[x].Substring(destDirInfo.FullName.Length + 1);
                }

                // Remove any orphaned files in destination directory
                foreach (string path in files2) {
                    // The lookup is a linear search with string equality, once for each
                    // destination name. Any destination file whose name has no exact match in the
                    // source list is deleted.
                    if (Array.IndexOf(files1, path) < 0) {
                        FileInfo fi = new FileInfo(destDirInfo.FullName + @"\" + path);
                        try {
                            fi.Delete();
                        }
                        catch (Exception ex) {
                            error = "Cannot delete file: " + fi.FullName;
                            if (fThrow) {
                                throw ex;
                            }
                            else {
                                return false;
                            }
                        }
                    }
                }

                // Recurse over sub-directories
                if (fIncludeSubDirs) {
                    // Orphaned destination subdirectories are removed with their whole contents,
                    // but only when subdirectories are part of the copy. This runs before the
                    // recursion below, so a matching subdirectory is never deleted and then
                    // recreated.
                    string[] dirs1 = System.IO.Directory.GetDirectories(srcDirInfo.FullName);
                    string[] dirs2 = System.IO.Directory.GetDirectories(destDirInfo.FullName);

                    // Convert absolute to relative directory paths
                    for (int x = 0; x < dirs1.Length; x++) {
                        dirs1[x] = dirs1[x].Substring(srcDirInfo.FullName.Length + 1);
                    }

                    for (int x = 0; x < dirs2.Length; x++) {
                        dirs2[x] = dirs2[x].Substring(destDirInfo.FullName.Length + 1);
                    }

                    // Remove any orphaned directories in destination directory
                    foreach (string path in dirs2) {
                        if (Array.IndexOf(dirs1, path) < 0) {
                            DirectoryInfo di = new DirectoryInfo(destDirInfo.FullName + @"\" + path);
                            try {
                                di.Delete(true);
                            }
                            catch (Exception ex) {
                                error = "Cannot delete directory: " + di.FullName;
                                if (fThrow) {
                                    throw ex;
                                }
                                else {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            // Copy all sub-directories
            if (fIncludeSubDirs) {
                // The destination path is formed from the strings passed in, not from FullName.
                // Example: srcDir "C:\a", destDir "D:\b" and subdirectory "C:\a\x" give newDest
                // "D:\b\x". The recursive call creates that directory itself when CreateDirectory
                // is set.
                string[] subDirs = System.IO.Directory.GetDirectories(srcDir);
                foreach (string path in subDirs) {
                    string newDest = destDir + path.Substring(srcDir.Length);
                    // The walk stops at the first subdirectory that fails. The error set by that
                    // deeper call is what the caller receives.
                    if (!CopyDirectory(path, newDest, flags, out error)) {
                        return false;
                    }
                }
            }

            // Success clears any message left over from ignored permission errors.
            error = null;
            return true;
        }

        /// <summary>
        /// Draw a standard 3D-border on the control
        /// </summary>
        public static void Draw3DBorder(Control c, Graphics g) {
            // Paints a two-pixel sunken frame inside the client area. The top and left edges get
            // ControlDark outside and ControlDarkDark inside. The bottom and right edges get white
            // outside and a lightened BackColor inside. Right and Bottom are exclusive, so the
            // outermost drawn column and row are right - 1 and bottom - 1.
            int top = c.ClientRectangle.Top;
            int bottom = c.ClientRectangle.Bottom;
            int left = c.ClientRectangle.Left;
            int right = c.ClientRectangle.Right;

            // Draw borders around control
            g.DrawLine(Pens.White, left, bottom - 1, right - 1, bottom - 1);
            g.DrawLine(Pens.White, right - 1, top, right - 1, bottom - 1);

            // Pens created here are disposed after their two lines. The stock Pens.White is shared
            // and is not disposed.
            Pen newPen = new Pen(SystemColors.ControlDarkDark);
            g.DrawLine(newPen, left + 1, top + 1, right - 3, top + 1);
            g.DrawLine(newPen, left + 1, top + 1, left+ 1, bottom - 3);
            newPen.Dispose();

            newPen = new Pen(SystemColors.ControlDark);
            g.DrawLine(newPen, left, top, right - 2, top);
            g.DrawLine(newPen, left, top, left, bottom - 2);
            newPen.Dispose();

            newPen = new Pen(ControlPaint.Light(c.BackColor));
            g.DrawLine(newPen, left + 1, bottom - 2, right - 2, bottom - 2);
            g.DrawLine(newPen, right - 2, top + 1, right - 2, bottom - 2);
            newPen.Dispose();
        }

        public static void DrawSingleBorder(Control c, Graphics g) {
            int top = c.ClientRectangle.Top;
            // DrawRectangle paints an outline that covers width + 1 by height + 1 pixels, so one
            // is subtracted to keep the black frame inside the client area.
            int width = c.ClientRectangle.Width - 1;
            int left = c.ClientRectangle.Left;
            int height = c.ClientRectangle.Height - 1;

            g.DrawRectangle(Pens.Black, left, top, width, height);
        }

		/// <summary>
		/// Match a file name to the specified template
		/// </summary>
		/// <param name="strFileName">The filename to match</param>
		/// <param name="strTemplate">The template to match the filename to.
		/// This sting uses wildcards like "*" and "?"</param>
		/// <returns>True if the filename matches, false if it does not</returns>
		public static bool FileNameMatch(string strFileName, string strTemplate) {
            // Case-sensitive matcher that works like the old DOS wildcards. The name part (before
            // the last period) and the extension part are matched separately. A "*" in the name
            // part ignores the rest of the name part on both sides. A "*" in the extension accepts
            // whatever follows. "?" must consume exactly one character. Either string being empty
            // returns false.
            int nFile = 0;
            int nTemp = 0;
            int nLenFile = strFileName.Length;
            int nLenTemp = strTemplate.Length;
            
            if (nLenFile == 0 || nLenTemp == 0) {
                return false;
            }

            int nLastPeriodFile = strFileName.LastIndexOf('.');

            // Append a . the end of the file name or template 
            // if there is not one already there, so our hard coded * check wont fail
            if (nLastPeriodFile < 0) {
                strFileName += '.';
                // Post-increment: the new period's index is the old length, and the length grows
                // by one to count it. For example, "README" (length 6) becomes "README." with the
                // period at 6 and length 7.
                nLastPeriodFile = nLenFile++;
            }

            int nLastPeriodTemp = strTemplate.LastIndexOf('.');
            if (nLastPeriodTemp < 0) {
                strTemplate += '.';
                // With this appended period, a template of "*" only matches names without an
                // extension. "*" against "a.txt" fails at the extension check below, while "*.*"
                // accepts it.
                nLastPeriodTemp = nLenTemp++;
            }

            while (nTemp < nLastPeriodTemp) {
                char chTemp = strTemplate[nTemp];

                if (chTemp == '*') {
                    // Jumping straight to both periods means any template characters after "*" in
                    // the name part are never compared. "a*b.txt" behaves like "a*.txt".
                    nFile = nLastPeriodFile;  // jump to the last period in the file name
                    nTemp = nLastPeriodTemp;  // jump to the last period in the template
                    break;
                }

                if (nFile >= nLenFile) {
                    return false;
                }

                char chFile = strFileName[nFile];

                if (chTemp == '?') {
                    // "?" may not consume the file's last period. Example: "?.txt" against
                    // "ab.txt" matches "a", then fails below because "b" is left before the
                    // period.
                    if (nFile >= nLastPeriodFile) {
                        return false;
                    }
                    nFile++;
                    nTemp++;
                }
                else if (chFile.Equals(chTemp)) {
                    nFile++;
                    nTemp++;
                }
                else {
                    return false;
                }
            }

            // Check the end of the file names to be sure that a ".ext" match occured
            if (nFile < nLastPeriodFile) {
                // No match, the file name has more before the period than the template
                return false;
            }

            // get past the "." in both filename and template and see if there are more chars
            nFile++;  
            nTemp++;
            // If the file still has extension characters but the template has nothing after its
            // period, the two cannot match.
            if (nFile < nLenFile && nTemp >= nLenTemp) {
                return false;
            }

            while (nTemp < nLenTemp) {
                char chTemp = strTemplate[nTemp];
                // A "*" anywhere in the extension accepts the rest at once. Template characters
                // after it are not checked.
                if (chTemp == '*') {
                    return true;
                }

                if (nFile >= nLenFile) {
                    return false;
                }

                char chFile = strFileName[nFile];

                if (chTemp == '?') {
                    nFile++;
                    nTemp++;
                }
                else if (chFile.Equals(chTemp)) {
                    nFile++;
                    nTemp++;
                }
                else {
                    return false;
                }
            }

            // Unconsumed extension characters mean the template's extension was shorter, so "a.t"
            // does not match "a.txt".
            if (nFile < nLenFile) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Formats a file size in a more user-readable form
        /// </summary>
        /// <param name="l">File size</param>
        /// <returns>A user friendly size</returns>
        public static string FormatFileSize(long l) {
            // Three ranges. Below 1024 the count is shown with no unit. Below 1 MiB it is rounded
            // to whole kilobytes. Above that it is shown in megabytes with one decimal, using the
            // current culture's decimal separator.
            string result = "";
            double ld = Convert.ToDouble(l);

            if (l < 1024) {
                result = l.ToString();
            }
            else if (l < 1048576) {
                // Adding 512 rounds to the nearest kilobyte: 1535 gives 1 ("1K") and 1536 gives 2
                // ("2K"). The top of the range, 1048575, shows as "1024K".
                l = (l + 512) / 1024;
                result = l.ToString() + "K";
            }
            else {
                ld = ld/(1024.0*1024.0);
                // Example: 1572864 bytes is 1.5 MiB, shown as "1.5M".
                result = ld.ToString("F01") + "M";
            }

            return result;
        }

		/// <summary>
		/// Retrieves a small shell icon given a file path
		/// </summary>
		/// <param name="fi">The file to retrieve the icon for</param>
		public static Icon GetSmallIcon(FileInfo fi) {
            // The FileInfo overload passes the file's attributes with SHGFI_USEFILEATTRIBUTES, so
            // the icon is chosen from the name and attributes without the shell opening the file.
            return GetIcon(fi, ShellFileInfoFlags.SHGFI_SMALLICON);
        }

        public static Icon GetSmallIcon(string strFilename) {
            return GetIcon(strFilename, ShellFileInfoFlags.SHGFI_SMALLICON);
        }

		public static Icon GetSmallIcon(IntPtr pidl) {
			// A zero pidl returns null without calling the shell.
			if (pidl == IntPtr.Zero) {
				return null;
			}

			return GetIcon(pidl, ShellFileInfoFlags.SHGFI_SMALLICON);
		}

		public static Icon GetLargelIcon(FileInfo fi) {
            return GetIcon(fi, ShellFileInfoFlags.SHGFI_LARGEICON);
        }

        public static Icon GetLargelIcon(string strFilename) {
            return GetIcon(strFilename, ShellFileInfoFlags.SHGFI_LARGEICON);
        }

		public static Icon GetLargelIcon(IntPtr pidl) {

			if (pidl == IntPtr.Zero) {
				return null;
			}

			return GetIcon(pidl, ShellFileInfoFlags.SHGFI_LARGEICON);
		}

		/// <summary>
		/// Returns the name of the machines default printer
		/// </summary>
		/// <returns>Default printer's name</returns>
		public static string GetDefaultPrinterName() {
			// The buffer holds 256 characters, and size passes that capacity to the API by
			// reference. Only the text the builder holds afterwards is returned.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
			int size = 256;
			WinApi.GetDefaultPrinter(sb, ref size);

			return sb.ToString();
		}

		public static IShellFolder GetDesktopShellFolder() {
            // The first call fills both cached fields: the desktop IShellFolder and its display
            // name, looked up from the desktop's pidl. Later calls return the cached folder with
            // no shell calls.
            if (_desktopFolder == null) {
				IntPtr pidl = IntPtr.Zero;
				WinApi.SHGetDesktopFolder(out _desktopFolder);
				WinApi.SHGetSpecialFolderLocation(IntPtr.Zero, ShellSpecialFolders.CSIDL_DESKTOP, out pidl);
				_desktopFolderName = GetDisplayName(pidl);
            }
            
            return _desktopFolder;
        }
        
        /// <summary>
        /// Returns the byte total found so far, stopping early once it passes lMaxSize. fLarger
        /// then tells the caller the true size is larger than the returned figure. Example:
        /// lMaxSize 100 with files of 60 and 50 bytes returns 110 with fLarger true. Unreadable
        /// folders add nothing, and exceptions are swallowed.
        /// </summary>
        public static long GetFolderSize(string strFolder, long lMaxSize, bool fIncludeSubFolders, out bool fLarger) {
            long size = 0;
            fLarger = false;

            try {
                DirectoryInfo di = new DirectoryInfo(strFolder);
                GetDirSize(di, ref size, lMaxSize, fIncludeSubFolders, ref fLarger);
            }
            catch {
            }

            return size;
        }

        /// <summary>
        /// Adds this directory's files first, then walks subdirectories depth first, sharing one
        /// running total through size. The limit test is strictly greater than, so a total equal to
        /// max does not set fLarger. A failure listing files still lets the subdirectory walk run.
        /// </summary>
        private static void GetDirSize(DirectoryInfo di, ref long size, long max, 
            bool include, ref bool fLarger) {

            try {
                FileInfo[] files = di.GetFiles();
                foreach (FileInfo fi in files) {
                    // Add the file size and stop once the maximum is exceeded
                    size = size + fi.Length;
                    if (size > max) {
                        fLarger = true;
                        return;
                    }
                }
            }
            catch {
            }

            // Calculate size of the sub-directories
            if (!include) {
                return;
            }

            try {
                DirectoryInfo[] dirs = di.GetDirectories();
                foreach (DirectoryInfo dir in dirs) {
                    // Every level below the first always includes subfolders. The walk stops as
                    // soon as any branch has set fLarger.
                    GetDirSize(dir, ref size, max, true, ref fLarger);
                    if (fLarger) {
                        return;
                    }
                }
            }
            catch {
            }
        }

		/// <summary>
		/// Retrieves the displayed name of a given pidl
		/// </summary>
		public static string GetDisplayName(IntPtr pidl) {
			SHFILEINFO finfo = new SHFILEINFO();
			int sizeFinfo = Marshal.SizeOf(finfo);
			// SHGFI_PIDL makes SHGetFileInfo read its first argument as an item ID list rather
			// than a path. Any exception gives an empty string.
			ShellFileInfoFlags uFlags = ShellFileInfoFlags.SHGFI_DISPLAYNAME | ShellFileInfoFlags.SHGFI_PIDL;

			try {
				WinApi.SHGetFileInfo(pidl, 0, out finfo, sizeFinfo, uFlags);
				return finfo.szDisplayName;
			}
			catch {
				return "";
			}
		}

		private static Icon GetIcon(FileInfo fi, ShellFileInfoFlags sizeFlag) {
			SHFILEINFO finfo = new SHFILEINFO();
			int sizeFinfo = Marshal.SizeOf(finfo);
			ShellFileInfoFlags uFlags = ShellFileInfoFlags.SHGFI_ICON | 
				ShellFileInfoFlags.SHGFI_USEFILEATTRIBUTES | sizeFlag;
			
			try {
                WinApi.SHGetFileInfo(fi.FullName, (int)fi.Attributes, out finfo, sizeFinfo, uFlags);
                // Icon.FromHandle does not take ownership of the handle, so the icon is cloned
                // into a managed copy before the shell's handle is destroyed. If any step throws,
                // the method returns null.
                Icon icon = (Icon) Icon.FromHandle(finfo.hIcon).Clone();
                DestroyIcon(finfo.hIcon);
                return icon;
            }
			catch {
				return null;
			}
		}

        private static Icon GetIcon(string strFilename, ShellFileInfoFlags sizeFlag) {
            SHFILEINFO finfo = new SHFILEINFO();
            int sizeFinfo = System.Runtime.InteropServices.Marshal.SizeOf(finfo);
            // Unlike the FileInfo overload, no USEFILEATTRIBUTES flag is set, so the shell looks
            // up the real item at strFilename.
            ShellFileInfoFlags uFlags = ShellFileInfoFlags.SHGFI_ICON | sizeFlag;

            try {
				WinApi.SHGetFileInfo(strFilename, 0, out finfo, sizeFinfo, uFlags);
                Icon icon = (Icon) Icon.FromHandle(finfo.hIcon).Clone();
                DestroyIcon(finfo.hIcon);
                return icon;
            }
            catch {
                return null;
            }
        }

		/// <summary>
		/// Retrieves an icon of the given size for a given pidl
		/// </summary>
		private static Icon GetIcon(IntPtr pidl, ShellFileInfoFlags sizeFlag) {
			SHFILEINFO finfo = new SHFILEINFO();
			int sizeFinfo = Marshal.SizeOf(finfo);
			ShellFileInfoFlags uFlags = ShellFileInfoFlags.SHGFI_ICON |
				ShellFileInfoFlags.SHGFI_PIDL | sizeFlag;
			
			try {
                WinApi.SHGetFileInfo(pidl, 0, out finfo, sizeFinfo, uFlags);
                Icon icon = (Icon) Icon.FromHandle(finfo.hIcon).Clone();
                DestroyIcon(finfo.hIcon);
                return icon;
			}
			catch {
				return null;
			}
		}

        /// <summary>
        /// Converts an HSB color to an RGB color
        /// </summary>
        /// <param name="h">Hue value (0-360)</param>
        /// <param name="s">Saturation value (0-100)</param>
        /// <param name="l">Luminescence value (0-100)</param>
        /// <returns>RGB value</returns>
        public static Color HsbToColor(float h, float s, float l) {
            // Thin wrapper over HsbToRgb. Color.FromArgb throws if a channel leaves 0-255, which
            // can happen when inputs exceed their documented ranges.
            int r;
            int g;
            int b;

            HsbToRgb(h, s, l, out r, out g, out b);
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Converts HSB values to RGB values
        /// </summary>
        /// <param name="h">Hue value (0-360)</param>
        /// <param name="s">Saturation value (0-100)</param>
        /// <param name="l">Luminescence value (0-100)</param>
        public static void HsbToRgb(float h, float s, float l, 
            out int r, out int g, out int b) {

            r = 0;
            g = 0;
            b = 0;

            double hue = h;
            double saturation = s;
            double luminescence = l;

            // Reduce values to 0-1 scale
            hue /= 360.0;
            saturation /= 100.0;
            luminescence /= 100.0;

            if (saturation > 0) {
                // This is the six-sector HSV conversion. i picks the 60-degree sector and f is the
                // position within it. v1 is the channel minimum, v2 falls and v3 rises across the
                // sector. Example: h 120, s 100, l 100 gives t = 2, i = 2 and f = 0, so v1 = v3 =
                // 0 and the result is (0, 255, 0).
                double t = hue * 6;
                int i = Convert.ToInt32(Math.Floor(t));
                float f = (float) t - i;
                float v1 = (float) (luminescence * (1.0 - saturation));
                float v2 = (float) (luminescence * (1.0 - (saturation * f)));
                float v3 = (float) (luminescence * (1.0 - (saturation * (1.0f - f))));

                // A hue of exactly 360 gives t = 6, which wraps to sector 0 and so to the same
                // color as hue 0.
                if (i >= 6) {
                    i = 0;
                }

                // Adding 0.5 before the int cast rounds to the nearest value for non-negative
                // results. A negative hue gives an i that matches no case, so r, g and b stay at
                // 0.
                switch (i) {
                    case 0: {
                        r = (int)(luminescence * 255.0 + 0.5);
                        g = (int)(v3 * 255.0f + 0.5f);
                        b = (int)(v1 * 255.0f + 0.5f);
                        break;
                    }

                    case 1: {
                        r = (int)(v2 * 255.0f + 0.5f);
                        g = (int)(luminescence * 255.0 + 0.5);
                        b = (int)(v1 * 255.0f + 0.5f);
                        break;
                    }

                    case 2: {
                        r = (int)(v1 * 255.0f + 0.5f);
                        g = (int)(luminescence * 255.0 + 0.5);
                        b = (int)(v3 * 255.0f + 0.5f);
                        break;
                    }

                    case 3: {
                        r = (int)(v1 * 255.0f + 0.5f);
                        g = (int)(v2 * 255.0f + 0.5f);
                        b = (int)(luminescence * 255.0 + 0.5);
                        break;
                    }

                    case 4: {
                        r = (int)(v3 * 255.0f + 0.5f);
                        g = (int)(v1 * 255.0f + 0.5f);
                        b = (int)(luminescence * 255.0 + 0.5);
                        break;
                    }

                    case 5: {
                        r = (int)(luminescence * 255.0 + 0.5);
                        g = (int)(v1 * 255.0f + 0.5f);
                        b = (int)(v2 * 255.0f + 0.5f);
                        break;
                    }
                }
            }
            else {
                // Zero saturation is a grey. Convert.ToInt32 rounds halves to even, so l = 50
                // gives 127.5, which becomes 128.
                r = Convert.ToInt32(luminescence * 255.0);
                b = r;
                g = r;
            }
        }

        /// <summary>
        /// Converts an HSB color to an RGB color
        /// </summary>
        /// <param name="h">Hue value (0-360)</param>
        /// <param name="s">Saturation value (0-100)</param>
        /// <param name="l">Luminescence value (0-100)</param>
        /// <returns>RGB value</returns>
        public static Color HsbToColor(int h, int s, int l) {
            int r;
            int g;
            int b;

            // The ints widen implicitly to the float overload of HsbToRgb, so both HsbToColor
            // overloads share one conversion.
            HsbToRgb(h, s, l, out r, out g, out b);
            return Color.FromArgb(r, g, b);
        }

        public static Image IconToImage(Icon icon) {
            if (icon == null) {
                return null;
            }

            // FromHicon builds a new Bitmap from the icon's handle. The caller owns the returned
            // bitmap, and a null icon gives null.
            Bitmap bitmap = Bitmap.FromHicon(icon.Handle);
            return bitmap;
        }

		/// <summary>
		/// Loads an image strip from an assembly resource into an image list
		/// </summary>
		public static ImageList LoadImageStrip(Type assemblyType, string imageName, int imageWidth, 
			bool setTransparency, Color transparentColor) {

			ImageList imageList = new ImageList();
			
			// Load the assembly
			Assembly asm = Assembly.GetAssembly(assemblyType);
			// imageName must be the full manifest resource name. An unknown name gives a null
			// stream, and constructing the Bitmap from it then throws.
			Stream imageStream = asm.GetManifestResourceStream(imageName);
			Bitmap bitmap = new Bitmap(imageStream);

			// Initialize the image list
			imageList.ImageSize = new Size(imageWidth, bitmap.Height);
			if (setTransparency) {
				// Transparency is applied to the bitmap before AddStrip, so the images copied into
				// the list already carry it.
				bitmap.MakeTransparent(transparentColor);
			}		

			// Create the toolbar icons
			imageList.Images.AddStrip(bitmap);

			return imageList;
		}

        /// <summary>
        /// Load and import a serialized registry file
        /// </summary>
        /// <param name="filename">The serialized registry file</param>
        /// <returns>True if successful, otherwise false</returns>
        public static bool LoadRegistry(string filename) {
            // Open the file and check for its format
            // Note:  Only supporting Windows 4, version 4
            StreamReader sr = null;
            // Imports the format SerializeRegistry writes. The first line must be exactly
            // "REGEDIT4". Each "[path]" header creates the key path under one of five roots, and
            // quoted value lines after it are written as DWORD or string values. Any exception
            // returns false, and keys and values written before the failure remain.
            try {
                sr = File.OpenText(filename);
                string s;
                int index;

                // Check the format of the file for compatibility
                if ((s = sr.ReadLine()) == null || !s.Equals("REGEDIT4")) {
                    return false;
                }
                else {
                    // Read through the file and import the registry
                    while ((s != null && s.StartsWith("[")) || (s = sr.ReadLine()) != null) {
                        // Look for a section 
                        if (s.StartsWith("[")) {
                            // Create a directory, starting at the root
                            s = s.Substring(1, s.Length - 2) + @"\";
                            // The brackets are stripped and a backslash appended.
                            // "[HKEY_CURRENT_USER\Software\Foo]" becomes
                            // "HKEY_CURRENT_USER\Software\Foo\", and the upper-cased first segment
                            // picks the root, so root names match regardless of case.
                            string tokBuf = s.Substring(0, s.IndexOf(@"\")).ToUpper();
                            RegistryKey currReg;

                            // Root key specifier
                            if (tokBuf.Equals("HKEY_CURRENT_USER")) {
                                currReg = Registry.CurrentUser;
                            }
                            else if (tokBuf.Equals("HKEY_CURRENT_CONFIG")) {
                                currReg = Registry.CurrentConfig;
                            }
                            else if (tokBuf.Equals("HKEY_CLASSES_ROOT")) {
                                currReg = Registry.ClassesRoot;
                            }
                            else if (tokBuf.Equals("HKEY_LOCAL_MACHINE")) {
                                currReg = Registry.LocalMachine;
                            }
                            else if (tokBuf.Equals("HKEY_USERS")) {
                                currReg = Registry.Users;
                            }
                            else {
                                // Unknown root key, most likely corrupt file
                                sr.Close();
                                return false;
                            }

                            // The root and its backslash are dropped. Each loop pass then creates
                            // one level and closes its parent. Example: "Software\Foo\" creates
                            // "Software", continues with "Foo\", creates "Foo", and stops because
                            // that backslash was the last character.
                            s = s.Substring(s.IndexOf('\\') + 1);
                            while ((index = s.IndexOf('\\')) >= 0) {
                                // Continue loop to create the entire directory
                                RegistryKey oldctx = currReg;
                                currReg = currReg.CreateSubKey(s.Substring(0, index));
                                oldctx.Close();

                                if (s.Length <= (index + 1)) {
                                    // Reached end of the sub-key path
                                    break;
                                }
                                s = s.Substring(index + 1);
                            }

                            // Add all coresponding key values to registry, until next section "["
                            while ((s = sr.ReadLine()) != null && s.StartsWith("\"")) {
                                // Retrieve the keyname and value
                                index = s.IndexOf("\"=");
                                // A value line has the form "name"=value. The name lies between
                                // the opening quote and the first "\"=", and the value is
                                // everything after the "=".
                                string keyName = s.Substring(1, index - 1);
                                string keyValue = s.Substring(index + 2).Trim();

                                // DWORD data is parsed as hex. "dword:0000001f" gives 31, and
                                // "ffffffff" gives -1, which matches how SerializeRegistryLoop
                                // writes negative values.
                                if (keyValue.ToLower().StartsWith("dword:")) {
                                    // DWORD registry entry
                                    Int32 value = Int32.Parse(keyValue.Substring(keyValue.IndexOf("dword:") + 6),
                                        System.Globalization.NumberStyles.HexNumber);
                                    currReg.SetValue(keyName, value);
                                }
                                else if (keyValue.StartsWith("\"")) {
                                    // String registry entry
                                    keyValue = keyValue.Substring(1, keyValue.Length - 2);
                                    keyValue = keyValue.Replace(@"\\", @"\");
                                    keyValue = keyValue.Replace("\\\"", "\"");
                                    keyValue = keyValue.Replace(@"\'", "'");

                                    currReg.SetValue(keyName, keyValue);
                                }
                            }

                            // Close the directory 
                            currReg.Close();
                        }
                    }

                    // Finished, Close the file
                    sr.Close();
                }
            }
            catch (Exception e) {
                string error = e.Message;
                return false;
            }
            finally {
                if (sr != null) {
                    sr.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Each overload fills only the fields it takes. ShowMessageBox shows the box modally and
        /// disposes it afterwards. Overloads without a skin pass null, so no skin property is set.
        /// </summary>
        public static DialogResult MessageBox(string msg) {
            FormMessageBox m = new FormMessageBox();
            m.Message = msg;
            return ShowMessageBox(m, null);
        }

        public static DialogResult MessageBox(string msg, GalveVel skin) {
            FormMessageBox m = new FormMessageBox();
            m.Message = msg;
            return ShowMessageBox(m, skin);
        }

        public static DialogResult MessageBox(string msg, string title, GalveVel skin) {
            FormMessageBox m = new FormMessageBox();
            m.Message = msg;
            m.Title = title;
            return ShowMessageBox(m, skin);
        }

        private static DialogResult ShowMessageBox(FormMessageBox m, GalveVel skin) {
            try {
                // The finally disposes the form even if showing it throws, so no overload has to
                // clean up itself.
                return Methods.ShowDialog(m, skin);
            }
            finally {
                m.Dispose();
            }
        }

        public static DialogResult MessageBox(string msg, string title, MessageBoxButtons buttons, 
            GalveVel skin) {
            FormMessageBox m = new FormMessageBox();
            m.Message = msg;
            m.Title = title;
            m.MessageBoxButtons = buttons;
            return ShowMessageBox(m, skin);
        }

        public static DialogResult MessageBox(string msg, string title, MessageBoxButtons buttons, 
            MessageBoxIcon icon, GalveVel skin) {
            FormMessageBox m = new FormMessageBox();
            m.Message = msg;
            m.Title = title;
            m.MessageBoxButtons = buttons;
            m.MessageBoxIcon = icon;
            return ShowMessageBox(m, skin);
        }

        public static DialogResult MessageBox(string msg, string title, MessageBoxButtons buttons, 
            MessageBoxIcon icon, MessageBoxDefaultButton button, GalveVel skin) {
            FormMessageBox m = new FormMessageBox();
            m.Message = msg;
            m.Title = title;
            m.MessageBoxButtons = buttons;
            m.MessageBoxIcon = icon;
            m.MessageBoxDefaultButton = button;
            return ShowMessageBox(m, skin);
        }

        /// <summary>
        /// Walks every descendant control depth first. Any control whose type has a public property
        /// named "GalveVel" gets s assigned by reflection. ctl itself is not assigned, only the
        /// controls under it, and a null skin leaves everything unchanged.
        /// </summary>
        public static void PropogateSkin(Control ctl, GalveVel s) {
            if (s == null) {
                return;
            }

            // Set the GalveVel property on all child controls
            IEnumerator e = ctl.Controls.GetEnumerator();
            while (e.MoveNext()) {
                Control c = (Control) e.Current;
                Type t = c.GetType();
                PropertyInfo p = t.GetProperty("GalveVel");
                if (p != null) {
                    p.SetValue(c, s, null);
                }

                // Recurse over child properties
                PropogateSkin(c, s);
            }
        }

        /// <summary>
        /// Sorts the whole list in place, using case-insensitive comparison when no comparer is
        /// given. An empty list gives the range 0..-1, which falls through to SelectionSort and
        /// does nothing.
        /// </summary>
        public static void QuickSort(ArrayList al, IComparer comp) {
            if (comp == null) {
                comp = new CaseInsensitiveComparer();
            }

            QuickSort(al, 0, al.Count - 1, comp);
        }

        /// <summary>
        /// The range is inclusive. Fewer than eleven elements (end - beg &lt; 10) use selection
        /// sort. The pivot's own slot is excluded from both halves, and a half that ends up empty
        /// (end below beg) reaches SelectionSort as a no-op.
        /// </summary>
        private static void QuickSort(ArrayList al, int beg, int end, IComparer comp) {
            if (beg == end) {
                return;
            }

            if ((end - beg) < 10) {
                SelectionSort(al, beg, end, comp);
                return;
            }

            int pivot = QuickSortPivot(al, beg, end, comp);
            QuickSort(al, beg, pivot - 1, comp);
            QuickSort(al, pivot + 1, end, comp);
        }

        /// <summary>
        /// Hoare-style partition around the first element's value. The first scan is bounded by
        /// end. After each swap, the element just moved into j is greater than val and stops the
        /// next i scan. The element at beg equals val, which stops any j scan. At the end val is
        /// placed at j, with no greater elements left of j and none less or equal to the right.
        /// </summary>
        private static int QuickSortPivot(ArrayList al, int beg, int end, IComparer comp) {
            object val = al[beg];
            int i = beg, j = end + 1;
            do {
                i++;
            } while (comp.Compare(al[i], val) <= 0 && i < end);

            do {
                j--;
            } while (comp.Compare(al[j], val) > 0);

            object o;
            while (i < j) {
                o = al[i];
                al[i] = al[j];
                al[j] = o;

                do {
                    i++;
                } while (comp.Compare(al[i], val) <= 0);

                do {
                    j--;
                } while (comp.Compare(al[j], val) > 0);
            }
            
            o = al[j];
            al[j] = val;
            al[beg] = o;

            return j;
        }

        /// <summary>
        /// TrackMouseEvent with TME_HOVER delivers only one hover notification per request, so this
        /// re-arms it for the window with a fresh delay in milliseconds. Convert.ToUInt16 throws
        /// for a delay below 0 or above 65535.
        /// </summary>
        public static void ResetMouseHover(IntPtr handle, int initialDelay) {
            // Get window and reset the events
            TRACKMOUSEEVENT tme = new TRACKMOUSEEVENT();
            tme.cbSize = (uint)Marshal.SizeOf(tme);
            tme.dwFlags = TrackEventFlags.TME_HOVER;
            tme.hWnd = handle;
            tme.dwHoverTime = Convert.ToUInt16(initialDelay);
            
            WinApi.TrackMouseEvent(ref tme);
        }

        /// <summary>
        /// HSV from 0-255 channels, with all three outputs in 0-1, unlike HsbToRgb's degrees and
        /// percentages. Brightness is max / 255, saturation is (max - min) / max, and hue comes
        /// from which channel is largest, with red checked first on ties. Example: (0, 255, 0)
        /// gives rc = 1, gc = 0, bc = 1, so h = 2 / 6 = 1/3, which is 120 degrees.
        /// </summary>
        public static void RgbToHsb(int r, int g, int b, out float h, out float s, out float l) {
            int max = (r > g ? r : g);
            if (b > max) {
                max = b;
            }

            int min = (r < g ? r : g);
            if (b < min) {
                min = b;
            }
            
            l = (max / 255.0f);
            if (max != 0) {
                s = (((float) max - (float) min) / (float) max);
            }
            else {
                s = 0;
            }

            if (s == 0) {
                h = 0;
            }
            else {
                float rc = ((float) max - (float) r) / ((float) max - (float) min);
                float gc = ((float) max - (float) g) / ((float) max - (float) min);
                float bc = ((float) max - (float) b) / ((float) max - (float) min);
                                      
                if (r == max) {
                    h = bc - gc;
                }
                else if (g == max) {
                    h = 2.0f + rc - bc;
                }
                else {
                    h = 4.0f + gc - rc;
                }

                h = h / 6.0f;
                // Hues in the red-to-magenta side come out negative and are wrapped into 0-1.
                // Example: (255, 0, 128) gives about -0.084, which becomes about 0.916, or 330
                // degrees.
                if (h < 0) {
                    h = h + 1;
                }
            }
        }

        public static void RgbToHsbInt(int r, int g, int b, out int h, out int s, out int l) {
            float fh;
            float fs;
            float fl;

            RgbToHsb(r, g, b, out fh, out fs, out fl);
            // Scales to degrees and percentages, the same units HsbToColor(int, int, int) expects.
            // Convert.ToInt32 rounds halves to even.
            h = Convert.ToInt32(fh * 360.0f);
            s = Convert.ToInt32(fs * 100.0f);
            l = Convert.ToInt32(fl * 100.0f);
        }

        /// <summary>
        /// end is inclusive. Each pass finds the smallest remaining element in [i, end] and swaps
        /// it into position i. The strict less-than keeps the first of equal minimums.
        /// </summary>
        public static void SelectionSort(ArrayList al, int beg, int end, IComparer comp) {
            for (int i = beg; i < end; ++i) {
                int min = i;
                object tmp = al[i];
                for (int j = i + 1; j <= end; j++) {
                    if (comp.Compare(al[j], tmp) < 0) {
                        min = j;
                        tmp = al[j];
                    }
                }
                al[min] = al[i];
                al[i] = tmp;
            }
        }

        /// <summary>
        /// Serialize a registry to a file
        /// </summary>
        /// <param name="filename">File to be used</param>
        /// <param name="reg">Registry key to serialize</param>
        /// <returns>True if successful, otherwise false</returns>
        public static bool SerializeRegistry(string filename, RegistryKey reg) {
            // The header line is followed by a blank line and the key's full name in brackets,
            // which is the layout LoadRegistry checks for and parses. Header lines use "\n", while
            // WriteLine uses the platform newline. ReadLine accepts both, so LoadRegistry reads
            // the file either way. Any exception gives false.
            StreamWriter sw = null;
            try {
                sw = File.CreateText(filename);

                // Write registry header
                sw.Write("REGEDIT4\n\n[" + reg.Name + "]\n");
                SerializeRegistryLoop(sw, reg);
                sw.Close();
            }
            catch (Exception e) {
                string error = e.Message;
                return false;
            }
            finally {
                if (sw != null) {
                    sw.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Writes a key's values right after its header, before any subkey headers, because
        /// LoadRegistry only reads values that directly follow a header. Only string and Int32
        /// values are written, and other kinds are skipped. Int32 values are written as 8 hex
        /// digits, so -1 becomes "ffffffff".
        /// </summary>
        internal static void SerializeRegistryLoop(StreamWriter sw, RegistryKey reg) {
            // Retrieve all key values
            string[] valueNames = reg.GetValueNames();
            foreach (string valueName in valueNames) {
                // Write the value names / values
                object obj = reg.GetValue(valueName);
                if (obj.GetType() == typeof(string)) {
                    sw.WriteLine(string.Format("\"{0}\"=\"{1}\"", valueName, SerializeRegistryString((string) obj)));
                }
                else if (obj.GetType() == typeof(Int32)) {
                    sw.WriteLine(string.Format("\"{0}\"=dword:{1:x8}", valueName, (Int32) obj));
                }
            }
                            
            // Generate all sub-keys
            string[] subKeys = reg.GetSubKeyNames();
            foreach (string subKeyName in subKeys) {
                // Subkeys are opened read-only and written depth first, each under a header with
                // its full path and preceded by a blank line. Each one is closed after its subtree
                // is written.
                RegistryKey subKeyReg = reg.OpenSubKey(subKeyName);
                sw.Write("\n[" + subKeyReg.Name + "]\n");
                SerializeRegistryLoop(sw, subKeyReg);
                subKeyReg.Close();
            }
        }

        /// <summary>
        /// Escapes backslash, double quote and single quote with a leading backslash, in the exact
        /// form LoadRegistry undoes. Example: C:\a"b becomes C:\\a\"b.
        /// </summary>
        private static string SerializeRegistryString(string s) {
            string output = "";
            for (int x = 0; x < s.Length; x++) {
                if (s[x] == '\\') {
                    output += @"\\";
                }
                else if (s[x] == '"') {
                    output += "\\\"";
                }
                else if (s[x] == '\'') {
                    output += @"\'";
                }
                else {
                    output += s.Substring(x, 1);
                }
            }

            return output;
        }

        public static void Show(Form form, GalveVel s) {
            Type ft = form.GetType();
            PropertyInfo p = ft.GetProperty("GalveVel");
            // The skin is assigned only when the form's type has a public "GalveVel" property and
            // a skin was given. Show then returns immediately, while ShowDialog below blocks and
            // returns the dialog result.
            if (p != null && s != null) {
                p.SetValue(form, s, null); // Pass null for indexer
            }

            form.Show();
        }

        public static DialogResult ShowDialog(Form form, GalveVel s) {
            Type ft = form.GetType();
            PropertyInfo p = ft.GetProperty("GalveVel");
            if (p != null && s != null) {
                p.SetValue(form, s, null); // Pass null for indexer
            }

            return form.ShowDialog();
        }

        public static Int32 SignExtend(Int32 i) {
            // Treats the low 16 bits as a signed short when the value is 0x8000 or more. Example:
            // 0xFFFF keeps 65535, adds -65536 and gives -1, and 0x8000 gives -32768. Bits above 16
            // are discarded, and smaller values, including negatives, pass through unchanged.
            if (i >= 0x8000) {
                // Number is a short that was too large, so fix it
                i = i & 0xffff;     // get rid of sign bit and extra bits
                i += (unchecked((int)0xffff0000));
            }

            return i;
        }

        public static Int32 UintToInt(uint ui) {
            // Reinterprets the 32 bits as signed. Values below 2^31 convert directly. Larger ones
            // clear the top bit and add Int32.MinValue, so 0xFFFFFFFF gives 2147483647 + MinValue
            // = -1. The value handed to Convert is always below 2^31 on both paths.
            if (ui < 0x80000000) {
                // Uint can be represented as a positive integer
                return Convert.ToInt32(ui);
            }

            ui = ui & 0x7fffffff;
            Int32 i = Convert.ToInt32(ui);
            return i + Int32.MinValue;
        }

        /// <summary>
        /// Releases the icon handle SHGetFileInfo returned, once the GetIcon overloads have cloned
        /// it into a managed Icon.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Stays null until the first GetDesktopShellFolder call, which is how that method knows
        /// the cache still needs filling.
        /// </summary>
        private static IShellFolder _desktopFolder = null;
        /// <summary>
        /// Holds "Desktop" until GetDesktopShellFolder replaces it with the shell's display name
        /// for the desktop.
        /// </summary>
        private static string _desktopFolderName = "Desktop";
    }
}
