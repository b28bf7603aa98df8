using System;
using System.Xml.Serialization;  
using System.IO;
using System.Globalization;

using System.Runtime.InteropServices;
using System.Text;

namespace dorronor.TIniFile
{
    /// <summary>
    /// Access to an ini-file via the Windows profile functions
    /// </summary>
    public class TIni
    {
        /// <summary>
        /// preparing access to windows-dll
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern int WritePrivateProfileString(
           string pSection
           , string pKey
           , string pValue
           , string pFile);

        /// <summary>
        /// preparing access to windows-dll
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern int WritePrivateProfileStruct(
           string pSection
           , string pKey
           , string pValue
           , int pValueLen
           , string pFile);

        /// <summary>
        /// preparing access to windows-dll
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern int GetPrivateProfileString(
           string pSection
           , string pKey
           , string pDefault
           , [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 4)]

         byte[] prReturn
           , int pBufferLen
           , string pFile);

        /// <summary>
        /// preparing access to windows-dll
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern int GetPrivateProfileStruct(
           string pSection
           , string pKey
           , [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 3)]
           byte[] prReturn
           , int pBufferLen
           , string pFile);

        /// <summary>
        /// Ini-File
        /// </summary>
        private string ls_IniFilename;

        /// <summary>
        /// Buffer Size
        /// </summary>
        private int li_BufferLen = 256;

        /// <summary>
        /// Instance gets initialized
        /// </summary>
        /// <param name="pIniFilename">File to initialize</param>
        public TIni(string pIniFilename)
        {
            // The file is not opened or checked here; every call goes straight to the profile
            // functions with this path.
            this.ls_IniFilename = pIniFilename;
        }

        /// <summary>
        /// Name of the ini-file
        /// </summary>
        public string IniFile
        {
            get { return this.ls_IniFilename; }
            set { this.ls_IniFilename = value; }
        }

        /// <summary>
        /// Buffer-length for Ini-Entries
        /// </summary>
        public int BufferLen
        {
            get { return this.li_BufferLen; }
            // Clamped to 1..32767; values read through z_GetString are cut off at this length.
            set
            {
                if (value > 32767)
                {
                    this.li_BufferLen = 32767;
                }
                else
                {
                    if (value < 1)
                    {
                        this.li_BufferLen = 1;
                    }
                    else
                    {
                        this.li_BufferLen = value;
                    }
                }

            }
        }

        /// <summary>
        /// reads a String in an entry of the ini-file.
        /// </summary>
        private string ReadValue(string pSection, string pKey, string pDefault)
        {
            return this.z_GetString(pSection, pKey, pDefault);
        }

        /// <summary>
        /// reads a String in an entry of the ini-file.
        /// </summary>
        public string ReadString(string pSection, string pKey, string pDefault)
        {
            return this.z_GetString(pSection, pKey, pDefault);
        }

        /// <summary>
        /// reads a String in an entry of the ini-file.
        /// return empty string if no entry with that Section, Key pair exists
        /// </summary>
        public string ReadString(string pSection, string pKey)
        {
            return this.z_GetString(pSection, pKey, "");
        }

        /// <summary>
        /// reads an Integer in an entry of the ini-file.
        /// </summary>
        public int ReadInteger(string pSection, string pKey, int defaultIn)
        {
            // The default is passed as text so a missing key returns that same text and parses
            // back to defaultIn.
            string inStr = defaultIn.ToString();
            string outStr = z_GetString(pSection, pKey, inStr);
            int outInt;
            try
            {
                // Only FormatException falls back to the default; an out-of-range number raises
                // OverflowException to the caller.
                outInt = System.Convert.ToInt32(outStr);
            }
            catch (FormatException)
            {
                outInt = defaultIn;
            }
            return (outInt);
        }

        /// <summary>
        /// reads a float in an entry of the ini-file. The file holds its float-values internally
        /// with "." as decimal separator, the reading function automatically converts this into a
        /// double value with the correct separator
        /// </summary>
        public double ReadFloat(string pSection, string pKey, double defaultIn)
        {
            // The default is formatted with the current culture, so a missing key gives back text
            // in that culture's format.
            string inStr = defaultIn.ToString();
            string outStr = z_GetString(pSection, pKey, inStr);
            double outDouble;
            try
            {
                // Uses the current culture, as the default's ToString and double.Parse do.
                outStr = outStr.Replace(".", getDecimalSep());
                outDouble = double.Parse(outStr);
            }
            catch (FormatException)
            {
                outDouble = defaultIn;
            }
            return (outDouble);
        }

        /// <summary>
        /// writes a value to the ini-file
        /// </summary>
        public void WriteValue(string pSection, string pKey, string pValue)
        {
            // The return value of the call is discarded, so a failed write is not reported.
            WritePrivateProfileString(pSection, pKey, pValue, this.ls_IniFilename);
        }

        /// <summary>
        /// removes a value from the ini-file
        /// </summary>
        public void RemoveValue(string pSection, string pKey)
        {
            // A null value deletes the key from the section.
            WritePrivateProfileString(pSection, pKey, null, this.ls_IniFilename);
        }

        /// <summary>
        /// reads the keys of a section from the ini-file
        /// </summary>
        public void ReadValues(string pSection, ref System.Array pValues)
        {
            // With a null key the profile function returns all key names, each ending in '\0';
            // splitting leaves an empty last element. The list is cut off at BufferLen bytes.
            pValues = z_GetString(pSection, null, null).Split('\0');
        }

        /// <summary>
        /// reads the section names from the ini-file
        /// </summary>
        public void ReadSections(ref System.Array pSections)
        {
            // With a null section the profile function returns all section names, separated in the
            // same way as ReadValues.
            pSections = z_GetString(null, null, null).Split('\0');
        }

        /// <summary>
        /// removes a section from the ini-file
        /// </summary>
        public void RemoveSection(string pSection)
        {
            // A null key deletes the whole section.
            WritePrivateProfileString(pSection, null, null, this.ls_IniFilename);
        }

        /// <summary>
        /// returns a string from the iniFile
        /// return empty string if no entry with that Section, Key pair exists
        /// </summary>
        private string z_GetString(string pSection, string pKey, string pDefault)
        {
            // A fresh buffer for each call, sized by BufferLen; bytesCount excludes the final
            // terminator.
            byte[] rtnBytes = new byte[this.li_BufferLen];
            int bytesCount = GetPrivateProfileString(pSection, pKey, pDefault, rtnBytes, this.li_BufferLen, this.ls_IniFilename);
            // Bytes are decoded as code page 1252 whatever the file's actual encoding is.
            return Encoding.GetEncoding(1252).GetString(rtnBytes, 0, bytesCount).TrimEnd('\0');
        }

        /// <summary>
        /// returns the decimal-separator of the current culture
        /// </summary>
        public static string getDecimalSep()
        {
            return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        }

        /// <summary>
        /// removes vom ini-line all //comments
        /// </summary>
        public static string CleanCFGString(string InString)
        {
            // Everything from the first "//" on is dropped, even inside a quoted value; for
            // example " a=1 // x " gives "a=1".
            string Teil = InString.Trim();
            if (Teil.Contains("//"))
            {
                Teil = Teil.Substring(0, Teil.IndexOf("//"));
                Teil = Teil.Trim();
            }
            return Teil;
        }

    }

}
