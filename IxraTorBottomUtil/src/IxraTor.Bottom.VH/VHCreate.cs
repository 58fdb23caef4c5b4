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
            // Set on every call, so any value a caller put in this field is overwritten.
            this.LogPluginClsid = "{FF160663-DE82-11CF-BC0A-00AA006111E0}";
            try
            {
                DirectoryEntry service = new DirectoryEntry("IIS://localhost/w3svc");
                // The new site's metabase name is six random digits from ramNum.
                DirectoryEntry server = service.Children.Add(CCTools.ramNum(6), "IIsWebServer");
                server.Properties["ServerComment"][0] = this.ServerComment;
                server.Properties["ServerBindings"][0] = ":80:" + this.ServerBindings;
                server.Properties["ServerBindings"].Add(":80:www." + this.ServerBindings);
                server.Properties["LogFileDirectory"][0] = this.LogFileDirectory;
                server.Properties["LogPluginClsid"][0] = this.LogPluginClsid;
                server.Properties["LogFileLocaltimeRollover"][0] = this.LogFileLocaltimeRollover;
                server.Properties["LogFilePeriod"][0] = this.LogFilePeriod;
                server.Properties["LogFileLocaltimeRollover"][0] = this.LogFileLocaltimeRollover;
                server.Properties["LogFileTruncateSize"][0] = this.LogFileTruncateSize;
                server.Properties["Win32Error"][0] = this.Win32Error;
                server.Properties["MaxBandwidth"][0] = this.MaxBandwidth;
                server.Properties["MaxConnections"][0] = this.MaxConnections;
                server.Properties["ServerState"][0] = this.ServerState;
                server.Properties["ServerAutoStart"][0] = this.ServerAutoStart;
                server.CommitChanges();
                // The site's top virtual directory, named Root, is added only after the site
                // settings have been committed.
                DirectoryEntry root = server.Children.Add("Root", "IIsWebVirtualDir");
                root.Properties["AppFriendlyName"][0] = this.AppFriendlyName;
                root.Properties["AppRoot"][0] = this.AppRoot;
                root.Properties["Path"][0] = this.Path;
                root.Properties["DefaultDoc"][0] = this.DefaultDoc;
                root.Properties["AuthFlags"][0] = this.AuthFlags;
                root.Properties["DirBrowseFlags"][0] = this.DirBrowseFlags;
                root.Properties["AccessFlags"][0] = this.AccessFlags;
                root.Properties["ContentIndexed"][0] = this.ContentIndexed;
                root.CommitChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
