/*
 * Provides static helpers for the account code: random strings, multi-year prices, MD5 hashing,
 * parsing a database result, and folder size and copy routines. Every random character comes from
 * nextIndex over one shared RNGCryptoServiceProvider, so each character is uniform over its
 * alphabet. The price methods use integer arithmetic only, so the order of truncation decides the
 * results.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Collections;	
using System.Web;
using System.Web.Security;
using System.Security.Cryptography;

namespace IxraTor.Bottom.Util
{
	/// <summary>
	/// CCTools 
	/// </summary>
	public class CCTools
	{
		public const string VH_DIR = @"D:\WebHosting\";
		public const string VH_PHP_SUPPORT = @".php,D:\CCPhp\sapi\php4isapi.dll,5,GET,HEAD,POST,TRACE";
		public const string SYSTEM_DIR = @"E:\WINDOWS\";		

		private static readonly RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();


		public CCTools()
		{

		}
	
	

		#region 随机字符串	
		/// <summary>
		/// 随机产生索引
		/// </summary>
		/// <param name="max">上限（不含）</param>
		/// <returns>0到max-1之间的随机数</returns>
		private static int nextIndex(int max)
		{
			byte[] buf = new byte[4];
			// Rejection sampling keeps the modulo unbiased. For max 52, uint.MaxValue % 52 is 47,
			// so limit is 4294967248, and every remainder 0..51 then has exactly 82595524 source
			// values; max must be positive.
			uint limit = uint.MaxValue - uint.MaxValue % (uint)max;
			uint value;
			do
			{
				rng.GetBytes(buf);
				value = BitConverter.ToUInt32(buf, 0);
			} while (value >= limit);
			return (int)(value % (uint)max);
		}

		/// <summary>
		/// 随机产生字符串
		/// </summary>
		/// <param name="length">长度</param>
		/// <returns>数字和字母组成的随机字符串</returns>
		public static string ramString(int length)
		{
			// Besides digits and letters, this alphabet also holds 14 punctuation symbols.
			string charstr="1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ~!@#$%()_=[]{}";
			string temp="";
			
			int tempIndex; 
			for(int i=0;i<length;i++)
			{ 
				tempIndex=nextIndex(charstr.Length); 
				temp +=charstr[tempIndex];
			} 
			return temp;
		}

		/// <summary>
		/// 随机产生字符串
		/// </summary>
		/// <param name="length">长度</param>
		/// <returns>随机字母组成的随机字符串</returns>
		public static string ramAbc(int length)
		{
			string charstr="abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
			string temp="";
			
			int tempIndex; 
			for(int i=0;i<length;i++)
			{ 
				tempIndex=nextIndex(charstr.Length); 
				temp +=charstr[tempIndex];
			} 
			return temp;
		}


		/// <summary>
		/// 随机产生字符串
		/// </summary>
		/// <param name="length">长度</param>
		/// <returns>全部数字</returns>
		public static string ramNum(int length)
		{
			string charstr="1234567890";
			string temp="";
			
			int tempIndex; 
			for(int i=0;i<length;i++)
			{ 
				tempIndex=nextIndex(charstr.Length); 
				temp +=charstr[tempIndex];
			} 
			return temp;
		}
		#endregion



		/// <summary>
		///折扣， 返回逐年价格指数
		/// </summary>
		/// <param name="yearPrice">年费</param>
		/// <returns>字符串ArrayList，对应年限的折前费是第几个元素</returns>
		public static IEnumerable abate(int yearPrice)
		{	
			ArrayList Alist = new ArrayList();
			Alist.Add(yearPrice.ToString());

			// Each full 150 of yearPrice takes one more percentage point off every multi-year
			// price.
			int countNumber = 150;

			for(int i=2;i<=10;i++)
			{
				// Evaluated left to right with truncation. For yearPrice 300 and i 2:
				// 97*300=29100, /100=291, *2=582, /10=58, *10=580, so the result is rounded down
				// to tens. The first product must fit in an int.
				int newPrice = (100-(i-1)-yearPrice/countNumber)*yearPrice/100*i/10*10;
				Alist.Add(newPrice.ToString());
			}

			return Alist;
		}


		/// <summary>
		///多年计价
		/// </summary>
		/// <param name="yearPriceF">年费</param>
		/// <param name="comTermF">年限</param>
		/// <returns>打折后的价格</returns>
		public static string abateComYear(string yearPriceF,string comTermF)
		{	
			int yearPrice = int.Parse(yearPriceF);
			int comTerm = int.Parse(comTermF);

			// This early return is needed because the formula would still cut a one-year price:
			// 300 would come out as 290. Input that is not an integer makes int.Parse throw to the
			// caller.
			if(comTerm==1)
				return yearPrice.ToString();
			

			int countNumber = 150;

			return ((100-(comTerm-1)-yearPrice/countNumber)*yearPrice/100*comTerm/10*10).ToString();
		}

		/// <summary>
		///MD5加密
		/// </summary>
		/// <param name="word">密码</param>
		/// <returns>加密之后的密码</returns>
		public static string wordMD5(string word)
		{
			// Returns the MD5 as a 32-character uppercase hex string.
			return FormsAuthentication.HashPasswordForStoringInConfigFile(word,"md5");
		}

		#region 找回密码SQL返回值处理
		/// <summary>
		///找回密码SQL执行完成之后返回的正确字符
		/// </summary>
		/// <param name="rq">数据库返回的内容</param>
		/// <returns>三个字符的一个字符串，正数；超出小于0是零</returns>
		public static string SQLRec(string rq)
		{
            try
            {
                // Truncating division sends -1 and -2 to 0, so they come back unchanged; only -3
                // or below, or text that is not an integer, gives "0".
                int n = int.Parse(rq)/3;
                if (n < 0)
                    return "0";
                return rq;
            }
            catch
            {
                return "0";
            }
		}
		#endregion


		/// <summary>
		///文件夹大小操作
		/// </summary>
		/// <param name="d">文件夹</param>
		/// <returns>文件夹的大小（字节为单位）</returns>
		public static long DirSize(DirectoryInfo d)
		{    
			long Size = 0;    
				
			// Add file sizes. 
			
			FileInfo[] fis = d.GetFiles();    
			foreach (FileInfo fi in fis)      
			{
				// Adds the lengths of the files directly in this folder; the loop below adds each
				// subfolder's total by recursion.
				Size += fi.Length;    
			}    
			// Add subdirectory sizes.
			
			DirectoryInfo[] dis = d.GetDirectories();    
			foreach (DirectoryInfo di in dis)
			{
				Size += DirSize(di);   
			}
			return Size;  
		}



		/// <summary>
		///   文件夹拷贝
		/// </summary>
		/// <param name="srcPath">源地址</param>
		/// <param name="aimPath">新地址</param>
		public static void CopyDir(string srcPath,string aimPath)
		{
			// Adds a trailing separator so that file names can be appended; an empty aimPath
			// throws here.
			if(aimPath[aimPath.Length-1]!=Path.DirectorySeparatorChar)
				aimPath = aimPath + Path.DirectorySeparatorChar;
			if(!Directory.Exists(aimPath))
				Directory.CreateDirectory(aimPath);

			string[] fileList = Directory.GetFileSystemEntries(srcPath);

			foreach(string file in fileList)
			{
				if(Directory.Exists(file))
					CopyDir(file,aimPath+Path.GetFileName(file));
				else
					File.Copy(file,aimPath+Path.GetFileName(file),true);

			}//foreach
		}//### Sub CopyDir
		

	}
}
