/*
 * Options dialog built around one radio group named isActive. A caller can preset the choice
 * through isActive. The OK button copies the group's value into the field, sets sDialogResult to
 * "OK" and closes, so callers check sDialogResult before reading isActive.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Cg
{
	/// <summary>
	/// Cg_InvoiceActive 发票选项：金额由单价计算(0)或手工录入(1)
	/// </summary>
	public class Cg_InvoiceActive : ZENLEREX.Win.Frm.FrmQueryConditionInput
	{
		private System.ComponentModel.Container components = null;
		public string sInvoiceMainID = string.Empty;
		public string sDialogResult = string.Empty;
		private string _isActive = string.Empty;

		public Cg_InvoiceActive()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.OkButton.Visible = true;
			this.OkButton.Click+=new EventHandler(OkButton_Click);
			this.DefaultButton.Visible = true;
			this.DefaultButton.Click+=new EventHandler(DefaultButton_Click);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.OkButton,
																		this.DefaultButton
																		});
			this.InputControlsStylesCode = "Cg_InvoiceActive";
			this.Name = "Cg_InvoiceActive";
			this.Text = "选项";
			this.ResumeLayout(false);
		}

		private void DefaultButton_Click(object sender, EventArgs e)
		{
			this.InputControlResume();
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			// The field follows the control only at this point; closing any other way leaves the
			// value the caller last set.
			_isActive = ((GroupRadioButton)this.FindControl("isActive")).value;
			sDialogResult = "OK";
			this.Close();
		}

		public string isActive
		{
			get{return this._isActive;}
			set
			{
				_isActive=value;
				((GroupRadioButton)this.FindControl("isActive")).value=value;
			}
		}
	}
}
