/*
 * Formats values with group separators and no decimals, and parses such text back to an int.
 */
using UnityEngine;

namespace ixteria
{
	public class FormatMoney
	{
		public FormatMoney ()
		{
		}
		
		public static string convert(object input)
		{
			//转换成标准金钱模式的数值
			return string.Format("{0:N0}",input);
		}
		
		public static int recover(string input)
		{
			input = input.Replace(",",string.Empty);
			return int.Parse(input);
		}
	}
}
