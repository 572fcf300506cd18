using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using InvoiceHost;
using Xunit;
using ZENLEREX.Client.Cg;
using ZENLEREX.Server;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENLEREX.Client.Cg.Tests
{
	/// <summary>
	/// Drives the forms as a user would, all on one UI thread: modal windows are answered from a timer in the order expected.
	/// </summary>
	public class Ui
	{
		private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
		private readonly Queue<KeyValuePair<Type, Action<Form>>> answers = new Queue<KeyValuePair<Type, Action<Form>>>();
		public readonly List<string> Messages = new List<string>();
		public HostWindow Host;
		private bool answering;
		private Exception failure;

		static Ui()
		{
			// One STA thread runs every test body, so all forms and the timer belong to the same
			// message loop; tests must not run in parallel.
			Thread thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		/// <summary>
		/// A fresh server and log-in (user 001 unless given), the host window, then body on the UI thread.
		/// </summary>
		public static void Run(Action<Ui> body, string user = "001")
		{
			Exception failure = null;
			ManualResetEvent done = new ManualResetEvent(false);
			work.Add(() =>
			{
				Ui ui = new Ui();
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 30 };
				try
				{
					StaticVariable.sZENLEREXWebService = new ZENLEREXWebService();
					StaticVariable.OperationUserCode = user;
					StaticVariable.OperationUserName = user == "001" ? "张三" : "李四";
					timer.Tick += delegate { ui.Answer(); };
					timer.Start();
					ui.Host = new HostWindow();
					ui.Host.Show();
					body(ui);
					if (ui.failure != null)
						throw ui.failure;
					// Every expected answer must have been used.
					Assert.Empty(ui.answers);
				}
				catch (Exception e) { failure = e; }
				finally
				{
					timer.Stop();
					// Copied first because disposing a form removes it from OpenForms.
					foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
						form.Dispose();
					done.Set();
				}
			});
			done.WaitOne();
			// Rethrown on the test thread with the UI-thread exception kept as the inner one.
			if (failure != null)
				throw new Exception(failure.Message, failure);
		}

		/// <summary>
		/// The next modal window of type T gets this answer; a MessageWindow nobody expects is recorded and closed.
		/// </summary>
		public void Expect<T>(Action<T> answer) where T : Form
		{
			answers.Enqueue(new KeyValuePair<Type, Action<Form>>(typeof(T), f => answer((T)f)));
		}

		public void ExpectMessage(DialogResult button = DialogResult.OK)
		{
			Expect<MessageWindow>(w => Press(w, button));
		}

		//the topmost modal window is answered from the message loop, so that a window it opens is answered too
		private void Answer()
		{
			// The last visible modal form in OpenForms is taken as the topmost.
			Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
			if (answering || form == null)
				return;
			Action<Form> answer = null;
			// Only the head of the queue is matched; any other unexpected window except a
			// MessageWindow stays open.
			if (answers.Count > 0 && answers.Peek().Key.IsInstanceOfType(form))
				answer = answers.Dequeue().Value;
			else if (form is MessageWindow)
				answer = f => Press(f, DialogResult.OK);
			if (answer == null)
				return;
			if (form is MessageWindow)
				Messages.Add(form.Controls["MessageLabel"].Text);
			// Blocks further ticks until the posted answer starts, so one window is never answered
			// twice.
			answering = true;
			// Posted rather than run in the tick, so an answer that opens another modal window
			// does not stall the timer; the nested loop keeps ticking and answers that window too.
			Host.BeginInvoke(new Action(() =>
			{
				answering = false;
				try { answer(form); }
				catch (Exception e) { failure = failure ?? e; form.Close(); }
			}));
		}

		public static void Press(Form window, DialogResult button)
		{
			window.Controls.OfType<Button>().First(b => b.DialogResult == button).PerformClick();
		}

		public static void PressText(Form window, string text)
		{
			window.Controls.OfType<Button>().First(b => b.Text == text).PerformClick();
		}

		public static void Click(Form form, string text)
		{
			ToolBar bar = form.Controls.OfType<ToolBar>().First();
			ToolBarButton button = bar.Buttons.Cast<ToolBarButton>().First(b => b.Text == text);
			Assert.True(button.Enabled && button.Visible, text + " is not enabled");
			// OnButtonClick is protected, so it is reached by reflection.
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(button) });
		}

		public static void Key(Form form, Keys key)
		{
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(key) });
		}

		/// <summary>
		/// Opens a bill from the host's menu, as the shell does.
		/// </summary>
		public Cg_InvoiceBill Open(string type)
		{
			string[] types = { "1100", "1101", "1142", "1102", "1103", "1104", "1105", "1143", "1144" };
			// The position in types is the menu position; an unknown type gives -1 and fails.
			Host.Menu.MenuItems[0].MenuItems[Array.IndexOf(types, type)].PerformClick();
			Application.DoEvents();
			return (Cg_InvoiceBill)Host.ActiveMdiChild;
		}

		public Cg_InvoiceList OpenList()
		{
			Host.Menu.MenuItems[0].MenuItems[10].PerformClick();
			Application.DoEvents();
			return (Cg_InvoiceList)Host.ActiveMdiChild;
		}

		/// <summary>
		/// Types text into an input and leaves it.
		/// </summary>
		public static void Type(Form form, string name, string text)
		{
			Control input = CommonFunction.FindControl(form, name);
			TextBox box = input.Controls.OfType<TextBox>().First();
			box.Focus();
			box.Text = text;
			(Grid(form) ?? (Control)form.Controls.OfType<Button>().First()).Focus();
			Application.DoEvents();
		}

		public static GridInput Grid(Form form)
		{
			return (GridInput)CommonFunction.FindControl(form, "Grid");
		}

		/// <summary>
		/// Edits a grid cell as a user does; false when the cell may not be edited.
		/// </summary>
		public static bool Edit(Form form, int row, string column, string text)
		{
			GridInput grid = Grid(form);
			DataGridView view = grid.Controls.OfType<DataGridView>().First();
			// Grid indices count fixed rows and columns and the view's do not; with one fixed row,
			// grid row 1 is view row 0.
			view.CurrentCell = view[grid.Cols[column].Index - grid.Cols.Fixed, row - grid.Rows.Fixed];
			if (!view.IsCurrentCellInEditMode && !view.BeginEdit(true))
				return false;
			view.EditingControl.Text = text;
			view.EndEdit();
			Application.DoEvents();
			return true;
		}

		public static string Text(Form form, string name)
		{
			return CommonFunction.FindControl(form, name).Text;
		}

		public static decimal? Cell(Form form, int row, string column)
		{
			object value = Grid(form)[row, column];
			// An empty cell gives null.
			return value == null ? (decimal?)null : Convert.ToDecimal(value);
		}

		/// <summary>
		/// Asks the server replacement, as the framework does.
		/// </summary>
		public static DataSet Server(string objectCode, string name = null, string value = null)
		{
			DataSet answer;
			Assert.True(CommonFunction.Execute(objectCode, null, out answer, name == null ? new ConsultQueryParameter() : new ConsultQueryParameter(name, value)));
			return answer;
		}
	}
}
