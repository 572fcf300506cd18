/*
 * Source-consult dialog for picking invoice lines. On OK the grid is validated, and its data table
 * becomes the only table of a new DataSet stored in SelectData before the dialog closes. When the
 * server query object is Cg_Invoice_FInvoiceQuery, loading relabels the material code, name and
 * unit columns as fee columns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Cg
{
	public class Cg_InvoiceReferBlueInvoiceDsc : FrmBillDataSourceConsult
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Cg_InvoiceReferBlueInvoiceDsc()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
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
			this.SuspendLayout();
			// 
			// AllSelectButton
			// 
			this.AllSelectButton.Name = "AllSelectButton";
			// 
			// AllClearButton
			// 
			this.AllClearButton.Name = "AllClearButton";
			// 
			// OkButton
			// 
			this.OkButton.Name = "OkButton";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// CancelOperationButton
			// 
			this.CancelOperationButton.Name = "CancelOperationButton";
			// 
			// QueryButton
			// 
			this.QueryButton.Name = "QueryButton";
			// 
			// Cg_InvoiceReferBlueInvoiceDsc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(592, 325);
			this.InputTextStylesCode = "Cg_InvoiceReferBlueInvoiceDsc";
			this.Name = "Cg_InvoiceReferBlueInvoiceDsc";
			this.QueryReturnTableName = "ReturnTable";
			this.Load += new System.EventHandler(this.Cg_InvoiceReferBlueInvoiceDsc_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// A failed validity check leaves the dialog open with SelectData unchanged.
			if(!((GridInput)this.FindControl(this.GridName)).DataValidity())
				return;
			DataTable dt=((GridInput)this.FindControl(this.GridName)).GridDataSource;
			// An empty table is refused with an error message, so SelectData is set only when at
			// least one row exists.
			if(dt.Rows.Count==0)
			{
				MessageWindow.Show("请选定一条发票分录！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			else
			{
				this.SelectData= new DataSet();
				this.SelectData.Tables.Add(dt); //这里不能改成.Copy();否则对SelectData不会引用，单据窗体接收数据时无效
				this.Close();
			}
		}

		private void Cg_InvoiceReferBlueInvoiceDsc_Load(object sender, System.EventArgs e)
		{
			// Looks the grid up by the literal name "Grid", while OK uses GridName.
			GridInput Grid = (GridInput)this.FindControl("Grid");			
			if(base.ServerQueryOperationObjectCode=="Cg_Invoice_FInvoiceQuery")
			{
				Grid.Cols["MaterialCode"].Caption="费用编码";
				Grid.Cols["MaterialName"].Caption="费用名称";
				Grid.Cols["PrimaryUnitName"].Caption="费用单位";				
			}	
		}
	}
}
