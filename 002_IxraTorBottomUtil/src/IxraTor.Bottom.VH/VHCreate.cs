namespace IxraTor.Bottom.VH
{
    using IxraTor.Bottom.Util;
    using System.DirectoryServices;

    public class VHCreate
    {
        public string ServerComment;
        public string ServerBindings;
        public string LogFileDirectory;
        public string LogPluginClsid;
        public int LogFileLocaltimeRollover;
        public int LogFilePeriod;
        public int LogFileTruncateSize;
        public int Win32Error;
        public int MaxBandwidth;
        public int MaxConnections;
        public int ServerState;
        public int ServerAutoStart;
        public string AppFriendlyName;
        public string AppRoot;
        public string Path;
        public string DefaultDoc;
        public sbyte AuthFlags;
        public int DirBrowseFlags;
        public int AccessFlags;
        public int ContentIndexed;
        public string[] HttpErrors;

        public bool doVHCreate()
        {
            this.LogPluginClsid = "{FF160663-DE82-11CF-BC0A-00AA006111E0}";
            try
            {
                DirectoryEntry entry = new DirectoryEntry("IIS://localhost/w3svc");
                DirectoryEntries children = entry.Children;
                DirectoryEntry entry2 = children.Add(CCTools.ramNum(6), "IIsWebServer");
                entry2.Properties["ServerComment"][0] = this.ServerComment;
                entry2.Properties["ServerBindings"][0] = ":80:" + this.ServerBindings;
                entry2.Properties["ServerBindings"].Add(":80:www." + this.ServerBindings);
                entry2.Properties["LogFileDirectory"][0] = this.LogFileDirectory;
                entry2.Properties["LogPluginClsid"][0] = this.LogPluginClsid;
                entry2.Properties["LogFileLocaltimeRollover"][0] = this.LogFileLocaltimeRollover;
                entry2.Properties["LogFilePeriod"][0] = this.LogFilePeriod;
                entry2.Properties["LogFileLocaltimeRollover"][0] = this.LogFileLocaltimeRollover;
                entry2.Properties["LogFileTruncateSize"][0] = this.LogFileTruncateSize;
                entry2.Properties["Win32Error"][0] = this.Win32Error;
                entry2.Properties["MaxBandwidth"][0] = this.MaxBandwidth;
                entry2.Properties["MaxConnections"][0] = this.MaxConnections;
                entry2.Properties["ServerState"][0] = this.ServerState;
                entry2.Properties["ServerAutoStart"][0] = this.ServerAutoStart;
                entry2.CommitChanges();
                DirectoryEntry entry3 = entry2.Children.Add("Root", "IIsWebVirtualDir");
                entry3.Properties["AppFriendlyName"][0] = this.AppFriendlyName;
                entry3.Properties["AppRoot"][0] = this.AppRoot;
                entry3.Properties["Path"][0] = this.Path;
                entry3.Properties["DefaultDoc"][0] = this.DefaultDoc;
                entry3.Properties["AuthFlags"][0] = this.AuthFlags;
                entry3.Properties["DirBrowseFlags"][0] = this.DirBrowseFlags;
                entry3.Properties["AccessFlags"][0] = this.AccessFlags;
                entry3.Properties["ContentIndexed"][0] = this.ContentIndexed;
                entry3.CommitChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
