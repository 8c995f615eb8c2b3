/*
 * Reads and writes Windows INI files through the ANSI kernel32 profile functions, keeping only the
 * file path. Every read first checks that the file exists and throws FieldAccessException if not,
 * while Write does not check.
 */
namespace BelneVel.InstallTech
{
	using System;

	using System.IO;
	using System.Collections;
	using System.Runtime.InteropServices;
	using System.Text;

	/// <summary>
	/// Handle standard INI files
	/// </summary>
	internal class IniFile
	{
		/// <summary>
		/// Size in bytes of the read buffers; a value or name list longer than this is cut off by
		/// the API.
		/// </summary>
		private const int MaxEntry = 32768; 
		private string fileName;
	
		//
		// API functions
		//

		[DllImport("KERNEL32.DLL", EntryPoint="WritePrivateProfileStringA", CharSet=CharSet.Ansi)] 
		private static extern int WritePrivateProfileString(string lpApplicationName, string lpKeyName, string lpString, string lpFileName);

		[DllImport("KERNEL32.DLL", EntryPoint="GetPrivateProfileStringA", CharSet=CharSet.Ansi)] 
		private static extern int GetPrivateProfileString(string lpApplicationName, string lpKeyName, string lpDefault, byte[] lpszReturnBuffer, int nSize, string lpFileName);

		[DllImport("KERNEL32.DLL", EntryPoint="GetPrivateProfileSectionNamesA", CharSet=CharSet.Ansi)] 
		private static extern int GetPrivateProfileSectionNames(byte[] lpszReturnBuffer, int nSize, string lpFileName);

		public IniFile(string fileName)
		{
			if (null == fileName)
				throw new ArgumentNullException(fileName);

			if (0 == fileName.Trim().Length)
				throw new ArgumentException(fileName);

			this.fileName = fileName;
		}

		public string Filename
		{
			get
			{
				return this.fileName;
			}
		}

		public bool Exists
		{
			get
			{
				// Check if file exists
				FileInfo fi = new FileInfo(Filename); 
				return(fi.Exists); 
			}
		}

		public string ReadString(string section, string key, string defVal)
		{
			CheckFile();
			
			byte[] b = new byte[MaxEntry]; 
			// This first pass only finds the length: the API returns the number of characters
			// copied, not counting the terminating null. Zero means the value is missing or empty,
			// and both cases return defVal.
			int charCount = GetPrivateProfileString(section, key, defVal, b, MaxEntry, Filename); 
			if(charCount == 0)
			{
				return defVal;
			}

			// Resize and read for real
			b = new byte[charCount + 1]; 
			// The second buffer holds exactly the value plus its terminating null, so 5 characters
			// need 6 bytes. Only charCount bytes are decoded with the system ANSI code page.
			charCount = GetPrivateProfileString(section, key, defVal, b, b.Length, Filename);
			return Encoding.Default.GetString(b, 0, charCount); 
		}

		public string ReadString(string section, string key)
		{
			// Uses an empty default, so a missing key yields an empty string.
			return ReadString(section,key,"");
		}


		public bool Write(string section, string key, string value)
		{
			// WritePrivateProfileString returns zero on failure, which becomes false.
			int result = WritePrivateProfileString(section, key, value, Filename);
			return(result != 0);
		}

		public ArrayList GetSectionNames()
		{
			CheckFile();
			try
			{
				byte[] b = new byte[MaxEntry]; 
				GetPrivateProfileSectionNames(b, MaxEntry, Filename); 	
				// The API returns names separated by nulls with a double null at the end; an empty
				// buffer gives an empty list.
				return(new ArrayList(Encoding.Default.GetString(b).Trim('\0').Split(new char[] {'\0'}, StringSplitOptions.RemoveEmptyEntries))); 
			} 
			catch
			{ 
			} 
			return(new ArrayList()); 
		}

		public ArrayList GetKeys(string section)
		{
			CheckFile();
			try
			{
				byte[] b = new byte[MaxEntry]; 
				// Passing null as the key asks the API for all key names of the section, returned
				// in the same null-separated form as the section names.
				GetPrivateProfileString(section, null, "", b, MaxEntry, Filename); 
				return(new ArrayList(Encoding.Default.GetString(b).Trim('\0').Split(new char[] {'\0'}, StringSplitOptions.RemoveEmptyEntries))); 		
			} 
			catch
			{ 
			} 
			return(new ArrayList()); 
		}

		private void CheckFile()
		{
			if (!Exists) throw new System.FieldAccessException("INI file not exist! " + Filename);
		}
	}
}
