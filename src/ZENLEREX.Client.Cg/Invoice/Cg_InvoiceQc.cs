/*
 * Query-condition dialog for the invoice list, whose input controls come from style code
 * "Cg_InvoiceQc". OK closes the dialog only when CreateQueryConditionString returns true, so input
 * that yields no condition keeps it open. Default restores the inputs through InputControlResume.
 * Cg_InvoiceList reads QueryCondition and TitleCondition after the dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZENLEREX.Win.UserControl;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;

namespace ZENLEREX.Client.Cg
{
	public class Cg_InvoiceQc : FrmQueryConditionInput
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Cg_InvoiceQc()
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
			// OkButton
			// 
			this.OkButton.Visible = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// DefaultButton
			// 
			this.DefaultButton.Visible = true;
			this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			// 
			// Cg_InvoiceQc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		   this.OkButton,
																		   this.DefaultButton});
			this.InputControlsStylesCode = "Cg_InvoiceQc";
			this.Name = "Cg_InvoiceQc";
			this.ResumeLayout(false);

		}
		#endregion

		#region 事件处理
		private void DefaultButton_Click(object sender, EventArgs e)
		{
			this.InputControlResume();
		}
		private void OkButton_Click(object sender, EventArgs e)
		{
			if(this.CreateQueryConditionString())
				this.Close();		
		}
		#endregion
	}
}
