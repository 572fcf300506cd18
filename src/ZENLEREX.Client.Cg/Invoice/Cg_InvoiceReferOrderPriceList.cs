/*
 * A dialog built on FrmList that shows a DataTable supplied by the caller in its query grid and
 * lets the user confirm or cancel. The caller assigns ReturnTable before the form loads, and the
 * Load handler binds it to gridQuery1. Toolbar clicks are routed by the button's Tag string: OK
 * and Cancel set DialogResult, Exit closes the form, and Help sends F1.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.Common;


namespace ZENLEREX.Client.Cg
{
    /// <summary>
    /// Cg_InvoiceReferOrderPriceList 的摘要说明。
    /// </summary>
    public class Cg_InvoiceReferOrderPriceList : ZENLEREX.Win.Frm.FrmList
    {		
		private System.Windows.Forms.ToolBarButton toolBarButton4;	
		private System.Windows.Forms.ToolBarButton OkButton;
		private System.Windows.Forms.ToolBarButton CancleButton;
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Data.DataTable _ReturnTable;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		/// <summary>
		/// Must be set before the form loads, because the Load handler hands this table to the
		/// grid.
		/// </summary>
		public DataTable ReturnTable
		{
			set{this._ReturnTable=value;}
			get{return this._ReturnTable;}
		}

		/// <summary>
		/// 필요한 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Cg_InvoiceReferOrderPriceList()
		{
			//
			// Windows Form 디자이너 지원에 필요합니다.
			//
			InitializeComponent();
		}

		/// <summary>
		/// 사용 중인 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form 디자이너에서 생성한 코드
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cg_InvoiceReferOrderPriceList));
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.OkButton = new System.Windows.Forms.ToolBarButton();
			this.CancleButton = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
			// 
			// gridQuery1
			// 
			this.gridQuery1.Location = new System.Drawing.Point(0, 75);
			this.gridQuery1.Name = "gridQuery1";
			this.gridQuery1.Rows.Count = 2;
			this.gridQuery1.Size = new System.Drawing.Size(538, 293);
			// 
			// toolBarBase
			// 
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButton4,
            this.OkButton,
            this.CancleButton,
            this.toolBarButton1,
            this.SysHelpButton,
            this.ExitButton});
			this.toolBarBase.Location = new System.Drawing.Point(4, 1);
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(236, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
			// 
			// imageListBase
			// 
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			// 
			// TitleBar
			// 
			this.TitleBar.Name = "TitleBar";
			this.TitleBar.Size = new System.Drawing.Size(538, 33);
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButton4.Visible = false;
			// 
			// OkButton
			// 
			this.OkButton.ImageIndex = 13;
			this.OkButton.Tag = "OkButton";
			this.OkButton.Text = "确定";
			this.OkButton.ToolTipText = "确定";
			// 
			// CancleButton
			// 
			this.CancleButton.ImageIndex = 12;
			this.CancleButton.Tag = "CancleButton";
			this.CancleButton.Text = "取消";
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 9;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 10;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// Cg_InvoiceReferOrderPriceList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BrowseQueryConditionColmnsCode = "OrderCode";
			this.ClientSize = new System.Drawing.Size(538, 368);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.InputControlsStylesCode = "Cg_InvoiceReferOrderPriceList";
			this.Name = "Cg_InvoiceReferOrderPriceList";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Cg_InvoiceReferOrderPriceList_Query";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.Cg_InvoiceReferOrderPriceList_Load);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();

		}
		#endregion


		private void BaseSettoolBar_ButtonClick( object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e ) {
	
			// Separator buttons have no Tag, so clicks on them stop here.
			if  (e.Button.Tag==null) return;
			switch(e.Button.Tag.ToString())
			{
				case "SysHelpButton":
					// Sends an F1 keystroke to the focused control to start its help.
					System.Windows.Forms.SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					this.Close();
					break;
				case "OkButton":
					// On a form shown with ShowDialog, setting DialogResult closes it and returns
					// OK to the caller.
					this.DialogResult=DialogResult.OK;
					break;
				case "CancleButton":
					this.DialogResult=DialogResult.Cancel;
					break;
			}
		}

		private void Cg_InvoiceReferOrderPriceList_Load(object sender, EventArgs e)
		{
			gridQuery1.DataInitialize(this.ReturnTable);
		}
	}
}
