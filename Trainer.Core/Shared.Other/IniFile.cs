/*
 * Reads and writes key/value pairs in an INI file through the Win32 private-profile functions. The
 * file lives under the machine-wide common application data folder. The constructor fixes the path
 * and creates its folder, and every read and write then passes that path to the native calls. The
 * typed reads treat an empty result as missing. When a key is missing or its text fails to parse,
 * they write the given default back, so the file holds that entry on the next read.
 */
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System;
using System.Globalization;

namespace Shared.Other
{
    public class IniFile
    {
        /// <summary>
        /// Full path, set once in the constructor and used by every read, write and delete.
        /// </summary>
        readonly string _path;

        [DllImport("kernel32")]
        static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// INIFile Constructor.
        /// </summary>
        /// <param name="iniPath">Path of the INI file relative to the common application data folder</param>
        public IniFile(string iniPath)
        {
            // iniPath is joined by plain concatenation, so it may hold subfolders; a value such as
            // sub\app.ini places the file one folder deeper.
            _path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                    @"\Komdiagnostika\" + iniPath;
            // Any error while creating the folder is swallowed, so constructing the object does
            // not throw.
            try
            {
                string dirPath = Path.GetDirectoryName(_path);
                if (!Directory.Exists(dirPath))
                    Directory.CreateDirectory(dirPath); 
            }
            catch (Exception )
            {

            }

        }

        /// <summary>
        /// Write Data to the INI File
        /// </summary>
        /// <param name="section">Section name</param>
        /// <param name="key">Key Name</param>
        /// <param name="value">Value Name</param>
        public void IniWriteValue(string section, string key, string value)
        {
            // The native return value is discarded, so the caller is not told whether the write
            // succeeded.
            WritePrivateProfileString(section, key, value, _path);
        }

        public void DeleteIni()
        {
            if (File.Exists(_path))
            {
                File.Delete(_path);
            }
        }

        /// <summary>
        /// Read Data Value From the Ini File
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            // The buffer holds 255 characters including the terminating null, so at most 254
            // characters of a value come back. A missing key yields an empty string, because the
            // fallback passed in is empty.
            var temp = new StringBuilder(255);
            GetPrivateProfileString(section, key, "", temp, 255, _path);
            return temp.ToString();
        }

        #region IniReadValue
        /// <summary>
        /// Read Data Value From the Ini File
        /// </summary>
        public string IniReadValue(string section, string key, string defaultValue)
        {
            var temp = new StringBuilder(255);
            GetPrivateProfileString(section, key, "", temp, 255, _path);
            if (temp.ToString().Length > 0)
            {
                return temp.ToString();
            }
            else
            {
                // A key that is present but empty counts as missing, so the default is written
                // over it and returned.
                IniWriteValue(section, key, defaultValue);
                return defaultValue;
            }
        }

        public bool IniReadValue(string section, string key, bool defaultValue)
        {
            var temp = new StringBuilder(255);
            GetPrivateProfileString(section, key, "", temp, 255, _path);
            if (temp.ToString().Length > 0)
            {
                bool value;
                // bool.TryParse accepts True or False in any letter case. The default is written
                // back as True or False.
                if (bool.TryParse(temp.ToString(), out value))
                    return value;
                IniWriteValue(section, key, defaultValue.ToString());
                return defaultValue;
            }
            IniWriteValue(section, key, defaultValue.ToString());
            return defaultValue;
        }

        public int IniReadValue(string section, string key, int defaultValue)
        {
            var temp = new StringBuilder(255);
            GetPrivateProfileString(section, key, "", temp, 255, _path);
            if (temp.ToString().Length > 0)
            {
                int value;
                // Text such as 12.5, or a number beyond the int range, fails to parse and is
                // replaced in the file by the default.
                if (Int32.TryParse(temp.ToString(), out value))
                    return value;
                IniWriteValue(section, key, defaultValue.ToString(CultureInfo.InvariantCulture));
                return defaultValue;
            }
            IniWriteValue(section, key, defaultValue.ToString(CultureInfo.InvariantCulture));
            return defaultValue;
        }
        public uint IniReadValue(string section, string key, uint defaultValue)
        {
            var temp = new StringBuilder(255);
            GetPrivateProfileString(section, key, "", temp, 255, _path);
            if (temp.ToString().Length > 0)
            {
                uint value;
                // A negative value such as -1 fails UInt32 parsing and is overwritten with the
                // default.
                if (UInt32.TryParse(temp.ToString(), out value))
                    return value;
                IniWriteValue(section, key, defaultValue.ToString(CultureInfo.InvariantCulture));
                return defaultValue;
            }
            IniWriteValue(section, key, defaultValue.ToString(CultureInfo.InvariantCulture));
            return defaultValue;
        }

        public double IniReadValue(string section, string key, double defaultValue)
        {
            var temp = new StringBuilder(255);
            GetPrivateProfileString(section, key, "", temp, 255, _path);
            if (temp.ToString().Length > 0)
            {
                double value;
                // The invariant culture expects a dot as the decimal separator, so 1.5 reads as
                // 1.5. Because NumberStyles.Any allows thousands separators, 1,5 reads as 15.
                if (Double.TryParse(temp.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return value;
                IniWriteValue(section, key, defaultValue.ToString(CultureInfo.InvariantCulture));
                return defaultValue;
            }
            IniWriteValue(section, key, defaultValue.ToString(CultureInfo.InvariantCulture));
            return defaultValue;
        }

        public IPAddress IniReadValue(string section, string key, IPAddress defaultValue)
        {
            var temp = new StringBuilder(255);
            GetPrivateProfileString(section, key, "", temp, 255, _path);
            if (temp.ToString().Length > 0)
            {
                IPAddress value;
                // IPAddress.TryParse accepts both IPv4 and IPv6 text. The default is written back
                // in its standard text form.
                if (IPAddress.TryParse(temp.ToString(), out value))
                    return value;
                IniWriteValue(section, key, defaultValue.ToString());
                return defaultValue;
            }
            IniWriteValue(section, key, defaultValue.ToString());
            return defaultValue;
        }

        #endregion


    }
}
