/*
 * Adds or removes one access rule on a file's ACL. It reads the current security settings, changes
 * them in memory, and writes them back.
 */
namespace IxraTor.Bottom.Util
{
    using System.IO;
    using System.Security.AccessControl;

    public class FileSystem
    {
        public static void AddFileSecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
        {
            FileSecurity accessControl = File.GetAccessControl(fileName);
            accessControl.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));
            File.SetAccessControl(fileName, accessControl);
        }

        /// <summary>
        /// Removal matches rules by account, rights and control type.
        /// </summary>
        public static void RemoveFileSecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
        {
            FileSecurity accessControl = File.GetAccessControl(fileName);
            accessControl.RemoveAccessRule(new FileSystemAccessRule(account, rights, controlType));
            File.SetAccessControl(fileName, accessControl);
        }
    }
}
