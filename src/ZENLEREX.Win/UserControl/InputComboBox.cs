/*
 * Shows a labelled drop-down list filled from a lookup service call named by ConsultCode. Items
 * keep a code and show their name. Value selects by code, falling back to the first item, and
 * reads back the selected code or "".
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 下拉选择：选项为服务中ConsultCode的参照列表(Code, Name)，默认选中第一项
	/// </summary>
	public class InputComboBox : System.Windows.Forms.UserControl
	{
		private readonly Label label = new Label();
		private readonly ComboBox comboBox = new ComboBox();
		private string consultCode = "";

		private class Item
		{
			public string Code, Name;
			/// <summary>
			/// The list shows this text, so names, not codes, are displayed.
			/// </summary>
			public override string ToString() { return Name; }
		}

		public InputComboBox()
		{
			Size = new Size(230, 24);
			label.Dock = DockStyle.Left;
			label.Width = 80;
			label.TextAlign = ContentAlignment.MiddleRight;
			comboBox.Dock = DockStyle.Fill;
			comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			Controls.Add(comboBox);
			// The box is added before the label so docking gives the label its 80 pixels on the
			// left and the box fills the rest.
			Controls.Add(label);
		}

		public string LabelText
		{
			get { return label.Text; }
			set { label.Text = value; }
		}

		public string ConsultCode
		{
			get { return consultCode; }
			set
			{
				consultCode = value;
				comboBox.Items.Clear();
				DataSet dsReturn;
				// If the call fails the list stays empty and Value then selects nothing.
				if (CommonFunction.Execute(value, null, out dsReturn))
					foreach (DataRow row in dsReturn.Tables["ReturnTable"].Rows)
						comboBox.Items.Add(new Item { Code = row["Code"].ToString(), Name = row["Name"].ToString() });
				// Selects the first loaded item unless some item's code is "".
				Value = "";
			}
		}

		public object SelectedValue
		{
			get { return comboBox.SelectedItem == null ? null : ((Item)comboBox.SelectedItem).Code; }
		}

		/// <summary>
		/// 选中项的编码；设为空或不存在的编码时选中第一项
		/// </summary>
		public string Value
		{
			get { return SelectedValue == null ? "" : SelectedValue.ToString(); }
			set
			{
				// Starts at the first item (or none when empty), then moves to a matching code;
				// with duplicate codes the last match wins.
				comboBox.SelectedIndex = comboBox.Items.Count == 0 ? -1 : 0;
				foreach (Item item in comboBox.Items)
					if (item.Code == value)
						comboBox.SelectedItem = item;
			}
		}

		public bool ReadOnly
		{
			get { return !comboBox.Enabled; }
			set { comboBox.Enabled = !value; }
		}
	}
}
