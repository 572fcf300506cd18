/*
 * Static helpers that the forms share. Execute wraps every server call in a DataSet whose first
 * table, InOperation, names the object and the judge code; Security and ValidityCheck call the
 * server through it. The rounding helpers take their decimal places from StaticVariable.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 公共函数
	/// </summary>
	public class CommonFunction
	{
		/// <summary>
		/// 判断当前操作员是否拥有此权限
		/// </summary>
		public static bool Security(string rightCode)
		{
			// Asks the server object Security with one row holding the user code and the right
			// code. Any failing return counts as no permission, and the message is shown here, so
			// callers only branch on the result.
			DataTable right = new DataTable("Security");
			right.Columns.Add("UserCode");
			right.Columns.Add("RightCode");
			right.Rows.Add(new object[] { StaticVariable.OperationUserCode, rightCode });
			DataSet dsReturn;
			if (Execute("Security", null, out dsReturn, right))
				return true;
			MessageWindow.Show("没有此操作权限", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		}

		//四舍五入到系统保留的小数位数
		public static decimal NumberDeci(decimal value)
		{
			// Midpoint values round away from zero. For example, with MoneyDecimal 2, 2.345 gives
			// 2.35 and -2.345 gives -2.35, where banker's rounding would give 2.34.
			return Math.Round(value, StaticVariable.NumberDecimal, MidpointRounding.AwayFromZero);
		}

		public static decimal UnitPriceDeci(decimal value)
		{
			return Math.Round(value, StaticVariable.UnitPriceDecimal, MidpointRounding.AwayFromZero);
		}

		public static decimal MoneyDeci(decimal value)
		{
			return Math.Round(value, StaticVariable.MoneyDecimal, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// 按名称在控件树中查找控件，找不到返回null
		/// </summary>
		public static Control FindControl(Control parent, string name)
		{
			foreach (Control child in parent.Controls)
			{
				if (child.Name == name)
					return child;
				Control found = FindControl(child, name);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// 调用服务：InOperation(ObjectCode, JudgeCode)加上各数据表
		/// </summary>
		public static bool Execute(string objectCode, string judgeCode, out DataSet dsReturn, params DataTable[] tables)
		{
			DataSet dsInput = new DataSet();
			DataTable operation = dsInput.Tables.Add("InOperation");
			operation.Columns.Add("ObjectCode");
			operation.Columns.Add("JudgeCode");
			operation.Rows.Add(new object[] { objectCode, judgeCode });
			foreach (DataTable table in tables)
				if (table != null)
					dsInput.Tables.Add(table.DataSet == null ? table : table.Copy());
			bool result = StaticVariable.sZENLEREXWebService.Execute(dsInput, out dsReturn);
			// Releasing the tables lets a free table that was passed in be added to another
			// DataSet later.
			dsInput.Tables.Clear();
			return result;
		}

		/// <summary>
		/// 有效性检查：以Code及语句中{Name}所指窗体输入值为条件
		/// </summary>
		public static bool ValidityCheck(Control form, string judgeCode, string code, string validityCheckSql, object parameter, out DataSet dsReturn)
		{
			DataTable condition = parameter == null ? new ConsultQueryParameter() : ((DataTable)parameter).Copy();
			condition.Rows.Add(new object[] { "Code", code });
			// Each {Name} in the statement adds a condition row under that name, holding the value
			// of the form control with the same name. A combo box supplies its Value and any other
			// control its Text.
			Hashtable names = new DecomposeObjectName().Execute(validityCheckSql);
			for (int i = 0; i < names.Count; i++)
			{
				Control input = FindControl(form, names[i].ToString());
				condition.Rows.Add(new object[] { names[i], input is ZENLEREX.Win.UserControl.InputComboBox ? ((ZENLEREX.Win.UserControl.InputComboBox)input).Value : input.Text });
			}
			return Execute("ValidityCheck", judgeCode, out dsReturn, condition);
		}

		/// <summary>
		/// 按System_JudgeReturnObject把JudgeData的字段交给fill(对象名, 值)
		/// </summary>
		public static void JudgeReturn(DataSet dsReturn, Action<string, string> fill)
		{
			DataRow data = dsReturn.Tables["JudgeData"].Rows[0];
			foreach (DataRow row in dsReturn.Tables["System_JudgeReturnObject"].Rows)
			{
				string field = row["DataField"].ToString().Trim();
				// A DataField of "null" clears the target. Every value comes from the first
				// JudgeData row.
				fill(row["ObjectName"].ToString().Trim(), field == "null" ? "" : data[field].ToString().Trim());
			}
		}

		public static string Message(DataSet dsReturn)
		{
			return dsReturn.Tables["Exception"].Rows[0]["Message"].ToString().Trim();
		}
	}
}
