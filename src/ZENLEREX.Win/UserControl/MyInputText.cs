/*
 * Wraps a labelled text box that checks its text only when the user changed it and then left. On
 * leave, decimal inputs must parse, and a non-empty text with a ValidityCheckCode goes to the
 * service check. Success lets returned values be written into other controls of the form; failure
 * stores the message in ValidityValue and shows it. Text set in code counts as accepted and does
 * not trigger a check. Every keystroke is forwarded as this control's TextChanged so subclasses
 * can react.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 带标签的输入框；文本改变并离开时按ValidityCheckCode向服务检查有效性
	/// </summary>
	public class MyInputText : System.Windows.Forms.UserControl
	{
		private readonly Label label = new Label();
		private readonly TextBox textBox = new TextBox();
		/// <summary>
		/// changed is set by any edit and cleared by the Text setter and by TextLeave, so only a
		/// user change is checked on leave.
		/// </summary>
		private bool changed;
		/// <summary>
		/// acceptedText is the last text set in code or passing the numeric check; a failed numeric
		/// check restores it.
		/// </summary>
		private string acceptedText = "";

		/// <summary>
		/// 文本改变后离开
		/// </summary>
		public event EventHandler TextChangedLeave;

		public MyInputText()
		{
			Size = new Size(230, 24);
			label.Dock = DockStyle.Left;
			label.Width = 80;
			label.TextAlign = ContentAlignment.MiddleRight;
			textBox.Dock = DockStyle.Fill;
			textBox.TextChanged += delegate { changed = true; OnTextChanged(EventArgs.Empty); };
			textBox.Leave += delegate { TextLeave(); };
			Controls.Add(textBox);
			Controls.Add(label);
			// Empty strings let TextLeave's "" comparisons work, and an empty ValidityValue means
			// the last check passed.
			DefaultValue = ValidityCheckCode = ValidityCheckSql = ValidityValue = string.Empty;
		}

		public string LabelText
		{
			get { return label.Text; }
			// With an empty caption the label is hidden and the box fills the whole width.
			set { label.Text = value; label.Visible = value != ""; }
		}

		public override string Text
		{
			get { return textBox.Text; }
			// changed is cleared after the assignment because changing textBox.Text itself raises
			// TextChanged, which sets it.
			set { textBox.Text = value; acceptedText = value; changed = false; }
		}

		public string TextBoxText
		{
			get { return Text; }
			set { Text = value; }
		}

		public bool ReadOnly
		{
			get { return textBox.ReadOnly; }
			set { textBox.ReadOnly = value; }
		}

		public int MaxLength
		{
			get { return textBox.MaxLength; }
			set { textBox.MaxLength = value; }
		}

		public string DefaultValue { get; set; }
		public bool NotAllowEmpty { get; set; }
		public DataType DataType { get; set; }
		public string ValidityCheckCode { get; set; }
		public string ValidityCheckSql { get; set; }
		public object ValidityCheckParameter { get; set; }
		public string ValidityValue { get; set; }

		//以下属性只为设计器保存
		public Color BorderColor { get; set; }
		public new ButtonBorderStyle BorderStyle { get; set; }
		public string ConsultCode { get; set; }
		public object ConsultParameter { get; set; }
		public string ConsultSql { get; set; }
		public bool CopyData { get; set; }
		public int DecimalLength { get; set; }
		public string ErrorMessageName { get; set; }
		public string ExpressionCode { get; set; }
		public string FieldName { get; set; }
		public bool HelpButton { get; set; }
		public bool HelpButtonEnabled { get; set; }
		public bool InputAllChar { get; set; }
		public int IntLength { get; set; }
		public bool LabelAlign { get; set; }
		public int MaxLimit { get; set; }
		public decimal MaxValue { get; set; }
		public int MinLimit { get; set; }
		public decimal MinValue { get; set; }
		public string MoveFocus { get; set; }
		public bool Multiline { get; set; }
		public int OperationState { get; set; }
		public char PasswordChar { get; set; }
		public bool Positive { get; set; }
		public Color ReadOnlyBackColor { get; set; }
		public string ReferenceFieldName { get; set; }
		public bool ReferenceMerge { get; set; }
		public bool Resume { get; set; }
		public bool ReturnData { get; set; }
		public bool ReturnNull { get; set; }
		public bool ShowDefaultValue { get; set; }
		public bool ShowValidityMessage { get; set; }
		public bool StateAdd { get; set; }
		public bool StateUpdate { get; set; }
		public bool TextBoxEnabled { get; set; }
		public bool TextBoxReadOnly { get; set; }
		public bool ZeroClear { get; set; }

		private void TextLeave()
		{
			if (!changed)
				return;
			changed = false;
			decimal number;
			// Uses the current culture for parsing; blank or whitespace text passes, while "12a"
			// shows the message, restores the accepted text and raises no event.
			if (DataType == DataType.DecimalType && Text.Trim() != "" && !decimal.TryParse(Text, out number))
			{
				MessageWindow.Show("请输入数字！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Going through the setter also clears changed, so the restored text is not
				// checked again.
				Text = acceptedText;
				return;
			}
			acceptedText = Text;
			ValidityValue = string.Empty;
			// Blank text skips the service check but still raises TextChangedLeave.
			if (ValidityCheckCode != "" && Text.Trim() != "")
			{
				Form form = FindForm();
				DataSet dsReturn;
				if (CommonFunction.ValidityCheck(form, ValidityCheckCode, Text.Trim(), ValidityCheckSql, ValidityCheckParameter, out dsReturn))
					CommonFunction.JudgeReturn(dsReturn, delegate(string name, string value) { CommonFunction.FindControl(form, name).Text = value; });
				else
				{
					ValidityValue = CommonFunction.Message(dsReturn);
					MessageWindow.Show(ValidityValue, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			if (TextChangedLeave != null)
				TextChangedLeave(this, EventArgs.Empty);
		}
	}
}
