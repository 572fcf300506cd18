/*
 * Base class for bill forms, joining a header of styled inputs and one GridInput to server calls.
 * Setting InputTextStylesCode builds the form, and OperationState switches between new, edit and
 * browse. Saving, deleting and paging all work by replacing QueryCondition, which the subclass
 * then runs through QueryOperation and shows with BillBrowseData. QueryData holds the list rows
 * that paging and deleting move through.
 */
using System;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 单据窗体基类：表头输入、表格、操作状态(0新增,1修改,2浏览)及单据的服务操作
	/// </summary>
	public class FrmBill : FrmBase
	{
		private string inputTextStylesCode = "";
		private int operationState;
		private bool loaded;
		private GridInput grid;
		private DataTable queryCondition, queryData;

		public event GridInput.RowChangeEventHandler InputGridCellEditChange;
		public event RangeEventHandler InputGridAfterRowColChange;
		public event EventHandler InputTextTextChangedLeave;
		public event EventHandler OperationStateChange;

		public FrmBill()
		{
			MainTableName = "MainTable";
			GetKyYearPeriodDateObjectCode = "";
			Controls.Add(toolBarBase);
		}

		public string BillIdNumberCode { get; set; }
		public string GetKyYearPeriodDateObjectCode { get; set; }
		public string BillCodeObjectCode { get; set; }
		public string BillIDObjectCode { get; set; }
		public string CheckObjectCode { get; set; }
		public string QueryConditionObjectCode { get; set; }
		public string ServerQueryOperationObjectCode { get; set; }
		public string ServerInsertOperationObjectCode { get; set; }
		public string ServerUpdateOperationObjectCode { get; set; }
		public string ServerDelOperationObjectCode { get; set; }
		public string ServerCheckOperationObjectCode { get; set; }
		public string ServerAbandonCheckOperationObjectCode { get; set; }
		public string MainTableName { get; set; }
		public string GridInputName { get; set; }
		//复制：浏览数据时保留新单据的ID、单号且不带审核
		public bool Copy { get; set; }

		/// <summary>
		/// 当前单据的条件：Name为QueryConditionObjectCode，Value为单据ID
		/// </summary>
		public DataTable QueryCondition
		{
			get { return queryCondition; }
			// Stores a copy, so later changes to the caller's table do not affect the bill's
			// condition. A null value clears it.
			set { queryCondition = value == null ? null : value.Copy(); }
		}

		/// <summary>
		/// 列表的数据行，用于翻页
		/// </summary>
		public DataTable QueryData
		{
			get { return queryData; }
			set { queryData = value == null ? null : value.Copy(); }
		}

		public string InputTextStylesCode
		{
			get { return inputTextStylesCode; }
			set
			{
				inputTextStylesCode = value;
				// Builds the inputs and the grid from the style. The style must contain a
				// GridInput row, because the grid is used below without a check.
				grid = BuildInputs(value);
				Controls.Add(grid);
				// Docking follows z-order: the toolbar, sent to the back last, docks at the very
				// top, the input panel docks below it, and the grid fills what is left.
				grid.BringToFront();
				InputPanel.SendToBack();
				toolBarBase.SendToBack();
				GridInputName = grid.Name;
				// The grid's and inputs' events are raised again as the form's own events, so
				// subclasses subscribe to the form and not to the controls created here.
				grid.RowChange += delegate(object sender, GridInput.RowChangeEventArgs e) { if (InputGridCellEditChange != null) InputGridCellEditChange(sender, e); };
				grid.AfterRowColChange += delegate(object sender, RangeEventArgs e) { if (InputGridAfterRowColChange != null) InputGridAfterRowColChange(sender, e); };
				foreach (Control input in Inputs)
					if (input is MyInputText)
						((MyInputText)input).TextChangedLeave += delegate(object sender, EventArgs e) { if (InputTextTextChangedLeave != null) InputTextTextChangedLeave(sender, e); };
				ApplyOperationState();
			}
		}

		/// <summary>
		/// 0新增(先恢复默认值),1修改,2浏览
		/// </summary>
		public int OperationState
		{
			get { return operationState; }
			set
			{
				// A new bill first resets the inputs to their defaults and empties the grid, and
				// only then are the state and the read-only flags applied.
				if (value == 0)
					BillInputControlResume();
				operationState = value;
				ApplyOperationState();
				if (loaded && OperationStateChange != null)
					OperationStateChange(this, EventArgs.Empty);
			}
		}

		private void ApplyOperationState()
		{
			foreach (Control input in Inputs)
			{
				// Text inputs become read-only instead of disabled, and inputs marked read-only in
				// the style stay read-only in every state. Other inputs are disabled only in
				// browse mode.
				if (input is MyInputText)
					((MyInputText)input).ReadOnly = operationState == 2 || ReadOnlyInputs.Contains(input);
				else
					input.Enabled = operationState != 2;
			}
			if (grid != null)
				grid.AllowEditing = operationState != 2;
			Caption();
		}

		protected override void OnLoad(EventArgs e)
		{
			// Before loading, state changes raise no event. The state in effect at that point is
			// announced once here, and each later change is announced as it happens.
			loaded = true;
			ApplyOperationState();
			if (OperationStateChange != null)
				OperationStateChange(this, EventArgs.Empty);
			base.OnLoad(e);
		}

		/// <summary>
		/// 单据类型随表头BillCode，并更新窗体标题
		/// </summary>
		public void BillCodeChange()
		{
			Control billCode = FindControl("BillCode");
			// An empty BillCode or the text "null" keeps the previous bill type.
			if (billCode != null && billCode.Text.Trim() != "" && billCode.Text.Trim() != "null")
				BillIdNumberCode = billCode.Text.Trim();
			Caption();
		}

		private void Caption()
		{
			// The caption comes from the BillType row whose Code equals the bill type: its Name,
			// then "---", then the state word. With no matching row the text is left unchanged.
			foreach (DataRow type in Styles.Rows(this, "BillType", inputTextStylesCode))
				if (Styles.Text(type, "Code") == BillIdNumberCode)
					Text = Styles.Text(type, "Name") + "---" + (operationState == 0 ? "新增" : operationState == 1 ? "修改" : "浏览");
		}

		/// <summary>
		/// 向服务取下一个单据ID及单号(按公司、类型及日期所在期间)
		/// </summary>
		public bool GetBillIdCode(string companyID, string billIdNumberCode, string dateText, string prefix, bool preview, out string billID, out string billCode)
		{
			// Both outputs stay empty when the call fails, and the server message is shown here.
			billID = billCode = "";
			DataTable bill = new DataTable("GetBillIdCode");
			bill.Columns.Add("CompanyID");
			bill.Columns.Add("BillCode");
			bill.Columns.Add("BillDate");
			bill.Rows.Add(new object[] { companyID, billIdNumberCode, dateText });
			DataSet dsReturn;
			if (!CommonFunction.Execute("GetBillIdCode", null, out dsReturn, bill))
			{
				MessageWindow.Show(CommonFunction.Message(dsReturn), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			billID = dsReturn.Tables["ReturnTable"].Rows[0]["BillID"].ToString();
			billCode = dsReturn.Tables["ReturnTable"].Rows[0]["BillNumber"].ToString();
			return true;
		}

		public bool QueryOperation(string objectCode, out DataSet dsReturn)
		{
			dsReturn = null;
			// Without a condition no call is made, and dsReturn stays null.
			return QueryCondition != null && CommonFunction.Execute(objectCode, null, out dsReturn, QueryCondition);
		}

		public bool SaveOperation(string objectCode, DataSet dsBill, out DataSet dsReturn)
		{
			DataTable[] tables = new DataTable[dsBill.Tables.Count];
			dsBill.Tables.CopyTo(tables, 0);
			if (!CommonFunction.Execute(objectCode, null, out dsReturn, tables))
				return false;
			// After a save the condition points at the bill ID shown in the header, so the next
			// query reloads the saved bill.
			QueryCondition = new ConsultQueryParameter(QueryConditionObjectCode, FindControl(BillIDObjectCode).Text);
			return true;
		}

		/// <summary>
		/// 删除成功后条件指向列表中的下一张(已是最后一张时为上一张)
		/// </summary>
		public bool DeleteOperation(string objectCode, out DataSet dsReturn)
		{
			if (!QueryOperation(objectCode, out dsReturn))
				return false;
			// The deleted bill's position in the list is found before the condition is cleared.
			// When the bill is not in the list, the result is success with no condition.
			int index = QueryDataIndex();
			QueryCondition = null;
			if (index < 0)
				return true;
			queryData.Rows.RemoveAt(index);
			// Example with three listed bills: deleting the one at 1 moves the former 2 to 1 and
			// selects it. Deleting the one at 2 moves to 1. Deleting the only bill leaves no
			// condition.
			if (index == queryData.Rows.Count)
				index--;
			if (index >= 0)
				QueryCondition = new ConsultQueryParameter(QueryConditionObjectCode, queryData.Rows[index][QueryConditionObjectCode].ToString());
			return true;
		}

		public bool CheckOperation(string objectCode, DataTable condition, out DataSet dsReturn)
		{
			return CommonFunction.Execute(objectCode, null, out dsReturn, condition);
		}

		public bool PublicServerOperation(string objectCode, DataTable data, out DataSet dsReturn)
		{
			return CommonFunction.Execute(objectCode, null, out dsReturn, data);
		}

		/// <summary>
		/// 显示单据数据；引用时(quote)只填表头中数据有的输入(单据ID、单号除外)
		/// </summary>
		public void BillBrowseData(DataSet dsData, bool quote)
		{
			DataTable main = dsData.Tables[MainTableName];
			if (main == null || main.Rows.Count == 0)
				return;
			foreach (Control input in Inputs)
			{
				// The bill ID and bill number fields are skipped when quoting or copying, so the
				// new bill keeps its own.
				bool own = input.Name == BillIDObjectCode || input.Name == BillCodeObjectCode;
				if (main.Columns.Contains(input.Name) && !((quote || Copy) && own))
					SetValue(input, main.Rows[0][input.Name].ToString());
			}
			if (quote)
				return;
			// A copy clears the check fields so it does not show as checked.
			if (Copy)
				foreach (string name in new string[] { CheckObjectCode, "CheckerName", "CheckDate" })
					SetValue(FindControl(name), "");
			// Every table other than the header is assigned to the grid in turn, so with several
			// detail tables the last one stays shown.
			grid.ReferenceDataOperation = true;
			foreach (DataTable table in dsData.Tables)
				if (table != main)
					grid.GridDataSource = table;
			grid.ReferenceDataOperation = false;
		}

		public void BillInputControlResume()
		{
			InputControlResume();
			if (grid != null)
				grid.GridDataSource = null;
		}

		public bool BillDataValidity()
		{
			return InputValidity() && grid.DataValidity();
		}

		/// <summary>
		/// 表头(MainTableName，一行)及表格数据
		/// </summary>
		public DataSet GetBillData
		{
			get
			{
				DataSet dsBill = new DataSet();
				DataTable main = dsBill.Tables.Add(MainTableName);
				DataRow row = main.NewRow();
				foreach (Control input in Inputs)
				{
					main.Columns.Add(input.Name);
					row[input.Name] = GetValue(input);
				}
				main.Rows.Add(row);
				DataTable detail = grid.GridDataSource;
				detail.TableName = "DetailTable";
				dsBill.Tables.Add(detail);
				return dsBill;
			}
		}

		private int QueryDataIndex()
		{
			// Returns -1 when there is no list or no condition, or when the current bill ID is not
			// in the list. Only the condition row named QueryConditionObjectCode is used.
			if (queryData == null || queryCondition == null)
				return -1;
			foreach (DataRow condition in queryCondition.Rows)
				if (condition["Name"].ToString() == QueryConditionObjectCode)
					for (int i = 0; i < queryData.Rows.Count; i++)
						if (queryData.Rows[i][QueryConditionObjectCode].ToString() == condition["Value"].ToString())
							return i;
			return -1;
		}

		private bool Page(int index)
		{
			// An index out of range returns false and leaves the condition unchanged.
			if (queryData == null || index < 0 || index >= queryData.Rows.Count)
				return false;
			QueryCondition = new ConsultQueryParameter(QueryConditionObjectCode, queryData.Rows[index][QueryConditionObjectCode].ToString());
			return true;
		}

		public bool HeadPage()
		{
			return Page(0);
		}

		/// <summary>
		/// TopPage moves to the previous bill and DownPage to the next. Both fail when the current
		/// bill is not in the list.
		/// </summary>
		public bool TopPage()
		{
			int index = QueryDataIndex();
			return index >= 0 && Page(index - 1);
		}

		public bool DownPage()
		{
			int index = QueryDataIndex();
			return index >= 0 && Page(index + 1);
		}

		public bool EndPage()
		{
			// The first and last pages need only a list, not a current bill.
			return queryData != null && Page(queryData.Rows.Count - 1);
		}
	}
}
