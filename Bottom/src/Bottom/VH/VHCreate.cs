using System;
using System.Data.SqlClient;
using System.IO;
using System.Security.Principal;
using System.DirectoryServices;
using System.Web;


namespace IxraTor.Bottom.VH
{
	/// <summary>
	/// VhCreate 创建一个AspHosting虚拟空间
	/// </summary>
	class VHCreate
	{
		
		/// <summary>
		/// 备注信息
		/// </summary>
		public string ServerComment;

		/// <summary>
		/// 日志存储路径
		/// </summary>
		public string LogFileDirectory;

		/// <summary>
		/// 日志插件类型
		/// </summary>
		public string LogPluginClsid;

		/// <summary>
		/// 日志文件生成周期
		/// </summary>
		public int LogFileLocaltimeRollover;

		/// <summary>
		/// 日志文件更新周期
		/// </summary>
		public int LogFilePeriod;

		/// <summary>
		/// 日志存储大小
		/// </summary>
		public int LogFileTruncateSize;

		/// <summary>
		///ASP错误信息字符串
		/// </summary>
		public int Win32Error;

		/// <summary>
		/// 最大流量
		/// </summary>
		public int MaxBandwidth;

		/// <summary>
		/// 最大连接数
		/// </summary>
		public int MaxConnections;

		/// <summary>
		/// 状态：2，开启；4，暂停
		/// </summary>
		public int ServerState;

		/// <summary>
		/// 是否自动启动
		/// </summary>
		public int ServerAutoStart; //0, false and 1, true

		/// <summary>
		/// 绑定端口
		/// </summary>
		public string[] ServerBindings; 

		/// <summary>
		/// 应用程序名称
		/// </summary>
		public string AppFriendlyName; 

		/// <summary>
		/// 应用程序根
		/// </summary>
		public string AppRoot; 

		/// <summary>
		/// 虚拟目录的物理路径,绝对磁盘路径
		/// </summary>
		public string Path; 

		/// <summary>
		/// 默认首页
		/// </summary>
		public string DefaultDoc; 

		/// <summary>
		/// 验证方式
		/// </summary>
		public SByte AuthFlags;

		/// <summary>
		/// 虚拟目录的目录浏览选项
		/// </summary>
		public int DirBrowseFlags; 

		/// <summary>
		/// 访问权限选项
		/// </summary>
		public int AccessFlags;

		/// <summary>
		/// 虚拟目录是否索引
		/// </summary>
		public int ContentIndexed; //0, false and 1, true

		/// <summary>
		/// 自定错误信息匹配字符串
		/// </summary>
		public string[] HttpErrors;



		public VHCreate()
		{
		}

		public bool doVHCreate()
		{
			return true;
		}

		//下面是全局使用的类和方法
		//全局使用的类和方法--------------------------------------------------------------------------


		/// <summary>
		/// 列出IIsSchema类型
		/// </summary>
		public enum IIsSchemaClassNameEnum
		{
			/// <summary>
			/// Member names match IIS metabase schema class names; renaming one changes the name it
			/// stands for.
			/// </summary>
			IIsWebService,
			IIsWebServer,
			IIsWebVirtualDir,
			IIsWebDirectory,
			IIsWebInfo,
			IIsFtpService,
			IIsFtpServer,
			IIsFtpVirtualDir,
			IIsFtpDirectory,
			IIsFtpInfo,
			IIsApplicationPools,
			IIsApplicationPool,
			IIsFilters,
			IIsMimeMap
		};


		/// <summary>
		/// 新建
		/// </summary>
		/// <param name="metabasePath">路径IIS://host.example/W3SVC/1/ROOT/abc </param>
		/// <param name="account">操作授权账号，可以为空</param>
		/// <param name="passWd">操作授权密码，可以为空</param>
		/// <returns>返回DirectoryEntry对象</returns>
		public static DirectoryEntry NewEntry(string metabasePath, string account, string passWd)
		{
			// Builds a DirectoryEntry for an IIS metabase path. Credentials are attached only when
			// account is non-empty.
			try 
			{
				// DirectoryEntry binds lazily, so a wrong path or bad credentials show up on first
				// use, not here.
				DirectoryEntry newEntry = new DirectoryEntry(metabasePath);
				// A null account throws here and lands in the catch, which returns an unbound
				// entry.
				if (account.Length>0)
				{
					newEntry.Username = account; 
					newEntry.Password = passWd;
				}
				return newEntry;

			}
			catch
			{ 
				// The method never returns null. On failure the caller gets an entry with no path.
				return (new DirectoryEntry());
			}

		}
		//--------------------------------------------------------------------------
		
	}
}
