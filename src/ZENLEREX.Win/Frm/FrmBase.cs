/*
 * Base class for styled forms. BuildInputs creates one control for each Input style row and keeps
 * each non-grid control in Inputs and in a top-docked flow panel. It returns the grid for the
 * subclass to place. Each control's Tag keeps its default value for InputControlResume, and
 * SetValue, GetValue and InputValidity treat combo boxes, radio groups and text inputs alike.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 窗体基类：工具栏、按样式生成的输入控件
	/// </summary>
	public class FrmBase : Form
	{
		protected ToolBar toolBarBase = new ToolBar();
		protected ImageList imageListBase = new ImageList();
		//按样式生成的输入控件(不含表格)
		protected readonly List<Control> Inputs = new List<Control>();
		//样式中只读的输入
		protected readonly List<Control> ReadOnlyInputs = new List<Control>();
		protected readonly FlowLayoutPanel InputPanel = new FlowLayoutPanel();

		public FrmBase()
		{
			// Lets the form see key presses before the focused control does.
			KeyPreview = true;
			toolBarBase.ImageList = imageListBase;
			toolBarBase.Appearance = ToolBarAppearance.Flat;
			toolBarBase.Dock = DockStyle.Top;
			InputPanel.Dock = DockStyle.Top;
			InputPanel.AutoSize = true;
		}

		public Control FindControl(string name)
		{
			return CommonFunction.FindControl(this, name);
		}

		/// <summary>
		/// 按样式代码生成输入控件，返回样式中的表格
		/// </summary>
		protected GridInput BuildInputs(string stylesCode)
		{
			// If the style has several GridInput rows, only the last grid is returned, and no grid
			// is added to the form here.
			GridInput grid = null;
			foreach (DataRow style in Styles.Rows(this, "Input", stylesCode))
			{
				Control control;
				switch (Styles.Text(style, "ControlType"))
				{
					case "GridInput":
						grid = new GridInput();
						grid.Dock = DockStyle.Fill;
						grid.LoadStyle(Styles.Rows(this, "Column", stylesCode));
						control = grid;
						break;
					case "InputComboBox":
						InputComboBox combo = new InputComboBox();
						combo.LabelText = Styles.Text(style, "LabelText");
						combo.ConsultCode = Styles.Text(style, "ConsultCode");
						control = combo;
						break;
					case "GroupRadioButton":
						GroupRadioButton group = new GroupRadioButton();
						group.Text = Styles.Text(style, "LabelText");
						group.Width = 300;
						group.Items = Styles.Text(style, "Items");
						control = group;
						break;
					default:
						MyInputText input = new MyInputText();
						input.LabelText = Styles.Text(style, "LabelText");
						input.DefaultValue = Styles.Text(style, "DefaultValue");
						input.ReadOnly = Styles.Flag(style, "ReadOnly", false);
						// Read-only inputs are remembered so that the bill form keeps them
						// read-only in every operation state.
						if (input.ReadOnly)
							ReadOnlyInputs.Add(input);
						input.NotAllowEmpty = Styles.Flag(style, "NotAllowEmpty", false);
						input.DataType = Styles.Type(style);
						input.ValidityCheckCode = Styles.Text(style, "ValidityCheckCode");
						input.ValidityCheckSql = Styles.Text(style, "ValidityCheckSql");
						control = input;
						break;
				}
				control.Name = Styles.Text(style, "Name");
				// Every control type keeps its DefaultValue in Tag, because InputControlResume
				// reads the default from there.
				control.Tag = Styles.Text(style, "DefaultValue");
				control.Visible = Styles.Flag(style, "Visible", true);
				if (control != grid)
				{
					Inputs.Add(control);
					InputPanel.Controls.Add(control);
				}
			}
			// The panel is added and the defaults are applied once all inputs exist, so a new form
			// starts out showing its default values.
			Controls.Add(InputPanel);
			InputControlResume();
			return grid;
		}

		/// <summary>
		/// 输入控件恢复为默认值("Today"为当天)
		/// </summary>
		public void InputControlResume()
		{
			foreach (Control input in Inputs)
			{
				string value = input.Tag.ToString();
				// The default "Today" becomes the current date written as yyyy-MM-dd.
				SetValue(input, value == "Today" ? StaticVariable.NewDateTime.ToString("yyyy-MM-dd") : value);
			}
		}

		protected static void SetValue(Control input, string value)
		{
			if (input is InputComboBox)
				((InputComboBox)input).Value = value;
			else if (input is GroupRadioButton)
				((GroupRadioButton)input).value = value;
			else
			{
				// Anything that is not a combo box or a radio group is treated as a MyInputText,
				// which holds for every control BuildInputs puts in Inputs. Clearing ValidityValue
				// drops any earlier check message.
				input.Text = value;
				((MyInputText)input).ValidityValue = string.Empty;
			}
		}

		protected static string GetValue(Control input)
		{
			if (input is InputComboBox)
				return ((InputComboBox)input).Value;
			if (input is GroupRadioButton)
				return ((GroupRadioButton)input).value;
			return input.Text;
		}

		protected static string Label(Control input)
		{
			// Radio groups show their label as their own Text.
			return input is MyInputText ? ((MyInputText)input).LabelText : input is InputComboBox ? ((InputComboBox)input).LabelText : input.Text;
		}

		/// <summary>
		/// 检查必填输入及有效性，提示第一个错误
		/// </summary>
		protected bool InputValidity()
		{
			foreach (Control input in Inputs)
			{
				MyInputText text = input as MyInputText;
				// A pending validity message comes first, unless an empty required field replaces
				// it. Checking stops at the first input in Inputs order that has a message.
				string message = text == null ? "" : text.ValidityValue;
				if (text != null && text.NotAllowEmpty && text.Text.Trim() == "")
					message = "\"" + text.LabelText + "\"不能为空！";
				if (message != "")
				{
					MessageWindow.Show(message, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			return true;
		}
	}
}
