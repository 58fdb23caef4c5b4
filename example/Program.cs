/*
 * Walks one FTP account through its life using the command-line arguments. It creates the account
 * with FtpCreate, then uses a single FtpControl to set a new password from CCTools.ramString(8),
 * modify the account and pause it, printing each call's result. Last, it prints the strings
 * CCTools.abate yields for the integer parsed from args[2], numbered from year 1.
 */
using System;
using IxraTor.Bottom.Ftp;
using IxraTor.Bottom.Util;

namespace IxraTor.Bottom.Example
{
	/// <summary>
	/// usage: Example accountName password yearPrice
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			FtpCreate create = new FtpCreate();
			create.accountName = args[0];
			create.accountPW = args[1];
			create.homeDir = args[0];
			create.groups = "web";
			create.notes = "created by the example";
			// The long literal keeps the product from overflowing int: 100 × 1024 × 1024 =
			// 104857600 bytes.
			create.quotaMax = 100L*1024*1024;
			create.expiration = DateTime.Today.AddYears(1);
			create.QuotaEnable = true;
			create.maxUsers = 5;
			Console.WriteLine("create: " + create.doFtpCreate() + " " + create.mes);

			FtpControl control = new FtpControl();
			control.accountName = args[0];
			control.accountPW = CCTools.ramString(8);
			Console.WriteLine("change password to " + control.accountPW + ": " + control.doFtpChangePW());

			// The new name equals the old one, so the modify call keeps the account name and
			// changes its settings, such as the quota, which doubles to 200 × 1024 × 1024.
			control.accountNameNew = args[0];
			control.homeDir = args[0];
			control.groups = create.groups;
			control.notes = "modified by the example";
			control.quotaMax = 200L*1024*1024;
			control.expiration = create.expiration;
			control.QuotaEnable = true;
			control.maxUsers = create.maxUsers;
			Console.WriteLine("modify: " + control.doFtpModify());

			control.disable = true;
			Console.WriteLine("pause: " + control.doFtpPause());

			int year = 1;
			foreach(string price in CCTools.abate(int.Parse(args[2])))
				Console.WriteLine("price for " + year++ + " year(s): " + price);
		}
	}
}
