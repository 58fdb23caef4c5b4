/*
 * Checks the CCTools helpers for random strings, price schedules, MD5 hashing, number cleaning and
 * directory walking, comparing each call on fixed inputs with hand-worked results.
 */
using System;
using System.IO;
using System.Linq;
using IxraTor.Bottom.Util;
using Xunit;

namespace IxraTor.Bottom.Tests
{
	public class CCToolsTest
	{
		[Fact]
		public void RandomStringsHaveTheLengthAndAlphabetAsked()
		{
			// The anchors force exactly 40 characters, all from digits, both letter cases and the
			// listed punctuation.
			Assert.Matches("^[0-9a-zA-Z~!@#$%()_=\\[\\]{}]{40}$", CCTools.ramString(40));
			Assert.Matches("^[a-zA-Z]{40}$", CCTools.ramAbc(40));
			Assert.Matches("^[0-9]{40}$", CCTools.ramNum(40));
			// A zero length gives an empty string.
			Assert.Equal("", CCTools.ramNum(0));
		}

		[Fact]
		public void AbateListsTenYearsFromTheYearPrice()
		{
			// 300/150 = 2 off per cent; year i: (100-(i-1)-2)*300/100*i/10*10
			string[] prices = CCTools.abate(300).Cast<string>().ToArray();
			Assert.Equal(10, prices.Length);
			// The first year is the plain price: the per-year formula would give 98*300/100 = 294,
			// cut to 290, yet 300 is expected.
			Assert.Equal("300", prices[0]);
			Assert.Equal("580", prices[1]);
			Assert.Equal("860", prices[2]);
			Assert.Equal("2670", prices[9]);
		}

		[Fact]
		public void AbateComYearGivesThePriceForOneYearAndTheDiscountForMore()
		{
			Assert.Equal("300", CCTools.abateComYear("300", "1"));
			// Three years at 300 equals abate(300)[2], 860.
			Assert.Equal("860", CCTools.abateComYear("300", "3"));
			// 1500/150 = 10 off per cent: (100-1-10)*1500/100*2/10*10
			Assert.Equal("2670", CCTools.abateComYear("1500", "2"));
		}

		[Fact]
		public void WordMD5IsUpperCaseHex()
		{
			// The MD5 digest of "abc", in upper-case hex.
			Assert.Equal("900150983CD24FB0D6963F7D28E17F72", CCTools.wordMD5("abc"));
		}

		[Fact]
		public void SQLRecKeepsANumberAndGivesZeroForNegativeOrText()
		{
			Assert.Equal("12", CCTools.SQLRec("12"));
			Assert.Equal("0", CCTools.SQLRec("-9"));
			Assert.Equal("0", CCTools.SQLRec("abc"));
		}

		[Fact]
		public void DirSizeAndCopyDirWalkTheWholeTree()
		{
			string src = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			string aim = src + "-copy";
			Directory.CreateDirectory(Path.Combine(src, "sub"));
			File.WriteAllText(Path.Combine(src, "a.txt"), "0123456789");
			File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "01234");
			try
			{
				// 10 bytes in a.txt plus 5 in sub/b.txt, so the 15 shows the subfolder is counted.
				Assert.Equal(15, CCTools.DirSize(new DirectoryInfo(src)));

				CCTools.CopyDir(src, aim);
				Assert.Equal("0123456789", File.ReadAllText(Path.Combine(aim, "a.txt")));
				Assert.Equal("01234", File.ReadAllText(Path.Combine(aim, "sub", "b.txt")));
				Assert.Equal(15, CCTools.DirSize(new DirectoryInfo(aim)));
			}
			finally
			{
				Directory.Delete(src, true);
				Directory.Delete(aim, true);
			}
		}
	}
}
