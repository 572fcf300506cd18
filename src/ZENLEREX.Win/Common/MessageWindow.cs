/*
 * Modal replacement for the system message box. The private constructor lays out a label and one
 * button for each result of the chosen button set, and Show runs the window and returns the result
 * of the pressed button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 系统提示窗口
	/// </summary>
	public class MessageWindow : Form
	{
		private MessageWindow(string text, string title, MessageBoxButtons buttons)
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new Size(320, 110);
			Label message = new Label();
			message.Name = "MessageLabel";
			message.Text = text;
			message.SetBounds(12, 12, 296, 56);
			Controls.Add(message);
			DialogResult[] results;
			switch (buttons)
			{
				case MessageBoxButtons.YesNo: results = new DialogResult[] { DialogResult.Yes, DialogResult.No }; break;
				case MessageBoxButtons.YesNoCancel: results = new DialogResult[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
				case MessageBoxButtons.OKCancel: results = new DialogResult[] { DialogResult.OK, DialogResult.Cancel }; break;
				// Any other button set falls back to a single OK button.
				default: results = new DialogResult[] { DialogResult.OK }; break;
			}
			for (int i = 0; i < results.Length; i++)
			{
				Button button = new Button();
				button.DialogResult = results[i];
				// Every result other than Yes, No or OK is labelled as Cancel.
				button.Text = results[i] == DialogResult.Yes ? "是" : results[i] == DialogResult.No ? "否" : results[i] == DialogResult.OK ? "确定" : "取消";
				// Buttons are aligned to the right. For example, with three buttons the left edges
				// are 62, 148 and 234, and the last one ends at 312.
				button.SetBounds(320 - 86 * (results.Length - i), 76, 78, 26);
				Controls.Add(button);
				// Enter presses the first button, which is Yes or OK.
				if (i == 0) AcceptButton = button;
			}
		}

		public static DialogResult Show(string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			//是/否提问没有取消：从标题栏关闭即为"否"
			using (MessageWindow window = new MessageWindow(text, title, buttons))
				return window.ShowDialog() == DialogResult.Cancel && buttons == MessageBoxButtons.YesNo ? DialogResult.No : window.DialogResult;
		}
	}
}
