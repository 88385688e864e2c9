/*
 * Loads a settings file into a table of sections, each a table of key-to-string values, using a
 * line-by-line state machine, then serves typed reads and writes against that copy in memory.
 * Every setter and DeleteKey rewrites the whole file through WriteFile and then parses it again,
 * so the tables mirror what is on disk. When names are not case sensitive, section and key names
 * are lowercased both while parsing and on every lookup, so these two must stay in step. The first
 * malformed line stops parsing and is reported through IsValid, ErrorMessage and ErrorLine.
 */
using System;
using System.Collections;
using System.IO;

namespace QuasaVan.Tools
{
	/// <summary>
	/// Represents an ini file.
	/// </summary>
	public class IniFile
	{
		/// <summary>
		/// Syntax characters of the file format and the error texts exposed through ErrorMessage.
		/// </summary>
		private const char kKeySeparator = ':';
		private const char kSectionStart = '[';
		private const char kSectionEnd   = ']';
		private const string kMsgKeyExpected     = "Key expected";
		private const string kMsgSectionExpected = "Section expected";
		private const string kMsgReadError       = "Error reading file.";
		private const string kMsgDupKey      = "Duplicate key in section";
		private const string kMsgDupSection  = "Duplicate section name";

		/// <summary>
		/// Fixed at construction; when false, parsing and every lookup lowercase names, so stored
		/// and queried names agree.
		/// </summary>
		private bool fCaseSensitive;
		/// <summary>
		/// Cleared by the first malformed line; the parse loop stops on it and WriteFile refuses to
		/// write while it is false.
		/// </summary>
		private bool fIsValid;
		private int fErrorLine;
		/// <summary>
		/// Key and value of the entry being read; they stay pending until a line that is not a
		/// continuation arrives, because a value may span several lines.
		/// </summary>
		private string fCurKeyName       = "";
		private string fCurKeyValue      = "";
		private string fCurSectionName   = "";
		private string fErrorMsg         = "";
		private string fFileName         = "";
		/// <summary>
		/// Section currently receiving parsed keys; fSections maps each section name to such a
		/// table.
		/// </summary>
		private HashtableEx fCurSection  = null;
		private HashtableEx fSections    = null;
		/// <summary>
		/// Chooses which Check method handles the next line; each Check method moves it on when it
		/// sees a header, a key line or the end of a value.
		/// </summary>
		private ParseState fParseState   = ParseState.Idle;

		// ParseState type
		private enum ParseState 
		{
			Idle,
			LookForSection,
			LookForKey,
			InKeyValue,
		}

		// Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="IniFile"/> class.
		/// </summary>
		/// <param name="filename">Filename.</param>
		public IniFile(string filename)
		{
			fFileName = filename;
			// Set case sensitive to false
			fCaseSensitive = false;
			// Parsing here means the instance is ready, or already marked invalid, as soon as it
			// exists.
			ParseFile(filename);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IniFile"/> class.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="caseSensitive">Case sensitive (<c>true</c> or <c>false</c>).</param>
		public IniFile(string filename, bool caseSensitive)
		{
			fCaseSensitive = caseSensitive;
			fFileName = filename;
			// fCaseSensitive must be set before parsing, since the parser lowercases names
			// according to it.
			ParseFile(filename);
		}

		// Public functions

		/// <summary>
		/// Deletes the key.
		/// </summary>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		public void DeleteKey(string section, string key)
		{
			// select proper case
			if (!fCaseSensitive)
			{
				// Names are not trimmed here, unlike in SetString, so a key passed with
				// surrounding spaces is not found.
				section = section.ToLower();
				key = key.ToLower();
			}

			// Get section to work with
			HashtableEx targetSection = (HashtableEx) fSections[section];

			// A missing section changes nothing and writes nothing; the result of WriteFile is not
			// passed back to the caller.
			if (targetSection is HashtableEx) 
			{
				targetSection.DeleteItem(key);
				WriteFile();
			}
		}

		/// <summary>
		/// Gets the bool.
		/// </summary>
		/// <returns>The bool.</returns>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		public bool GetBool(string section, string key)
		{
			return GetBool(section, key, false);
		}

		/// <summary>
		/// Gets the bool.
		/// </summary>
		/// <returns>The bool.</returns>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		/// <param name="fDefault">If set to <c>true</c> f default.</param>
		public bool GetBool(string section, string key, bool fDefault)
		{
			// SetBool stores "True" or "False"; trimming and lowercasing lets both those and
			// hand-written text such as "TRUE " match. Any other text, including a missing key
			// that reads as "", gives fDefault.
			string sVal = this.GetString(section, key).Trim().ToLower();
			if (sVal.Equals("true")) 
				return true;
			else if (sVal.Equals("false"))
				return false;
			return fDefault;
		}

		/// <summary>
		/// Gets the double.
		/// </summary>
		/// <returns>The double.</returns>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		public double GetDouble(string section, string key)
		{
			return GetDouble(section, key, 0.0);
		}

		/// <summary>
		/// Gets the double.
		/// </summary>
		/// <returns>The double.</returns>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		/// <param name="dDefault">D default.</param>
		public double GetDouble(string section, string key, double dDefault)
		{
			double dReturn = dDefault;
			string sVal = GetString(section, key);
			if (sVal != null) 
			{
				try 
				{
					dReturn = Convert.ToDouble(sVal);
				}
				catch 
				{
					dReturn = dDefault;
				}
			}
			return dReturn;
		}

		/// <summary>
		/// Gets the int.
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		public int GetInt(string section, string key)
		{
			return GetInt(section, key, 0);
		}

		/// <summary>
		/// Gets the int.
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		/// <param name="nDefault">N default.</param>
		public int GetInt(string section, string key, int nDefault)
		{
			int nReturn = nDefault;
			string sVal = GetString(section, key);
			if (sVal != null) 
			{
				try 
				{
					// Text with a fractional part or outside the int range, such as "3.5" or
					// "9999999999", throws and yields nDefault.
					nReturn = Convert.ToInt32(sVal);
				}
				catch 
				{
					nReturn = nDefault;
				}
			}
			return nReturn;
		}

		/// <summary>
		/// Reads the given section.
		/// </summary>
		/// <returns>The section.</returns>
		/// <param name="strSection">Section name.</param>
		public HashtableEx GetSection(string strSection)
		{
			if (!fCaseSensitive)
				strSection = strSection.ToLower();
			// Returns the stored table itself, so edits to it change this instance but reach disk
			// only when a setter or DeleteKey calls WriteFile.
			return (HashtableEx)fSections[strSection];
		}

		/// <summary>
		/// Gets the section names.
		/// </summary>
		/// <returns>The section names.</returns>
		/// <param name="strStart">String starting section name to filter on. Empty string for all sections.</param>
		/// <param name="strEnd">String ending section name to  filter on. Empty string for all sections.</param>
		/// <param name="fSort">Indicated weather section names shall be sorted.</param>
		public string[] GetSections(string strStart,string strEnd,bool fSort)
		{
			// concat all sections to one string[]
			ArrayList al = new ArrayList(this.fSections.Items.Count);
			foreach(string name in this.fSections.Items)
			{
				// Both filters compare against stored names, which are lowercase when not case
				// sensitive, so a filter containing capitals then matches nothing; start "plug"
				// with sections "plugin1", "plugin2" and "main" keeps the first two.
				if (strStart.Equals("") || name.StartsWith(strStart))
					if (strEnd.Equals("") || name.EndsWith(strEnd))
						al.Add(name);
			}
			// Without sorting, names keep the order in which fSections.Items lists them.
			if (fSort)
				al.Sort();
			return (string[])al.ToArray(typeof(string));
		}

		/// <summary>
		/// Gets the string.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		public string GetString(string section, string key)
		{
			// The "" default means a missing section or key gives an empty string rather than
			// null, which GetBool relies on when it calls Trim.
			return GetString(section, key, "");
		}

		/// <summary>
		/// Gets the string.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		/// <param name="strDefault">S default.</param>
		public string GetString(string section, string key, string strDefault)
		{
			// select proper case
			if (!fCaseSensitive) 
			{
				section = section.ToLower();
				key = key.ToLower();
			}
			// Names are lowercased but not trimmed here, while SetString trims them, so callers
			// should pass names without surrounding spaces.
			HashtableEx targetSection = (HashtableEx) fSections[section];

			string sVal = null;
            if(targetSection != null)
                sVal = (string) targetSection[key];

			if (sVal == null) 
				sVal = strDefault;

			return sVal;
		}

		/// <summary>
		/// Sets the bool.
		/// </summary>
		/// <returns>The bool.</returns>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		/// <param name="val">If set to <c>true</c> value.</param>
		public bool SetBool(string section, string key, bool val)
		{
			// bool.ToString gives "True" or "False", which GetBool accepts through its lowercase
			// comparison.
			string sVal = val.ToString();
			return SetString(section, key, sVal);
		}

		/// <summary>
		/// Sets the double.
		/// </summary>
		/// <returns>The double.</returns>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		/// <param name="val">Value.</param>
		public bool SetDouble(string section, string key, double val)
		{
			// Formatted with the current culture, matching how GetDouble parses the value back.
			string sVal = val.ToString();
			return SetString(section, key, sVal);
		}

		/// <summary>
		/// Sets the int.
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		/// <param name="val">Value.</param>
		public bool SetInt(string section, string key, int val)
		{
			string sVal = val.ToString();
			return SetString(section, key, sVal);
		}

		/// <summary>
		/// Sets the string.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="section">Section.</param>
		/// <param name="key">Key.</param>
		/// <param name="val">Value.</param>
		public bool SetString(string section, string key, string val)
		{
			// Trim section and key:
			section = section.Trim();
			// Trimming matches the parser, which trims section names and keys before storing them.
			key = key.Trim();

			// select proper case
			if (!fCaseSensitive) 
			{
				section = section.ToLower();
				key = key.ToLower();
			}

			// Get section to work with
			HashtableEx targetSection = (HashtableEx) fSections[section];

			// Create new section if not existing:
			if (targetSection == null) 
			{
				// A section that does not exist yet is created on first write, so no separate call
				// is needed to add one.
				targetSection = new HashtableEx(10);
				fSections.AddItem(section, targetSection);
			}

			// Persist value for given key
			if (targetSection[key] != null)
				targetSection[key] = val;
			else
				targetSection.AddItem(key, val);
			
			// The new value is already in memory at this point; the result reports only whether it
			// reached disk, and is false whenever the loaded file was invalid.
			return WriteFile();
		}

		// Private functions

		/// <summary>
		/// Called when parser state is ...InKeyValue...
		/// </summary>
		/// <param name="line">line.</param>
		private void CheckInKeyValue(string line) 
		{
			// if first character is whitespace, continue on keyval
			if ((!line.Equals("")) &&  Char.IsWhiteSpace(line[0])) 
			{
				// Continuation lines are appended with their leading whitespace and no separator,
				// so "a: one" followed by "  two" gives the value "one  two".
				fCurKeyValue   += line;
				return;
			}

			// Line isn't continued, wrap up entry and check new line
			// if Key already exists in current section, this file is corupt
			if (fCurSection[fCurKeyName] != null)
			{
				fErrorMsg  = kMsgDupKey;
				fIsValid   = false;
				return;
			} 
			
			// Persist old setting
			fCurSection.AddItem(fCurKeyName,fCurKeyValue);
			fCurKeyName = fCurKeyValue = "";

			// restore iterator
			if (!line.Equals(""))
			{
                // The line that ended the value is not consumed here but handed on, since it may
                // already be a new header or the next key.
                if (line[0].Equals(kSectionStart))
				{
					fParseState = ParseState.LookForSection; 
					CheckLookForSection(line);
					return;
				}
			}
			
			fParseState = ParseState.LookForKey;
			CheckLookForKey(line);
		}

        /// <summary>
        /// Called when parser state is ...LookForKey...
        /// </summary>
        /// <param name="line">line.</param>
        private void CheckLookForKey(string line)
        {
            // if blank then move on
            if (line.Trim().Equals(""))
                return;

            // if new section then parse
            if (line[0].Equals(kSectionStart))
            {
                fParseState = ParseState.LookForSection;
                CheckLookForSection(line);
                return;
            }

            // Only the first separator splits the line, so "url: a:b" gives key "url" and value
            // "a:b".
            int iSep = line.IndexOf(kKeySeparator);

            // Whitespace in first char == bad, no key: defined
            if ((Char.IsWhiteSpace(line[0])) || (iSep < 0))
            {
                // An indented line here cannot be a continuation because no value is open, so it
                // is reported just like a line without a separator.
                fErrorMsg = kMsgKeyExpected;
                fIsValid = false;
                return;
            }

            // clean up keyname (trim leading/trailing whitespace)
            fCurKeyName = line.Substring(0, iSep).Trim();

            // select proper case
            if (!fCaseSensitive)
                fCurKeyName = fCurKeyName.ToLower();

            // If line contains chars after the separator then add chars to key value, else value is empty
            if (line.Length <= (iSep + 1))
            {
                fCurKeyValue = "";
            }
            else
            {
                // The value is trimmed on both sides, so "width :  10  " stores "10" under
                // "width".
                fCurKeyValue = line.Substring(iSep + 1).Trim();
            }
            // just blanket assume they're moving to "InKeyValue" mode
            fParseState = ParseState.InKeyValue;
        }

		/// <summary>
		/// Called when parser state is ...LookForSection...
		/// </summary>
		/// <param name="line">line.</param>
		private void CheckLookForSection(string line) 
		{
			// Blank lines are skipped, but any other line that is not a header, such as a key
			// before the first section, makes the file invalid.
			if (line.Trim().Equals(""))
				return;

			// Section must start with a [
			char c = line[0];
            if (!c.Equals(kSectionStart))
            {
                fErrorMsg = kMsgSectionExpected;
                fIsValid = false;
                return;
            }
			
			// Trim leading/ending whitespace
			line = line.Trim();

            // And end with ]
            if (!line[line.Length -1].Equals(kSectionEnd)) 
            {
                fErrorMsg = kMsgSectionExpected;
                fIsValid = false;
                return;
            }

            // This is a section, strip of [ & ] and save it
            fCurSectionName = line.Substring(1,line.Length-2).Trim();

            // Select proper case
            if (!fCaseSensitive)
                fCurSectionName = fCurSectionName.ToLower();
							
			// if section name is already in use, this is a duplicate
			if (fSections[fCurSectionName] != null)
			{
				// Repeated headers are an error rather than merged, so all keys of a section must
				// sit under one header.
				fErrorMsg = kMsgDupSection;
				fIsValid = false;
				return;
			}

			// create a new hashtable, point current section to it
			fCurSection = new HashtableEx(10);
			fSections.AddItem(fCurSectionName, fCurSection);

			this.fParseState = ParseState.LookForKey;
		}

		/// <summary>
		/// Parser behind the scenes - ensures correct formatting
		/// </summary>
		private void ParseFile(string kFile) 
		{
			// reset parser objects - sets file to default values
            fSections = new HashtableEx(10);
			// All state is reset because WriteFile calls this again after every save to reload the
			// tables.
			fIsValid = true;
			fErrorLine = 0;
			fErrorMsg = "";
			string strLine = "";
			int iLine = 0;

			// Start looking for the first section header, ignore all else
			fParseState = ParseState.LookForSection;

			try 
			{
				using (StreamReader strmFile = new StreamReader(kFile)) 
				{
					// Stops at the first invalid line; after the loop a pending entry is flushed
					// by passing an empty line, and iLine becomes ErrorLine if the file turned out
					// invalid.
					while ((fIsValid == true) && ((strLine= strmFile.ReadLine()) != null))
					{
						iLine++;

						switch (this.fParseState) 
						{
							case ParseState.LookForSection:
								CheckLookForSection(strLine);
								break;

							case ParseState.LookForKey:
								CheckLookForKey(strLine);
								break;

							case ParseState.InKeyValue:
								CheckInKeyValue(strLine);
								break;
						}
					}
				}
			}
			catch (FileNotFoundException) 
			{
				try 
				{
					// A missing file is created empty and treated as a valid file with no
					// sections, so the first setter can write to it.
					StreamWriter strmFile = new StreamWriter(kFile);
					strmFile.Close();
                    fIsValid = true;
				}
				catch (Exception) 
				{
				}
				return;
			}
			catch 
			{
				// iLine counts the lines read so far, so it gives the line at which reading
				// failed.
				fErrorLine = iLine;
				fErrorMsg  = kMsgReadError;
                fIsValid   = false;
				return;
			}

			// do a last key check if we've just read an item
			if (ParseState.InKeyValue == fParseState)
				CheckInKeyValue("");

			// set the errorline (if there is any)
			if (!this.fIsValid)
				this.fErrorLine = iLine;
		}

		/// <summary>
		/// Writes the file - called by SetFoo functions
		/// </summary>
		/// <returns><c>true</c>, if file was written, <c>false</c> otherwise.</returns>
		private bool WriteFile() 
		{
			// first let's see if the file is valid to begin with
			if (!fIsValid)
				return false;

			// create a temp filename by appending ".new"
			string sTempName = this.fFileName + @".new";

			// let's dump the current data into a new ini file
            try
            {
                // Data goes to a ".new" file first, so a failure while writing leaves the original
                // untouched; the catch then reloads from the original.
                using (StreamWriter strmTemp = new StreamWriter(sTempName))
                {

                    foreach (string sSection in fSections.Items) 
                    {
                        // Output is normalised: "[name]", then one "key: value" line per key and a
                        // blank line after each section; values read from several lines are
                        // written on one, and names in their stored, possibly lowercased, form.
                        strmTemp.WriteLine(kSectionStart+sSection+kSectionEnd);

                        HashtableEx htSection = (HashtableEx)fSections[sSection];
                        foreach (string sKey in htSection.Items) 
                        {
                            string sKeyVal = (string)htSection[sKey];
                            strmTemp.WriteLine(sKey + kKeySeparator + " " + sKeyVal);
                        }
                        // write an empty line after each section
                        strmTemp.WriteLine("");
                    }
                }
            }
            catch
            {
                // reparse the file so the datastructure is in-sync with the file on disk.
                this.ParseFile(this.fFileName);
                return false;
            }
            // out with the old, in with the new! :-)
            FileInfo fiTemp = new FileInfo(sTempName);
            // Copy and delete are outside the try, so an exception here reaches the caller instead
            // of producing false.
            fiTemp.CopyTo(this.fFileName,true);
            fiTemp.Delete();
            // reparse the file so the datastructure is in-sync with the file on disk.
            this.ParseFile(this.fFileName);
            // Reparsing replaces fSections, so tables returned earlier by GetSection no longer
            // belong to this instance.
            return true;
		}

		// Properties
		/// <summary>
		/// Gets a value indicating whether this <see cref="IniFile"/> file was opened case sensitive.
		/// </summary>
		/// <value><c>true</c> if case sensitive; otherwise, <c>false</c>.</value>
		public bool CaseSensitive
		{
			get
			{
				return fCaseSensitive;
			}
		}

		/// <summary>
		/// Gets the error line if the read file is invalid.
		/// </summary>
		/// <value>The error line.</value>
		public int ErrorLine
		{
			get
			{
				// 0 while the file is valid; otherwise the line counted when parsing stopped.
				return fErrorLine;
			}
		}

		/// <summary>
		/// Gets a human readable error message.
		/// </summary>
		/// <value>The error message.</value>
		public string ErrorMessage
		{
			get
			{
				return fErrorMsg;
			}
		}

		/// <summary>
		/// Gets the name of the file.
		/// </summary>
		/// <value>The name of the file.</value>
		public string FileName
		{
			get
			{
				return fFileName;
			}
		}

        /// <summary>
		/// Gets a value indicating whether this instance is ini file valid.
		/// </summary>
		/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
		public bool IsValid
		{
			get
			{
				return fIsValid;
			}
		}

		/// <summary>
		/// Gets the amount of sections in the read ini file.
		/// </summary>
		/// <value>The sections amount, 0 if not valid.</value>
		public int Sections
		{
			get
			{
				// Only valid files have sections to report
				if (fIsValid)
					return fSections.Count;
				// An invalid file reports 0 even though sections parsed before the error are still
				// held and readable through the getters.
				return 0;
			}
		}
	}
}
