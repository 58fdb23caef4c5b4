namespace IxraTor.Bottom.Util
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Security.Cryptography;
    using System.Web.Security;

    public class CCTools
    {
        public const string VH_DIR = @"D:\WebHosting\";
        public const string VH_PHP_SUPPORT = ".php,D:\\CCPhp\\sapi\\php4isapi.dll,5,GET,HEAD,POST,TRACE";
        public const string SYSTEM_DIR = @"E:\WINDOWS\";

        public static IEnumerable abate(int yearPrice)
        {
            ArrayList list = new ArrayList();
            list.Add(yearPrice.ToString());
            int num = 150;
            for (int i = 2; i <= 10; i++)
            {
                int num3 = ((((100 - (i - 1)) - (yearPrice / num)) * yearPrice) / 100) * i / 10 * 10;
                list.Add(num3.ToString());
            }
            return list;
        }

        public static string abateComYear(string yearPriceF, string comTermF)
        {
            int num = int.Parse(yearPriceF);
            int num2 = int.Parse(comTermF);
            if (num2 == 1)
            {
                return num.ToString();
            }
            int num3 = 150;
            return (((((100 - (num2 - 1)) - (num / num3)) * num) / 100) * num2 / 10 * 10).ToString();
        }

        public static long DirSize(DirectoryInfo d)
        {
            long num = 0L;
            FileInfo[] files = d.GetFiles();
            foreach (FileInfo info in files)
            {
                num += info.Length;
            }
            DirectoryInfo[] directories = d.GetDirectories();
            foreach (DirectoryInfo info2 in directories)
            {
                num += DirSize(info2);
            }
            return num;
        }

        public static void CopyDir(string srcPath, string aimPath)
        {
            if (aimPath[aimPath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                aimPath = aimPath + System.IO.Path.DirectorySeparatorChar;
            }
            if (!Directory.Exists(aimPath))
            {
                Directory.CreateDirectory(aimPath);
            }
            string[] fileSystemEntries = Directory.GetFileSystemEntries(srcPath);
            foreach (string str in fileSystemEntries)
            {
                if (Directory.Exists(str))
                {
                    CopyDir(str, aimPath + System.IO.Path.GetFileName(str));
                }
                else
                {
                    File.Copy(str, aimPath + System.IO.Path.GetFileName(str), true);
                }
            }
        }

        public static string ramAbc(int length)
        {
            string str = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string str2 = "";
            Random random = new Random();
            for (int i = 0; i < length; i++)
            {
                int num3 = random.Next(str.Length);
                str2 = str2 + str[num3];
            }
            return str2;
        }

        public static string ramNum(int length)
        {
            string str = "1234567890";
            string str2 = "";
            Random random = new Random();
            for (int i = 0; i < length; i++)
            {
                int num3 = random.Next(str.Length);
                str2 = str2 + str[num3];
            }
            return str2;
        }

        public static string ramString(int length)
        {
            string str = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ~!@#$%()_=[]{}";
            string str2 = "";
            RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
            byte[] buffer = new byte[4];
            for (int i = 0; i < length; i++)
            {
                random.GetBytes(buffer);
                int num3 = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)str.Length);
                str2 = str2 + str[num3];
            }
            return str2;
        }

        public static string SQLRec(string rq)
        {
            try
            {
                int num = (int.Parse(rq) / 3);
                if (num < 0)
                {
                    return "0";
                }
                return rq;
            }
            catch
            {
                return "0";
            }
        }

        public static string wordMD5(string word)
        {
            return FormsAuthentication.HashPasswordForStoringInConfigFile(word, "md5");
        }
    }
}
