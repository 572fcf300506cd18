/*
 * Base class for list forms. A styled GridQuery fills the window, QueryOperation loads it from the
 * server using QueryCondition, and UpdateBrowseRowQueryCondition turns the current row into a
 * one-row condition for opening that record.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 列表窗体基类：标题栏、查询表格及条件查询
	/// </summary>
	public class FrmList : FrmBase
	{
		protected GridQuery gridQuery1 = new GridQuery();
		protected TitleBar TitleBar = new TitleBar();
		/// <summary>
		/// This table is refilled in place rather than replaced, so anyone holding it always sees
		/// the latest row.
		/// </summary>
		protected ConsultQueryParameter BrowseRowQueryCondition = new ConsultQueryParameter();
		private string inputControlsStylesCode = "";

		public FrmList()
		{
			gridQuery1.Dock = DockStyle.Fill;
			Controls.Add(gridQuery1);
			Controls.Add(TitleBar);
			Controls.Add(toolBarBase);
		}

		public string InputControlsStylesCode
		{
			get { return inputControlsStylesCode; }
			set { inputControlsStylesCode = value; gridQuery1.StylesCode = value; }
		}

		public string BrowseQueryConditionColmnsCode { get; set; }
		public string QueryReturnTableName { get; set; }
		public string ServerQueryOperationObjectCode { get; set; }
		public DataTable QueryCondition { get; set; }
		public DataTable QueryReturnTable { get; set; }

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			// Keeps the title bar showing the window text whenever that text changes.
			TitleBar.Title = Text;
		}

		/// <summary>
		/// 按QueryCondition查询并显示QueryReturnTable
		/// </summary>
		public void QueryOperation()
		{
			DataSet dsReturn;
			// Execute skips a null QueryCondition, so in that case the server gets only the
			// operation row.
			if (CommonFunction.Execute(ServerQueryOperationObjectCode, null, out dsReturn, QueryCondition))
			{
				QueryReturnTable = dsReturn.Tables[QueryReturnTableName];
				gridQuery1.DataInitialize(QueryReturnTable);
			}
			else
				MessageWindow.Show(CommonFunction.Message(dsReturn), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// 当前行的BrowseQueryConditionColmnsCode值作为浏览条件
		/// </summary>
		public void UpdateBrowseRowQueryCondition()
		{
			BrowseRowQueryCondition.Rows.Clear();
			// The condition is emptied first and refilled only when the current row is a data row,
			// so on a fixed row it stays empty.
			if (gridQuery1.Row >= gridQuery1.Rows.Fixed)
				BrowseRowQueryCondition.Rows.Add(new object[] { BrowseQueryConditionColmnsCode, gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode] });
		}
	}
}
