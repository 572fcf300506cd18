/*
 * Lays out an editable C1FlexGrid whose columns come from style rows and tracks per-column
 * settings and per-row check results in a case-insensitive map by column name. LoadStyle and
 * AddHiddenColumn define the columns; GridDataSource loads and reads rows by column name. An
 * optional blank row at the end lets the user add data. After each user edit, AfterEdit turns a
 * filled blank row into data, runs the service validity check, writes returned values into the
 * row, raises RowChange and refreshes the sum label. DataValidity later reports the first empty
 * required cell or stored check message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 输入表格的列：样式中的设置及各行有效性检查的结果
	/// </summary>
	public class GridInputColumn
	{
		public string Caption, ValidityCheckCode, ValidityCheckSql;
		public bool Sum, NotAllowEmpty;
		//键为"{行号}"，有效时为string.Empty
		public Hashtable ValidityValue = new Hashtable();
	}

	/// <summary>
	/// 单据及参照窗体的输入表格，列来自样式
	/// </summary>
	public class GridInput : C1FlexGrid
	{
		//参照窗体的选择列
		public const string SelectColumn = "IsSelect";

		public delegate void RowChangeEventHandler(object sender, RowChangeEventArgs e);

		public class RowChangeEventArgs : EventArgs
		{
			public RowChangeEventArgs(int row, string columnName) { Row = row; ColumnName = columnName; }
			public int Row { get; private set; }
			public string ColumnName { get; private set; }
		}

		/// <summary>
		/// 用户编辑单元格之后
		/// </summary>
		public event RowChangeEventHandler RowChange;

		/// <summary>
		/// Holds an entry for every styled and hidden column; AfterEdit looks each edited column up
		/// here, and only columns in this map are loaded by GridDataSource or written back from a
		/// check.
		/// </summary>
		private readonly Dictionary<string, GridInputColumn> colmns = new Dictionary<string, GridInputColumn>(StringComparer.OrdinalIgnoreCase);
		private readonly Label sumLabel = new Label();
		/// <summary>
		/// insertRow records whether the grid's last row is currently the blank row for adding;
		/// ResetInsertRow and AvailabilityDataRows depend on it matching the real rows.
		/// </summary>
		private bool showInsert = true, showFixedRowInput, insertRow;

		public GridInput()
		{
			sumLabel.Name = "SumLabel";
			sumLabel.Dock = DockStyle.Bottom;
			Controls.Add(sumLabel);
			AfterEdit += GridInput_AfterEdit;
		}

		public Dictionary<string, GridInputColumn> Colmns { get { return colmns; } }

		/// <summary>
		/// 可编辑时在末尾提供一个新增空行
		/// </summary>
		public bool ShowInsert
		{
			get { return showInsert; }
			set { showInsert = value; ResetInsertRow(); }
		}

		/// <summary>
		/// 固定行：不能新增行(引用来源单据时)
		/// </summary>
		public bool ShowFixedRowInput
		{
			get { return showFixedRowInput; }
			set { showFixedRowInput = value; ResetInsertRow(); }
		}

		/// <summary>
		/// Hides rather than overrides the base property, so only assignments through a GridInput
		/// reference re-evaluate the blank row.
		/// </summary>
		public new bool AllowEditing
		{
			get { return base.AllowEditing; }
			set { base.AllowEditing = value; ResetInsertRow(); }
		}

		/// <summary>
		/// 程序装入数据期间为true
		/// </summary>
		public bool ReferenceDataOperation { get; set; }

		/// <summary>
		/// Counts data rows only, e.g. 5 rows with 1 fixed and a blank row gives 3.
		/// </summary>
		public int AvailabilityDataRows
		{
			get { return Rows.Count - Rows.Fixed - (insertRow ? 1 : 0); }
		}

		/// <summary>
		/// Resizes the grid to one column per style row in the given order, then sets each column's
		/// editing flag and check settings; only decimal and bool style types change the column's
		/// data type.
		/// </summary>
		internal void LoadStyle(DataRow[] styles)
		{
			Cols.Count = Cols.Fixed + styles.Length;
			for (int i = 0; i < styles.Length; i++)
			{
				DataRow style = styles[i];
				Column column = Cols[Cols.Fixed + i];
				Styles.Column(column, style);
				column.AllowEditing = Styles.Flag(style, "AllowEditing", true);
				DataType type = Styles.Type(style);
				if (type == DataType.DecimalType) column.DataType = typeof(decimal);
				if (type == DataType.BoolType) column.DataType = typeof(bool);
				colmns[column.Name] = new GridInputColumn
				{
					Caption = column.Caption,
					ValidityCheckCode = Styles.Text(style, "ValidityCheckCode"),
					ValidityCheckSql = Styles.Text(style, "ValidityCheckSql"),
					Sum = Styles.Flag(style, "Sum", false),
					NotAllowEmpty = Styles.Flag(style, "NotAllowEmpty", false)
				};
			}
			// Columns now exist, so the blank row may be added for the first time.
			ResetInsertRow();
		}

		//不在样式中的数据列：隐藏保存
		internal void AddHiddenColumn(string name)
		{
			// Appends one column after all others; its map entry has empty check codes so
			// AfterEdit skips the service check, and Sum and NotAllowEmpty stay false.
			Cols.Count++;
			Column column = Cols[Cols.Count - 1];
			column.Name = name;
			column.Visible = column.AllowEditing = false;
			colmns[name] = new GridInputColumn { Caption = name, ValidityCheckCode = "", ValidityCheckSql = "" };
		}

		private void ResetInsertRow()
		{
			// The blank row is wanted only when adding is on, rows are not fixed, editing is
			// allowed and at least one data column exists; any change adds or removes exactly one
			// row at the end.
			bool want = showInsert && !showFixedRowInput && AllowEditing && Cols.Count > Cols.Fixed;
			if (want != insertRow)
				Rows.Count += want ? 1 : -1;
			insertRow = want;
		}

		//数值列装入decimal，空串为null
		private void SetCell(int row, string name, object value)
		{
			// DBNull and "" become null so SumOperation and DataValidity treat the cell as empty;
			// decimal text is parsed in the invariant culture ("12.5" gives 12.5), and unparseable
			// text makes decimal.Parse or bool.Parse throw.
			if (value is DBNull || "".Equals(value))
				value = null;
			if (value is string && Cols[name].DataType == typeof(decimal))
				value = decimal.Parse((string)value, CultureInfo.InvariantCulture);
			if (value is string && Cols[name].DataType == typeof(bool))
				value = bool.Parse((string)value);
			this[row, name] = value;
		}

		/// <summary>
		/// 数据行(参照窗体中只含选中行)；设置时按列名装入
		/// </summary>
		public DataTable GridDataSource
		{
			get
			{
				DataTable table = new DataTable(Name);
				for (int col = Cols.Fixed; col < Cols.Count; col++)
					table.Columns.Add(Cols[col].Name, typeof(object));
				for (int row = Rows.Fixed; row < Rows.Fixed + AvailabilityDataRows; row++)
				{
					// When an IsSelect column exists, only rows whose cell holds boolean true are
					// returned; null or the string "True" do not count.
					if (Cols[SelectColumn] != null && !true.Equals(this[row, SelectColumn]))
						continue;
					DataRow data = table.NewRow();
					for (int col = Cols.Fixed; col < Cols.Count; col++)
						data[col - Cols.Fixed] = this[row, col] ?? DBNull.Value;
					table.Rows.Add(data);
				}
				return table;
			}
			set
			{
				foreach (GridInputColumn column in colmns.Values)
					column.ValidityValue.Clear();
				// Clearing the flag first makes the row count below cover only loaded rows, and
				// ResetInsertRow then appends a fresh blank row after them.
				insertRow = false;
				Rows.Count = Rows.Fixed + (value == null ? 0 : value.Rows.Count);
				// A null table leaves no data rows; columns of the table not in the map are
				// ignored.
				for (int row = 0; value != null && row < value.Rows.Count; row++)
					foreach (DataColumn column in value.Columns)
						if (colmns.ContainsKey(column.ColumnName))
							SetCell(Rows.Fixed + row, column.ColumnName, value.Rows[row][column]);
				ResetInsertRow();
				SumOperation();
			}
		}

		private void GridInput_AfterEdit(object sender, RowColEventArgs e)
		{
			if (ReferenceDataOperation)
				return;
			string name = Cols[e.Col].Name;
			GridInputColumn column = colmns[name];
			// An edit on the blank row that leaves the cell null changes nothing; otherwise the
			// row becomes data and ResetInsertRow appends a new blank row.
			if (insertRow && e.Row == Rows.Count - 1)
			{
				if (this[e.Row, e.Col] == null)
					return;
				insertRow = false;
				ResetInsertRow();
			}
			// Keys take the form "{3}" for grid row 3, the same form DataValidity reads; the
			// result is reset to empty and replaced only if the check fails.
			column.ValidityValue["{" + e.Row + "}"] = string.Empty;
			if (column.ValidityCheckCode != "" && this[e.Row, e.Col] != null)
			{
				DataSet dsReturn;
				// On success the callback writes each returned target/value into the same row,
				// through SetCell, for columns this grid knows.
				if (CommonFunction.ValidityCheck(FindForm(), column.ValidityCheckCode, this[e.Row, e.Col].ToString().Trim(), column.ValidityCheckSql, null, out dsReturn))
					CommonFunction.JudgeReturn(dsReturn, delegate(string target, string value) { if (colmns.ContainsKey(target)) SetCell(e.Row, target, value); });
				else
				{
					column.ValidityValue["{" + e.Row + "}"] = CommonFunction.Message(dsReturn);
					MessageWindow.Show(CommonFunction.Message(dsReturn), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			// RowChange fires after the check whether or not it failed, and the sums are then
			// recomputed.
			if (RowChange != null)
				RowChange(this, new RowChangeEventArgs(e.Row, name));
			SumOperation();
		}

		/// <summary>
		/// 合计样式中Sum列并显示在表格下方
		/// </summary>
		public void SumOperation()
		{
			// Each Sum column adds its non-null cells over data rows only, giving text such as "合计
			// 数量: 12.5  金额: 100"; with no Sum columns the label shows just "合计".
			string text = "合计";
			foreach (KeyValuePair<string, GridInputColumn> column in colmns)
			{
				if (!column.Value.Sum)
					continue;
				decimal sum = 0;
				for (int row = Rows.Fixed; row < Rows.Fixed + AvailabilityDataRows; row++)
					if (this[row, column.Key] != null)
						sum += Convert.ToDecimal(this[row, column.Key]);
				text += "  " + column.Value.Caption + ": " + sum;
			}
			sumLabel.Text = text;
		}

		/// <summary>
		/// 检查数据行的必填列及有效性，提示第一个错误
		/// </summary>
		public bool DataValidity()
		{
			// Checks rows top to bottom and stops at the first message; an empty required cell
			// takes precedence over a stored check message, and the row number is 1-based over
			// data rows (row Fixed+2 reads "第(3)行").
			for (int row = Rows.Fixed; row < Rows.Fixed + AvailabilityDataRows; row++)
				foreach (KeyValuePair<string, GridInputColumn> column in colmns)
				{
					string message = column.Value.ValidityValue["{" + row + "}"] as string;
					if (column.Value.NotAllowEmpty && this[row, column.Key] == null)
						message = "第(" + (row - Rows.Fixed + 1) + ")行,\"" + column.Value.Caption + "\"不能为空！";
					if (!string.IsNullOrEmpty(message))
					{
						MessageWindow.Show(message, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
				}
			return true;
		}
	}
}
