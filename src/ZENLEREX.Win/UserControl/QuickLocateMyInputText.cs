/*
 * Moves a grid's selection while the user types, to the first row whose named column starts with
 * the text. Matching is case-sensitive and uses the current culture.
 */
using System;
using C1.Win.C1FlexGrid;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 快速定位：输入时选中QuickGrid中QueryColName列以输入文本开头的第一行
	/// </summary>
	public class QuickLocateMyInputText : MyInputText
	{
		public C1FlexGrid QuickGrid { get; set; }
		public string QueryColName { get; set; }
		public int QueryColIndex { get; set; }
		public bool IsMultiQuery { get; set; }
		public int QueryConnectionType { get; set; }

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			// Does nothing without a grid, for empty text, or when the named column is absent.
			if (QuickGrid == null || Text == "" || QuickGrid.Cols[QueryColName] == null)
				return;
			for (int row = QuickGrid.Rows.Fixed; row < QuickGrid.Rows.Count; row++)
			{
				object value = QuickGrid[row, QueryColName];
				if (value != null && value.ToString().StartsWith(Text))
				{
					// The row is found by column name, but the cell selected uses QueryColIndex.
					QuickGrid.Select(row, QueryColIndex);
					return;
				}
			}
		}
	}
}
