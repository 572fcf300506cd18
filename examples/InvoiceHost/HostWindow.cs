// The host example: does the ERP shell's part for the purchase-invoice module and no more:
// the log-in (operating user from the command line), the server replacement, and an MDI window
// whose menu calls Cg_InvoiceInput's Show…Invoice methods through IShowForm and opens Cg_InvoiceList.
using System;
using System.Windows.Forms;
using ZENLEREX.Client.Cg;
using ZENLEREX.Server;
using ZENLEREX.Win.Common;

namespace InvoiceHost
{
	public class HostWindow : Form
	{
		private static readonly string[,] Invoices =
		{
			{ "期初转入发票", "ShowSCInvoice" }, { "期初赊购发票", "ShowSEInvoice" }, { "期初扣货发票", "ShowSDInvoice" },
			{ "转入蓝字发票", "ShowCBInvoice" }, { "转入红字发票", "ShowCRInvoice" }, { "赊购蓝字发票", "ShowEBInvoice" },
			{ "赊购红字发票", "ShowERInvoice" }, { "扣货蓝字发票", "ShowFBInvoice" }, { "扣货红字发票", "ShowFRInvoice" }
		};

		public HostWindow()
		{
			Text = "ZENLEREX - " + StaticVariable.OperationUserName;
			IsMdiContainer = true;
			Size = new System.Drawing.Size(1100, 760);
			WindowState = FormWindowState.Maximized;
			MenuItem invoice = new MenuItem("采购发票");
			for (int i = 0; i < Invoices.GetLength(0); i++)
			{
				string method = Invoices[i, 1];
				invoice.MenuItems.Add(Invoices[i, 0], delegate { ShowForm(new Cg_InvoiceInput(), method); });
			}
			invoice.MenuItems.Add("-");
			invoice.MenuItems.Add("采购发票列表", delegate { Cg_InvoiceList list = new Cg_InvoiceList(); list.Text = "采购发票列表"; list.MdiParent = this; list.Show(); });
			Menu = new MainMenu(new MenuItem[] { invoice });
		}

		//如主程序：设置MdiParent后按名称调用Show…方法
		private void ShowForm(IShowForm form, string method)
		{
			form.MdiParent = this;
			form.GetType().GetMethod(method).Invoke(form, null);
		}

		[STAThread]
		public static void Main(string[] args)
		{
			StaticVariable.OperationUserCode = args.Length > 0 ? args[0] : "001";
			StaticVariable.OperationUserName = args.Length > 1 ? args[1] : "张三";
			StaticVariable.sZENLEREXWebService = new ZENLEREXWebService();
			Application.Run(new HostWindow());
		}
	}
}
