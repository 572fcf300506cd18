/*
 * Drives a purchase-invoice bill form whose header input controls and line-item grid are loaded,
 * saved, deleted, checked and unchecked through the server operation codes that
 * InitializeComponent hands to the FrmBill base. Toolbar clicks and hotkeys pass through
 * SecurityOperation, whose permission keys depend on BillIdNumberCode, before the per-action
 * methods run. Most of those methods change OperationState (0 after Add, 1 after Update, 2 after a
 * save, quit or browse), and the OperationStateChange handler then resets the toolbar with
 * ToolState and narrows it with ToolStateData. Each edit to a grid cell recomputes that row's
 * quantity, price, tax and amount cells in the Yb columns, and derives every Bb column as the Yb
 * value times the header AccRate. State is shared through header controls found by name (Checker,
 * OrderCode, BlueInvoiceCode, AccRate, isActiveButton), and BillIdNumberCode chooses the tax
 * formula, the reference query and the permission keys.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;
//单据界面
namespace ZENLEREX.Client.Cg
{

	public partial class Cg_InvoiceBill : ZENLEREX.Win.Frm.FrmBill
	{

		/// <summary>
		/// Each action button's Tag string is the key that toolBarBase_ButtonClick and
		/// SecurityOperation switch on, so a Tag and its case labels must stay identical or the
		/// click silently does nothing.
		/// </summary>
		private ToolBarButton AddButton;
		private ToolBarButton UpdateButton;
		private ToolBarButton DelButton;
		private ToolBarButton SaveButton;
		private ToolBarButton QuitButton;
		/// <summary>
		/// toolBarButton1 to toolBarButton5 are separators with no Tag, so the click handler
		/// ignores them; IsBrower hides them together with the action buttons.
		/// </summary>
		private ToolBarButton toolBarButton1;
		private ToolBarButton HeadRowButton;
		private ToolBarButton TopRowButton;
		private ToolBarButton DownRowButton;
		private ToolBarButton EndRowButton;
		private ToolBarButton toolBarButton2;
		private ToolBarButton ExitButton;
		private ToolBarButton toolBarButton3;
		private ToolBarButton AbandonCheckButton;
		private ToolBarButton CheckButton;
		private ToolBarButton SysHelpButton;
		private ToolBarButton toolBarButton4;
		private ToolBarButton toolBarButton5;
		private ToolBarButton QuoteButton;
		/// <summary>
		/// Drop-down of QuoteButton; both of its items call QuoteButtonOperation, which tells them
		/// apart by comparing MenuItem.Index with BlueInvoiceItem.Index.
		/// </summary>
		private ContextMenu QuoteMenu;
		private MenuItem OrderItem;
		private ToolBarButton ActiveButton;
		private ToolBarButton InvoiceNowPayButton;
		private MenuItem BlueInvoiceItem;

		/// <summary>
		/// Backing field of IsBrower; Load reads it to decide whether to make its first ToolState
		/// call.
		/// </summary>
		private bool isbrower = false;
		
		/// <summary>
		/// Disposed in Dispose only when it is non-null; InitializeComponent never assigns it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// InitializeComponent also attaches every event handler in this class, so the form has no
		/// behaviour until it has run.
		/// </summary>
		public Cg_InvoiceBill()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			// Disposes the container only on an explicit dispose, and only when it exists, before
			// letting the base release its own resources.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//设计器支持所需的方法 - 不要使用代码编辑器修改
		//此方法的内容
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources=new System.Resources.ResourceManager(typeof(Cg_InvoiceBill));
			this.AddButton = new ToolBarButton();
			this.UpdateButton = new ToolBarButton();
			this.DelButton = new ToolBarButton();
			this.SaveButton = new ToolBarButton();
			this.QuitButton = new ToolBarButton();
			this.toolBarButton1 = new ToolBarButton();
			this.HeadRowButton = new ToolBarButton();
			this.TopRowButton = new ToolBarButton();
			this.DownRowButton = new ToolBarButton();
			this.EndRowButton = new ToolBarButton();
			this.toolBarButton2 = new ToolBarButton();
			this.ExitButton = new ToolBarButton();
			this.toolBarButton3 = new ToolBarButton();
			this.AbandonCheckButton = new ToolBarButton();
			this.CheckButton = new ToolBarButton();
			this.SysHelpButton = new ToolBarButton();
			this.toolBarButton4 = new ToolBarButton();
			this.toolBarButton5 = new ToolBarButton();
			this.QuoteButton = new ToolBarButton();
			this.QuoteMenu = new ContextMenu();
			this.OrderItem = new MenuItem();
			this.BlueInvoiceItem = new MenuItem();
			this.ActiveButton = new ToolBarButton();
			this.InvoiceNowPayButton = new ToolBarButton();
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			this.toolBarBase.Buttons.AddRange(new ToolBarButton[]{this.AddButton,
																	 this.UpdateButton,
																	 this.DelButton,
																	 this.SaveButton,
																	 this.QuitButton,
																	 this.toolBarButton3,
																	 this.QuoteButton,
																	 this.ActiveButton,
																	 this.toolBarButton1,
																	 this.CheckButton,
																	 this.AbandonCheckButton,
																	 this.toolBarButton5,
																	 this.InvoiceNowPayButton,
																	 this.toolBarButton4,
																	 this.HeadRowButton,
																	 this.TopRowButton,
																	 this.DownRowButton,
																	 this.EndRowButton,
																	 this.toolBarButton2,
																	 this.SysHelpButton,
																	 this.ExitButton});
			this.toolBarBase.ButtonSize = new System.Drawing.Size(27, 26);
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.ButtonClick += new ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
            this.toolBarBase.Size = new System.Drawing.Size(678, 43);
			//
			// AddButton
			//
			this.AddButton.ImageIndex = 0;
			this.AddButton.Tag = "AddButton";
			this.AddButton.Text = "新增";
			this.AddButton.ToolTipText = "新增一张单据(F5)";
			//
			// UpdateButton
			//
			this.UpdateButton.ImageIndex = 1;
			this.UpdateButton.Tag = "UpdateButton";
			this.UpdateButton.Text = "修改";
			this.UpdateButton.ToolTipText = "修改当前单据(F3)";
			//
			// DelButton
			//
			this.DelButton.ImageIndex = 3;
			this.DelButton.Tag = "DelButton";
			this.DelButton.Text = "删除";
			//
			// SaveButton
			//
			this.SaveButton.ImageIndex = 2;
			this.SaveButton.Tag = "SaveButton";
			this.SaveButton.Text = "保存";
			this.SaveButton.ToolTipText = "保存单据(F6)";
			//
			// QuitButton
			//
			this.QuitButton.ImageIndex = 4;
			this.QuitButton.Tag = "QuitButton";
			this.QuitButton.Text = "放弃";
			//
			// toolBarButton1
			//
			this.toolBarButton1.Pushed = true;
			this.toolBarButton1.Style = ToolBarButtonStyle.Separator;
			//
			// HeadRowButton
			//
			this.HeadRowButton.ImageIndex = 8;
			this.HeadRowButton.Tag = "HeadRowButton";
			this.HeadRowButton.Text = "首张";
			this.HeadRowButton.ToolTipText = "定位首张单据(Ctrl+Home)";
			//
			// TopRowButton
			//
			this.TopRowButton.ImageIndex = 9;
			this.TopRowButton.Tag = "TopRowButton";
			this.TopRowButton.Text = "上张";
			this.TopRowButton.ToolTipText = "定位上张单据(Ctrl+PageUp)";
			//
			// DownRowButton
			//
			this.DownRowButton.ImageIndex = 10;
			this.DownRowButton.Tag = "DownRowButton";
			this.DownRowButton.Text = "下张";
			this.DownRowButton.ToolTipText = "定位下张单据(Ctrl+PageDown)";
			//
			// EndRowButton
			//
			this.EndRowButton.ImageIndex = 11;
			this.EndRowButton.Tag = "EndRowButton";
			this.EndRowButton.Text = "末张";
			this.EndRowButton.ToolTipText = "定位末张单据(Ctrl+End)";
			//
			// toolBarButton2
			//
			this.toolBarButton2.Pushed = true;
			this.toolBarButton2.Style = ToolBarButtonStyle.Separator;
			//
			// ExitButton
			//
			this.ExitButton.ImageIndex = 13;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			//
			// toolBarButton3
			//
			this.toolBarButton3.Style = ToolBarButtonStyle.Separator;
			//
			// AbandonCheckButton
			//
			this.AbandonCheckButton.ImageIndex = 6;
			this.AbandonCheckButton.Tag = "AbandonCheckButton";
			this.AbandonCheckButton.Text = "弃审";
			//
			// CheckButton
			//
			this.CheckButton.ImageIndex = 5;
			this.CheckButton.Tag = "CheckButton";
			this.CheckButton.Text = "审核";
			//
			// SysHelpButton
			//
			this.SysHelpButton.ImageIndex = 12;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			//
			// toolBarButton4
			//
			this.toolBarButton4.Style = ToolBarButtonStyle.Separator;
			//
			// toolBarButton5
			//
			this.toolBarButton5.Style = ToolBarButtonStyle.Separator;
			//
			// QuoteButton
			//
			this.QuoteButton.DropDownMenu = this.QuoteMenu;
			this.QuoteButton.ImageIndex = 7;
			this.QuoteButton.Style = ToolBarButtonStyle.DropDownButton;
			this.QuoteButton.Tag = "QuoteButton";
			this.QuoteButton.Text = "引用";
			//
			// QuoteMenu
			//
			this.QuoteMenu.MenuItems.AddRange(new MenuItem[]{this.OrderItem,this.BlueInvoiceItem});
			//
			// OrderItem
			//
			this.OrderItem.Index = 0;
			this.OrderItem.Text = "采购订单";
			this.OrderItem.Click += new EventHandler(this.QuoteButtonOperation);
			//
			// BlueInvoiceItem
			//
			this.BlueInvoiceItem.Index = 1;
			this.BlueInvoiceItem.Text = "采购发票";
			this.BlueInvoiceItem.Click += new EventHandler(this.QuoteButtonOperation);
			//
			// ActiveButton
			//
			this.ActiveButton.ImageIndex = 19;
			this.ActiveButton.Tag = "ActiveButton";
			this.ActiveButton.Text = "选项";
			this.ActiveButton.ToolTipText = "选项";
			//
			// InvoiceNowPayButton
			//
			this.InvoiceNowPayButton.ImageIndex = 20;
			this.InvoiceNowPayButton.Tag = "InvoiceNowPayButton";
			this.InvoiceNowPayButton.Text = "现付";
			this.InvoiceNowPayButton.ToolTipText = "现付";
			//
			// Cg_InvoiceBill
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BillCodeObjectCode = "InvoiceCode";
			this.BillIDObjectCode = "InvoiceMainID";
			this.CheckObjectCode = "Checker";
			this.ClientSize = new System.Drawing.Size(680, 403);
			this.InputTextStylesCode = "Cg_InvoiceBill";
			this.Name = "Cg_InvoiceBill";
			this.QueryConditionObjectCode = "InvoiceMainID";
			this.ServerAbandonCheckOperationObjectCode = "Cg_Invoice_AbandonCheck";
			this.ServerCheckOperationObjectCode = "Cg_Invoice_Check";
			this.ServerDelOperationObjectCode = "Cg_Invoice_Delete";
			this.ServerInsertOperationObjectCode = "Cg_Invoice_Insert";
			this.ServerQueryOperationObjectCode = "Cg_Invoice_QueryOne";
			this.ServerUpdateOperationObjectCode = "Cg_Invoice_Update";
			this.Text = "FrmBill---新增";
			this.InputGridCellEditChange += new ZENLEREX.Win.UserControl.GridInput.RowChangeEventHandler(this.Cg_InvoiceBill_InputGridCellEditChange);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Cg_InvoiceBill_KeyDown);
			this.InputTextTextChangedLeave += new System.EventHandler(this.Cg_InvoiceBill_InputTextTextChangedLeave);
			this.OperationStateChange += new System.EventHandler(this.Cg_InvoiceBill_OperationStateChange);
			this.Load += new System.EventHandler(this.Cg_InvoiceBill_Load);
			this.InputGridAfterRowColChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.Cg_InvoiceBill_InputGridAfterRowColChange);

		}

		//控制工具栏的显示
		private void ToolState()
		{
			// Sets button availability from OperationState alone: states 0 and 1 enable only Save,
			// Quit and Quote, while state 2 enables add, update, delete, navigation, check,
			// uncheck and InvoiceNowPay. Any other value leaves the buttons unchanged. In state 2
			// ToolStateData must run afterwards to narrow the check buttons to the bill's actual
			// checked status.
			switch(this.OperationState)
			{
				// New and edited bills share the same layout, so a half-entered bill can't be
				// navigated away from or checked before it is saved or abandoned.
				case 0: 
					this.AddButton.Enabled = false;
					this.UpdateButton.Enabled = false;
					this.DelButton.Enabled = false;
					this.SaveButton.Enabled = true;
					this.QuitButton.Enabled = true;

					this.HeadRowButton.Enabled = false;
					this.TopRowButton.Enabled = false;
					this.DownRowButton.Enabled = false;
					this.EndRowButton.Enabled = false;
					this.CheckButton.Enabled = false;
					this.AbandonCheckButton.Enabled = false;
					this.QuoteButton.Enabled = true;
					this.InvoiceNowPayButton.Enabled = false;
					break;
				case 1:
					this.AddButton.Enabled = false;
					this.UpdateButton.Enabled = false;
					this.DelButton.Enabled = false;
					this.SaveButton.Enabled = true;
					this.QuitButton.Enabled = true;

					this.HeadRowButton.Enabled = false;
					this.TopRowButton.Enabled = false;
					this.DownRowButton.Enabled = false;
					this.EndRowButton.Enabled = false;
					this.CheckButton.Enabled = false;
					this.AbandonCheckButton.Enabled = false;
					this.QuoteButton.Enabled = true;
					this.InvoiceNowPayButton.Enabled = false;
					break;
				// Browse state enables both check and uncheck here; the caller is expected to
				// follow up with ToolStateData to disable whichever one does not apply.
				case 2:
					this.AddButton.Enabled = true;
					this.UpdateButton.Enabled = true;
					this.DelButton.Enabled = true;
					this.SaveButton.Enabled = false;
					this.QuitButton.Enabled = false;

					this.HeadRowButton.Enabled = true;
					this.TopRowButton.Enabled = true;
					this.DownRowButton.Enabled = true;
					this.EndRowButton.Enabled = true;
					this.CheckButton.Enabled = true;
					this.AbandonCheckButton.Enabled = true;
					this.QuoteButton.Enabled = false;
					this.InvoiceNowPayButton.Enabled = true;
					break;
			}
		}

		/// <summary>
		/// 根据实际数据状态决定工具栏的状态
		/// </summary>
		private void ToolStateData()
		{
			// A Checker text that is neither blank nor the literal "null" marks the bill as
			// checked, which allows uncheck and InvoiceNowPay and blocks a second check. The same
			// test guards Update and Delete, so the button state and the operation guards agree.
			if(this.FindControl(this.CheckObjectCode).Text.Trim()!="" &&
				this.FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				this.CheckButton.Enabled = false;
				this.AbandonCheckButton.Enabled = true;
				this.InvoiceNowPayButton.Enabled = true;
			} 
			else
			{
				this.CheckButton.Enabled = true;
				this.AbandonCheckButton.Enabled = false;
				this.InvoiceNowPayButton.Enabled = false;
			}
		}

		/// <summary>
		/// 进行浏览操作
		/// </summary>
		private void BrowseOperation()
		{
			// Loads the bill selected by the base's current query condition through
			// ServerQueryOperationObjectCode and fills the form, or on failure restores the inputs
			// and shows the server's exception message. The returned DataSet is disposed on both
			// paths.
			DataSet dsReturn = null;
			// Passing false to BillBrowseData separates this normal load from the reference loads
			// in QuoteButtonOperation, which pass true.
			if(base.QueryOperation(this.ServerQueryOperationObjectCode,out dsReturn))
			{
				//调用支类的函数
				base.BillBrowseData(dsReturn,false);
				this.BillCodeChange();
				// During a copy the check-based toolbar narrowing is skipped; Load clears Copy
				// right after calling this method.
				if(!this.Copy)
				{
					this.ToolStateData();
				}
			}
			else
			{
				// Only a browse-state form has its inputs restored after a failed query, so a
				// failed reload doesn't wipe data the user is entering in state 0 or 1.
				if(this.OperationState == 2)
				{
					base.BillInputControlResume();
				}
				// dsReturn is null when the base returned no data at all, and then no message is
				// shown; otherwise the message is read from row 0 of its "Exception" table.
				if(dsReturn!=null)
				{
					MessageWindow.Show(dsReturn.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
						StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
			}
			// Runs after both branches so the result set is released whether the load succeeded or
			// not.
			if(dsReturn!=null)
			{
				dsReturn.Dispose();
			}
		}

		/// <summary>
		/// 进行数据操作操作
		/// </summary>
		private void SaveButtonOperation()
		{
			// Checks every data row first, then runs the base validation, then inserts or updates
			// according to OperationState. A success moves the form to state 2, which fires
			// OperationStateChange and refreshes the toolbar. A failure leaves the state unchanged
			// so the user can correct the data and save again.
			ZENLEREX.Win.UserControl.GridInput GridInput = (ZENLEREX.Win.UserControl.GridInput)this.FindControl(this.GridInputName);
			// Data rows run from Rows.Fixed up to AvailabilityDataRows + Rows.Fixed, exclusive;
			// with one fixed row and three data rows that is rows 1, 2 and 3, so any blank
			// trailing rows are not checked.
			for(int i=GridInput.Rows.Fixed;
				i<GridInput.AvailabilityDataRows + GridInput.Rows.Fixed;i++)
			{
				// JudgeGridRowCol has already shown its message and placed the cursor on the bad
				// cell, so the first failing row simply ends the save.
				if(this.JudgeGridRowCol(GridInput,i) == false)
				{
					return;
				}
			}
			if(!this.BillDataValidity()) return;

			// GetBillData is read only after validation, so the DataSet sent to the server
			// reflects the checked grid.
			DataSet dsBill = this.GetBillData;
			DataSet dsReturn = null;

			// In state 2 neither case matches, so pressing F6 while browsing does nothing.
			switch(this.OperationState)
			{
				case 0 : 
					if(base.SaveOperation(this.ServerInsertOperationObjectCode,dsBill,out dsReturn))
					{
						this.OperationState = 2;
					}
					else
					{
						// On failure the message comes from row 0 of the first table in dsReturn,
						// not from a table named "Exception" as in the other operations.
						MessageWindow.Show(dsReturn.Tables[0].Rows[0]["Message"].ToString(),StaticVariable.MessageBoxTitle,
							MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
					break;
				case 1:
					if(base.SaveOperation(this.ServerUpdateOperationObjectCode,dsBill,out dsReturn))
					{
						this.OperationState = 2;
					}
					else
					{
						MessageWindow.Show(dsReturn.Tables[0].Rows[0]["Message"].ToString(),StaticVariable.MessageBoxTitle,
							MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
					break;
			}
		}

		/// <summary>
		/// 进行删除单据操作
		/// </summary>
		private void DelButtonOperation()
		{
			// Deletion requires a loaded bill ID, an unchecked bill, a non-null QueryCondition and
			// the user's confirmation, tested in that order. Only the first two failures show a
			// message.
			DataSet dsReturn = null;
			// QueryConditionObjectCode is "InvoiceMainID", so a blank bill ID here means no saved
			// bill is loaded.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,
					MessageBoxButtons.OK,MessageBoxIcon.Error);				
				return;
			}
			else if(this.FindControl(this.CheckObjectCode).Text.Trim()!="" &&
				this.FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				MessageWindow.Show("当前单据已审核,不能删除！",StaticVariable.MessageBoxTitle,
					MessageBoxButtons.OK,MessageBoxIcon.Error);				
				return;
			}
			else
			{
				// QueryCondition is what DeleteOperation and BrowseOperation use to identify the
				// bill; without it both would have nothing to act on, so the method returns
				// without a message.
				if(this.QueryCondition == null)
				{
					return;
				}
				// Only an explicit No cancels; any other dialog result goes on to delete.
				if(MessageWindow.Show("是否删除当前单据？",StaticVariable.MessageBoxTitle,
					MessageBoxButtons.YesNo,MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
				{
					return;
				}
				// After a successful delete the inputs are cleared, and the form re-browses only
				// if the base still holds a query condition, so it can show whatever bill is now
				// current.
				if(base.DeleteOperation(this.ServerDelOperationObjectCode,out dsReturn))
				{
					base.BillInputControlResume();
					if(this.QueryCondition != null)
					{
						this.BrowseOperation();
					}
				}
				else
				{
					MessageWindow.Show(dsReturn.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
						StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// 修改单据操作
		/// </summary>
		private void UpdateButtonOperation()
		{
			// Uses the same two guards as delete, then moves to state 1. The state change fires
			// OperationStateChange, which resets the toolbar.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,
					MessageBoxButtons.OK,MessageBoxIcon.Error);				
				return;
			}
			else if(this.FindControl(this.CheckObjectCode).Text.Trim()!="" &&
				this.FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				MessageWindow.Show("当前单据已审核,不能修改！",StaticVariable.MessageBoxTitle,
					MessageBoxButtons.OK,MessageBoxIcon.Error);				
				return;	
			}
			else
			{
				// The state must be set before UpdateInputControlStateData, because that method's
				// ControlAccRate call reads OperationState to decide whether AccRate is editable.
				this.OperationState = 1;

				// Re-applies the column locks that depend on whether the bill was built from an
				// order or from another invoice.
				this.UpdateInputControlStateData();
			}
		}

		/// <summary>
		/// 进行放弃操作
		/// </summary>
		private void QuitButtonOperation()
		{
			// The state goes back to 2 first, so the toolbar returns to browse mode even when
			// there is no bill to reload.
			this.OperationState = 2;

			// Clears the unsaved header and grid entries; the re-browse that follows then reloads
			// the stored bill when a query condition exists.
			base.BillInputControlResume();
			if(this.QueryCondition != null)
			{
				this.BrowseOperation();
			}
		}

		/// <summary>
		/// 进行审核操作
		/// </summary>
		private void CheckButtonOperation()
		{
			// Builds the check request from a copy of QueryCondition plus two Name/Value rows,
			// Checker and CheckDate. For the six listed bill type codes it first asks the server
			// for order-price data and lets the user cancel. After a successful check it writes
			// the checker fields locally instead of re-querying, then narrows the toolbar.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,
					MessageBoxButtons.OK,MessageBoxIcon.Error);				
				return;
			}

			DataSet dsData = null;
			// Copying keeps the extra Checker and CheckDate rows out of the shared QueryCondition,
			// which later browse and delete calls still use.
			DataTable dtCheck = this.QueryCondition.Copy();
			DataRow drNew = dtCheck.NewRow();
			// Rows follow the condition table's Name/Value layout, so the server receives the
			// checker's user code and the check time as extra named parameters.
			drNew["Name"] = "Checker";
			drNew["Value"] = StaticVariable.OperationUserCode;
			dtCheck.Rows.Add(drNew);

			drNew = dtCheck.NewRow();
			drNew["Name"] = "CheckDate";
			drNew["Value"] = StaticVariable.NewDateTime.ToString();
			dtCheck.Rows.Add(drNew);

			// The price pre-check runs only for these six codes; other bill types go straight to
			// CheckOperation.
			if(this.BillIdNumberCode == "1102" || this.BillIdNumberCode == "1103" || this.BillIdNumberCode == "1104" || 
				this.BillIdNumberCode == "1105" || this.BillIdNumberCode == "1143" || this.BillIdNumberCode == "1144")
			{
				//先进行判断
				this.PublicServerOperation("Cg_InvoiceReferOrderPrice_Query",dtCheck,out dsData);
				// The price list window appears only when the server returns a non-empty
				// "ReturnTable"; any other result lets the check go ahead without a prompt.
				if(dsData!=null && dsData.Tables["ReturnTable"]!=null && dsData.Tables["ReturnTable"].Rows.Count>0)
				{
					Cg_InvoiceReferOrderPriceList PriceListWindow = new Cg_InvoiceReferOrderPriceList();
					PriceListWindow.ReturnTable = dsData.Tables["ReturnTable"];
					// Closing the price list with anything other than OK cancels the whole check
					// before the server is asked to check the bill.
					if(PriceListWindow.ShowDialog()!=DialogResult.OK)
					{
						return;
					}
				}
			}
			// Unlike AbandonCheckButtonOperation, the returned DataSet is not disposed here.
			if(base.CheckOperation(this.ServerCheckOperationObjectCode,dtCheck,out dsData))
			{
				// Setting Checker to the current user's code makes ToolStateData and the Update
				// and Delete guards treat the bill as checked without a round trip.
				this.FindControl(this.CheckObjectCode).Text = StaticVariable.OperationUserCode;
				this.FindControl("CheckerName").Text = StaticVariable.OperationUserName;
				this.FindControl("CheckDate").Text = StaticVariable.NewDateTime.ToString();
				this.ToolStateData();
			}
			else
			{
				MessageWindow.Show(dsData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
					StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// 进行弃审操作
		/// </summary>
		private void AbandonCheckButtonOperation()
		{
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,
					MessageBoxButtons.OK,MessageBoxIcon.Error);				
				return;
			}
			// The condition is copied so nothing added by the base cannot alter the shared
			// QueryCondition.
			DataTable dtAbandonCheck = this.QueryCondition.Copy();
			DataSet dsData = null;
			// Unchecking uses the same CheckOperation entry point as checking; only the server
			// object code differs.
			if(base.CheckOperation(this.ServerAbandonCheckOperationObjectCode,dtAbandonCheck,out dsData))
			{
				this.FindControl(this.CheckObjectCode).Text = "";
				this.FindControl("CheckerName").Text = "";
				this.FindControl("CheckDate").Text = "";
				this.ToolStateData();
			}
			else
			{
				MessageWindow.Show(dsData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
					StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			// Runs after both branches, so the result set is released on success and on failure.
			if(dsData!=null)
			{
				dsData.Dispose();
			}
		}

		/// <summary>
		/// 按下引用按钮进行引用操作
		/// </summary>
		private void QuoteButtonOperation(object sender, EventArgs e)
		{
			// Fills the grid from a bill chosen in a picker dialog and then recomputes every row's
			// amounts. One path takes an invoice as the source, the other a purchase order; each
			// clears the header reference to the other kind of source.
			GridInput grdInput = (GridInput)this.FindControl(this.GridInputName);
			// When called from toolBarBase_ButtonClick the sender is the ToolBar, not a MenuItem,
			// so clicking the button face reaches the invoice path only for bill type "1144";
			// every other code goes to the order path.
			if((sender is MenuItem && ((MenuItem)sender).Index == this.BlueInvoiceItem.Index) || this.BillIdNumberCode == "1144")   //采购发票
			{
				Cg_InvoiceReferBlueInvoiceDsc BlueInvoiceWindow = new Cg_InvoiceReferBlueInvoiceDsc();
				BlueInvoiceWindow.GridName="Grid";
				
				// Only three bill types get a query object code here; for any other code the
				// picker keeps whatever query code it starts with.
				switch(this.BillIdNumberCode)
				{
					case "1103":
						BlueInvoiceWindow.ServerQueryOperationObjectCode="Cg_Invoice_CInvoiceQuery";break;//转退
					case "1105":
						BlueInvoiceWindow.ServerQueryOperationObjectCode = "Cg_Invoice_EInvoiceQuery";break;//赊退
					case "1144":
						BlueInvoiceWindow.ServerQueryOperationObjectCode = "Cg_Invoice_FInvoiceQuery";break;//扣货
				}
				// A non-null SelectData after the modal dialog returns is taken as the user's
				// pick; a null one leaves the bill unchanged.
				BlueInvoiceWindow.ShowDialog();
				if (BlueInvoiceWindow.SelectData != null)
				{
					// ReferenceDataOperation is raised only while the grid's data source is
					// replaced, and lowered again before the header is filled.
					grdInput.ReferenceDataOperation = true;
					grdInput.GridDataSource=BlueInvoiceWindow.SelectData.Tables[0];
					// The selected table is renamed to MainTableName after it is bound, so
					// BillBrowseData (called with true below) can find it under the bill's own
					// main table name.
					BlueInvoiceWindow.SelectData.Tables[0].TableName = this.MainTableName;
					grdInput.ReferenceDataOperation = false;
					//调用支类的函数
					this.BillBrowseData(BlueInvoiceWindow.SelectData,true);
					// Runs after the header is filled so it can see the new reference code, which
					// locks the material and supplier columns.
					this.UpdateInputControlStateData();

					// Clearing OrderCode leaves the blue invoice as the only reference this bill
					// records.
					this.FindControl("OrderCode").Text="";
					// Each data row is recomputed from the copied TaxPriceYb, Quantity and
					// TaxRate, so amounts agree with this bill's rounding and exchange rate rather
					// than the source's.
					for(int i=grdInput.Rows.Fixed;i<grdInput.AvailabilityDataRows + grdInput.Rows.Fixed;i++)
					{
						decimal decTaxRate = new decimal(0);
						decimal decQuantity = new decimal(0);						//数量
						decimal decAssiQuantity = new decimal(0);					//辅数量
						decimal decPriceYb = new decimal(0);						//单价
						decimal decMoneyYb = new decimal(0);						//金额
						decimal decMoneyTotalYb = new decimal(0);					//价税合计
						decimal decTaxMoneyYb = new decimal(0);						//税额
						decimal decTaxPriceYb = new decimal(0);						//含税单价
						decimal decAccRate = new decimal(0);

						// A blank or "null" AccRate leaves the rate at 0, so every Bb amount below
						// comes out 0 and is written as null.
						if(this.FindControl("AccRate").Text.Trim() != "null" && this.FindControl("AccRate").Text.Trim() != "")
						{
							decAccRate = decimal.Parse(this.FindControl("AccRate").Text.Trim());
						}
						// TaxRate, Quantity and AssiQuantity are parsed from cell text; a null
						// cell leaves the value at 0.
						if(grdInput[i,"TaxRate"] != null)
						{
							decTaxRate = decimal.Parse(grdInput[i,"TaxRate"].ToString());
						}
						if(grdInput[i,"Quantity"] != null)
						{
							decQuantity = CommonFunction.NumberDeci(decimal.Parse(grdInput[i,"Quantity"].ToString()));
						}
						if(grdInput[i,"AssiQuantity"] != null)
						{
							decAssiQuantity = CommonFunction.NumberDeci(decimal.Parse(grdInput[i,"AssiQuantity"].ToString()));
						}
						// These codes treat tax as a share of the tax-inclusive total. Example:
						// TaxPriceYb 11.30, Quantity 10, TaxRate 0.13 gives MoneyTotalYb 113.00,
						// TaxMoneyYb 14.69, MoneyYb 98.31 and PriceYb 98.31 / 10 = 9.831 before
						// UnitPriceDeci rounds it.
						if(this.BillIdNumberCode == "1100" || this.BillIdNumberCode=="1102" || this.BillIdNumberCode=="1103" || this.BillIdNumberCode=="1142" || this.BillIdNumberCode=="1143" || this.BillIdNumberCode=="1144")
						{//根据发票计算
							if(grdInput[i,"TaxPriceYb"] != null)
							{
								decTaxPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[i,"TaxPriceYb"].ToString()));
							}
							
							// Each intermediate is rounded with MoneyDeci before the next step
							// uses it, so later figures are built from rounded values, not raw
							// products.
							decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxPriceYb * decQuantity);		//价税合计
							decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb * decTaxRate);			//税额
							decMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb - decTaxMoneyYb);			//金额
							if(decQuantity != 0)
							{
								decPriceYb = CommonFunction.UnitPriceDeci(decMoneyYb/decQuantity);							//单价
							}
						}
						else
						{
							// Other codes remove tax by dividing the total. Example: MoneyTotalYb
							// 113.00 and TaxRate 0.13 give MoneyYb 113.00 / 1.13 = 100.00,
							// TaxMoneyYb 13.00 and PriceYb 10 for Quantity 10.
							if(grdInput[i,"TaxPriceYb"] != null)
							{
								decTaxPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[i,"TaxPriceYb"].ToString()));
							}
							
							decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxPriceYb * decQuantity);	//价税合计
							// A rate of -1 would make 1 + rate zero; MoneyYb then stays 0 and the
							// whole total becomes tax.
							if(decTaxRate!=-1)
							{
								decMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb/(1+decTaxRate));			//金额
							}
							decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb - decMoneyYb);			//税额
							if(decQuantity != 0)
							{
								decPriceYb = CommonFunction.UnitPriceDeci(decMoneyYb/decQuantity);						//单价
							}
						}


						// Zero results are written as null rather than 0, so empty amounts show as
						// blank cells; the same rule is used for every column below.
						if(decAssiQuantity != 0)
						{
							grdInput[i,"AssiQuantity"] = CommonFunction.NumberDeci(decAssiQuantity);
						}
						else
						{
							grdInput[i,"AssiQuantity"] = null;
						}

						if(decPriceYb!=0)
						{
							grdInput[i,"PriceYb"] = CommonFunction.UnitPriceDeci(decPriceYb);
						}
						else
						{
							grdInput[i,"PriceYb"] = null;
						}

						if(decMoneyYb!=0)
						{
							grdInput[i,"MoneyYb"] = CommonFunction.MoneyDeci(decMoneyYb);
							// Each Bb column is its Yb value times AccRate, rounded: MoneyYb 98.31
							// at AccRate 6.5 gives 639.015 before MoneyDeci.
							grdInput[i,"MoneyBb"] = CommonFunction.MoneyDeci(decMoneyYb * decAccRate);
						}
						else
						{
							grdInput[i,"MoneyYb"] = null;
							grdInput[i,"MoneyBb"] = null;
						}
						if(decTaxMoneyYb!=0)
						{
							grdInput[i,"TaxMoneyYb"] = CommonFunction.MoneyDeci(decTaxMoneyYb);
							grdInput[i,"TaxMoneyBb"] = CommonFunction.MoneyDeci(decTaxMoneyYb * decAccRate);
						}
						else
						{
							grdInput[i,"TaxMoneyYb"] = null;
							grdInput[i,"TaxMoneyBb"] = null;
						}

						if(decMoneyTotalYb!= 0)
						{
							grdInput[i,"MoneyTotalYb"] = CommonFunction.MoneyDeci(decMoneyTotalYb);
							grdInput[i,"MoneyTotalBb"] = CommonFunction.MoneyDeci(decMoneyTotalYb * decAccRate );
						}
						else
						{
							grdInput[i,"MoneyTotalYb"] = null;
							grdInput[i,"MoneyTotalBb"] = null;
						}

						if(decTaxPriceYb!=0)
						{
							grdInput[i,"TaxPriceYb"] = CommonFunction.UnitPriceDeci(decTaxPriceYb);
						}
						else
						{
							grdInput[i,"TaxPriceYb"] = null;
						}
					}
					//计算总和
					grdInput.SumOperation();
				}
			}
			else
			{
				// Order path: same flow as the invoice path, except it clears BlueInvoiceCode and
				// leaves AssiQuantity alone. It also chooses among three formulas instead of two.
				Cg_InvoiceReferOrderDsc OrderWindow = new Cg_InvoiceReferOrderDsc();
				OrderWindow.GridName="Grid";

				// Codes not listed here, such as "1142" and "1143", leave the picker's own query
				// code in place.
				switch(this.BillIdNumberCode)
				{
					case "1100":
						OrderWindow.ServerQueryOperationObjectCode="Cg_Invoice_TOrderQuery";break;//转入
					case "1101":
						OrderWindow.ServerQueryOperationObjectCode="Cg_Invoice_OrderQuery";break;//赊购
					case "1102":
						OrderWindow.ServerQueryOperationObjectCode="Cg_Invoice_TOrderQuery";break;//转入
					case "1104":
						OrderWindow.ServerQueryOperationObjectCode="Cg_Invoice_OrderQuery";break;//赊购
					case "1103":
						OrderWindow.ServerQueryOperationObjectCode="Cg_Invoice_TRedOrderQuery";break;//转退
					case "1105":
						OrderWindow.ServerQueryOperationObjectCode="Cg_Invoice_RedOrderQuery";break;//赊退
				}
				OrderWindow.ShowDialog();
				if (OrderWindow.SelectData != null)
				{
					// Same bind, rename and header-fill order as the invoice path; BillBrowseData
					// depends on the table already carrying MainTableName.
					grdInput.ReferenceDataOperation = true;
					grdInput.GridDataSource=OrderWindow.SelectData.Tables[0];
					OrderWindow.SelectData.Tables[0].TableName = this.MainTableName;
					grdInput.ReferenceDataOperation = false;
					//调用支类的函数
					this.BillBrowseData(OrderWindow.SelectData,true);
					this.UpdateInputControlStateData();
					// Clearing BlueInvoiceCode leaves the order as the only reference this bill
					// records.
					this.FindControl("BlueInvoiceCode").Text ="";
					// Per row: the listed codes recompute from the inclusive price; other codes
					// recompute only when the invoiced quantity differs from the ordered quantity,
					// and otherwise keep the order's figures, re-rounded.
					for(int i=grdInput.Rows.Fixed;i<grdInput.AvailabilityDataRows + grdInput.Rows.Fixed;i++)
					{
						decimal decTaxRate = new decimal(0);
						decimal decQuantity = new decimal(0);						//数量
						decimal decPriceYb = new decimal(0);						//单价
						decimal decMoneyYb = new decimal(0);						//金额
						decimal decMoneyTotalYb = new decimal(0);					//价税合计
						decimal decTaxMoneyYb = new decimal(0);						//税额
						decimal decTaxPriceYb = new decimal(0);						//含税单价
						decimal decAccRate = new decimal(0);
						
						if(this.FindControl("AccRate").Text.Trim() != "null" && this.FindControl("AccRate").Text.Trim() != "")
						{
							decAccRate = decimal.Parse(this.FindControl("AccRate").Text.Trim());
						}
						if(grdInput[i,"TaxRate"] != null && grdInput[i,"TaxRate"] != "")
						{
							decTaxRate = decimal.Parse(grdInput[i,"TaxRate"].ToString());
						}
						if(grdInput[i,"Quantity"] != null)
						{
							decQuantity = CommonFunction.NumberDeci(decimal.Parse(grdInput[i,"Quantity"].ToString()));
						}
						// Same code set and same share-of-total formula as the invoice path; see
						// the worked example there.
						if(this.BillIdNumberCode == "1100" || this.BillIdNumberCode=="1102" || this.BillIdNumberCode=="1103" || this.BillIdNumberCode=="1142" || this.BillIdNumberCode=="1143" || this.BillIdNumberCode=="1144")
						{//根据发票计算
							if(grdInput[i,"TaxPriceYb"] != null)
							{
								decTaxPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[i,"TaxPriceYb"].ToString()));
							}
							
							decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxPriceYb * decQuantity);		//价税合计
							decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb * decTaxRate);			//税额
							decMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb - decTaxMoneyYb);			//金额
							if(decQuantity != 0)
							{
								decPriceYb = CommonFunction.UnitPriceDeci(decMoneyYb/decQuantity);							//单价
							}
						}
						else if(System.Convert.ToString(grdInput[i,"Quantity"]).Trim() != System.Convert.ToString(grdInput[i,"OrderQuantity"]).Trim())
						{//根据发票计算，部分下单
							// Reached when the trimmed text of Quantity differs from that of
							// OrderQuantity, so the amounts are rebuilt for the new quantity by
							// dividing out tax. Because the comparison is on text, any textual
							// difference between the two cells counts as a change.
							if(grdInput[i,"TaxPriceYb"] != null)
							{
								decTaxPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[i,"TaxPriceYb"].ToString()));
							}
							
							decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxPriceYb * decQuantity);		//价税合计
							if(decTaxRate!=-1)
							{
								decMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb/(1+decTaxRate));			//金额
							}
							decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb - decMoneyYb);			//税额
							if(decQuantity != 0)
							{
								decPriceYb = CommonFunction.UnitPriceDeci(decMoneyYb/decQuantity);							//单价
							}
						}
						else
						{//数量未变化
							// Quantity unchanged: the order's own amounts are kept.
							// Convert.ToDecimal turns a null cell into 0, so a missing value here
							// becomes a blank cell after the null-for-zero writes below.
							decTaxPriceYb = CommonFunction.UnitPriceDeci(System.Convert.ToDecimal(grdInput[i,"TaxPriceYb"]));
							decMoneyTotalYb = CommonFunction.MoneyDeci(System.Convert.ToDecimal(grdInput[i,"MoneyTotalYb"]));

							decMoneyYb = CommonFunction.MoneyDeci(System.Convert.ToDecimal(grdInput[i,"MoneyYb"]));
							// TaxMoneyYb and PriceYb are parsed only when present; a null PriceYb
							// stays 0 and is written back as null.
							if(grdInput[i,"TaxMoneyYb"] != null && grdInput[i,"TaxMoneyYb"] != "")
							{
								decTaxMoneyYb = CommonFunction.MoneyDeci(decimal.Parse(grdInput[i,"TaxMoneyYb"].ToString()));
							}
							if(grdInput[i,"PriceYb"]!=null)
							{
								decPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[i,"PriceYb"].ToString()));
							}
							else
							{
								decPriceYb = 0;
							}
						}

						// Like the invoice path, zero results become null and each Bb column is
						// its Yb value times AccRate.
						if(decPriceYb != 0)
						{
							grdInput[i,"PriceYb"] = CommonFunction.UnitPriceDeci(decPriceYb);
						}
						else
						{
							grdInput[i,"PriceYb"] = null;
						}

						if(decMoneyYb!=0)
						{
							grdInput[i,"MoneyYb"] = CommonFunction.MoneyDeci(decMoneyYb);
							grdInput[i,"MoneyBb"] = CommonFunction.MoneyDeci(decMoneyYb * decAccRate);
						}
						else
						{
							grdInput[i,"MoneyYb"] = null;
							grdInput[i,"MoneyBb"] = null;
						}

						if(decTaxMoneyYb!=0)
						{
							grdInput[i,"TaxMoneyYb"] = CommonFunction.MoneyDeci(decTaxMoneyYb);
							grdInput[i,"TaxMoneyBb"] = CommonFunction.MoneyDeci(decTaxMoneyYb * decAccRate);
						}
						else
						{
							grdInput[i,"TaxMoneyYb"] = null;
							grdInput[i,"TaxMoneyBb"] = null;
						}

						if(decMoneyTotalYb!=0)
						{
							grdInput[i,"MoneyTotalYb"] = CommonFunction.MoneyDeci(decMoneyTotalYb);
							grdInput[i,"MoneyTotalBb"] = CommonFunction.MoneyDeci(decMoneyTotalYb * decAccRate);
						}
						else
						{
							grdInput[i,"MoneyTotalYb"] = null;
							grdInput[i,"MoneyTotalBb"] = null;
						}

						if(decTaxPriceYb!=0)
						{
							grdInput[i,"TaxPriceYb"] = CommonFunction.UnitPriceDeci(decTaxPriceYb);
						}
						else
						{
							grdInput[i,"TaxPriceYb"] = null;
						}
					}
					
					// Column totals are refreshed once, after every row has been rewritten.
					grdInput.SumOperation();
				}
			}
		}
		//控制汇率是否可编辑
		private void ControlAccRate()
		{
			// AccRate is read-only when StandardFlag is 1 or the form is browsing, and editable
			// otherwise. StandardFlag must hold integer text, or int.Parse throws.
			if(int.Parse(this.FindControl("StandardFlag").Text) == 1)
			{
				((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("AccRate")).ReadOnly = true;
			}
			else if(this.OperationState == 2)
			{
				((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("AccRate")).ReadOnly = true;
			}
			else
			{
				((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("AccRate")).ReadOnly = false;
			}
		}
		//改变汇率的时候本币金额要进行本币计算
		private void AccRateChange()
		{
			// Recomputes MoneyBb, TaxMoneyBb and MoneyTotalBb for every data row from the current
			// Yb amounts times AccRate, then refreshes the totals. Yb cells are not touched. A
			// blank or "null" AccRate counts as 0, so every Bb cell becomes null.
			decimal decMoneyYb = new decimal(0);						//金额
			decimal decTaxMoneyYb = new decimal(0);						//税额
			decimal decMoneyTotalYb = new decimal(0);					//价税合计
			decimal decAccRate = new decimal(0);
			if(this.FindControl("AccRate").Text.Trim() != "null" && this.FindControl("AccRate").Text.Trim() != "")
			{
				decAccRate = decimal.Parse(this.FindControl("AccRate").Text.Trim());
			}
			// Uses the same data-row range as SaveButtonOperation: from Rows.Fixed up to
			// AvailabilityDataRows + Rows.Fixed, exclusive.
			GridInput grdInput=(GridInput)this.FindControl(this.GridInputName);
			for(int i=grdInput.Rows.Fixed;
				i<grdInput.AvailabilityDataRows + grdInput.Rows.Fixed;i++)
			{
				if(grdInput[i,"MoneyYb"] != null)
				{
					decMoneyYb = CommonFunction.MoneyDeci(decimal.Parse(grdInput[i,"MoneyYb"].ToString()));
				}
				if(grdInput[i,"MoneyTotalYb"] != null)
				{
					decMoneyTotalYb = CommonFunction.MoneyDeci(decimal.Parse(grdInput[i,"MoneyTotalYb"].ToString()));
				}
				if(grdInput[i,"TaxMoneyYb"] != null)
				{
					decTaxMoneyYb = CommonFunction.MoneyDeci(decimal.Parse(grdInput[i,"TaxMoneyYb"].ToString()));
				}
				if(decMoneyYb != 0)
				{
					grdInput[i,"MoneyBb"] = CommonFunction.MoneyDeci(decMoneyYb * decAccRate );
				}
				else
				{
					grdInput[i,"MoneyBb"] = null;
				}
				if(decTaxMoneyYb != 0)
				{
					grdInput[i,"TaxMoneyBb"] = CommonFunction.MoneyDeci(decTaxMoneyYb * decAccRate );
				}
				else
				{
					grdInput[i,"TaxMoneyBb"] = null;
				}
				if(decMoneyTotalYb != 0)
				{
					grdInput[i,"MoneyTotalBb"] = CommonFunction.MoneyDeci(decMoneyTotalYb * decAccRate );
				}
				else
				{
					grdInput[i,"MoneyTotalBb"] = null;
				}
			}
			// Totals are recomputed after the loop so the Bb footer sums match the new rate.
			grdInput.SumOperation();

		}
		/// <summary>
		/// 本张单据数据有效性判断
		/// </summary>
		/// <returns></returns>
		private bool ThisBillDataValidity(ZENLEREX.Win.UserControl.GridInput _GridInput)
		{
			// Requires PackageCode on rows flagged IsPackageManage and GradeCode on rows flagged
			// IsGradeManage, and stops at the first missing one. It loops to Rows.Count, so every
			// non-fixed row is checked, and the message shows the raw grid index i. The flags must
			// parse with bool.Parse, meaning "True" or "False" text.
			int fixRow = _GridInput.Rows.Fixed;
			for(int i=fixRow;i<_GridInput.Rows.Count;i++)
			{
				bool bPackage = false;
				bool bGrade = false;
				// A null flag leaves the requirement off for that row.
				if(_GridInput[i,"IsPackageManage"]!=null)
				{
					bPackage = bool.Parse(_GridInput[i,"IsPackageManage"].ToString());
				}
				if(_GridInput[i,"IsGradeManage"]!=null)
				{
					bGrade = bool.Parse(_GridInput[i,"IsGradeManage"].ToString());
				}
				// The package check runs before the grade check, so a row missing both reports
				// only the package.
				if(bPackage)
				{
					if(_GridInput[i,"PackageCode"]==null || _GridInput[i,"PackageCode"].ToString().Trim() == "")
					{
						MessageWindow.Show("第"+i.ToString()+"行包装形式不能为空！", 
							StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error); //提示信息
						return false;
					}
				}
				if(bGrade)
				{
					if(_GridInput[i,"GradeCode"]==null || _GridInput[i,"GradeCode"].ToString().Trim() == "")
					{
						MessageWindow.Show("第"+i.ToString()+"行等级不能为空！", 
							StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error); //提示信息
						return false;
					}
				}
			}
			return true;
		}

		private void UpdateInputControlStateData()
		{
			// && binds tighter than ||, so this reads as "OrderCode is set, or BlueInvoiceCode is
			// set", where "set" means neither blank nor "null". A referenced bill gets a fixed set
			// of rows with locked material and supplier fields; an unreferenced one gets free row
			// entry.
			if(this.FindControl("OrderCode").Text != "" && this.FindControl("OrderCode").Text != "null" || 
				this.FindControl("BlueInvoiceCode").Text != "" && this.FindControl("BlueInvoiceCode").Text != "null")
			{
				GridInput grdInput = (GridInput)this.FindControl(this.GridInputName);
				grdInput.ShowFixedRowInput = true;
				grdInput.ShowInsert = false;
				grdInput.Cols["MaterialCode"].AllowEditing = false;
				grdInput.Cols["SupMaterialName"].AllowEditing = false;
				grdInput.Cols["SupMaterialCode"].AllowEditing = false;
				((MyInputText)this.FindControl("SupplierCode")).ReadOnly = true;
				// Only MoneyYb editability depends on the bill type; codes not listed, such as
				// "1142" to "1144", keep the column's previous setting.
				switch(this.BillIdNumberCode)
				{
					case "1100":
						grdInput.Cols["MoneyYb"].AllowEditing = false;break;
					case "1101":
						grdInput.Cols["MoneyYb"].AllowEditing = true;break;
					case "1102":
						grdInput.Cols["MoneyYb"].AllowEditing = false;break;
					case "1104":
						grdInput.Cols["MoneyYb"].AllowEditing = true;break;
					case "1103":
						grdInput.Cols["MoneyYb"].AllowEditing = false;break;
					case "1105":
						grdInput.Cols["MoneyYb"].AllowEditing = true;break;
				}
			}
			else
			{
				// Free entry: rows can be inserted and MaterialCode edited. The supplier-material
				// columns open only when SupplierCode holds text and its ValidityValue is empty,
				// the state this form treats as a valid supplier.
				GridInput grdInput = (GridInput)this.FindControl(this.GridInputName);
				grdInput.ShowFixedRowInput = false;
				grdInput.ShowInsert = true;
				grdInput.Cols["MaterialCode"].AllowEditing = true;
				MyInputText MyInput = (MyInputText)this.FindControl("SupplierCode");
				// A blank, "null" or failed supplier keeps the supplier-material columns locked,
				// because RefreshSuppMaterial can't look them up without a supplier.
				if(MyInput.Text == "null" || MyInput.Text == "" || MyInput.ValidityValue != string.Empty)
				{
					grdInput.Cols["SupMaterialName"].AllowEditing = false;
					grdInput.Cols["SupMaterialCode"].AllowEditing = false;
				}
				else
				{
					grdInput.Cols["SupMaterialName"].AllowEditing = true;
					grdInput.Cols["SupMaterialCode"].AllowEditing = true;
				}
				MyInput.ReadOnly = false;
			}
			// AccRate editability is re-evaluated last because it depends on OperationState, which
			// callers set before calling this method.
			this.ControlAccRate();
		}

		#region 定位的函数（首张，末张，上张，下张）

		/// <summary>
		/// 进行首张定位操作
		/// </summary>
		private void HeadRowButtonOperation()
		{
			// HeadPage, EndPage, TopPage and DownPage are base navigation calls; a true result
			// means the position changed, and only then is the new bill loaded.
			if(this.HeadPage()==true)
			{
				this.BrowseOperation();
			}
		}

		/// <summary>
		/// 进行末张定位操作
		/// </summary>
		private void EndRowButtonOperation()
		{
			if(this.EndPage()==true)
			{
				this.BrowseOperation();
			}
		}

		/// <summary>
		/// 进行上张定位操作
		/// </summary>
		private void TopRowButtonOperation()
		{
			// When there is no previous bill, the form falls back to the first bill, so
			// Ctrl+PageUp still lands on a bill.
			if(this.TopPage()==true)
			{
				this.BrowseOperation();
			}
			else if(this.HeadPage()==true)
			{
				this.BrowseOperation();
			}
		}

		/// <summary>
		/// 进行下张定位操作
		/// </summary>
		private void DownRowButtonOperation()
		{
			// When there is no next bill, the form falls back to the last bill.
			if(this.DownPage()==true)
			{
				this.BrowseOperation();
			}
			else if(this.EndPage()==true)
			{
				this.BrowseOperation();
			}
		}


		/// <summary>
		/// 获取单据号的操作
		/// </summary>
		private void GetBillIdCodeOperation()
		{
			// Asks the base for a new bill ID and bill code for the selected company, this bill
			// type and, when configured, the period date taken from the control named by
			// GetKyYearPeriodDateObjectCode. The results go into the controls named by
			// BillCodeObjectCode and BillIDObjectCode, which are InvoiceCode and InvoiceMainID.
			ZENLEREX.Win.UserControl.InputComboBox _InputComboBox = 
				(ZENLEREX.Win.UserControl.InputComboBox)this.FindControl("CompanyID");
			// Without a selected company no number can be allocated, so the new bill keeps empty
			// ID and code fields.
			if(_InputComboBox.SelectedValue == null)
			{
				return;
			}
			//获取公司资料的编码(CompanyID)
			string _BillIDStr, _BillCodeStr;
			// An empty GetKyYearPeriodDateObjectCode means numbering takes no period date, and ""
			// is passed in its place.
			if(this.GetKyYearPeriodDateObjectCode!="")
			{
				if(this.GetBillIdCode(_InputComboBox.SelectedValue.ToString(),
					this.BillIdNumberCode,this.FindControl(this.GetKyYearPeriodDateObjectCode).Text, 
					"",false,out _BillIDStr,out _BillCodeStr))
				{
					this.FindControl(this.BillCodeObjectCode).Text = _BillCodeStr;
					this.FindControl(this.BillIDObjectCode).Text = _BillIDStr;
				}
			}
			else
			{
				if(this.GetBillIdCode(_InputComboBox.SelectedValue.ToString(),
					this.BillIdNumberCode,"",
					"",false,out _BillIDStr,out _BillCodeStr))
				{
					this.FindControl(this.BillCodeObjectCode).Text = _BillCodeStr;
					this.FindControl(this.BillIDObjectCode).Text = _BillIDStr;
				}
			}
		}

		#endregion

		/// <summary>
		///操作状态发生变化的处理事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Cg_InvoiceBill_OperationStateChange(object sender, System.EventArgs e)
		{
			try
			{
				// Writes the bill type code into BillCode whenever the state changes; any
				// exception, for example when that control is absent, is ignored so the toolbar
				// update below still runs.
				this.FindControl("BillCode").Text = this.BillIdNumberCode;
			}
			catch
			{

			}
			//控制工具栏的显示
			this.ToolState();
			// Entering state 0 allocates a fresh bill number and re-runs the currency validity
			// check so the new bill's dependent fields are filled.
			if(this.OperationState == 0)
			{
				this.GetBillIdCodeOperation();
				this.ExecuteJudgeObjectSql();
			}
			// ToolStateData runs after ToolState so the checked-status narrowing overrides the
			// blanket browse-state enablement.
			if(this.OperationState == 2)
			{
				this.ToolStateData();     
			}
		}

		/// <summary>
		/// 工具栏按钮发生变化的事件处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Separators have no Tag, so clicks on them end here.
			if(e.Button.Tag == null)
			{
				return;
			}
			// Every tagged button passes the permission check first; buttons not mapped in
			// SecurityOperation are always allowed.
			if(!this.SecurityOperation(sender,e.Button.Tag.ToString()))
			{
				return;
			}
			switch(e.Button.Tag.ToString()){
				// Setting state 0 fires OperationStateChange, which allocates the number;
				// BillCodeChange and the column locks then run for the empty bill.
				case "AddButton" : //新增按钮
					this.OperationState = 0;
					this.BillCodeChange();
					this.UpdateInputControlStateData();
					break;
				case "UpdateButton" : //修改按钮
					this.UpdateButtonOperation();
					break;
				// The judge SQL runs again after the reload, so fields that depend on the currency
				// match the restored bill.
				case "QuitButton" : //放弃按钮
					this.QuitButtonOperation();
					this.ExecuteJudgeObjectSql();
					break;
				case "SaveButton" : //保存按钮
					this.SaveButtonOperation();
					break;
				case "DelButton" : //删除按钮
					this.DelButtonOperation();
					break;
				case "CheckButton" : //审核按钮
					this.CheckButtonOperation();
					break;
				case "AbandonCheckButton" : //弃审按钮
					this.AbandonCheckButtonOperation();
					break;
				case "HeadRowButton" : //首张按钮
					this.HeadRowButtonOperation();
					break;
				case "EndRowButton" : //末张按钮
					this.EndRowButtonOperation();
					break;
				case "TopRowButton" : //上张按钮
					this.TopRowButtonOperation();
					break;
				case "DownRowButton" : //下张按钮
					this.DownRowButtonOperation();
					break;
				// Sends an F1 keystroke instead of opening help directly; the form's KeyDown
				// handler does nothing for F1.
				case "SysHelpButton" : //帮助按钮
					System.Windows.Forms.SendKeys.Send("{F1}");
					break;
				case "ExitButton" : //退出按钮
					base.Close();
					break;
				// Passes the ToolBar as sender, which QuoteButtonOperation reads as "not a menu
				// item" when it picks the order or invoice path.
				case "QuoteButton" : //引用按钮
					this.QuoteButtonOperation(sender,e);
					break;
				case "InvoiceNowPayButton" : //现付按钮
					this.InvoiceNowPayOperation();
					break;
				case "ActiveButton" : //选项按钮
					this.isActiveButtonOperation();
					break;
			}
		}

		/// <summary>
		/// Load事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Cg_InvoiceBill_Load(object sender, System.EventArgs e)
		{
			// Sets the opening toolbar state, AccRate editability and a default BillCode, then
			// loads the bill if the form opens browsing or copying. BillCodeChange runs in
			// finally, so it happens even if those steps throw.
			if(!this.isbrower)
			{
				//控制工具栏的状态
				this.ToolState();
			}
			try
			{
				// The form's initial OperationState decides whether AccRate starts editable.
				this.ControlAccRate();
				// A blank or "null" BillCode is replaced with the bill type code, matching what
				// OperationStateChange writes.
				if(this.FindControl("BillCode") != null)
					if(this.FindControl("BillCode").Text.Trim() == "null"  || 
						this.FindControl("BillCode").Text.Trim() == "")
						this.FindControl("BillCode").Text = this.BillIdNumberCode;
				this.ToolState();
				// A copied bill is loaded in the same way as a browsed one; Copy is then cleared
				// so later browses apply ToolStateData again.
				if(this.OperationState == 2 || this.Copy)
				{
					this.BrowseOperation();
					//重设copy的状态
					this.Copy = false;
				}
			}
			finally
			{
				// In finally so the bill-code-dependent setup still runs when the load above
				// throws.
				this.BillCodeChange();
			}
		}

		//单据快捷键操作
		private void Cg_InvoiceBill_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Hotkeys act only while the matching toolbar button is enabled, so they follow the
			// same state rules as the mouse. F5 and F3 also pass the same permission check as the
			// buttons.
			switch(e.KeyCode)
			{
				case Keys.F5 : 
					if(this.AddButton.Enabled)
					{	
						// The button's Tag is reused as the permission key, exactly as in
						// toolBarBase_ButtonClick.
						if(!this.SecurityOperation(sender,this.AddButton.Tag.ToString()))
						{
							return;
						}
						this.OperationState = 0;
						this.ControlAccRate();
					}
					break;
				case Keys.F3 : 
					if(this.UpdateButton.Enabled)
					{
						if(!this.SecurityOperation(sender,this.UpdateButton.Tag.ToString()))
						{
							return;
						}
						//控制汇率的操作已经移动到updatebuttonoperation中
						this.UpdateButtonOperation();
					}
					break;
				// Save is not a permission-keyed action, so F6 skips SecurityOperation.
				case Keys.F6 : 
					if(this.SaveButton.Enabled)
						this.SaveButtonOperation();
					break;
				// ModifierKeys is tested so a plain PageDown, PageUp, Home or End keeps its usual
				// meaning inside the grid.
				case Keys.PageDown : 
					if((ModifierKeys & Keys.Control) == Keys.Control && this.DownRowButton.Enabled)
						this.DownRowButtonOperation();
					break;
				case Keys.PageUp : 
					if((ModifierKeys & Keys.Control) == Keys.Control && this.TopRowButton.Enabled)
						this.TopRowButtonOperation();
					break;
				case Keys.Home : 
					if((ModifierKeys & Keys.Control) == Keys.Control && this.HeadRowButton.Enabled)
						this.HeadRowButtonOperation();
					break;
				case Keys.End : 
					if((ModifierKeys & Keys.Control) == Keys.Control && this.EndRowButton.Enabled)
						this.EndRowButtonOperation();
					break;
				case Keys.F1 : 
					break;
			}
		}

		private void Cg_InvoiceBill_InputGridCellEditChange(object sender, ZENLEREX.Win.UserControl.GridInput.RowChangeEventArgs e)
		{
			// Recomputes the edited row after any grid cell change. Rate, tax and conversion
			// inputs are read first; a missing AccRate then blocks amount entry. The
			// isActiveButton header value chooses between full recalculation and rounding only the
			// edited cell. Every money column is rounded with MoneyDeci, every price with
			// UnitPriceDeci, every quantity with NumberDeci, and zero results are written as null.
			GridInput grdInput = (GridInput)sender;
			
			decimal decTaxRate = new decimal(0);
			decimal decConverRate = new decimal(0);
			decimal decQuantity = new decimal(0);						//数量
			decimal decAssiQuantity = new decimal(0);					//辅数量
			decimal decPriceYb = new decimal(0);						//单价
			decimal decMoneyYb = new decimal(0);						//金额
			decimal decMoneyTotalYb = new decimal(0);					//价税合计
			decimal decTaxMoneyYb = new decimal(0);						//税额
			decimal decTaxPriceYb = new decimal(0);						//含税单价
			decimal decAccRate = new decimal(0);
			bool bolIsFloat = false;
			// A null cell leaves its value at 0; ConverRate 0 later disables any auxiliary
			// quantity conversion.
			if(grdInput[e.Row,"ConverRate"] != null)
			{
				decConverRate = decimal.Parse(grdInput[e.Row,"ConverRate"].ToString());
			}
			if(this.FindControl("AccRate").Text.Trim() != "null" && this.FindControl("AccRate").Text.Trim() != "")
			{
				decAccRate = decimal.Parse(this.FindControl("AccRate").Text.Trim());
			}
			if(grdInput[e.Row,"TaxRate"] != null)
			{
				decTaxRate = decimal.Parse(grdInput[e.Row,"TaxRate"].ToString());
			}
			if(grdInput[e.Row,"TaxMoneyYb"] != null)
			{
				decTaxMoneyYb = decimal.Parse(grdInput[e.Row,"TaxMoneyYb"].ToString());
			}
			// A zero tax rate is shown as a blank cell; the calculations below still use 0.
			if(decTaxRate == 0)
			{
				grdInput[e.Row,"TaxRate"] = null;
			}
			// Only edits to quantity, price, tax or amount columns are blocked by a missing rate;
			// other columns such as material codes pass through.
			if(e.ColumnName == "Quantity" || e.ColumnName == "AssiQuantity" || e.ColumnName == "PriceYb" || e.ColumnName == "TaxPriceYb"
				|| e.ColumnName == "MoneyTotalYb" || e.ColumnName == "MoneyYb" || e.ColumnName == "TaxRate" || e.ColumnName == "TaxMoneyYb")
			{
				// With no AccRate every Bb value would be 0, so the whole row's quantities and
				// amounts are cleared and the edit is rejected.
				if(decAccRate == 0)
				{
					grdInput[e.Row,"Quantity"] = null;
					grdInput[e.Row,"AssiQuantity"] = null;
					grdInput[e.Row,"PriceYb"] = null;
					grdInput[e.Row,"TaxPriceYb"] = null;
					grdInput[e.Row,"MoneyYb"] = null;
					grdInput[e.Row,"TaxMoneyYb"] = null;
					grdInput[e.Row,"MoneyTotalYb"] = null;
					grdInput[e.Row,"MoneyBb"] = null;
					grdInput[e.Row,"TaxMoneyBb"] = null;
					grdInput[e.Row,"MoneyTotalBb"] = null;					
					return;
				}
			}
			
			// "0", "" or "False" selects full recalculation; any other value, set through
			// isActiveButtonOperation, selects the lighter rounding-only mode in the else branch
			// at the end.
			if(this.FindControl("isActiveButton").Text=="0" || this.FindControl("isActiveButton").Text==""||this.FindControl("isActiveButton").Text=="False")
			{
			// Editing Quantity derives AssiQuantity and then every amount from the row's unit
			// price.
			if(e.ColumnName == "Quantity")
			{
				if(grdInput[e.Row,"Quantity"] != null)
				{
					decQuantity = CommonFunction.NumberDeci(decimal.Parse(grdInput[e.Row,"Quantity"].ToString()));
					// AssiQuantity is Quantity divided by ConverRate: 24 with ConverRate 12 gives
					// 2. With ConverRate 0 it stays 0 and is written as null.
					if(decConverRate != 0)
						decAssiQuantity = CommonFunction.NumberDeci(decQuantity/decConverRate);		//辅数量
				}
				// These six codes take the tax-inclusive price as the source and treat tax as a
				// share of the total. Example: TaxPriceYb 11.30 and Quantity 10 give MoneyTotalYb
				// 113.00, tax 14.69 at 0.13, MoneyYb 98.31 and PriceYb 9.831 before rounding.
				if(this.BillIdNumberCode == "1100" || this.BillIdNumberCode=="1102" || this.BillIdNumberCode=="1103" || this.BillIdNumberCode=="1142" || this.BillIdNumberCode=="1143" || this.BillIdNumberCode=="1144")
				{//根据发票修改
					if(grdInput[e.Row,"TaxPriceYb"] != null)
					{
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"TaxPriceYb"].ToString()));
					}
					
					// The same formula appears in every edit branch for these codes, so a change
					// to it must be repeated in each one.
					decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxPriceYb * decQuantity);		//价税合计
					decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb * decTaxRate);			//税额
					decMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb - decTaxMoneyYb);			//金额
					if(decQuantity != 0)
					{
						decPriceYb = CommonFunction.UnitPriceDeci(decMoneyYb/decQuantity);							//单价
					}
				}
				else
				{
					// Other codes take the net price as the source and add tax on top: PriceYb 10
					// and Quantity 5 give MoneyYb 50, tax 6.5 at 0.13, MoneyTotalYb 56.5 and
					// TaxPriceYb 11.3.
					if(grdInput[e.Row,"PriceYb"] != null)
					{
						decPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"PriceYb"].ToString()));
					}
					
					decMoneyYb = CommonFunction.MoneyDeci(decPriceYb * decQuantity);			//金额
					decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyYb * decTaxRate);			//税额
					decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxMoneyYb + decMoneyYb);	//价税合计
					if(decQuantity != 0)
					{
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decMoneyTotalYb/decQuantity);						//含税单价
					}
				}

				// A quantity that parses to zero is blanked so the cell doesn't show 0.
				if(decQuantity == 0)
				{
					grdInput[e.Row,"Quantity"] = null;
				}

				// Each result is written back rounded, with its Bb twin equal to the Yb value
				// times AccRate; zero values are written as null. The same block closes every
				// branch.
				if(decAssiQuantity != 0)
				{
					grdInput[e.Row,"AssiQuantity"] = CommonFunction.NumberDeci(decAssiQuantity);
				}
				else
				{
					grdInput[e.Row,"AssiQuantity"] = null;
				}
				// MoneyYb and MoneyBb are always written or cleared together so the two currencies
				// can't drift apart.
				if(decMoneyYb!=0)
				{
					grdInput[e.Row,"MoneyYb"] = CommonFunction.MoneyDeci(decMoneyYb);
					grdInput[e.Row,"MoneyBb"] = CommonFunction.MoneyDeci(decMoneyYb * decAccRate );
				}else
				{
					grdInput[e.Row,"MoneyYb"] = null;
					grdInput[e.Row,"MoneyBb"] = null;
				}
				if(decTaxMoneyYb!=0)
				{
					grdInput[e.Row,"TaxMoneyYb"] = CommonFunction.MoneyDeci(decTaxMoneyYb);
					grdInput[e.Row,"TaxMoneyBb"] = CommonFunction.MoneyDeci(decTaxMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"TaxMoneyYb"] = null;
					grdInput[e.Row,"TaxMoneyBb"] = null;
				}
				if(decMoneyTotalYb!= 0)
				{
					grdInput[e.Row,"MoneyTotalYb"] = CommonFunction.MoneyDeci(decMoneyTotalYb);
					grdInput[e.Row,"MoneyTotalBb"] = CommonFunction.MoneyDeci(decMoneyTotalYb * decAccRate );
				}
				else
				{
					grdInput[e.Row,"MoneyTotalYb"] = null;
					grdInput[e.Row,"MoneyTotalBb"] = null;
				}
				if(decPriceYb!=0)
				{
					grdInput[e.Row,"PriceYb"] = CommonFunction.UnitPriceDeci(decPriceYb);
				}
				else
				{
					grdInput[e.Row,"PriceYb"] = null;
				}
				if(decTaxPriceYb!=0)
				{
					grdInput[e.Row,"TaxPriceYb"] = CommonFunction.UnitPriceDeci(decTaxPriceYb);
				}
				else
				{
					grdInput[e.Row,"TaxPriceYb"] = null;
				}
			}
			else if(e.ColumnName == "AssiQuantity")
			{
				// IsFloat marks a row whose conversion rate may change with each entry; without it
				// the rate is fixed and Quantity always follows AssiQuantity.
				if(grdInput[e.Row,"IsFloat"] != null)
				{
					bolIsFloat = bool.Parse(grdInput[e.Row,"IsFloat"].ToString());
				}
				if(grdInput[e.Row,"AssiQuantity"] != null)
				{
					decAssiQuantity = decimal.Parse(grdInput[e.Row,"AssiQuantity"].ToString());
				}
				// For a fixed-rate row, a zero rate or zero auxiliary quantity can't produce a
				// quantity, so the row's quantities and amounts are cleared and the method
				// returns.
				if(decConverRate == 0 || decAssiQuantity == 0)
				{
					if(!bolIsFloat)
					{
						grdInput[e.Row,"Quantity"] = null;
						grdInput[e.Row,"AssiQuantity"] = null;
						grdInput[e.Row,"MoneyYb"] = null;
						grdInput[e.Row,"TaxMoneyYb"] = null;
						grdInput[e.Row,"MoneyTotalYb"] = null;
						grdInput[e.Row,"MoneyBb"] = null;
						grdInput[e.Row,"TaxMoneyBb"] = null;
						grdInput[e.Row,"MoneyTotalBb"] = null;
						return;
					}					
				}
				// Floating rate: an empty Quantity is filled from AssiQuantity × ConverRate;
				// otherwise the rate is recomputed, e.g. Quantity 30 with AssiQuantity 2 gives
				// ConverRate 15.
				if(bolIsFloat)
				{
					if(grdInput[e.Row,"Quantity"] != null)
					{
						decQuantity = decimal.Parse(grdInput[e.Row,"Quantity"].ToString());
					}
					// In the floating branch decQuantity holds the cell's previous quantity, and
					// it is that value the amount formulas below use.
					if(decQuantity == 0)
					{
						grdInput[e.Row,"Quantity"] = CommonFunction.NumberDeci(decAssiQuantity * decConverRate);
					}
					else if(decAssiQuantity != 0)
					{
						// The division runs only when AssiQuantity is non-zero.
						grdInput[e.Row,"ConverRate"] = CommonFunction.NumberDeci(decQuantity / decAssiQuantity);
					}
				}
				else
				{
					// Fixed rate: Quantity is AssiQuantity × ConverRate, e.g. 3 × 12 = 36, then
					// read back from the cell so the amounts use the rounded figure.
					grdInput[e.Row,"Quantity"] = CommonFunction.NumberDeci(decAssiQuantity * decConverRate);
					decQuantity = decimal.Parse(grdInput[e.Row,"Quantity"].ToString());
				}

				// Amounts are then derived from the new quantity, using the same two formulas as
				// the Quantity branch.
				if(this.BillIdNumberCode == "1100" || this.BillIdNumberCode=="1102" || this.BillIdNumberCode=="1103" || this.BillIdNumberCode=="1142" || this.BillIdNumberCode=="1143" || this.BillIdNumberCode=="1144")
				{//根据发票修改
					if(grdInput[e.Row,"TaxPriceYb"] != null)
					{
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"TaxPriceYb"].ToString()));
					}
					
					decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxPriceYb * decQuantity);		//价税合计
					decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb * decTaxRate);			//税额
					decMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb - decTaxMoneyYb);			//金额
					if(decQuantity != 0)
					{
						decPriceYb = CommonFunction.UnitPriceDeci(decMoneyYb/decQuantity);							//单价
					}
				}
				else
				{
					if(grdInput[e.Row,"PriceYb"] != null)
					{
						decPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"PriceYb"].ToString()));
					}
					
					decMoneyYb = CommonFunction.MoneyDeci(decPriceYb * decQuantity);			//金额
					decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyYb * decTaxRate);			//税额
					decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxMoneyYb + decMoneyYb);	//价税合计
					if(decQuantity != 0)
					{
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decMoneyTotalYb/decQuantity);						//含税单价
					}
				}
				if(decMoneyYb!=0)
				{
					grdInput[e.Row,"MoneyYb"] = CommonFunction.MoneyDeci(decMoneyYb);
					grdInput[e.Row,"MoneyBb"] = CommonFunction.MoneyDeci(decMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"MoneyYb"] = null;
					grdInput[e.Row,"MoneyBb"] = null;
				}
				if(decTaxMoneyYb!=0)
				{
					grdInput[e.Row,"TaxMoneyYb"] = CommonFunction.MoneyDeci(decTaxMoneyYb);
					grdInput[e.Row,"TaxMoneyBb"] = CommonFunction.MoneyDeci(decTaxMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"TaxMoneyYb"] = null;
					grdInput[e.Row,"TaxMoneyBb"] = null;
				}
				if(decMoneyTotalYb != 0)
				{
					grdInput[e.Row,"MoneyTotalYb"] = CommonFunction.MoneyDeci(decMoneyTotalYb);
					grdInput[e.Row,"MoneyTotalBb"] = CommonFunction.MoneyDeci(decMoneyTotalYb * decAccRate );
				}
				else
				{
					grdInput[e.Row,"MoneyTotalYb"] = null;
					grdInput[e.Row,"MoneyTotalBb"] = null;
				}
				if(decPriceYb!=0)
				{
					grdInput[e.Row,"PriceYb"] = CommonFunction.UnitPriceDeci(decPriceYb);
				}
				else
				{
					grdInput[e.Row,"PriceYb"] = null;
				}
				if(decTaxPriceYb!=0)
				{
					grdInput[e.Row,"TaxPriceYb"] = CommonFunction.UnitPriceDeci(decTaxPriceYb);
				}
				else
				{
					grdInput[e.Row,"TaxPriceYb"] = null;
				}

			}			
			else if(e.ColumnName == "PriceYb" || e.ColumnName == "TaxPriceYb")
			{
				// Editing either price reruns the quantity-based formulas. The listed codes always
				// start from TaxPriceYb and the others from PriceYb, whichever of the two was
				// edited, and the other price is then derived.
				if(grdInput[e.Row,"Quantity"] != null)
				{
					decQuantity = CommonFunction.NumberDeci(decimal.Parse(grdInput[e.Row,"Quantity"].ToString()));
				}
				// For these codes an edit to PriceYb is overwritten by the value derived from
				// TaxPriceYb.
				if(this.BillIdNumberCode == "1100" || this.BillIdNumberCode=="1102" || this.BillIdNumberCode=="1103" || this.BillIdNumberCode=="1142" || this.BillIdNumberCode=="1143" || this.BillIdNumberCode=="1144")
				{//根据发票修改
					if(grdInput[e.Row,"TaxPriceYb"] != null)
					{
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"TaxPriceYb"].ToString()));
					}
					
					decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxPriceYb * decQuantity);		//价税合计
					decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb * decTaxRate);			//税额
					decMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb - decTaxMoneyYb);			//金额
					if(decQuantity != 0)
					{
						decPriceYb = CommonFunction.UnitPriceDeci(decMoneyYb/decQuantity);							//单价
					}
				}
				else
				{
					if(grdInput[e.Row,"PriceYb"] != null)
					{
						decPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"PriceYb"].ToString()));
					}
					
					decMoneyYb = CommonFunction.MoneyDeci(decPriceYb * decQuantity);			//金额
					decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyYb * decTaxRate);			//税额
					decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxMoneyYb + decMoneyYb);	//价税合计
					if(decQuantity != 0)
					{
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decMoneyTotalYb/decQuantity);						//含税单价
					}
				}
				if(decMoneyYb!=0)
				{
					grdInput[e.Row,"MoneyYb"] = CommonFunction.MoneyDeci(decMoneyYb);
					grdInput[e.Row,"MoneyBb"] = CommonFunction.MoneyDeci(decMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"MoneyYb"] = null;
					grdInput[e.Row,"MoneyBb"] = null;
				}
				if(decTaxMoneyYb!=0)
				{
					grdInput[e.Row,"TaxMoneyYb"] = CommonFunction.MoneyDeci(decTaxMoneyYb);
					grdInput[e.Row,"TaxMoneyBb"] = CommonFunction.MoneyDeci(decTaxMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"TaxMoneyYb"] = null;
					grdInput[e.Row,"TaxMoneyBb"] = null;
				}
				if(decMoneyTotalYb!=0)
				{
					grdInput[e.Row,"MoneyTotalYb"] = CommonFunction.MoneyDeci(decMoneyTotalYb);
					grdInput[e.Row,"MoneyTotalBb"] = CommonFunction.MoneyDeci(decMoneyTotalYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"MoneyTotalYb"] = null;
					grdInput[e.Row,"MoneyTotalBb"] = null;
				}
				if(decPriceYb!=0)
				{
					grdInput[e.Row,"PriceYb"] = CommonFunction.UnitPriceDeci(decPriceYb);
				}
				else
				{
					grdInput[e.Row,"PriceYb"] = null;
				}
				if(decTaxPriceYb!=0)
				{
					grdInput[e.Row,"TaxPriceYb"] = CommonFunction.UnitPriceDeci(decTaxPriceYb);
				}
				else
				{
					grdInput[e.Row,"TaxPriceYb"] = null;
				}
			}
			else if(e.ColumnName == "MoneyYb")
			{
				// Editing MoneyYb derives price and tax from the entered amount only for codes
				// "1101", "1104" and "1105".
				if(grdInput[e.Row,"Quantity"] != null)
				{
					decQuantity = CommonFunction.NumberDeci(decimal.Parse(grdInput[e.Row,"Quantity"].ToString()));
				}
				// Example: MoneyYb 100 and Quantity 4 give PriceYb 25; tax 13 at 0.13 gives
				// MoneyTotalYb 113 and TaxPriceYb 28.25.
				if(this.BillIdNumberCode == "1101" || this.BillIdNumberCode == "1104" || this.BillIdNumberCode=="1105")
				{
					if(grdInput[e.Row,"MoneyYb"] != null)
					{
						decMoneyYb = CommonFunction.MoneyDeci(decimal.Parse(grdInput[e.Row,"MoneyYb"].ToString()));
					}
					if(decQuantity != 0)
					{
						decPriceYb = CommonFunction.UnitPriceDeci(decMoneyYb/decQuantity);							//单价
					}
					// Tax is added on top of the net amount, as in the price-based formula for
					// non-listed codes.
					decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyYb * decTaxRate);			//税额
					decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxMoneyYb + decMoneyYb);	//价税合计
					if(decQuantity != 0)
					{
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decMoneyTotalYb/decQuantity);						//含税单价
					}
				}
				if(decMoneyYb!=0)
				{
					grdInput[e.Row,"MoneyYb"] = CommonFunction.MoneyDeci(decMoneyYb);
					grdInput[e.Row,"MoneyBb"] = CommonFunction.MoneyDeci(decMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"MoneyYb"] = null;
					grdInput[e.Row,"MoneyBb"] = null;
				}
				if(decTaxMoneyYb!=0)
				{
					grdInput[e.Row,"TaxMoneyYb"] = CommonFunction.MoneyDeci(decTaxMoneyYb);
					grdInput[e.Row,"TaxMoneyBb"] = CommonFunction.MoneyDeci(decTaxMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"TaxMoneyYb"] = null;
					grdInput[e.Row,"TaxMoneyBb"] = null;
				}
				if(decMoneyTotalYb!=0)
				{
					grdInput[e.Row,"MoneyTotalYb"] = CommonFunction.MoneyDeci(decMoneyTotalYb);
					grdInput[e.Row,"MoneyTotalBb"] = CommonFunction.MoneyDeci(decMoneyTotalYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"MoneyTotalYb"] = null;
					grdInput[e.Row,"MoneyTotalBb"] = null;
				}
				if(decPriceYb!=0)
				{
					grdInput[e.Row,"PriceYb"] = CommonFunction.UnitPriceDeci(decPriceYb);
				}
				else
				{
					grdInput[e.Row,"PriceYb"] = null;
				}
				if(decTaxPriceYb!=0)
				{
					grdInput[e.Row,"TaxPriceYb"] = CommonFunction.UnitPriceDeci(decTaxPriceYb);
				}
				else
				{
					grdInput[e.Row,"TaxPriceYb"] = null;
				}
			}
			else if(e.ColumnName == "TaxMoneyYb")
			{
				// Editing TaxMoneyYb keeps the entered tax, read at the top of the method, fixed
				// and adjusts the net amount or the total around it.
				if(grdInput[e.Row,"Quantity"] != null)
				{
					decQuantity = CommonFunction.NumberDeci(decimal.Parse(grdInput[e.Row,"Quantity"].ToString()));
				}
				// Listed codes hold the total and recompute the net amount: TaxPriceYb 11.3 × 10 =
				// 113, and a tax of 15 leaves MoneyYb 98 and PriceYb 9.8.
				if(this.BillIdNumberCode == "1100" || this.BillIdNumberCode=="1102" || this.BillIdNumberCode=="1103" || this.BillIdNumberCode=="1142" || this.BillIdNumberCode=="1143" || this.BillIdNumberCode=="1144")
				{//根据发票修改
					if(grdInput[e.Row,"TaxPriceYb"] != null)
					{
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"TaxPriceYb"].ToString()));
					}
					
					// The tax is not recomputed from TaxRate here, so an entered tax that doesn't
					// match the rate is kept as typed.
					decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxPriceYb * decQuantity);		//价税合计
					decMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb - decTaxMoneyYb);			//金额
					if(decQuantity != 0)
					{
						decPriceYb = CommonFunction.UnitPriceDeci(decMoneyYb/decQuantity);							//单价
					}
				}
				else
				{
					// Other codes hold the net amount and add the entered tax: PriceYb 10 × 10 =
					// 100, and a tax of 15 gives MoneyTotalYb 115 and TaxPriceYb 11.5.
					if(grdInput[e.Row,"PriceYb"] != null)
					{
						decPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"PriceYb"].ToString()));
					}
					
					decMoneyYb = CommonFunction.MoneyDeci(decPriceYb * decQuantity);			//金额
					decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxMoneyYb + decMoneyYb);	//价税合计
					if(decQuantity != 0)
					{
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decMoneyTotalYb/decQuantity);						//含税单价
					}
				}
				if(decMoneyYb!=0)
				{
					grdInput[e.Row,"MoneyYb"] = CommonFunction.MoneyDeci(decMoneyYb);
					grdInput[e.Row,"MoneyBb"] = CommonFunction.MoneyDeci(decMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"MoneyYb"] = null;
					grdInput[e.Row,"MoneyBb"] = null;
				}
				if(decTaxMoneyYb!=0)
				{
					grdInput[e.Row,"TaxMoneyYb"] = CommonFunction.MoneyDeci(decTaxMoneyYb);
					grdInput[e.Row,"TaxMoneyBb"] = CommonFunction.MoneyDeci(decTaxMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"TaxMoneyYb"] = null;
					grdInput[e.Row,"TaxMoneyBb"] = null;
				}
				if(decMoneyTotalYb!=0)
				{
					grdInput[e.Row,"MoneyTotalYb"] = CommonFunction.MoneyDeci(decMoneyTotalYb);
					grdInput[e.Row,"MoneyTotalBb"] = CommonFunction.MoneyDeci(decMoneyTotalYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"MoneyTotalYb"] = null;
					grdInput[e.Row,"MoneyTotalBb"] = null;
				}
				if(decPriceYb!=0)
				{
					grdInput[e.Row,"PriceYb"] = CommonFunction.UnitPriceDeci(decPriceYb);
				}
				else
				{
					grdInput[e.Row,"PriceYb"] = null;
				}
				if(decTaxPriceYb!=0)
				{
					grdInput[e.Row,"TaxPriceYb"] = CommonFunction.UnitPriceDeci(decTaxPriceYb);
				}
				else
				{
					grdInput[e.Row,"TaxPriceYb"] = null;
				}
			}
			else if(e.ColumnName == "MoneyTotalYb")
			{
				// Editing MoneyTotalYb splits the entered total into net amount and tax, then
				// derives both unit prices from Quantity.
				if(grdInput[e.Row,"Quantity"] != null)
				{
					decQuantity = CommonFunction.NumberDeci(decimal.Parse(grdInput[e.Row,"Quantity"].ToString()));
				}
				// Listed codes: total 113 with rate 0.13 and Quantity 10 gives TaxPriceYb 11.3,
				// tax 14.69 and MoneyYb 98.31.
				if(this.BillIdNumberCode == "1100" || this.BillIdNumberCode=="1102" || this.BillIdNumberCode=="1103" || this.BillIdNumberCode=="1142" || this.BillIdNumberCode=="1143" || this.BillIdNumberCode=="1144")
				{
					if(grdInput[e.Row,"MoneyTotalYb"] != null)
					{
						decMoneyTotalYb = CommonFunction.MoneyDeci(decimal.Parse(grdInput[e.Row,"MoneyTotalYb"].ToString()));
					}

					if(decQuantity != 0)
					{	
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decMoneyTotalYb/decQuantity);						//含税单价
					}
					// Tax here is a share of the total, so net plus tax always equals the entered
					// total after rounding.
					decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb * decTaxRate);			//税额
					decMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb - decTaxMoneyYb);			//金额										
				}
				else
				{
					if(grdInput[e.Row,"MoneyTotalYb"] != null)
					{
						decMoneyTotalYb = CommonFunction.MoneyDeci(decimal.Parse(grdInput[e.Row,"MoneyTotalYb"].ToString()));
					}
					if(grdInput[e.Row,"Quantity"] != null)
					{
						decQuantity = CommonFunction.NumberDeci(decimal.Parse(grdInput[e.Row,"Quantity"].ToString()));
					}
					// Other codes divide tax out: 113 / 1.13 gives MoneyYb 100 and tax 13; a rate
					// of -1 is skipped so the division never uses a zero divisor.
					if(decTaxRate!=-1)
					{
						decMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb/(1+decTaxRate));			//金额
					}
					decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb - decMoneyYb);			//税额
					if(decQuantity != 0)
					{
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decMoneyTotalYb/decQuantity);							//含税单价
					}
				}
				// Both code groups share this step: PriceYb is the net amount divided by Quantity,
				// e.g. 98.31 / 10 or 100 / 10.
				if(decQuantity != 0)
				{
					decPriceYb = CommonFunction.UnitPriceDeci(decMoneyYb/decQuantity);						//单价
				}
				if(decMoneyYb!=0)
				{
					grdInput[e.Row,"MoneyYb"] = CommonFunction.MoneyDeci(decMoneyYb);
					grdInput[e.Row,"MoneyBb"] = CommonFunction.MoneyDeci(decMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"MoneyYb"] = null;
					grdInput[e.Row,"MoneyBb"] = null;
				}
				if(decTaxMoneyYb!=0)
				{
					grdInput[e.Row,"TaxMoneyYb"] = CommonFunction.MoneyDeci(decTaxMoneyYb);
					grdInput[e.Row,"TaxMoneyBb"] = CommonFunction.MoneyDeci(decTaxMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"TaxMoneyYb"] = null;
					grdInput[e.Row,"TaxMoneyBb"] = null;
				}
				if(decMoneyTotalYb!=0)
				{
					grdInput[e.Row,"MoneyTotalYb"] = CommonFunction.MoneyDeci(decMoneyTotalYb);
					grdInput[e.Row,"MoneyTotalBb"] = CommonFunction.MoneyDeci(decMoneyTotalYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"MoneyTotalYb"] = null;
					grdInput[e.Row,"MoneyTotalBb"] = null;
				}
				if(decPriceYb!=0)
				{
					grdInput[e.Row,"PriceYb"] = CommonFunction.UnitPriceDeci(decPriceYb);
				}
				else
				{
					grdInput[e.Row,"PriceYb"] = null;
				}
				if(decTaxPriceYb!=0)
				{
					grdInput[e.Row,"TaxPriceYb"] = CommonFunction.UnitPriceDeci(decTaxPriceYb);
				}
				else
				{
					grdInput[e.Row,"TaxPriceYb"] = null;
				}
			}
			else if(e.ColumnName == "AssiUnitCode" || e.ColumnName == "AssiUnitName")
			{
				// Changing the auxiliary unit recomputes AssiQuantity as Quantity / ConverRate, or
				// blanks it when the unit is blank or the rate is zero.
				if(grdInput[e.Row,"AssiUnitname"] == null || grdInput[e.Row,"AssiUnitname"].ToString().Trim() == "")
				{
					grdInput[e.Row,"AssiQuantity"] = null;
				}
				if(grdInput[e.Row,"Quantity"] != null)
				{
					decQuantity = decimal.Parse(grdInput[e.Row,"Quantity"].ToString());
				}
				if(grdInput[e.Row,"ConverRate"] != null)
				{
					decConverRate = decimal.Parse(grdInput[e.Row,"ConverRate"].ToString());
				}
				// ConverRate is re-read here because choosing a new unit may have filled a
				// different rate in the row.
				if(decConverRate == 0)
				{
					grdInput[e.Row,"AssiQuantity"] = null;
				}
				else
				{
					decAssiQuantity = CommonFunction.NumberDeci(decQuantity/decConverRate);		//辅数量
					if(decAssiQuantity != 0)
					{
						grdInput[e.Row,"AssiQuantity"] = decAssiQuantity;
					}
					else
					{
						grdInput[e.Row,"AssiQuantity"] = null;
					}
				}
				// Only this branch refreshes the totals itself.
				grdInput.SumOperation();
			}
			else if(e.ColumnName == "TaxRate")
			{
				// Editing the tax rate reruns the quantity-based formulas with the new rate; the
				// rate was already parsed at the top of the method.
				if(grdInput[e.Row,"Quantity"] != null)
				{
					decQuantity = CommonFunction.NumberDeci(decimal.Parse(grdInput[e.Row,"Quantity"].ToString()));
				}
				if(this.BillIdNumberCode == "1100" || this.BillIdNumberCode=="1102" || this.BillIdNumberCode=="1103" || this.BillIdNumberCode=="1142" || this.BillIdNumberCode=="1143" || this.BillIdNumberCode=="1144")
				{//根据发票修改
					if(grdInput[e.Row,"TaxPriceYb"] != null)
					{
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"TaxPriceYb"].ToString()));
					}
					
					decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxPriceYb * decQuantity);		//价税合计
					decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb * decTaxRate);			//税额
					decMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb - decTaxMoneyYb);			//金额
					if(decQuantity != 0)
					{
						decPriceYb = CommonFunction.UnitPriceDeci(decMoneyYb/decQuantity);							//单价
					}
				}
				else
				{
					if(grdInput[e.Row,"PriceYb"] != null)
					{
						decPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"PriceYb"].ToString()));
					}
					
					decMoneyYb = CommonFunction.MoneyDeci(decPriceYb * decQuantity);			//金额
					decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyYb * decTaxRate);			//税额
					decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxMoneyYb + decMoneyYb);	//价税合计
					if(decQuantity != 0)
					{
						decTaxPriceYb = CommonFunction.UnitPriceDeci(decMoneyTotalYb/decQuantity);						//含税单价
					}
				}
				if(decMoneyYb!=0)
				{
					grdInput[e.Row,"MoneyYb"] = CommonFunction.MoneyDeci(decMoneyYb);
					grdInput[e.Row,"MoneyBb"] = CommonFunction.MoneyDeci(decMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"MoneyYb"] = null;
					grdInput[e.Row,"MoneyBb"] = null;
				}
				if(decTaxMoneyYb!=0)
				{
					grdInput[e.Row,"TaxMoneyYb"] = CommonFunction.MoneyDeci(decTaxMoneyYb);
					grdInput[e.Row,"TaxMoneyBb"] = CommonFunction.MoneyDeci(decTaxMoneyYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"TaxMoneyYb"] = null;
					grdInput[e.Row,"TaxMoneyBb"] = null;
				}
				if(decMoneyTotalYb!=0)
				{
					grdInput[e.Row,"MoneyTotalYb"] = CommonFunction.MoneyDeci(decMoneyTotalYb);
					grdInput[e.Row,"MoneyTotalBb"] = CommonFunction.MoneyDeci(decMoneyTotalYb * decAccRate);
				}
				else
				{
					grdInput[e.Row,"MoneyTotalYb"] = null;
					grdInput[e.Row,"MoneyTotalBb"] = null;
				}
				if(decPriceYb!=0)
				{
					grdInput[e.Row,"PriceYb"] = CommonFunction.UnitPriceDeci(decPriceYb);
				}
				else
				{
					grdInput[e.Row,"PriceYb"] = null;
				}
				if(decTaxPriceYb!=0)
				{
					grdInput[e.Row,"TaxPriceYb"] = CommonFunction.UnitPriceDeci(decTaxPriceYb);
				}
				else
				{
					grdInput[e.Row,"TaxPriceYb"] = null;
				}
			}
			// A material change re-derives AssiQuantity and all amounts from the row's current
			// quantity and prices. It runs in addition to the branches above, within
			// full-recalculation mode only.
			if (e.ColumnName == "SupMaterialCode" || e.ColumnName == "SupMaterialName" || e.ColumnName == "MaterialCode")
			{
				// ValidityValue is indexed by the row number in braces, e.g. "{3}" for row 3; an
				// empty entry is treated as a successful lookup, and only then are the amounts
				// recomputed.
				if(grdInput.Colmns[e.ColumnName].ValidityValue["{" + e.Row.ToString() + "}"] == string.Empty)
				{
					if(grdInput[e.Row,"Quantity"] != null)
						decQuantity = CommonFunction.NumberDeci(decimal.Parse(grdInput[e.Row,"Quantity"].ToString()));
					// ConverRate was read at the top of the method; a zero rate blanks
					// AssiQuantity instead of dividing by zero.
					if(decConverRate == 0)
						grdInput[e.Row,"AssiQuantity"] = null;
					else
						decAssiQuantity = CommonFunction.NumberDeci(decQuantity / decConverRate);
					if(decAssiQuantity != 0)
						grdInput[e.Row,"AssiQuantity"] = CommonFunction.NumberDeci(decAssiQuantity);
					else
						grdInput[e.Row,"AssiQuantity"] = null;
					if(this.BillIdNumberCode == "1100" || this.BillIdNumberCode=="1102" || this.BillIdNumberCode=="1103" || this.BillIdNumberCode=="1142" || this.BillIdNumberCode=="1143" || this.BillIdNumberCode=="1144")
					{
						if(grdInput[e.Row,"TaxPriceYb"] != null)
						{
							decTaxPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"TaxPriceYb"].ToString()));
						}
					
						decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxPriceYb * decQuantity);		//价税合计
						decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb * decTaxRate);			//税额
						decMoneyYb = CommonFunction.MoneyDeci(decMoneyTotalYb - decTaxMoneyYb);			//金额
						if(decQuantity != 0)
						{
							decPriceYb = CommonFunction.UnitPriceDeci(decMoneyYb/decQuantity);							//单价
						}
					}
					else
					{
						if(grdInput[e.Row,"PriceYb"] != null)
						{
							decPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"PriceYb"].ToString()));
						}
					
						decMoneyYb = CommonFunction.MoneyDeci(decPriceYb * decQuantity);			//金额
						decTaxMoneyYb = CommonFunction.MoneyDeci(decMoneyYb * decTaxRate);			//税额
						decMoneyTotalYb = CommonFunction.MoneyDeci(decTaxMoneyYb + decMoneyYb);	//价税合计
						if(decQuantity != 0)
						{
							decTaxPriceYb = CommonFunction.UnitPriceDeci(decMoneyTotalYb/decQuantity);						//含税单价
						}
					}
					if(decMoneyYb!=0)
					{
						grdInput[e.Row,"MoneyYb"] = CommonFunction.MoneyDeci(decMoneyYb);
						grdInput[e.Row,"MoneyBb"] = CommonFunction.MoneyDeci(decMoneyYb * decAccRate);
					}
					else
					{
						grdInput[e.Row,"MoneyYb"] = null;
						grdInput[e.Row,"MoneyBb"] = null;
					}
					if(decTaxMoneyYb!=0)
					{
						grdInput[e.Row,"TaxMoneyYb"] = CommonFunction.MoneyDeci(decTaxMoneyYb);
						grdInput[e.Row,"TaxMoneyBb"] = CommonFunction.MoneyDeci(decTaxMoneyYb * decAccRate);
					}
					else
					{
						grdInput[e.Row,"TaxMoneyYb"] = null;
						grdInput[e.Row,"TaxMoneyBb"] = null;
					}
					if(decMoneyTotalYb!=0)
					{
						grdInput[e.Row,"MoneyTotalYb"] = CommonFunction.MoneyDeci(decMoneyTotalYb);
						grdInput[e.Row,"MoneyTotalBb"] = CommonFunction.MoneyDeci(decMoneyTotalYb * decAccRate);
					}
					else
					{
						grdInput[e.Row,"MoneyTotalYb"] = null;
						grdInput[e.Row,"MoneyTotalBb"] = null;
					}
					if(decPriceYb!=0)
					{
						grdInput[e.Row,"PriceYb"] = CommonFunction.UnitPriceDeci(decPriceYb);
					}
					else
					{
						grdInput[e.Row,"PriceYb"] = null;
					}
					if(decTaxPriceYb!=0)
					{
						grdInput[e.Row,"TaxPriceYb"] = CommonFunction.UnitPriceDeci(decTaxPriceYb);
					}
					else
					{
						grdInput[e.Row,"TaxPriceYb"] = null;
					}
				}
			}
			}
			else
			{
				// Rounding-only mode: the edited cell is rounded and its Bb twin derived, but no
				// other column is recomputed from quantity. The one exception is the two prices,
				// each derived from the other.
				if(e.ColumnName == "MoneyYb")
				{
					if(grdInput[e.Row,"MoneyYb"] != null)
					{
						decMoneyYb = CommonFunction.MoneyDeci(decimal.Parse(grdInput[e.Row,"MoneyYb"].ToString()));
					}
					if(decMoneyYb!=0)
					{
						grdInput[e.Row,"MoneyYb"] = CommonFunction.MoneyDeci(decMoneyYb);
						grdInput[e.Row,"MoneyBb"] = CommonFunction.MoneyDeci(decMoneyYb * decAccRate);
					}
					else
					{
						grdInput[e.Row,"MoneyYb"] = null;
						grdInput[e.Row,"MoneyBb"] = null;
					}
				}
				else
				{
					// This column-name test governs only the if/else directly below it; TaxMoneyYb
					// was parsed at the top of the method.
					if(e.ColumnName == "TaxMoneyYb")
					if(decTaxMoneyYb!=0)
					{
						grdInput[e.Row,"TaxMoneyYb"] = CommonFunction.MoneyDeci(decTaxMoneyYb);
						grdInput[e.Row,"TaxMoneyBb"] = CommonFunction.MoneyDeci(decTaxMoneyYb * decAccRate);
					}
					else
					{
						grdInput[e.Row,"TaxMoneyYb"] = null;
						grdInput[e.Row,"TaxMoneyBb"] = null;
					}
					// Both code groups read MoneyTotalYb the same way, so the total is only
					// rounded and converted with AccRate.
					if(e.ColumnName == "MoneyTotalYb")
					{
						if(this.BillIdNumberCode == "1100" || this.BillIdNumberCode=="1102" || this.BillIdNumberCode=="1103" || this.BillIdNumberCode=="1142" || this.BillIdNumberCode=="1143" || this.BillIdNumberCode=="1144")
						{
							if(grdInput[e.Row,"MoneyTotalYb"] != null)
							{
								decMoneyTotalYb = CommonFunction.MoneyDeci(decimal.Parse(grdInput[e.Row,"MoneyTotalYb"].ToString()));
							}
						}
						else if(grdInput[e.Row,"MoneyTotalYb"] != null)
						{
							decMoneyTotalYb = CommonFunction.MoneyDeci(decimal.Parse(grdInput[e.Row,"MoneyTotalYb"].ToString()));
						}
						if(decMoneyTotalYb!=0)
						{
							grdInput[e.Row,"MoneyTotalYb"] = CommonFunction.MoneyDeci(decMoneyTotalYb);
							grdInput[e.Row,"MoneyTotalBb"] = CommonFunction.MoneyDeci(decMoneyTotalYb * decAccRate );
						}
						else
						{
							grdInput[e.Row,"MoneyTotalYb"] = null;
							grdInput[e.Row,"MoneyTotalBb"] = null;
						}
					}
					else
					{
						// Editing PriceYb sets TaxPriceYb to PriceYb / (1 - TaxRate): 8.7 at 0.13
						// gives 8.7 / 0.87 = 10.
						if(e.ColumnName == "PriceYb")
						{
							if(grdInput[e.Row,"PriceYb"] != null)
							{
								decPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"PriceYb"].ToString()));
							}
							if(decPriceYb!=0)
							{
								grdInput[e.Row,"PriceYb"] = CommonFunction.UnitPriceDeci(decPriceYb);
					
								// UnitPriceDeci rounds PriceYb before the division; the quotient
								// is written without rounding again.
								grdInput[e.Row,"TaxPriceYb"] = CommonFunction.UnitPriceDeci(decPriceYb)/(1 - decTaxRate);
							}
							else
							{
								grdInput[e.Row,"PriceYb"] = null;
								grdInput[e.Row,"TaxPriceYb"] = null;
							}
						}
						else
						{
							// The reverse of the PriceYb case: TaxPriceYb 10 at 0.13 gives PriceYb
							// 10 × 0.87 = 8.7.
							if(e.ColumnName == "TaxPriceYb")
							{
								if(grdInput[e.Row,"TaxPriceYb"] != null)
								{
									decTaxPriceYb = CommonFunction.UnitPriceDeci(decimal.Parse(grdInput[e.Row,"TaxPriceYb"].ToString()));
								}
								if(decTaxPriceYb!=0)
								{
									grdInput[e.Row,"TaxPriceYb"] = CommonFunction.UnitPriceDeci(decTaxPriceYb);
						
									// As with the PriceYb case, only TaxPriceYb is rounded before
									// the multiplication.
									grdInput[e.Row,"PriceYb"] = CommonFunction.UnitPriceDeci(decTaxPriceYb)*(1 - decTaxRate);
								}
								else
								{
									grdInput[e.Row,"PriceYb"] = null;
									grdInput[e.Row,"TaxPriceYb"] = null;
								}
							}
						}
					}						
				}
			}
		}


		private void Cg_InvoiceBill_InputGridAfterRowColChange(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
		{
			// Sets editability of the column the cursor lands in from values in the current row.
			// AllowEditing belongs to the whole column, so it is reset on every move to match the
			// row under the cursor.
			GridInput grdInput = (GridInput)sender;
			// Moves onto the fixed header row or fixed first column change nothing.
			if(grdInput.Row <=0 || grdInput.Col <= 0)
			{
				return;
			}
			// Column names, not indexes, pick the rule, so reordering columns doesn't affect it.
			string strField = grdInput.Cols[grdInput.Col].Name.Trim();
			// AssiQuantity can be typed only when the row has an auxiliary unit name.
			if(strField == "AssiQuantity")
			{
				if(grdInput[grdInput.Row,"AssiUnitname"]!=null && grdInput[grdInput.Row,"AssiUnitname"].ToString().Trim() != "")
				{
					grdInput.Cols[strField].AllowEditing = true;
				}
				else
				{
					grdInput.Cols[strField].AllowEditing = false;
				}
			}
			else if(strField == "PackageCode"||strField == "PackageName")
			{
				// Package and grade columns open only when the row's management flag parses to
				// true; a null or blank flag locks them.
				if(grdInput[grdInput.Row,"IsPackageManage"]!=null && grdInput[grdInput.Row,"IsPackageManage"].ToString().Trim() != "")
				{
					if(bool.Parse(grdInput[grdInput.Row,"IsPackageManage"].ToString().Trim()))
					{
						grdInput.Cols[strField].AllowEditing = true;
					}
					else
					{
						grdInput.Cols[strField].AllowEditing = false;
					}
				}
				else
				{
					grdInput.Cols[strField].AllowEditing = false;
				}
			}
			else if(strField == "GradeCode" || strField == "GradeName")
			{
				if(grdInput[grdInput.Row,"IsGradeManage"]!=null && grdInput[grdInput.Row,"IsGradeManage"].ToString().Trim() != "")
				{
					if(bool.Parse(grdInput[grdInput.Row,"IsGradeManage"].ToString().Trim()))
					{
						grdInput.Cols[strField].AllowEditing = true;
					}
					else
					{
						grdInput.Cols[strField].AllowEditing = false;
					}
				}
				else
				{
					grdInput.Cols[strField].AllowEditing = false;
				}
			}
			else if(strField == "SupMaterialCode" || strField == "SupMaterialName")
			{
				// Supplier-material columns open only for a valid, non-blank supplier on a bill
				// with no order or invoice reference.
				if(((MyInputText)this.FindControl("SupplierCode")).ValidityValue == string.Empty)
				{
					if(this.FindControl("SupplierCode").Text.Trim() != "null" && this.FindControl("SupplierCode").Text.Trim() != "")
					{
						if(this.FindControl("OrderCode").Text == "null" || this.FindControl("OrderCode").Text == "")
						{
						if(this.FindControl("BlueInvoiceCode").Text == "null" || this.FindControl("BlueInvoiceCode").Text == "")
						{
							// They stay locked when the row's material is filled and valid but the
							// lookup left the supplier-material cell empty; in every other case
							// they open.
							if(grdInput[grdInput.Row,"MaterialCode"]!=null && grdInput[grdInput.Row,"MaterialCode"].ToString().Trim() != "" &&
								grdInput.Colmns["MaterialCode"].ValidityValue["{" + grdInput.Row.ToString() + "}"] == string.Empty &&
								(grdInput[grdInput.Row,strField]==null || grdInput[grdInput.Row,strField].ToString().Trim() == ""))
							{
								grdInput.Cols[strField].AllowEditing = false;
							}
							else
							{
								grdInput.Cols[strField].AllowEditing = true;
							}
						}
						else
						{
							grdInput.Cols[strField].AllowEditing = false;
						}
						}
						else
						{
							grdInput.Cols[strField].AllowEditing = false;
						}
					}
					else
					{
						grdInput.Cols[strField].AllowEditing = false;
					}
				}
				else
				{
					grdInput.Cols[strField].AllowEditing = false;
				}
			}
		}

		private void Cg_InvoiceBill_InputTextTextChangedLeave(object sender, System.EventArgs e)
		{
			// On leaving a header field: a supplier change resets the supplier-material columns
			// and looks the values up again for every row; a currency change re-evaluates AccRate
			// and reconverts amounts; an AccRate change reconverts amounts only.
			ZENLEREX.Win.UserControl.MyInputText _MyInputText = (ZENLEREX.Win.UserControl.MyInputText)sender;
			ZENLEREX.Win.UserControl.GridInput _GridInput = 
				(ZENLEREX.Win.UserControl.GridInput)this.FindControl(this.GridInputName);
			// Supplier-material editing follows the same valid-supplier and no-reference rule as
			// the cursor handler.
			if(_MyInputText.Name=="SupplierCode")
			{
				// When ValidityValue is not empty, the columns' editability is left unchanged, but
				// the per-row refresh below still runs.
				if(_MyInputText.ValidityValue == string.Empty)
				{
					if(_MyInputText.Text != "null" && _MyInputText.Text.Trim()!="")
					{
						if(this.FindControl("OrderCode").Text == "null" || this.FindControl("OrderCode").Text == "")
						{
						if(this.FindControl("BlueInvoiceCode").Text == "null" || this.FindControl("BlueInvoiceCode").Text == "")
						{
							_GridInput.Cols["SupMaterialCode"].AllowEditing = true;
							_GridInput.Cols["SupMaterialName"].AllowEditing = true;
						}
						else
						{
							_GridInput.Cols["SupMaterialName"].AllowEditing = false;
							_GridInput.Cols["SupMaterialCode"].AllowEditing = false;
						}
						}
						else
						{
							_GridInput.Cols["SupMaterialName"].AllowEditing = false;
							_GridInput.Cols["SupMaterialCode"].AllowEditing = false;
						}
					}
					else
					{
						_GridInput.Cols["SupMaterialName"].AllowEditing = false;
						_GridInput.Cols["SupMaterialCode"].AllowEditing = false;
					}
				}
				// The lookup runs once per data row, so each row makes its own server call; with a
				// blank supplier every row is cleared without a call.
				for(int i=_GridInput.Rows.Fixed;
					i<_GridInput.AvailabilityDataRows + _GridInput.Rows.Fixed;i++)
				{
					this.RefreshSuppMaterial(_GridInput,i);
				}
			}
			// The sender is matched against the live ForeignCurrCode control's Name, so renaming
			// that control in the designer keeps this branch working.
			if(_MyInputText.Name == this.FindControl("ForeignCurrCode").Name.Trim())
			{
				this.ControlAccRate();
				this.AccRateChange();
			}
			// An AccRate edit keeps Yb amounts and recomputes only the Bb columns and totals.
			if(_MyInputText.Name == "AccRate")
			{
				this.AccRateChange();
			}
		}

		#region 判断列是否有效(非空)
		/// <summary>
		/// 数据是否可以保存
		/// </summary>
		/// <param name="_GridInput"></param>
		/// <param name="iRow"></param>
		/// <returns></returns>		
		private bool JudgeGridRowCol(ZENLEREX.Win.UserControl.GridInput _GridInput,int iRow)
		{
			// Returns false and places the cursor on the first required price cell that is visible
			// and empty in the given row. Hidden price columns are not required. The same message
			// is used for both price columns.
			string sCode = string.Empty;
			if(this.FindControl("BillCode").Text.Trim()!="null" && this.FindControl("BillCode").Text.Trim()!="")
			{
				sCode = this.FindControl("BillCode").Text.Trim();
			}
			// Row numbers are shown 1-based among data rows: with one fixed row, grid row 1 is
			// reported as row 1.
			string sRow = "第(" + System.Convert.ToString(iRow-_GridInput.Rows.Fixed+1).Trim() + ")行,";
			// Visibility decides which prices a bill layout requires, so a layout without a
			// PriceYb column never demands one.
			if(_GridInput.Cols["PriceYb"].Visible)
			{
				if(_GridInput[iRow,"PriceYb"]==null || _GridInput[iRow,"PriceYb"].ToString().Trim()=="")
				{
					MessageWindow.Show(sRow + "\"单价\"不能为空！",
						StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
					// Focus and selection move to the offending cell so the user can type the
					// missing price at once.
					_GridInput.Focus();
					_GridInput.Select(iRow,_GridInput.Cols["PriceYb"].Index);
					// The space keystroke is sent to the grid, which now has focus with the cell
					// selected.
					SendKeys.Send(" ");
					return false;
				}
			}
			// Checked only after PriceYb passes, so a row missing both prices reports PriceYb
			// first.
			if(_GridInput.Cols["TaxPriceYb"].Visible)
			{
				if(_GridInput[iRow,"TaxPriceYb"]==null || _GridInput[iRow,"TaxPriceYb"].ToString().Trim()=="")
				{
					MessageWindow.Show(sRow + "\"单价\"不能为空！",
						StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
					_GridInput.Focus();
					_GridInput.Select(iRow,_GridInput.Cols["TaxPriceYb"].Index);
					SendKeys.Send(" ");
					return false;
				}
			}
			return true;
		}
		#endregion

		#region 刷新供应商商品事件发生前的处理事件
		private void RefreshSuppMaterial(ZENLEREX.Win.UserControl.GridInput _GridInput,int iRow)
		{
			// Fills the row's supplier-material code and name from the header supplier and the
			// row's material, clearing both to "" when the lookup finds nothing.
			string sSuppCode = "";
			string sMaterialCode = "";
			string sSuppMaterialCode;
			string sSuppMaterialName;

			// Blank and "null" are both turned into "", which makes GetSuppMaterial skip the
			// server call.
			if(this.FindControl("SupplierCode").Text.Trim()!="null" && this.FindControl("SupplierCode").Text.Trim()!="")
			{
				sSuppCode = this.FindControl("SupplierCode").Text.Trim();
			}
			if(_GridInput[iRow,"MaterialCode"]!=null && _GridInput[iRow,"MaterialCode"].ToString().Trim()!="")
			{
				sMaterialCode = _GridInput[iRow,"MaterialCode"].ToString().Trim();
			}
			// A failed or empty lookup still overwrites both cells with "", so stale values from a
			// previous supplier don't remain.
			if(this.GetSuppMaterial(sSuppCode,sMaterialCode,out sSuppMaterialCode,out sSuppMaterialName))
			{
				_GridInput[iRow,"SupMaterialCode"] = sSuppMaterialCode;
				_GridInput[iRow,"SupMaterialName"] = sSuppMaterialName;
			}
			else
			{
				_GridInput[iRow,"SupMaterialCode"] = "";
				_GridInput[iRow,"SupMaterialName"] = "";
			}
		}
		#endregion

		#region 获取供应商商品名称、编码
		private bool GetSuppMaterial(string sSupplierCode, string sMaterialCode,
			out string sSupMaterialCode, out string sSupMaterialName)
		{
			// The outputs default to "" and the result to false, so every path returns defined
			// values.
			sSupMaterialCode = "";
			sSupMaterialName = "";
			bool bResult = false;
			DataSet dsData;
			// Both codes must be non-empty; otherwise no query is sent and false is returned.
			if(sSupplierCode != "" && sMaterialCode != "")
			{
				// A one-row condition table holding the two codes is the whole request to
				// "Cg_Invoice_GetSuppMaterial".
				DataTable dtCondition = new DataTable("QuoteSuppMaterialCondition");
				dtCondition.Columns.Add("SupplierCode");
				dtCondition.Columns.Add("MaterialCode");
				dtCondition.Rows.Add(new object[]{sSupplierCode,sMaterialCode});
				if(this.PublicServerOperation("Cg_Invoice_GetSuppMaterial",dtCondition,out dsData))
				{
					// Only the first row of "QuoteSuppMaterial" is used; further matches are
					// ignored.
					if(dsData != null && dsData.Tables["QuoteSuppMaterial"] != null &&
						dsData.Tables["QuoteSuppMaterial"].Rows.Count >0)
					{
						sSupMaterialCode = dsData.Tables["QuoteSuppMaterial"].Rows[0]["SupMaterialCode"].ToString().Trim();
						sSupMaterialName = dsData.Tables["QuoteSuppMaterial"].Rows[0]["SupMaterialName"].ToString().Trim();
						bResult = true;
					}
				}
				// Both the result and the condition table are disposed before returning, whether
				// or not the lookup matched.
				if(dsData!=null)
				{
					dsData.Dispose();
				}
				if(dtCondition!=null)
				{
					dtCondition.Dispose();
				}
			}
			return bResult;
		}
		#endregion

		#region 当前页面权限设置
		/// <summary>
		/// 控制相应的按钮的权限
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="KeyString"></param>
		/// <returns></returns>
		private bool SecurityOperation(object sender,string KeyString)
		{
			// Maps the bill type to an edit key and a check key, then picks one by button: add,
			// update and delete need the edit key; check and uncheck need the check key. Every
			// other button, and an empty key string, is allowed without a check.
			if(KeyString.Trim() == "")
				return true;
			else
			{
				string EditKeyStr = string.Empty;
				string CheckKeyStr = string.Empty;
				// A bill type not listed here leaves both keys as empty strings when they are
				// passed to CommonFunction.Security.
				switch(this.BillIdNumberCode)
				{
					case "1100" :
						EditKeyStr = "Cg_StartCInvoice_Edit";
						CheckKeyStr = "Cg_StartCInvoice_Check";
						break;
					case "1101" : 
						EditKeyStr = "Cg_StartEInvoice_Edit";
						CheckKeyStr = "Cg_StartEInvoice_Check";
						break;
					case "1102" : 
						EditKeyStr = "Cg_CBInvoiceInput_Edit";
						CheckKeyStr = "Cg_CBInvoiceInput_Check";
						break;
					case "1103" : 
						EditKeyStr = "Cg_CRInvoiceInput_Edit";
						CheckKeyStr = "Cg_CRInvoiceInput_Check";
						break;
					case "1104" : 
						EditKeyStr = "Cg_EBInvoiceInput_Edit";
						CheckKeyStr = "Cg_EBInvoiceInput_Check";
						break;
					case "1105" : 
						EditKeyStr = "Cg_ERInvoiceInput_Edit";
						CheckKeyStr = "Cg_ERInvoiceInput_Check";
						break;
					case "1142" : 
						EditKeyStr = "Cg_StartDInvoice_Edit";
						CheckKeyStr = "Cg_StartDInvoice_Check";
						break;
					case "1143" : 
						EditKeyStr = "Cg_DueInvoiceInput_Edit";
						CheckKeyStr = "Cg_DueInvoiceInput_Check";
						break;
					case "1144" : 
						EditKeyStr = "Cg_FRInvoiceInput_Edit";
						CheckKeyStr = "Cg_FRInvoiceInput_Check";
						break;
				}
				// Save, Quit, Quote, navigation, help and exit are absent from this switch and
				// reach the final return true.
				switch(KeyString)
				{
					case "AddButton":
							return CommonFunction.Security(EditKeyStr);
					case "UpdateButton":
							return CommonFunction.Security(EditKeyStr);
					case "DelButton":
							return CommonFunction.Security(EditKeyStr);
					case "CheckButton":
							return CommonFunction.Security(CheckKeyStr);
					case "AbandonCheckButton":
							return CommonFunction.Security(CheckKeyStr);
				}
			}
			return true;
		}
		#endregion

		/// <summary>
		/// 是否是在浏览界面运行的界面
		/// </summary>
		public bool IsBrower
		{
			// Lets a host open the form read-only; assigning true hides every editing, navigation,
			// reference and option button plus their separators, leaving SysHelpButton and
			// ExitButton.
			get
			{
				return this.isbrower;
			}
			set
			{
				this.isbrower = value;
				// Only true changes visibility; assigning false afterwards does not show the
				// buttons again.
				if(this.isbrower)
				{
					this.AddButton.Visible = false;
					this.UpdateButton.Visible = false;
					this.DelButton.Visible = false;
					this.SaveButton.Visible = false;
					this.QuitButton.Visible = false;
					this.toolBarButton3.Visible = false;
					this.QuoteButton.Visible = false;
					this.toolBarButton5.Visible = false;
					this.CheckButton.Visible = false;
					this.AbandonCheckButton.Visible = false;
					this.toolBarButton4.Visible = false;
					this.toolBarButton1.Visible = false;
					this.HeadRowButton.Visible = false;
					this.TopRowButton.Visible = false;
					this.DownRowButton.Visible = false;
					this.EndRowButton.Visible = false;
					this.toolBarButton2.Visible = false;
					this.InvoiceNowPayButton.Visible = false;
					this.ActiveButton.Visible=false;
				}
			}
		}

		private void isActiveButtonOperation()
		{
			// Opens the option dialog for the current bill and stores its isActive result in the
			// isActiveButton header control, which then picks the recalculation mode in the
			// cell-edit handler.
			ZENLEREX.Win.UserControl.GridInput grdInput = (ZENLEREX.Win.UserControl.GridInput)this.FindControl(this.GridInputName);			
			Cg_InvoiceActive CgInvoiceActive = new Cg_InvoiceActive();
			// The dialog gets the bill ID and the current mode text as its starting values.
			CgInvoiceActive.sInvoiceMainID=base.FindControl("InvoiceMainID").Text;
			CgInvoiceActive.isActive=base.FindControl("isActiveButton").Text;
			CgInvoiceActive.ShowDialog();			
			// The dialog's value is written back even when it was closed without changes, so the
			// control always reflects the dialog.
			base.FindControl("isActiveButton").Text = CgInvoiceActive.isActive;
			// A non-blank dialog result unlocks MoneyYb whatever the bill type, overriding the
			// per-type rule in UpdateInputControlStateData.
			if(CgInvoiceActive.sDialogResult.Trim()!="")
			grdInput.Cols["MoneyYb"].AllowEditing = true;
		}

		private void ExecuteJudgeObjectSql()
		{
			#region 判断型系统参数
			// Runs the validity check configured on ForeignCurrCode on the server and copies the
			// returned fields into the controls it names. The request holds an "InOperation" table
			// naming the check and a Name/Value condition table. The conditions are the typed code
			// plus the current value of every control referenced in the check's SQL.
			ZENLEREX.Win.UserControl.MyInputText myInput = 
				(ZENLEREX.Win.UserControl.MyInputText)this.FindControl("ForeignCurrCode");

			// ValidityCheckCode names the server-side check; the control's current text is the key
			// it is checked against.
			string strJudgeCode=myInput.ValidityCheckCode;
			string strJudgeKeyValue=myInput.TextBoxText.Trim();
			// Either value empty means there is nothing to validate, so no request is sent.
			if(strJudgeCode.Trim()!="" && strJudgeKeyValue != "")
			{
				#region 准备传递表
				// One row with ObjectCode "ValidityCheck" and the check's JudgeCode tells the
				// service which check to run.
				DataTable dtInOperation = new DataTable("InOperation");
				dtInOperation.Columns.Add(new DataColumn("ObjectCode"));
				dtInOperation.Columns.Add(new DataColumn("JudgeCode"));
				DataRow drNewInOperation = dtInOperation.NewRow();

				drNewInOperation["ObjectCode"] = "ValidityCheck";

				drNewInOperation["JudgeCode"] = strJudgeCode;

				dtInOperation.Rows.Add(drNewInOperation);
				#endregion
				#region 准备查询条件
				// A fresh ConsultQueryParameter supplies the Name/Value columns when the control
				// has no parameter table of its own.
				DataTable QueryConditionCopy = new ZENLEREX.Win.Common.ConsultQueryParameter();
				// The control's parameter table is copied so the rows added below don't accumulate
				// on the control across calls.
				if(myInput.ValidityCheckParameter!=null)
				{
					QueryConditionCopy = ((DataTable)myInput.ValidityCheckParameter).Copy();
				}
				// The typed currency value is passed under the condition name "Code".
				DataRow drJudgeWhere = QueryConditionCopy.NewRow();
				drJudgeWhere["Name"] = "Code";
				drJudgeWhere["Value"] = strJudgeKeyValue.Trim();
				QueryConditionCopy.Rows.Add(drJudgeWhere);
				#endregion
				#region 准备表参数
				//准备参数
				ZENLEREX.Win.Common.DecomposeObjectName decomposeObjectName = 
					new ZENLEREX.Win.Common.DecomposeObjectName();
				// Execute returns the control names used by the check's SQL in a Hashtable keyed
				// by position 0 to Count-1, which is why the loop indexes it by integer.
				System.Collections.Hashtable htinput=decomposeObjectName.Execute(myInput.ValidityCheckSql);

				if(htinput.Count!=0)
				{
					// Each named control adds a condition row with its current value: Text for a
					// MyInputText, Value for an InputComboBox, and "" for any other control type.
					for(int i=0;i<htinput.Count;i++)
					{
						string strObjectCode=htinput[i].ToString().Trim();
						Control cl;
						cl=CommonFunction.FindControl(this,strObjectCode);
						string strInputValue="";
						// cl comes from CommonFunction.FindControl; the type test assumes a
						// control with that name exists on the form.
						if(cl.GetType()==typeof(ZENLEREX.Win.UserControl.MyInputText))
						{
							strInputValue=cl.Text;
						}
						if(cl.GetType()==typeof(ZENLEREX.Win.UserControl.InputComboBox))
						{
							strInputValue=((ZENLEREX.Win.UserControl.InputComboBox)cl).Value;
						}
						// Condition rows go in the order the names came from the SQL, after the
						// "Code" row.
						DataRow _DataRow = QueryConditionCopy.NewRow();
						_DataRow["Name"] = strObjectCode;
						_DataRow["Value"] = strInputValue;
						QueryConditionCopy.Rows.Add(_DataRow);
					}
				}
				#endregion

				#region 执行对象
				DataSet dsInput=new DataSet();
				dsInput.Tables.Add(dtInOperation);
				dsInput.Tables.Add(QueryConditionCopy);
				DataSet dsReturn;

				// Nothing is written back when the service call fails; the input DataSet is still
				// disposed.
				if(StaticVariable.sZENLEREXWebService.Execute(dsInput,out dsReturn))
				{
					// Values come from the first row of "JudgeData"; "System_JudgeReturnObject"
					// lists which control receives which field.
					DataView dvJudgeData=dsReturn.Tables["JudgeData"].DefaultView;
					DataView dvRetable=dsReturn.Tables["System_JudgeReturnObject"].DefaultView;
					// One control is updated per return-mapping row, each from the same first data
					// row.
					for(int j=0;j<dvRetable.Count;j++)
					{
						string strReturnObjectName=dvRetable[j]["ObjectName"].ToString().Trim();
						string strReturnDataField=dvRetable[j]["DataField"].ToString().Trim();
						Control clReturn=CommonFunction.FindControl(this,strReturnObjectName);
						// MyInputText controls are set through TextBoxText; other controls through
						// Text.
						if(clReturn.GetType()==typeof(ZENLEREX.Win.UserControl.MyInputText))
						{
							ZENLEREX.Win.UserControl.MyInputText mc=(ZENLEREX.Win.UserControl.MyInputText)clReturn;
							// A DataField of "null" clears the target control instead of reading a
							// column.
							if(strReturnDataField=="null")
								mc.TextBoxText="";
							else
								mc.TextBoxText=dvJudgeData[0][strReturnDataField].ToString().Trim();
						}
						else
						{
							if(strReturnDataField=="null")
								clReturn.Text="";
							else
								clReturn.Text=dvJudgeData[0][strReturnDataField].ToString().Trim();
						}
					}
				}
				// Disposing dsInput also releases the two tables built above, since they were
				// added to it.
				dsInput.Dispose();
				#endregion
			}
			#endregion
		}

	}
}
