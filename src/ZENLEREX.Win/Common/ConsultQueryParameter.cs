/*
 * The Name/Value condition table sent to the server. It can be created with one row already in it.
 */
using System.Data;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 查询条件表：Name、Value
	/// </summary>
	public class ConsultQueryParameter : DataTable
	{
		public ConsultQueryParameter() : base("QueryCondition")
		{
			Columns.Add("Name", typeof(string));
			Columns.Add("Value", typeof(string));
		}

		public ConsultQueryParameter(string name, string value) : this()
		{
			Rows.Add(new object[] { name, value });
		}
	}
}
