/*
 * Builds a group of radio buttons from "value:name" pairs, stacking them top to bottom and sizing
 * the group to their count. The value property reads or selects by the value part stored in each
 * button's Tag.
 */
using System.Windows.Forms;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 单选组：Items写作"值:名称;值:名称"
	/// </summary>
	public class GroupRadioButton : GroupBox
	{
		private readonly FlowLayoutPanel panel = new FlowLayoutPanel();

		public GroupRadioButton()
		{
			panel.Dock = DockStyle.Fill;
			panel.FlowDirection = FlowDirection.TopDown;
			Controls.Add(panel);
		}

		public string Items
		{
			set
			{
				panel.Controls.Clear();
				foreach (string item in value.Split(';'))
				{
					// Each item needs a colon (value before it, name after); text after a second
					// colon is dropped.
					string[] parts = item.Split(':');
					RadioButton radio = new RadioButton();
					radio.Tag = parts[0];
					radio.Text = parts[1];
					radio.AutoSize = true;
					panel.Controls.Add(radio);
				}
				// 24 pixels per option plus 30 for the frame, e.g. three options give 102.
				Height = 24 * panel.Controls.Count + 30;
			}
		}

		/// <summary>
		/// 选中项的值，未选时为""
		/// </summary>
		public string value
		{
			get
			{
				foreach (RadioButton radio in panel.Controls)
					if (radio.Checked)
						return radio.Tag.ToString();
				return "";
			}
			set
			{
				foreach (RadioButton radio in panel.Controls)
					radio.Checked = radio.Tag.ToString() == value;
			}
		}
	}
}
