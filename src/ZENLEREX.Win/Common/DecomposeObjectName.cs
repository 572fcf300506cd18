/*
 * Collects the names written as {Name} in a statement, in the order they appear.
 */
using System.Collections;
using System.Text.RegularExpressions;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 分解语句中以{Name}书写的对象名称
	/// </summary>
	public class DecomposeObjectName
	{
		public Hashtable Execute(string text)
		{
			Hashtable names = new Hashtable();
			foreach (Match match in Regex.Matches(text ?? "", @"\{(\w+)\}"))
				names.Add(names.Count, match.Groups[1].Value);
			return names;
		}
	}
}
