/*
 * Tests the invoice list against the starting invoices. Query opens the list, queues the condition
 * window (Cg_InvoiceQc) with a supplier code and presses 查询, and Rows finds the result grid.
 * Browse selects a row, clicks a list button and returns the bill that became the active MDI
 * child. The tests cover the query condition, browsing and paging, adding and copying from the
 * list, quick locating and the list rights of users 002 and 003.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Cg.Tests
{
	public class ListTests
	{
		//opens the list and queries it with the given supplier (none: every invoice)
		private static Cg_InvoiceList Query(Ui ui, string supplier = "")
		{
			var list = ui.OpenList();
			ui.Expect<Cg_InvoiceQc>(w =>
			{
				Ui.Type(w, "SupplierCode", supplier);
				Ui.PressText(w, "确定");
			});
			Ui.Click(list, "查询");
			return list;
		}

		private static GridQuery Rows(Cg_InvoiceList list)
		{
			return list.Controls.OfType<GridQuery>().First();
		}

		/// <summary>
		/// Column 3 is the cell selected before the button is clicked, and DoEvents lets the bill
		/// open before the active child is read.
		/// </summary>
		private static Cg_InvoiceBill Browse(Ui ui, Cg_InvoiceList list, int row, string button)
		{
			Rows(list).Select(row, 3);
			Ui.Click(list, button);
			Application.DoEvents();
			return (Cg_InvoiceBill)ui.Host.ActiveMdiChild;
		}

		[Fact]
		public void QueryShowsTheInvoicesMeetingTheConditions()
		{
			Ui.Run(ui =>
			{
				// Three starting invoices belong to S01, and the condition appears in
				// QueryCondition. A newly saved S01 bill shows up after 刷新, so a refresh reruns
				// the same condition.
				var list = Query(ui, "S01");
				Assert.Equal(3, Rows(list).Rows.Count);
				Assert.Equal("FP3001", Rows(list)[2, "OriginalInvoice"]);
				Assert.Contains("供应商编码: S01", CommonFunction.FindControl(list, "QueryCondition").Text);
				BillTests.SavedBill(ui);
				Ui.Click(list, "刷新");
				Assert.Equal(4, Rows(list).Rows.Count);
				// 默认 resets the end date to today. Closing the window without 确定 keeps the
				// previous condition, so the count stays at 4.
				ui.Expect<Cg_InvoiceQc>(w =>
				{
					Assert.Equal(StaticVariable.NewDateTime.ToString("yyyy-MM-dd"), Ui.Text(w, "BillDateTo"));
					Ui.Type(w, "BillDateTo", "2026-11-21");
					Ui.PressText(w, "默认");
					Assert.Equal(StaticVariable.NewDateTime.ToString("yyyy-MM-dd"), Ui.Text(w, "BillDateTo"));
					Ui.Type(w, "BillDateTo", "2026-11-21");
					w.Close();
				});
				Ui.Click(list, "查询");
				Assert.Equal(4, Rows(list).Rows.Count);
			});
		}

		[Fact]
		public void DoubleClickBrowsesTheRowAndPagesThroughTheList()
		{
			Ui.Run(ui =>
			{
				var list = Query(ui);
				// The grid's double click is raised through Control.OnDoubleClick on its inner
				// control, which opens row 2 for browsing.
				Rows(list).Select(2, 3);
				typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Rows(list).Controls[0], new object[] { System.EventArgs.Empty });
				var bill = (Cg_InvoiceBill)ui.Host.ActiveMdiChild;
				Assert.Equal("赊购蓝字发票---浏览", bill.Text);
				Assert.Equal("FP2001", Ui.Text(bill, "OriginalInvoice"));
				Assert.Equal(1440m, Ui.Cell(bill, 1, "MoneyBb"));
				// Paging follows the list's row order. 上张 on the first bill stays there without a
				// message, and 末张 reaches 1143-0001.
				Ui.Click(bill, "下张");
				Assert.Equal("扣货蓝字发票---浏览", bill.Text);
				Ui.Click(bill, "下张");
				Assert.Equal("FP3001", Ui.Text(bill, "OriginalInvoice"));
				Ui.Click(bill, "首张");
				Ui.Click(bill, "上张");
				Assert.Equal("FP1001", Ui.Text(bill, "OriginalInvoice"));
				Assert.Equal("1102", bill.BillIdNumberCode);
				Ui.Click(bill, "末张");
				Assert.Equal("1143-0001", Ui.Text(bill, "InvoiceCode"));
				Assert.Empty(ui.Messages);
			});
		}

		[Fact]
		public void AddFromTheListOpensTheChosenTypeUnlessTheRightIsLacking()
		{
			Ui.Run(ui =>
			{
				var list = Query(ui);
				// The layout check walks from the ninth radio button up to the window, requiring
				// each control to fit in its parent's client area and the button to sit above the
				// window's buttons. User 002 lacks the 1144 right, so the window stays open and
				// 1104 is chosen next.
				ui.Expect<Cg_InvoiceSelect>(w =>
				{
					//the ninth type shows whole, inside the window and above its buttons
					RadioButton ninth = w.FindControl("InvoiceSelect").Controls[0].Controls.Cast<RadioButton>().Last();
					Assert.Equal("扣货红字发票", ninth.Text);
					for (Control shown = ninth; shown != w; shown = shown.Parent)
						Assert.True(shown.Parent.ClientRectangle.Contains(shown.Bounds), shown.Text + " is cut off");
					Assert.True(w.RectangleToClient(ninth.RectangleToScreen(ninth.ClientRectangle)).Bottom <= w.Controls.OfType<Button>().Min(b => b.Top));
					((GroupRadioButton)w.FindControl("InvoiceSelect")).value = "1144";
					Ui.PressText(w, "确定");
					Assert.True(w.Visible);
					((GroupRadioButton)w.FindControl("InvoiceSelect")).value = "1104";
					Ui.PressText(w, "确定");
				});
				Ui.Click(list, "新增");
				var bill = (Cg_InvoiceBill)ui.Host.ActiveMdiChild;
				Assert.Equal("赊购蓝字发票---新增", bill.Text);
				Assert.StartsWith("1104-", Ui.Text(bill, "InvoiceCode"));
				Assert.Equal(new[] { "没有此操作权限" }, ui.Messages);
				// 放弃 on the new bill shows FP1001, the first invoice of the list.
				Ui.Click(bill, "放弃");
				Assert.Equal("FP1001", Ui.Text(bill, "OriginalInvoice"));
			}, "002");
		}

		[Fact]
		public void CopyGivesANewUncheckedBillWithTheRowsLines()
		{
			Ui.Run(ui =>
			{
				var list = Query(ui);
				// Copying row 1 gives an unsaved bill in state 0 with that row's header and lines
				// but no checker, and saving it stores the copied total of 117.
				var bill = Browse(ui, list, 1, "复制");
				Assert.Equal(0, bill.OperationState);
				Assert.Equal("1102-0001", Ui.Text(bill, "InvoiceCode"));
				Assert.Equal("4", Ui.Text(bill, "InvoiceMainID"));
				Assert.Equal("", Ui.Text(bill, "Checker"));
				Assert.Equal("FP1001", Ui.Text(bill, "OriginalInvoice"));
				Assert.Equal(117m, Ui.Cell(bill, 1, "MoneyTotalYb"));
				Ui.Click(bill, "保存");
				Assert.Equal(2, bill.OperationState);
				Assert.Equal("117", BillTests.Stored(bill).Tables["DetailTable"].Rows[0]["MoneyTotalYb"]);
			});
		}

		[Fact]
		public void QuickLocateSelectsTheFirstMatchingRow()
		{
			Ui.Run(ui =>
			{
				var list = Query(ui);
				// Setting the quick locate box's text selects the first matching row: FP3 selects
				// row 3, and FP2 moves the selection back to row 2.
				list.Controls["QuickLocate"].Controls.OfType<TextBox>().First().Text = "FP3";
				Assert.Equal(3, Rows(list).Row);
				list.Controls["QuickLocate"].Controls.OfType<TextBox>().First().Text = "FP2";
				Assert.Equal(2, Rows(list).Row);
			});
		}

		[Fact]
		public void ListButtonsNeedTheListRight()
		{
			Ui.Run(ui =>
			{
				// User 003 is refused both 新增 and 复制, and the list stays the active child.
				var list = Query(ui);
				Ui.Click(list, "新增");
				Rows(list).Select(1, 3);
				Ui.Click(list, "复制");
				Assert.Equal(new[] { "没有此操作权限", "没有此操作权限" }, ui.Messages);
				Assert.Same(list, ui.Host.ActiveMdiChild);
			}, "003");
		}
	}
}
