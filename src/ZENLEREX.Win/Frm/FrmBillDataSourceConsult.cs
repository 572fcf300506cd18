/*
 * Lookup form for a bill's source rows. Setting InputTextStylesCode builds the inputs and a grid
 * with a select column, and loading the form runs the server query and shows the rows. The
 * select-all and clear-all buttons tick or untick every row, and Cancel leaves SelectData null
 * before closing.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 单据来源参照窗体：列出来源数据行，选中的行作为SelectData
	/// </summary>
	public class FrmBillDataSourceConsult : FrmBase
	{
		protected Button QueryButton = new Button();
		protected Button OkButton = new Button();
		protected Button CancelOperationButton = new Button();
		protected Button AllSelectButton = new Button();
		protected Button AllClearButton = new Button();
		private string inputTextStylesCode = "";
		private GridInput grid;

		public FrmBillDataSourceConsult()
		{
			StartPosition = FormStartPosition.CenterScreen;
			Padding = new Padding(0, 0, 0, 40);
			Button[] buttons = { QueryButton, AllSelectButton, AllClearButton, OkButton, CancelOperationButton };
			string[] texts = { "查询", "全选", "全清", "确定", "取消" };
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Text = texts[i];
				// The buttons sit in one row 84 pixels apart, with left edges at 8, 92, 176, 260
				// and 344. They are anchored to the bottom, and the form's bottom padding keeps
				// docked controls clear of them.
				buttons[i].Bounds = new Rectangle(8 + 84 * i, 290, 78, 26);
				buttons[i].Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
				Controls.Add(buttons[i]);
			}
			QueryButton.Click += delegate { QueryOperation(); };
			AllSelectButton.Click += delegate { SelectAll(true); };
			AllClearButton.Click += delegate { SelectAll(false); };
			CancelOperationButton.Click += delegate { SelectData = null; Close(); };
		}

		public string InputTextStylesCode
		{
			get { return inputTextStylesCode; }
			set
			{
				inputTextStylesCode = value;
				grid = BuildInputs(value);
				grid.ShowFixedRowInput = true;
				Controls.Add(grid);
				InputPanel.SendToBack();
			}
		}

		public string GridName { get; set; }
		public string ServerQueryOperationObjectCode { get; set; }
		public string QueryReturnTableName { get; set; }
		public DataSet SelectData { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			// Queries before the form is shown, so the list is already filled when it opens.
			QueryOperation();
			base.OnLoad(e);
		}

		/// <summary>
		/// 列出来源数据；样式之外的列隐藏保存，确定时一并带回
		/// </summary>
		private void QueryOperation()
		{
			DataSet dsReturn;
			// The query always sends an empty Name/Value condition.
			if (!CommonFunction.Execute(ServerQueryOperationObjectCode, null, out dsReturn, new ConsultQueryParameter()))
			{
				MessageWindow.Show(CommonFunction.Message(dsReturn), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			DataTable source = dsReturn.Tables[QueryReturnTableName];
			// Source columns that the style does not define are added as hidden columns, so they
			// stay in the grid data with the rows.
			foreach (DataColumn column in source.Columns)
				if (!grid.Colmns.ContainsKey(column.ColumnName))
					grid.AddHiddenColumn(column.ColumnName);
			grid.ReferenceDataOperation = true;
			grid.GridDataSource = source;
			grid.ReferenceDataOperation = false;
		}

		private void SelectAll(bool selected)
		{
			// Starts at the first non-fixed row so the header rows are not touched.
			for (int row = grid.Rows.Fixed; row < grid.Rows.Count; row++)
				grid[row, GridInput.SelectColumn] = selected;
		}
	}
}
