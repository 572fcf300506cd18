/*
 * Lists invoices in gridQuery1 and opens the invoice bill window to browse an invoice, copy it or
 * add a new one. Toolbar clicks are dispatched by each button's Tag string, and the F5, Ctrl+F and
 * Ctrl+C keys reach the same operations. Copy and Add pass through SecurityOperation first. The
 * Cg_InvoiceQc dialog supplies QueryCondition, and the inherited QueryOperation then fills the
 * grid; Refresh reruns the last condition. Before a bill window opens,
 * UpdateBrowseRowQueryCondition runs, and the window receives that condition and QueryReturnTable.
 * It opens as a child of this form's MDI parent if one exists, otherwise modally.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Cg
{
	public class Cg_InvoiceList : FrmList
	{
		private System.Windows.Forms.ToolBarButton AddButton;
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton CopyButton;
		private System.Windows.Forms.ToolBarButton RefreshButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton toolBarButton5;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton BrowseButton;
		private System.Windows.Forms.ToolBarButton QueryButton;
		private ZENLEREX.Win.UserControl.QuickLocateMyInputText QuickLocate;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Cg_InvoiceList()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cg_InvoiceList));
			this.CopyButton = new System.Windows.Forms.ToolBarButton();
			this.AddButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.RefreshButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.BrowseButton = new System.Windows.Forms.ToolBarButton();
			this.QueryButton = new System.Windows.Forms.ToolBarButton();
			this.QuickLocate = new ZENLEREX.Win.UserControl.QuickLocateMyInputText();
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
			this.SuspendLayout();
			// 
			// gridQuery1
			// 
			this.gridQuery1.Name = "gridQuery1";
			this.gridQuery1.Rows.Count = 2;
			this.gridQuery1.Rows.DefaultSize = 18;
			this.gridQuery1.Tree.Style = C1.Win.C1FlexGrid.TreeStyleFlags.None;
			this.gridQuery1.DoubleClick += new System.EventHandler(this.gridBaseSetQuery_DoubleClick);
			// 
			// toolBarBase
			// 
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.BrowseButton,
																						   this.CopyButton,
																						   this.AddButton,
																						   this.toolBarButton5,
																						   this.QueryButton,
																						   this.RefreshButton,
																						   this.toolBarButton4,
																						   this.SysHelpButton,
																						   this.ExitButton});
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(1176, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
			// 
			// imageListBase
			// 
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			// 
			// TitleBar
			// 
			this.TitleBar.Name = "TitleBar";
			// 
			// CopyButton
			// 
			this.CopyButton.ImageIndex = 7;
			this.CopyButton.Tag = "CopyButton";
			this.CopyButton.Text = "复制";
			this.CopyButton.ToolTipText = "通过复制当前单据内容来新增一张单据(Ctrl+C)";
			// 
			// AddButton
			// 
			this.AddButton.ImageIndex = 3;
			this.AddButton.Tag = "AddButton";
			this.AddButton.Text = "新增";
			this.AddButton.ToolTipText = "新增一张单据(F5)";
			// 
			// toolBarButton5
			// 
			this.toolBarButton5.Pushed = true;
			this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// RefreshButton
			// 
			this.RefreshButton.ImageIndex = 8;
			this.RefreshButton.Tag = "RefreshButton";
			this.RefreshButton.Text = "刷新";
			this.RefreshButton.ToolTipText = "刷新当前表格内容";
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 9;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 10;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// BrowseButton
			// 
			this.BrowseButton.ImageIndex = 6;
			this.BrowseButton.Tag = "BrowseButton";
			this.BrowseButton.Text = "浏览";
			this.BrowseButton.ToolTipText = "浏览当前单据详细内容";
			// 
			// QueryButton
			// 
			this.QueryButton.ImageIndex = 11;
			this.QueryButton.Tag = "QueryButton";
			this.QueryButton.Text = "查询";
			this.QueryButton.ToolTipText = "查询(Ctrl+F)";
			// 
			// QuickLocate
			// 
			this.QuickLocate.BackColor = System.Drawing.Color.Transparent;
			this.QuickLocate.BorderColor = System.Drawing.Color.LightSlateGray;
			this.QuickLocate.BorderStyle = System.Windows.Forms.ButtonBorderStyle.Solid;
			this.QuickLocate.ConsultCode = "";
			this.QuickLocate.ConsultParameter = null;
			this.QuickLocate.ConsultSql = "";
			this.QuickLocate.CopyData = true;
			this.QuickLocate.DataType = ZENLEREX.Win.Common.DataType.StringType;
			this.QuickLocate.DecimalLength = 4;
			this.QuickLocate.DefaultValue = "";
			this.QuickLocate.ErrorMessageName = "";
			this.QuickLocate.ExpressionCode = "";
			this.QuickLocate.FieldName = "";
			this.QuickLocate.HelpButton = false;
			this.QuickLocate.HelpButtonEnabled = true;
			this.QuickLocate.InputAllChar = true;
			this.QuickLocate.IntLength = 7;
			this.QuickLocate.IsMultiQuery = false;
			this.QuickLocate.LabelAlign = true;
			this.QuickLocate.LabelText = "";
			this.QuickLocate.Location = new System.Drawing.Point(296, 56);
			this.QuickLocate.MaxLength = 32767;
			this.QuickLocate.MaxLimit = 0;
			this.QuickLocate.MaxValue = new System.Decimal(new int[] {
																		 0,
																		 0,
																		 0,
																		 0});
			this.QuickLocate.MinLimit = 0;
			this.QuickLocate.MinValue = new System.Decimal(new int[] {
																		 0,
																		 0,
																		 0,
																		 0});
			this.QuickLocate.MoveFocus = "";
			this.QuickLocate.Multiline = false;
			this.QuickLocate.Name = "QuickLocate";
			this.QuickLocate.NotAllowEmpty = false;
			this.QuickLocate.OperationState = 0;
			this.QuickLocate.PasswordChar = '\0';
			this.QuickLocate.Positive = true;
			this.QuickLocate.QueryColName = "";
			this.QuickLocate.QueryConnectionType = 0;
			this.QuickLocate.ReadOnly = false;
			this.QuickLocate.ReadOnlyBackColor = System.Drawing.Color.FromArgb(((System.Byte)(223)), ((System.Byte)(227)), ((System.Byte)(239)));
			this.QuickLocate.ReferenceFieldName = "";
			this.QuickLocate.ReferenceMerge = false;
			this.QuickLocate.Resume = true;
			this.QuickLocate.ReturnData = true;
			this.QuickLocate.ReturnNull = false;
			this.QuickLocate.ShowDefaultValue = false;
			this.QuickLocate.ShowValidityMessage = true;
			this.QuickLocate.Size = new System.Drawing.Size(100, 24);
			this.QuickLocate.StateAdd = false;
			this.QuickLocate.StateUpdate = false;
			this.QuickLocate.TabIndex = 15;
			this.QuickLocate.TextBoxEnabled = true;
			this.QuickLocate.TextBoxReadOnly = false;
			this.QuickLocate.TextBoxText = "";
			this.QuickLocate.ValidityCheckCode = "";
			this.QuickLocate.ValidityCheckParameter = null;
			this.QuickLocate.ValidityCheckSql = "";
			this.QuickLocate.ValidityValue = "";
			this.QuickLocate.ZeroClear = true;
			// 
			// Cg_InvoiceList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BrowseQueryConditionColmnsCode = "InvoiceMainID";
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.Controls.Add(this.QuickLocate);
			this.InputControlsStylesCode = "Cg_InvoiceList";
			this.Name = "Cg_InvoiceList";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Cg_Invoice_ConditionQuery";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Cg_InvoiceList_KeyDown);
			this.Load += new System.EventHandler(this.Cg_InvoiceList_Load);
			this.Controls.SetChildIndex(this.TitleBar, 0);
			this.Controls.SetChildIndex(this.gridQuery1, 0);
			this.Controls.SetChildIndex(this.QuickLocate, 0);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		#region 私有方法
		/// <summary>
		/// Lets the user pick a bill kind in Cg_InvoiceSelect; an empty BillCode opens nothing.
		/// When a kind is picked, the bill opens in state 0 with an empty date object code.
		/// </summary>
		private void AddRowOperation()
		{
			Cg_InvoiceSelect SelectWindow=new Cg_InvoiceSelect();
			SelectWindow.ShowDialog();
			if(SelectWindow.BillCode!=string.Empty)
			{
				this.UpdateBrowseRowQueryCondition();
				Cg_InvoiceBill ViewWindow=new Cg_InvoiceBill();
				ViewWindow.BillIdNumberCode=SelectWindow.BillCode;
				ViewWindow.GetKyYearPeriodDateObjectCode="";
				ViewWindow.QueryCondition=this.BrowseRowQueryCondition;
				ViewWindow.QueryData=this.QueryReturnTable;
				ViewWindow.OperationState=0;
				if(this.MdiParent!=null)
				{
					ViewWindow.MdiParent=this.MdiParent;
					ViewWindow.Show();
				}
				else
					ViewWindow.ShowDialog();
			}
			// A form shown with ShowDialog is not disposed when it closes, so it is released here
			// on both paths.
			SelectWindow.Dispose();
		}
		private void BrowseRowOperation(int OperationState,bool Copy)
		{
			// Does nothing when the grid holds only fixed rows or the cursor is on the last fixed
			// row. For example, with Rows.Fixed 1, Count 1 means no data and Row 0 means the
			// header.
			if( (this.gridQuery1.Rows.Count== this.gridQuery1.Rows.Fixed) || (this.gridQuery1.Row==this.gridQuery1.Rows.Fixed-1))
				return;
			// The key column (InvoiceMainID) must hold a value other than null or "0", or there is
			// no invoice to open.
			if(this.gridQuery1[gridQuery1.Row,this.BrowseQueryConditionColmnsCode]==null||this.gridQuery1[gridQuery1.Row,this.BrowseQueryConditionColmnsCode].ToString().Trim()=="0")
				return;
			this.UpdateBrowseRowQueryCondition();
			Cg_InvoiceBill ViewWindow=new Cg_InvoiceBill();
			ViewWindow.Copy=Copy;
			// The bill kind comes from the row's own BillCode column. With Copy true and state 0,
			// a new bill is opened from this row's content.
			ViewWindow.BillIdNumberCode=this.gridQuery1[gridQuery1.Row,"BillCode"].ToString();
			ViewWindow.QueryCondition=this.BrowseRowQueryCondition;
			ViewWindow.OperationState=OperationState;
			ViewWindow.QueryData=this.QueryReturnTable;
			if(this.MdiParent!=null)
			{
				ViewWindow.MdiParent=this.MdiParent;
				ViewWindow.Show();
			}
			else
				ViewWindow.ShowDialog();
		}
		/// <summary>
		/// With a dialog, only a non-null condition from Cg_InvoiceQc replaces the current one, and
		/// its title text is shown in TitleBar before querying. Without a dialog (Refresh), the
		/// stored condition is rerun, and nothing happens if no query has run yet.
		/// </summary>
		private void QueryButtonOperation(bool  bShowDialog)
		{
			if(bShowDialog)
			{
				Cg_InvoiceQc QueryWindow=new Cg_InvoiceQc();
				QueryWindow.ShowDialog();
				if(QueryWindow.QueryCondition!=null)
				{
					this.QueryCondition=QueryWindow.QueryCondition;
					CommonProcess Process=new CommonProcess();
					Process.BrowseRowData(this.TitleBar,"QueryCondition",QueryWindow.TitleCondition);
					if(this.QueryCondition!=null)
						this.QueryOperation();
				}
				QueryWindow.Dispose();
			}				
			else if(this.QueryCondition!=null)
				this.QueryOperation();
		}
		#endregion
		#region 事件处理
		private void gridBaseSetQuery_DoubleClick(object sender, System.EventArgs e)
		{
			//0新增操作;1修改操作;2浏览操作
			this.BrowseRowOperation(2,false);
		}
		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Separators have no Tag and are ignored here.
			if(e.Button.Tag==null)
				return;
			if(!this.SecurityOperation(sender,e.Button.Tag.ToString()))
				return;
			switch (e.Button.Tag.ToString()) 
			{	
				case "CopyButton":
					this.BrowseRowOperation(0,true);
					break;
				case "AddButton":
					this.AddRowOperation();
					break;
				case "BrowseButton":
					this.BrowseRowOperation(2,false);
					break;
				case "RefreshButton":
					this.QueryButtonOperation(false);
					break;
				case "SysHelpButton":
					// Help is raised by sending an F1 keystroke to the focused control.
					SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					this.Close();
					break;
				case "QueryButton":
					this.QueryButtonOperation(true);
					break;
			}
		}
		private void Cg_InvoiceList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode) 
			{	
				case Keys.F5:
					//输入单据窗口,新增,快捷键F5
					if(this.AddButton.Enabled)
					{
						if(!this.SecurityOperation(sender,this.AddButton.Tag.ToString()))
							return;
						this.AddRowOperation();
					}
					break;
				case Keys.F:
					//查询,快捷键Ctrl+F
					if((Control.ModifierKeys&Keys.Control)==Keys.Control)
						if(this.BrowseButton.Enabled)
							this.QueryButtonOperation(true);
					break;
				case Keys.C:
					//复制,快捷键Ctrl+C
					if((Control.ModifierKeys&Keys.Control)==Keys.Control)
						if(this.CopyButton.Enabled)
						{
							if(!this.SecurityOperation(sender,this.CopyButton.Tag.ToString()))
								return;
							this.BrowseRowOperation(0,true);
						}
					break;
			}
		}
		#endregion
		#region 安全管理
		/// <summary>
		/// Only the Copy and Add tags need a rights check, made by CommonFunction.Security against
		/// model code Cg_InvoiceList_Edit. An empty tag and every other tag pass with true.
		/// </summary>
		private bool SecurityOperation(object sender,string KeyString)
		{
			if(KeyString=="")
				return true;
			string ModelCode=@"Cg_InvoiceList_Edit";
			switch(KeyString)
			{
				case "CopyButton":
				case "AddButton":
					return CommonFunction.Security(ModelCode);
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Binds the quick-locate box to gridQuery1 through column OriginalInvoice at index 6, with
		/// multi-value lookup turned off.
		/// </summary>
		private void Cg_InvoiceList_Load(object sender, System.EventArgs e)
		{
			QuickLocate.IsMultiQuery=false;
			QuickLocate.QuickGrid = this.gridQuery1;
			QuickLocate.QueryColName = "OriginalInvoice";
			QuickLocate.QueryColIndex = 6;			
		}

	}
}
