/*
 * Static helpers shared by the account and site code: price tables, folder size and copy, random
 * strings, a numeric input check, and MD5 hashing. No method keeps state between calls. The FTP
 * classes use ramAbc and wordMD5 to salt and hash passwords, and VHCreate uses ramNum to name new
 * sites.
 */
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

        /// <summary>
        /// Builds a price list for terms of 1 to 10 years. Entry 0 is yearPrice itself, and entries
        /// 1 to 9 apply the formula for i = 2 to 10. All arithmetic is integer and runs left to
        /// right. For example, yearPrice 1500 gives 1500/150 = 10, then for i = 2 it gives (100 - 1
        /// - 10) * 1500 / 100 * 2 / 10 * 10 = 2670, and for i = 3 it gives 3960.
        /// </summary>
        public static IEnumerable abate(int yearPrice)
        {
            ArrayList list = new ArrayList();
            list.Add(yearPrice.ToString());
            int countNumber = 150;
            for (int i = 2; i <= 10; i++)
            {
                // The closing / 10 * 10 drops the units digit, so each price is a multiple of 10.
                int newPrice = (100 - (i - 1) - yearPrice / countNumber) * yearPrice / 100 * i / 10 * 10;
                list.Add(newPrice.ToString());
            }
            return list;
        }

        /// <summary>
        /// Single-term version of abate; both strings must parse as int, or FormatException
        /// escapes. comTerm 1 returns the price untouched, because the formula would discount it:
        /// for 1500 it would give 1350.
        /// </summary>
        public static string abateComYear(string yearPriceF, string comTermF)
        {
            int yearPrice = int.Parse(yearPriceF);
            int comTerm = int.Parse(comTermF);
            if (comTerm == 1)
            {
                return yearPrice.ToString();
            }
            int countNumber = 150;
            return ((100 - (comTerm - 1) - yearPrice / countNumber) * yearPrice / 100 * comTerm / 10 * 10).ToString();
        }

        /// <summary>
        /// Total bytes of all files under d: sums this folder's files and recurses into each
        /// subfolder. A tree with no files gives 0.
        /// </summary>
        public static long DirSize(DirectoryInfo d)
        {
            long size = 0;
            FileInfo[] files = d.GetFiles();
            foreach (FileInfo file in files)
            {
                size += file.Length;
            }
            DirectoryInfo[] directories = d.GetDirectories();
            foreach (DirectoryInfo directory in directories)
            {
                size += DirSize(directory);
            }
            return size;
        }

        /// <summary>
        /// Same recursive copy as FtpCreate.copyDir: missing target folders are created and
        /// existing files are overwritten.
        /// </summary>
        public static void CopyDir(string srcPath, string aimPath)
        {
            if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
            {
                aimPath = aimPath + Path.DirectorySeparatorChar;
            }
            if (!Directory.Exists(aimPath))
            {
                Directory.CreateDirectory(aimPath);
            }
            string[] fileSystemEntries = Directory.GetFileSystemEntries(srcPath);
            foreach (string file in fileSystemEntries)
            {
                if (Directory.Exists(file))
                {
                    CopyDir(file, aimPath + Path.GetFileName(file));
                }
                else
                {
                    File.Copy(file, aimPath + Path.GetFileName(file), true);
                }
            }
        }

        /// <summary>
        /// Random letters from the 52-letter alphabet; length 0 gives an empty string.
        /// </summary>
        public static string ramAbc(int length)
        {
            string charstr = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string temp = "";
            Random random = new Random();
            for (int i = 0; i < length; i++)
            {
                int tempIndex = random.Next(charstr.Length);
                temp += charstr[tempIndex];
            }
            return temp;
        }

        /// <summary>
        /// Random decimal digits returned as a string, leading zeros included; VHCreate uses six of
        /// them as a site name.
        /// </summary>
        public static string ramNum(int length)
        {
            string charstr = "1234567890";
            string temp = "";
            Random random = new Random();
            for (int i = 0; i < length; i++)
            {
                int tempIndex = random.Next(charstr.Length);
                temp += charstr[tempIndex];
            }
            return temp;
        }

        /// <summary>
        /// Each character is chosen with four bytes from the cryptographic generator, taken modulo
        /// the 76-character alphabet.
        /// </summary>
        public static string ramString(int length)
        {
            string charstr = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ~!@#$%()_=[]{}";
            string temp = "";
            RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
            byte[] buffer = new byte[4];
            for (int i = 0; i < length; i++)
            {
                random.GetBytes(buffer);
                int tempIndex = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)charstr.Length);
                temp += charstr[tempIndex];
            }
            return temp;
        }

        /// <summary>
        /// Returns rq unchanged when it parses as an int whose value divided by 3 is not negative,
        /// and "0" otherwise; unparseable input also gives "0". Because the division truncates
        /// toward zero, "-1" and "-2" pass while "-3" gives "0".
        /// </summary>
        public static string SQLRec(string rq)
        {
            try
            {
                int n = int.Parse(rq) / 3;
                if (n < 0)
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

        /// <summary>
        /// Hex MD5 of word from the ASP.NET forms helper, which returns upper-case hex.
        /// </summary>
        public static string wordMD5(string word)
        {
            return FormsAuthentication.HashPasswordForStoringInConfigFile(word, "md5");
        }
    }
}
