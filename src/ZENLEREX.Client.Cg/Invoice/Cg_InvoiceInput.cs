/*
 * Opens the bill-entry window Cg_InvoiceBill without blocking, under a parent form set by the
 * host, with one public method per bill kind. Each method creates a new window, sets its bill id
 * code and its year/period date object code, gives it the stored parent and shows it. The parent
 * is kept as object and cast to Form on every call, so a value that is not a Form makes the call
 * throw InvalidCastException. A null parent casts to null and the window opens as a top-level
 * form.
 */
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Cg
{
	public class Cg_InvoiceInput : ZENLEREX.Win.Common.IShowForm
	{
		/// <summary>
		/// Backing store for MdiParent; read by every Show method when it opens a window.
		/// </summary>
		private object _MdiParent;
		
		public Cg_InvoiceInput()
		{
		}
		public object MdiParent
		{
			set
			{
				_MdiParent = value;
			}
			get
			{
				return _MdiParent;
			}
		}
		
		/// <summary>
		/// The nine Show methods differ only in the two codes they set. ShowCBInvoice,
		/// ShowCRInvoice, ShowEBInvoice and ShowERInvoice pass "BillDate" as the date object code,
		/// and the other five pass an empty string.
		/// </summary>
		public void ShowSCInvoice()
		{
			Cg_InvoiceBill ViewWindow = new Cg_InvoiceBill();
			ViewWindow.BillIdNumberCode = "1100";
			ViewWindow.GetKyYearPeriodDateObjectCode = "";
			ViewWindow.MdiParent = (Form)MdiParent;
			// Show returns at once, so each call leaves another independent window open after the
			// method ends.
			ViewWindow.Show();
		}
		public void ShowSEInvoice()
		{
			Cg_InvoiceBill ViewWindow = new Cg_InvoiceBill();
			ViewWindow.BillIdNumberCode = "1101";
			ViewWindow.GetKyYearPeriodDateObjectCode = "";
			ViewWindow.MdiParent = (Form)MdiParent;
			ViewWindow.Show();
		}
		public void ShowSDInvoice()
		{
			Cg_InvoiceBill ViewWindow = new Cg_InvoiceBill();
			ViewWindow.BillIdNumberCode = "1142";
			ViewWindow.GetKyYearPeriodDateObjectCode = "";
			ViewWindow.MdiParent = (Form)MdiParent;
			ViewWindow.Show();
		}
		public void ShowCBInvoice()
		{
			Cg_InvoiceBill ViewWindow = new Cg_InvoiceBill();
			ViewWindow.BillIdNumberCode = "1102";
			ViewWindow.GetKyYearPeriodDateObjectCode = "BillDate";
			ViewWindow.MdiParent = (Form)MdiParent;
			ViewWindow.Show();
		}
		public void ShowCRInvoice()
		{
			Cg_InvoiceBill ViewWindow = new Cg_InvoiceBill();
			ViewWindow.BillIdNumberCode = "1103";
			ViewWindow.GetKyYearPeriodDateObjectCode = "BillDate";
			ViewWindow.MdiParent = (Form)MdiParent;
			ViewWindow.Show();
		}
		public void ShowEBInvoice()
		{
			Cg_InvoiceBill ViewWindow = new Cg_InvoiceBill();
			ViewWindow.BillIdNumberCode = "1104";
			ViewWindow.GetKyYearPeriodDateObjectCode = "BillDate";
			ViewWindow.MdiParent = (Form)MdiParent;
			ViewWindow.Show();
		}
		public void ShowERInvoice()
		{
			Cg_InvoiceBill ViewWindow = new Cg_InvoiceBill();
			ViewWindow.BillIdNumberCode = "1105";
			ViewWindow.GetKyYearPeriodDateObjectCode = "BillDate";
			ViewWindow.MdiParent = (Form)MdiParent;
			ViewWindow.Show();
		}
		public void ShowFBInvoice()
		{
			Cg_InvoiceBill ViewWindow = new Cg_InvoiceBill();
			ViewWindow.BillIdNumberCode = "1143";
			ViewWindow.GetKyYearPeriodDateObjectCode = "";
			ViewWindow.MdiParent = (Form)MdiParent;
			ViewWindow.Show();
		}
		public void ShowFRInvoice()
		{
			Cg_InvoiceBill ViewWindow = new Cg_InvoiceBill();
			ViewWindow.BillIdNumberCode = "1144";
			ViewWindow.GetKyYearPeriodDateObjectCode = "";
			ViewWindow.MdiParent = (Form)MdiParent;
			ViewWindow.Show();
		}
	}
}
