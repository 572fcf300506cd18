/*
 * Tests quoting source lines into a bill. Tick queues an answer for the source window
 * (FrmBillDataSourceConsult) that ticks rows and presses 确定, and the following 引用 click opens that
 * window. The tests check what is copied from order lines and from blue invoice lines, how much of
 * an order is still open to quote, and the order price window that appears at check.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.Frm;

namespace ZENLEREX.Client.Cg.Tests
{
	public class QuoteTests
	{
		//ticks the given rows of a quote window (none: presses OK with nothing ticked, then cancels)
		private static void Tick(Ui ui, params int[] rows)
		{
			ui.Expect<FrmBillDataSourceConsult>(w =>
			{
				foreach (int row in rows)
					Ui.Grid(w)[row, "IsSelect"] = true;
				Ui.PressText(w, "确定");
				if (rows.Length == 0)
					Ui.PressText(w, "取消");
			});
		}

		[Fact]
		public void OrderLinesAreQuotedAndFixed()
		{
			Ui.Run(ui =>
			{
				var bill = ui.Open("1100");
				Tick(ui);
				// An empty selection leaves no lines. Ticking rows 1 and 2 copies the order header
				// (supplier, order code and currency) and exactly two lines, with no blank row
				// after them.
				Ui.Click(bill, "引用");
				Assert.Equal(new[] { "请选定一条订单分录！" }, ui.Messages);
				Assert.Equal(0, Ui.Grid(bill).AvailabilityDataRows);
				Tick(ui, 1, 2);
				Ui.Click(bill, "引用");
				Assert.Equal("S01", Ui.Text(bill, "SupplierCode"));
				Assert.Equal("PO-T01", Ui.Text(bill, "OrderCode"));
				Assert.Equal("人民币", Ui.Text(bill, "ForeignCurrName"));
				Assert.Equal(2, Ui.Grid(bill).AvailabilityDataRows);
				Assert.Equal(2, Ui.Grid(bill).Rows.Count - Ui.Grid(bill).Rows.Fixed);
				Assert.Equal(117m, Ui.Cell(bill, 1, "MoneyTotalYb"));
				Assert.Equal(97.11m, Ui.Cell(bill, 1, "MoneyYb"));
				// Quoted lines keep their material, and the supplier input is locked.
				Assert.False(Ui.Edit(bill, 1, "MaterialCode", "M02"));
				Assert.True(((ZENLEREX.Win.UserControl.MyInputText)bill.FindControl("SupplierCode")).ReadOnly);
			});
		}

		[Fact]
		public void QuotingTakesWhatIsNotYetInvoiced()
		{
			Ui.Run(ui =>
			{
				var bill = ui.Open("1101");
				ui.Expect<FrmBillDataSourceConsult>(w =>
				{
					// The order line has 20 open. Quoting 5 gives 5 at 1 net each, a total of 5 ×
					// 1.17 = 5.85 and 5 × 7.2 = 36 in local currency, and the amount cell can be
					// edited on this quoted line.
					Assert.Equal(20m, Ui.Cell(w, 1, "Quantity"));
					Ui.Edit(w, 1, "Quantity", "5");
					Ui.Grid(w)[1, "IsSelect"] = true;
					Ui.PressText(w, "确定");
				});
				Ui.Click(bill, "引用");
				Assert.Equal(5.85m, Ui.Cell(bill, 1, "MoneyTotalYb"));
				Assert.Equal(5m, Ui.Cell(bill, 1, "MoneyYb"));
				Assert.Equal(36m, Ui.Cell(bill, 1, "MoneyBb"));
				Assert.True(Ui.Edit(bill, 1, "MoneyYb", "6"));
				Ui.Click(bill, "保存");
				bill = ui.Open("1104");
				ui.Expect<FrmBillDataSourceConsult>(w =>
				{
					// After the saved 5, the 1104 bill is offered 20 − 5 = 15 of the order's 20.
					// Asking for 20 anyway gives an amount of 20 and a tax of 20 × 0.17 = 3.4.
					Assert.Equal(15m, Ui.Cell(w, 1, "Quantity"));
					Assert.Equal(20m, Ui.Cell(w, 1, "OrderQuantity"));
					Ui.Edit(w, 1, "Quantity", "20");
					Ui.Grid(w)[1, "IsSelect"] = true;
					Ui.PressText(w, "确定");
				});
				Ui.Click(bill, "引用");
				Assert.Equal(20m, Ui.Cell(bill, 1, "MoneyYb"));
				Assert.Equal(3.4m, Ui.Cell(bill, 1, "TaxMoneyYb"));
				//order lines without quantity, or without price and amounts
				ui.Expect<FrmBillDataSourceConsult>(w =>
				{
					// A line quoted without a quantity gets no amount, and one quoted without
					// price and amounts gets no total.
					Ui.Grid(w)[1, "Quantity"] = null;
					Ui.Grid(w)[1, "IsSelect"] = true;
					Ui.PressText(w, "确定");
				});
				Ui.Click(bill, "引用");
				Assert.Null(Ui.Cell(bill, 1, "MoneyYb"));
				ui.Expect<FrmBillDataSourceConsult>(w =>
				{
					Ui.Edit(w, 1, "Quantity", "20");
					Ui.Grid(w)[1, "TaxPriceYb"] = Ui.Grid(w)[1, "MoneyTotalYb"] = Ui.Grid(w)[1, "MoneyYb"] = null;
					Ui.Grid(w)[1, "IsSelect"] = true;
					Ui.PressText(w, "确定");
				});
				Ui.Click(bill, "引用");
				Assert.Null(Ui.Cell(bill, 1, "MoneyTotalYb"));
			});
		}

		[Fact]
		public void BlueInvoiceLinesAreQuotedIntoRedOnes()
		{
			Ui.Run(ui =>
			{
				var bill = ui.Open("1103");
				Tick(ui);
				// A red bill quotes blue invoice lines through the second item of the seventh
				// toolbar button's menu. The message and the copied codes name the invoice as the
				// source, and no order code is set.
				bill.Controls.OfType<ToolBar>().First().Buttons[6].DropDownMenu.MenuItems[1].PerformClick();
				Assert.Equal(new[] { "请选定一条发票分录！" }, ui.Messages);
				Tick(ui, 1);
				bill.Controls.OfType<ToolBar>().First().Buttons[6].DropDownMenu.MenuItems[1].PerformClick();
				Assert.Equal("1102-202611-0001", Ui.Text(bill, "BlueInvoiceCode"));
				Assert.Equal("", Ui.Text(bill, "OrderCode"));
				Assert.Equal(117m, Ui.Cell(bill, 1, "MoneyTotalYb"));
				bill = ui.Open("1144");
				ui.Expect<FrmBillDataSourceConsult>(w =>
				{
					// For type 1144 the source window labels the material column as a fee code and
					// offers 1143-0001, and 全选 ticks every row.
					Assert.Equal("费用编码", Ui.Grid(w).Cols["MaterialCode"].Caption);
					Assert.Equal("1143-0001", Ui.Grid(w)[1, "BlueInvoiceCode"]);
					Ui.PressText(w, "全选");
					Ui.PressText(w, "确定");
				});
				Ui.Click(bill, "引用");
				Assert.Equal("1143-0001", Ui.Text(bill, "BlueInvoiceCode"));
				Assert.Equal(2m, Ui.Cell(bill, 1, "Quantity"));
			});
		}

		[Fact]
		public void CheckShowsOrderPriceDifferencesFirst()
		{
			Ui.Run(ui =>
			{
				var bill = ui.Open("1102");
				// A tax price of 12 differs from the order's 11.7. The price window
				// (Cg_InvoiceReferOrderPriceList) is queued before 审核, which opens it.
				Tick(ui, 1);
				Ui.Click(bill, "引用");
				Ui.Edit(bill, 1, "TaxPriceYb", "12");
				Ui.Click(bill, "保存");
				ui.Expect<Cg_InvoiceReferOrderPriceList>(w =>
				{
					Assert.Equal(11.7m, decimal.Parse(w.Controls.OfType<ZENLEREX.Win.UserControl.GridQuery>().First()[1, "OrderTaxPriceYb"].ToString()));
					// 取消 in that window stops the check, while 确定 lets it go on and set checker
					// 001.
					Ui.Click(w, "取消");
				});
				Ui.Click(bill, "审核");
				Assert.Equal("", Ui.Text(bill, "Checker"));
				ui.Expect<Cg_InvoiceReferOrderPriceList>(w => Ui.Click(w, "确定"));
				Ui.Click(bill, "审核");
				Assert.Equal("001", Ui.Text(bill, "Checker"));
			});
		}
	}
}
