using System;
using System.Text.RegularExpressions;

namespace VelmeVel.ViewModelHelper
{
	public static class RegexHelper
	{
		public static bool IsDecimal(string input, int number)
		{
			// The fraction is required with exactly number digits: with 2, "3.14" passes, "3" and
			// "3.1" fail.
			Regex regex = new Regex(@"^\d+(\.\d{" + number + "})$");
			return regex.IsMatch(input);
		}

		/// <summary>
		/// 检查字符长度
		/// </summary>
		/// <param name="input"></param>
		/// <param name="minLen"></param>
		/// <param name="maxLen"></param>
		/// <returns></returns>
		public static bool CheckString(string input, int minLen, int maxLen)
		{
			if (string.IsNullOrWhiteSpace(input))
			{
				// Blank or whitespace-only input counts as valid, whatever minLen is.
				return true;
			}
			int length = input.Length;
			if (length < minLen || length > maxLen)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 包含汉字验证
		/// </summary>
		/// <param name="input">输入</param>
		public static bool CheckContainCn(string input)
		{
			// Unanchored, so one character in this range anywhere is enough.
			string regText = @"[\u4e00-\u9fa5]";
			return IsMatch(input, regText);
		}

		/// <summary>
		/// 是否是字母和数字
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public static bool CheckAlphanumeric(string input)
		{
			string regText = @"^[A-Za-z0-9]+$";
			return IsMatch(input, regText);
		}

		/// <summary>
		/// 正则检测
		/// </summary>
		/// <param name="input">输入</param>
		/// <param name="regText">正则</param>
		public static bool IsMatch(String input, String regText)
		{
			Regex regex = new Regex(regText);
			return regex.IsMatch(input);
		}

		/// <summary>
		/// 小数验证，1到2位
		/// </summary>
		/// <param name="input">输入</param>
		public static bool CheckDecimal(String input)
		{
			// "5", "5.1" and "5.12" pass; "5." fails.
			String regText = @"^[0-9]+(\.[0-9]{1,2})?$";
			return IsMatch(input, regText);
		}

		/// <summary>
		/// 整数验证
		/// </summary>
		/// <param name="input">输入</param>
		public static bool CheckInteger(String input)
		{
			// "0" passes, but leading zeros and signs fail, so "007" is rejected.
			String regText = @"^(0|[1-9][0-9]*)$";
			return IsMatch(input, regText);
		}

		/// <summary>
		/// 含正负的小数验证（1到2位）
		/// </summary>
		/// <param name="input">输入</param>
		public static bool CheckDecimalContainNegative(String input)
		{
			String regText = @"^(-)?[0-9]+(\.[0-9]{1,2})?$";
			return IsMatch(input, regText);
		}
	}
}
