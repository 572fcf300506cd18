/*
 * Clears the grid, then shows a table using those "Column" style rows of StylesCode whose Name
 * exists in the table, in style order. Cells are copied by the column name the style gave each
 * grid column. A null table leaves an empty grid.
 */
using System.Collections.Generic;
using System.Data;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 查询表格：按窗体样式(StylesCode)的列显示数据表
	/// </summary>
	public class GridQuery : C1FlexGrid
	{
		public GridQuery()
		{
			AllowEditing = false;
		}

		public string StylesCode { get; set; }

		public void DataInitialize(DataTable table)
		{
			Rows.Count = Rows.Fixed;
			Cols.Count = Cols.Fixed;
			if (table == null)
				return;
			List<DataRow> columns = new List<DataRow>();
			foreach (DataRow style in Styles.Rows(FindForm(), "Column", StylesCode))
				if (table.Columns.Contains(Styles.Text(style, "Name")))
					columns.Add(style);
			Cols.Count = Cols.Fixed + columns.Count;
			for (int i = 0; i < columns.Count; i++)
				Styles.Column(Cols[Cols.Fixed + i], columns[i]);
			Rows.Count = Rows.Fixed + table.Rows.Count;
			for (int row = 0; row < table.Rows.Count; row++)
				for (int i = 0; i < columns.Count; i++)
					this[Rows.Fixed + row, Cols.Fixed + i] = table.Rows[row][Cols[Cols.Fixed + i].Name];
		}
	}
}
