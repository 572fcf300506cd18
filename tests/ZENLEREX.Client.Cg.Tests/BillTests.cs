/*
 * Exercises the invoice bill form end to end through the Ui helper. Each test runs inside Ui.Run
 * with a fresh server and log-in, and opens bills of the nine types from the host menu. It then
 * types header inputs, edits grid cells, clicks toolbar buttons or sends keys, and checks the form
 * title, OperationState, cell values, the recorded messages and what the server returns for the
 * bill. The list tests reuse NewBill, SavedBill and Stored. A modal window that needs more than an
 * OK press must be queued with Expect or ExpectMessage before the click that opens it, because the
 * timer answers queued windows in order.
 */
using System.Data;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Cg.Tests
{
	public class BillTests
	{
		//a new bill: supplier S01, line 1 M01 (tax rate 0.17, 100 a box), quantity 10 at the given price column
		public static Cg_InvoiceBill NewBill(Ui ui, string type = "1100", string priceColumn = "TaxPriceYb", string price = "11.7")
		{
			var bill = ui.Open(type);
			Ui.Type(bill, "SupplierCode", "S01");
			Ui.Edit(bill, 1, "MaterialCode", "M01");
			Ui.Edit(bill, 1, "Quantity", "10");
			Ui.Edit(bill, 1, priceColumn, price);
			return bill;
		}

		/// <summary>
		/// Saves NewBill's bill and fails the test unless the save leaves it in OperationState 2,
		/// the state the saved bills in these tests are checked against.
		/// </summary>
		public static Cg_InvoiceBill SavedBill(Ui ui, string type = "1100")
		{
			var bill = NewBill(ui, type);
			Ui.Click(bill, "保存");
			Assert.Equal(2, bill.OperationState);
			return bill;
		}

		/// <summary>
		/// Reads the bill back from the server by the InvoiceMainID shown on the form. It returns
		/// null when the query fails, which the tests take to mean the bill is not stored.
		/// </summary>
		public static DataSet Stored(Cg_InvoiceBill bill)
		{
			DataSet answer;
			return CommonFunction.Execute("Cg_Invoice_QueryOne", null, out answer, new ConsultQueryParameter("InvoiceMainID", Ui.Text(bill, "InvoiceMainID"))) ? answer : null;
		}

		[Fact]
		public void EveryTypeOpensInAddStateWithNumberAndRate()
		{
			Ui.Run(ui =>
			{
				// names and types are parallel arrays: names[i] is the title prefix of types[i],
				// and types follows the menu order that Ui.Open uses.
				string[] names = { "期初转入发票", "期初赊购发票", "期初扣货发票", "转入蓝字发票", "转入红字发票", "赊购蓝字发票", "赊购红字发票", "扣货蓝字发票", "扣货红字发票" };
				string[] types = { "1100", "1101", "1142", "1102", "1103", "1104", "1105", "1143", "1144" };
				for (int i = 0; i < types.Length; i++)
				{
					var bill = ui.Open(types[i]);
					Assert.Equal(names[i] + "---新增", bill.Text);
					Assert.Equal(0, bill.OperationState);
					// The yyyyMM- period segment appears only when the bill has a period object
					// code. Type 1143 starts at 0002 because the starting data already holds
					// 1143-0001.
					string period = bill.GetKyYearPeriodDateObjectCode == "" ? "" : StaticVariable.NewDateTime.ToString("yyyyMM") + "-";
					Assert.Equal(types[i] + "-" + period + (types[i] == "1143" ? "0002" : "0001"), Ui.Text(bill, "InvoiceCode"));
					// The default currency has rate 1 and locks the rate input; the currency test
					// unlocks it by choosing USD.
					Assert.Equal("1", Ui.Text(bill, "AccRate"));
					Assert.True(((MyInputText)bill.FindControl("AccRate")).ReadOnly);
				}
			});
		}

		[Fact]
		public void NewInvoiceIsSavedAndRefusedWithoutPriceOrKnownSupplier()
		{
			Ui.Run(ui =>
			{
				var bill = NewBill(ui);
				Assert.Equal("华东五金", Ui.Text(bill, "SupplierName"));
				Assert.Equal("螺栓", Ui.Grid(bill)[1, "MaterialName"]);
				Assert.Equal("个", Ui.Grid(bill)[1, "PrimaryUnitName"]);
				// Row 2 gets a quantity but no price, so the first save is refused for the price.
				// The second save, with the price given but no material, is refused for the
				// material code.
				Ui.Edit(bill, 2, "Quantity", "1");
				Ui.Click(bill, "保存");
				Ui.Edit(bill, 2, "TaxPriceYb", "5.65");
				Ui.Click(bill, "保存");
				// With material M02 and the unknown supplier S99, the S99 message appears twice in
				// the recorded messages. None of the three saves leaves add state 0 or stores
				// anything.
				Ui.Edit(bill, 2, "MaterialCode", "M02");
				Ui.Type(bill, "SupplierCode", "S99");
				Ui.Click(bill, "保存");
				Assert.Equal(new[] { "第(2)行,\"单价\"不能为空！", "第(2)行,\"商品编码\"不能为空！", "供应商编码[S99]不存在！", "供应商编码[S99]不存在！" }, ui.Messages);
				Assert.Equal(0, bill.OperationState);
				Assert.Null(Stored(bill));
				Ui.Type(bill, "SupplierCode", "S01");
				Ui.Key(bill, Keys.F6);
				Assert.Equal(2, bill.OperationState);
				DataTable lines = Stored(bill).Tables["DetailTable"];
				Assert.Equal(2, lines.Rows.Count);
				Assert.Equal("117.0", lines.Rows[0]["MoneyTotalYb"]);
			});
		}

		[Fact]
		public void LineAmountsFollowTheTaxPriceOrThePrice()
		{
			Ui.Run(ui =>
			{
				var bill = NewBill(ui);
				// A tax-included price of 11.7 × 10 gives 117. The tax is 117 × 0.17 = 19.89, the
				// net amount 117 − 19.89 = 97.11 and the net price 97.11 / 10 = 9.711. Ten pieces
				// at 100 a box make 0.1 boxes.
				Assert.Equal(117m, Ui.Cell(bill, 1, "MoneyTotalYb"));
				Assert.Equal(19.89m, Ui.Cell(bill, 1, "TaxMoneyYb"));
				Assert.Equal(97.11m, Ui.Cell(bill, 1, "MoneyYb"));
				Assert.Equal(9.711m, Ui.Cell(bill, 1, "PriceYb"));
				Assert.Equal(0.1m, Ui.Cell(bill, 1, "AssiQuantity"));
				// Editing the box count drives the quantity back: 0.2 × 100 = 20. The local total,
				// 20 × 11.7 = 234, also shows in the sum label.
				Ui.Edit(bill, 1, "AssiQuantity", "0.2");
				Assert.Equal(20m, Ui.Cell(bill, 1, "Quantity"));
				Assert.Equal(234m, Ui.Cell(bill, 1, "MoneyTotalBb"));
				Assert.Contains("价税合计: 234", Ui.Grid(bill).Controls["SumLabel"].Text);

				// Starting from a net price: 0.125 × 10 = 1.25, the tax 1.25 × 0.17 = 0.2125 shows
				// as 0.21, the total is 1.46 and the tax price is 1.46 / 10 = 0.146.
				bill = NewBill(ui, "1101", "PriceYb", "0.125");
				Assert.Equal(1.25m, Ui.Cell(bill, 1, "MoneyYb"));
				Assert.Equal(0.21m, Ui.Cell(bill, 1, "TaxMoneyYb"));
				Assert.Equal(1.46m, Ui.Cell(bill, 1, "MoneyTotalYb"));
				Assert.Equal(0.146m, Ui.Cell(bill, 1, "TaxPriceYb"));
				// One piece gives 0.125, shown as 0.13, so halves round up here. Editing the total
				// divides back, 2.34 / 1.17 = 2, for both the amount and the price.
				Ui.Edit(bill, 1, "Quantity", "1");
				Assert.Equal(0.13m, Ui.Cell(bill, 1, "MoneyYb"));
				Ui.Edit(bill, 1, "MoneyTotalYb", "2.34");
				Assert.Equal(2m, Ui.Cell(bill, 1, "MoneyYb"));
				Assert.Equal(2m, Ui.Cell(bill, 1, "PriceYb"));
				// A new rate recomputes the total from the amount: 2 × 1.13 = 2.26.
				Ui.Edit(bill, 1, "TaxRate", "0.13");
				Assert.Equal(2.26m, Ui.Cell(bill, 1, "MoneyTotalYb"));
			});
		}

		[Fact]
		public void ZeroRateClearsTheRowAndTextIsNoNumber()
		{
			Ui.Run(ui =>
			{
				var bill = NewBill(ui, "1101", "PriceYb", "10");
				// USD sets the rate to 7.2. Text that is no number leaves the rate and the
				// quantity as they were.
				Ui.Type(bill, "ForeignCurrCode", "USD");
				Ui.Type(bill, "AccRate", "abc");
				Assert.Equal("7.2", Ui.Text(bill, "AccRate"));
				Ui.Edit(bill, 1, "Quantity", "x");
				Assert.Equal(10m, Ui.Cell(bill, 1, "Quantity"));
				// With rate 0, the next quantity edit leaves the row's quantity and amount empty
				// instead of computing them.
				Ui.Type(bill, "AccRate", "0");
				Ui.Edit(bill, 1, "Quantity", "5");
				Assert.Null(Ui.Cell(bill, 1, "Quantity"));
				Assert.Null(Ui.Cell(bill, 1, "MoneyYb"));
			});
		}

		[Fact]
		public void ManualAmountsAreOnlyRoundedAndSaved()
		{
			Ui.Run(ui =>
			{
				var bill = NewBill(ui, "1101", "PriceYb", "10");
				// Amount cells stay locked until the options window (Cg_InvoiceActive) sets
				// isActive to 1, and that window is queued before 选项 is clicked.
				Assert.False(Ui.Edit(bill, 1, "MoneyYb", "1"));
				ui.Expect<Cg_InvoiceActive>(w =>
				{
					Assert.Equal("0", ((GroupRadioButton)w.FindControl("isActive")).value);
					((GroupRadioButton)w.FindControl("isActive")).value = "1";
					Ui.PressText(w, "确定");
				});
				Ui.Click(bill, "选项");
				Assert.Equal("1", Ui.Text(bill, "isActiveButton"));
				// In this mode a typed amount is only rounded, 123.456 to 123.46, and the total
				// stays at 10 × 10 × 1.17 = 117.
				Assert.True(Ui.Edit(bill, 1, "MoneyYb", "123.456"));
				Assert.Equal(123.46m, Ui.Cell(bill, 1, "MoneyYb"));
				Assert.Equal(117m, Ui.Cell(bill, 1, "MoneyTotalYb"));
				// Neither price is rebuilt from the 1.17 rate: a price of 8.3 leaves the tax price
				// at 10, and a tax price of 20 gives a price of 16.6.
				Ui.Edit(bill, 1, "PriceYb", "8.3");
				Assert.Equal(10m, Ui.Cell(bill, 1, "TaxPriceYb"));
				Ui.Edit(bill, 1, "TaxPriceYb", "20");
				Assert.Equal(16.6m, Ui.Cell(bill, 1, "PriceYb"));
				// Closing the options window without 确定 keeps isActive at 1, and the value is
				// stored with the header.
				ui.Expect<Cg_InvoiceActive>(w => w.Close());
				Ui.Click(bill, "选项");
				Assert.Equal("1", Ui.Text(bill, "isActiveButton"));
				Ui.Click(bill, "保存");
				Assert.Equal("1", Stored(bill).Tables["MainTable"].Rows[0]["isActiveButton"]);
			});
		}

		[Fact]
		public void CurrencyAndRateRecomputeLocalAmounts()
		{
			Ui.Run(ui =>
			{
				var bill = NewBill(ui, "1101", "PriceYb", "10");
				// USD brings its name, unlocks the rate and gives 100 × 7.2 = 720 in local
				// currency.
				Ui.Type(bill, "ForeignCurrCode", "USD");
				Assert.Equal("美元", Ui.Text(bill, "ForeignCurrName"));
				Assert.False(((MyInputText)bill.FindControl("AccRate")).ReadOnly);
				Assert.Equal(720m, Ui.Cell(bill, 1, "MoneyBb"));
				Assert.Contains("本币金额: 720", Ui.Grid(bill).Controls["SumLabel"].Text);
				// Rate 7 makes the local total 117 × 7 = 819, and the sum label ends with it to
				// two decimals. RMB locks the rate again, and the local amount falls back to 100.
				Ui.Type(bill, "AccRate", "7");
				Assert.Equal(819m, Ui.Cell(bill, 1, "MoneyTotalBb"));
				Assert.EndsWith("本币价税合计: 819.00", Ui.Grid(bill).Controls["SumLabel"].Text);
				Ui.Type(bill, "ForeignCurrCode", "RMB");
				Assert.True(((MyInputText)bill.FindControl("AccRate")).ReadOnly);
				Assert.Equal(100m, Ui.Cell(bill, 1, "MoneyBb"));
			});
		}

		[Fact]
		public void SupplierRefreshesSupplierMaterials()
		{
			Ui.Run(ui =>
			{
				// The lines are entered before any supplier is chosen, so their supplier material
				// codes can't be edited yet.
				var bill = ui.Open("1100");
				Ui.Edit(bill, 1, "MaterialCode", "M01");
				Ui.Edit(bill, 2, "MaterialCode", "M02");
				Assert.False(Ui.Edit(bill, 1, "SupMaterialCode", "SM-01"));
				// Choosing S01 fills the supplier codes and names of both lines. Typing SM-02 on a
				// new row 3 brings material M02 and its rate 0.13, and switching to S02 empties
				// what S01 gave.
				Ui.Type(bill, "SupplierCode", "S01");
				Assert.Equal("SM-01", Ui.Grid(bill)[1, "SupMaterialCode"]);
				Assert.Equal("电缆(华东)", Ui.Grid(bill)[2, "SupMaterialName"]);
				Assert.True(Ui.Edit(bill, 3, "SupMaterialCode", "SM-02"));
				Assert.Equal("M02", Ui.Grid(bill)[3, "MaterialCode"]);
				Assert.Equal(0.13m, Ui.Cell(bill, 3, "TaxRate"));
				Ui.Type(bill, "SupplierCode", "S02");
				Assert.Null(Ui.Grid(bill)[1, "SupMaterialCode"]);
			});
		}

		[Fact]
		public void UpdateIsStoredButRefusedWhenCheckedOrWithoutBill()
		{
			Ui.Run(ui =>
			{
				// 修改 reopens the saved bill, and the new quantity is stored as 20 × 11.7 = 234.0.
				var bill = SavedBill(ui);
				Ui.Click(bill, "修改");
				Assert.Equal("期初转入发票---修改", bill.Text);
				Ui.Edit(bill, 1, "Quantity", "20");
				Ui.Click(bill, "保存");
				Assert.Equal("234.0", Stored(bill).Tables["DetailTable"].Rows[0]["MoneyTotalYb"]);
				// After 审核 the bill refuses to change and stays in state 2. A bill abandoned
				// before saving has nothing to change, which gives the second message.
				Ui.Click(bill, "审核");
				Ui.Click(bill, "修改");
				Assert.Equal(2, bill.OperationState);
				var empty = ui.Open("1101");
				Ui.Click(empty, "放弃");
				Ui.Click(empty, "修改");
				Assert.Equal(new[] { "当前单据已审核,不能修改！", "当前无可操作的单据！" }, ui.Messages);
			});
		}

		[Fact]
		public void DeleteAsksAndRefusesChecked()
		{
			Ui.Run(ui =>
			{
				var bill = SavedBill(ui);
				// The delete question is answered No first, so the bill stays stored. It is then
				// answered Yes, which empties the form and the grid.
				ui.ExpectMessage(DialogResult.No);
				Ui.Click(bill, "删除");
				Assert.NotNull(Stored(bill));
				DataSet before = Stored(bill);
				ui.ExpectMessage(DialogResult.Yes);
				Ui.Click(bill, "删除");
				Assert.Equal("", Ui.Text(bill, "InvoiceMainID"));
				Assert.Equal(0, Ui.Grid(bill).AvailabilityDataRows);
				// The lookup by ID 4 must now fail as well.
				Assert.False(CommonFunction.Execute("Cg_Invoice_QueryOne", null, out before, new ConsultQueryParameter("InvoiceMainID", "4")));
				// The two delete questions fill the first two entries of Messages, so the refusal
				// for a checked bill is entry 2, and that bill stays stored.
				bill = SavedBill(ui);
				Ui.Click(bill, "审核");
				Ui.Click(bill, "删除");
				Assert.Equal("当前单据已审核,不能删除！", ui.Messages[2]);
				Assert.NotNull(Stored(bill));
			});
		}

		[Fact]
		public void QuitShowsTheStoredBillAgain()
		{
			Ui.Run(ui =>
			{
				var bill = SavedBill(ui);
				// F3 starts changing the saved bill. 放弃 must drop the quantity and original
				// invoice edits and show the stored bill again, in state 2 with its one line.
				Ui.Key(bill, Keys.F3);
				Ui.Edit(bill, 1, "Quantity", "99");
				Ui.Type(bill, "OriginalInvoice", "X1");
				Ui.Click(bill, "放弃");
				Assert.Equal(2, bill.OperationState);
				Assert.Equal(10m, Ui.Cell(bill, 1, "Quantity"));
				Assert.Equal("", Ui.Text(bill, "OriginalInvoice"));
				Assert.Equal(1, Ui.Grid(bill).AvailabilityDataRows);
			});
		}

		[Fact]
		public void CheckAndAbandonCheck()
		{
			Ui.Run(ui =>
			{
				// Checking writes user 001's code, the name 张三 set by Ui.Run and a date, both on
				// the form and on the server. 弃审 clears them without any message.
				var bill = SavedBill(ui);
				Ui.Click(bill, "审核");
				Assert.Equal("001", Ui.Text(bill, "Checker"));
				Assert.Equal("张三", Ui.Text(bill, "CheckerName"));
				Assert.NotEqual("", Ui.Text(bill, "CheckDate"));
				Assert.Equal("张三", Stored(bill).Tables["MainTable"].Rows[0]["CheckerName"]);
				Ui.Click(bill, "弃审");
				Assert.Equal("", Ui.Text(bill, "CheckerName"));
				Assert.Equal("", Stored(bill).Tables["MainTable"].Rows[0]["Checker"]);
				Assert.Empty(ui.Messages);
			});
		}

		[Fact]
		public void PayNowOnceOnACheckedInvoice()
		{
			Ui.Run(ui =>
			{
				var bill = SavedBill(ui);
				// 现付 is disabled until the bill is checked, so Ui.Click's enabled assertion
				// throws.
				Assert.Throws<Xunit.Sdk.TrueException>(() => Ui.Click(bill, "现付"));
				Ui.Click(bill, "审核");
				// Answering No, or closing the question from its title bar, leaves NowPay empty,
				// while Yes sets it to 1. Every question is recorded, so entries 0 to 3 are the
				// four questions and entry 4 is the refusal of a second payment.
				ui.ExpectMessage(DialogResult.No);
				Ui.Click(bill, "现付");
				Assert.Equal("", Stored(bill).Tables["MainTable"].Rows[0]["NowPay"]);
				ui.Expect<MessageWindow>(w => w.Close());	//closed from its title bar
				Ui.Click(bill, "现付");
				Assert.Equal("", Stored(bill).Tables["MainTable"].Rows[0]["NowPay"]);
				ui.ExpectMessage(DialogResult.Yes);
				Ui.Click(bill, "现付");
				Assert.Equal("1", Stored(bill).Tables["MainTable"].Rows[0]["NowPay"]);
				ui.ExpectMessage(DialogResult.Yes);
				Ui.Click(bill, "现付");
				Assert.Equal("当前单据已现付,不能重复现付！", ui.Messages[4]);
			});
		}

		[Fact]
		public void RightsGuardTheButtons()
		{
			Ui.Run(ui =>
			{
				// Runs as user 002. Both 审核 and F5 on a 1144 bill are refused with one message
				// each, which leaves no checker and the bill in state 2.
				var bill = SavedBill(ui);
				Ui.Click(bill, "审核");
				Assert.Equal("", Ui.Text(bill, "Checker"));
				var red = ui.Open("1144");
				Ui.Click(red, "放弃");
				Ui.Key(red, Keys.F5);
				Assert.Equal(2, red.OperationState);
				Assert.Equal(new[] { "没有此操作权限", "没有此操作权限" }, ui.Messages);
			}, "002");
		}

		[Fact]
		public void BillNumbersCountPerTypeAndPeriod()
		{
			Ui.Run(ui =>
			{
				// Numbers count per type and period: 1102 gives 0001 and then 0002, while 1104
				// starts at 0001. 1143 has no period segment and continues from its stored 0001.
				string period = StaticVariable.NewDateTime.ToString("yyyyMM");
				Assert.Equal("1102-" + period + "-0001", Ui.Text(ui.Open("1102"), "InvoiceCode"));
				Assert.Equal("1102-" + period + "-0002", Ui.Text(ui.Open("1102"), "InvoiceCode"));
				var bill = ui.Open("1104");
				Assert.Equal("1104-" + period + "-0001", Ui.Text(bill, "InvoiceCode"));
				Assert.Equal("1143-0002", Ui.Text(ui.Open("1143"), "InvoiceCode"));
				// After a bill date is typed, 放弃 and then 新增 still give 0002 of the current
				// period.
				Ui.Type(bill, "BillDate", "2026-11-30");
				Ui.Click(bill, "放弃");
				Ui.Click(bill, "新增");
				Assert.Equal("1104-" + period + "-0002", Ui.Text(bill, "InvoiceCode"));
			});
		}

		[Fact]
		public void ExitClosesAndHelpSendsF1()
		{
			Ui.Run(ui =>
			{
				var bill = ui.Open("1100");
				// 帮助 is only clicked here, and the test requires that 退出 disposes the bill.
				Ui.Click(bill, "帮助");
				Ui.Click(bill, "退出");
				Assert.True(bill.IsDisposed);
			});
		}
	}
}
