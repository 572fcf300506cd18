/*
 * Marks the current bill as paid now. It checks that a bill is loaded and that the user agrees,
 * then sends the bill's query condition plus payer and pay date to the server object
 * Cg_Invoice_NowPay, and shows the server's message if that fails.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Cg
{
	public partial class Cg_InvoiceBill
	{
		/// <summary>
		/// 进行现付操作
		/// </summary>
		private void InvoiceNowPayOperation()
		{
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,
					MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			if(MessageWindow.Show("是否对当前单据现付？",StaticVariable.MessageBoxTitle,
				MessageBoxButtons.YesNo,MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
			{
				return;
			}

			DataSet dsData = null;
			// The table is copied so the extra Payer and PayDate rows do not end up in the form's
			// own condition table.
			DataTable dtNowPay = this.QueryCondition.Copy();
			DataRow drNew = dtNowPay.NewRow();
			drNew["Name"] = "Payer";
			drNew["Value"] = StaticVariable.OperationUserCode;
			dtNowPay.Rows.Add(drNew);

			drNew = dtNowPay.NewRow();
			drNew["Name"] = "PayDate";
			drNew["Value"] = StaticVariable.NewDateTime.ToString();
			dtNowPay.Rows.Add(drNew);

			if(!this.PublicServerOperation("Cg_Invoice_NowPay",dtNowPay,out dsData))
			{
				MessageWindow.Show(dsData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
					StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			if(dsData!=null)
			{
				dsData.Dispose();
			}
		}
	}
}
