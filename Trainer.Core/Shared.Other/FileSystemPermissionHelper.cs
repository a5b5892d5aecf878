/*
 * Grants or revokes one NTFS access rule for one account on a file or directory, using the current
 * Windows user when no account is given. The add methods read the existing access list and pass it
 * to a private check that scans explicit and inherited rules. If one rule already covers the
 * request, nothing is written; otherwise the rule is added and the list is written back with
 * SetAccessControl. When no file name is passed, the file variants hand the call to the directory
 * variants.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;
using System.Dynamic;
using System.Linq;

namespace Shared.Other
{
    public static class FileSystemPermissionHelper
    {
        /// <summary>
        /// Returns true both when a covering rule already exists and after a new rule is written.
        /// Errors from reading or writing the access list surface as exceptions. When fileName is
        /// set, FileInfo resolves it by itself, relative to the current directory if it is not
        /// rooted.
        /// </summary>
        public static bool AddFileSecurity( string directoryName, string fileName, FileSystemRights rights, AccessControlType controlType, string account = "")
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return AddDirectorySecurity(directoryName, rights, controlType, account);
            }

            if (String.IsNullOrEmpty(account))
            {
                account = WindowsIdentity.GetCurrent().Name;
            }

            FileInfo fi = new FileInfo(fileName);
            FileSecurity fSecurity = fi.GetAccessControl();
            // A covering rule means the access list is not rewritten at all.
            if (CheckFileSecurityPermission(fSecurity, rights, controlType, account))
                return true;
            
            // Add the FileSystemAccessRule to the security settings.
            fSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));

            // Set the new access settings.
            fi.SetAccessControl(fSecurity);
            return true;

        }

        public static bool AddDirectorySecurity(string directoryName, FileSystemRights rights, AccessControlType controlType, string account = "" )
        {
            // An empty directory name returns false without touching the file system; no other
            // path in the add methods returns false.
            if (string.IsNullOrEmpty(directoryName))
            {
                return false;
            }

            if (string.IsNullOrEmpty(account))
            {
                account = WindowsIdentity.GetCurrent().Name;
            }

            var di = new DirectoryInfo( directoryName );
            var dSecurity = di.GetAccessControl();
            if ( CheckFileSecurityPermission( dSecurity, rights, controlType, account ) )
                return true;

            // Add the FileSystemAccessRule to the security settings.
            dSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));

            // Set the new access settings.
            di.SetAccessControl(dSecurity);
            return true;
        }

        /// <summary>
        /// RemoveAccessRule takes the given rights away from rules of the same account and
        /// allow/deny type. The method returns true whether or not anything matched.
        /// </summary>
        public static bool RemoveFileSecurity(string directoryName, string fileName, FileSystemRights rights, AccessControlType controlType, string account = "")
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return RemoveDirectorySecurity(directoryName, rights, controlType, account);
            }

            if (String.IsNullOrEmpty(account))
            {
                account = WindowsIdentity.GetCurrent().Name;
            }

            FileInfo fi = new FileInfo(fileName);
            FileSecurity fSecurity = fi.GetAccessControl();
            // Remove the FileSystemAccessRule from the security settings.
            fSecurity.RemoveAccessRule(new FileSystemAccessRule(account, rights, controlType));

            // Set the new access settings.
            fi.SetAccessControl(fSecurity);
            return true;
        }

        public static bool RemoveDirectorySecurity(string directoryName, FileSystemRights rights, AccessControlType controlType, string account = "")
        {
            if (string.IsNullOrEmpty(directoryName))
            {
                return false;
            }

            if (string.IsNullOrEmpty(account))
            {
                account = WindowsIdentity.GetCurrent().Name;
            }

            DirectoryInfo di = new DirectoryInfo(directoryName);
            DirectorySecurity dSecurity = di.GetAccessControl();

            // Remove the FileSystemAccessRule from the security settings.
            dSecurity.RemoveAccessRule(new FileSystemAccessRule(account, rights, controlType));

            // Set the new access settings.
            di.SetAccessControl(dSecurity);
            return true;
        }

        /// <summary>
        /// Reports a match only when a single rule for this account, with the same allow/deny type,
        /// holds every requested bit. For example, an allow rule for FullControl satisfies a
        /// request for Read, because HasFlag finds all of Read's bits in it. Two separate rules
        /// that cover the request only together do not count.
        /// </summary>
        private static bool CheckFileSecurityPermission(DirectorySecurity dSecurity, FileSystemRights rights, AccessControlType controlType, string account)
        {
            foreach (FileSystemAccessRule dacl in dSecurity.GetAccessRules(true, true, typeof (NTAccount)))
            {
                if (dacl.IdentityReference.Value == account && dacl.AccessControlType == controlType && dacl.FileSystemRights.HasFlag(rights))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Same scan as the directory overload, run on a file's security descriptor.
        /// </summary>
        private static bool CheckFileSecurityPermission(FileSecurity fSecurity, FileSystemRights rights, AccessControlType controlType, string account)
        {
            foreach (FileSystemAccessRule dacl in fSecurity.GetAccessRules(true, true, typeof(NTAccount)))
            {
                if (dacl.IdentityReference.Value == account && dacl.AccessControlType == controlType && dacl.FileSystemRights.HasFlag(rights))
                    return true;
            }

            return false;
        }

    }
}
