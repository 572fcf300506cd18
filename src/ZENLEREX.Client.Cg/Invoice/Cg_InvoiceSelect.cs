/*
 * A dialog for choosing an invoice type from the radio group named "InvoiceSelect". On OK, the
 * chosen code is mapped to an edit key and checked with CommonFunction.Security. If the check
 * passes, the form closes and callers read the code through BillCode. If it fails, BillCode is
 * cleared and the dialog stays open. The Default button restores the inputs through
 * InputControlResume.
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
	/// Cg_InvoiceSelect 
	/// </summary>
	public class Cg_InvoiceSelect : ZENLEREX.Win.Frm.FrmQueryConditionInput
	{
		/// <summary>
		/// 필요한 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Stays empty until a selection passes the security check on OK.
		/// </summary>
		private string _sBillCode=string.Empty;

		public Cg_InvoiceSelect()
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
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form 디자이너에서 생성한 코드
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다. 
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent() {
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
			this.InputControlsStylesCode = "Cg_InvoiceSelect";
			this.Name = "Cg_InvoiceSelect";
			this.ResumeLayout(false);

		}

		#endregion

		private void DefaultButton_Click(object sender, EventArgs e)
		{
			this.InputControlResume();
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			// Assumes FindControl returns a GroupRadioButton, whose value is the selected code
			// string, such as "1101".
			_sBillCode   =((GroupRadioButton)this.FindControl("InvoiceSelect")).value;
			string EditKeyStr="";
            // A code that is not listed leaves EditKeyStr as "" when it reaches the security
            // check.
            switch (_sBillCode)
            {
                case "1100":
                    EditKeyStr = "Cg_StartCInvoice_Edit";
                    break;
                case "1101":
                    EditKeyStr = "Cg_StartEInvoice_Edit";
                    break;
                case "1102":
                    EditKeyStr = "Cg_CBInvoiceInput_Edit";
                    break;
                case "1103":
                    EditKeyStr = "Cg_CRInvoiceInput_Edit";
                    break;
                case "1104":
                    EditKeyStr = "Cg_EBInvoiceInput_Edit";
                    break;
                case "1105":
                    EditKeyStr = "Cg_ERInvoiceInput_Edit";
                    break;
                case "1142":
                    EditKeyStr = "Cg_StartDInvoice_Edit";
                    break;
                case "1143":
                    EditKeyStr = "Cg_DueInvoiceInput_Edit";
                    break;
                case "1144":
                    EditKeyStr = "Cg_FRInvoiceInput_Edit";
                    break;
            }
			// For example, "1143" maps to "Cg_DueInvoiceInput_Edit". If Security rejects that key,
			// the code is cleared and the form stays open, so the user can pick again.
			if (!CommonFunction.Security(EditKeyStr)) _sBillCode="";
			else this.Close();
		}

		/// <summary>
		/// After the dialog closes, this holds the code confirmed on OK, or empty if nothing passed
		/// the check.
		/// </summary>
		public string BillCode
		{
			get{return this._sBillCode;}
			set{_sBillCode=value;}
		}
	}
}
