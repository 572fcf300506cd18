/*
 * Shows a fixed-size dialog whose inputs are built from a style code and turns what the user typed
 * into a query condition. Setting InputControlsStylesCode hands the code to the base form's
 * BuildInputs, and OnLayout then keeps any radio group inside the room above the OK button.
 * CreateQueryConditionString first runs the base validity check. It then gathers each non-blank
 * input as a (Name, Value) row and as readable title text, and stores both only on success.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 条件输入窗体：按样式生成输入，确定后形成查询条件
	/// </summary>
	public class FrmQueryConditionInput : FrmBase
	{
		protected Button OkButton = new Button();
		protected Button DefaultButton = new Button();
		private string inputControlsStylesCode = "";

		public FrmQueryConditionInput()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = MaximizeBox = false;
			OkButton.Text = "确定";
			DefaultButton.Text = "默认";
			// Anchored to the bottom right, the two buttons keep their offset from that corner
			// when the dialog is sized; they sit 8 pixels apart (172+78=250, next at 258).
			OkButton.Anchor = DefaultButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			OkButton.Bounds = new Rectangle(172, 196, 78, 26);
			DefaultButton.Bounds = new Rectangle(258, 196, 78, 26);
		}

		//单选组伸到确定按钮处时收矮到按钮之上，其选项流入下一列
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// Input bounds are relative to InputPanel, so its Top is added to compare with the
			// form-level button top: with panel top 10, input top 20, bottom 200 and margin 3, 213
			// > 196 gives height 196-10-20-3 = 163, ending exactly at the button.
			foreach (Control input in Inputs)
				if (input is GroupRadioButton && InputPanel.Top + input.Bottom + input.Margin.Bottom > OkButton.Top)
					input.Height = OkButton.Top - InputPanel.Top - input.Top - input.Margin.Bottom;
		}

		public string InputControlsStylesCode
		{
			get { return inputControlsStylesCode; }
			// Every assignment rebuilds the inputs, even when the same code is set again.
			set { inputControlsStylesCode = value; BuildInputs(value); }
		}

		/// <summary>
		/// 确定后的条件(Name, Value)，未确定关闭时为null
		/// </summary>
		public DataTable QueryCondition { get; set; }
		public string TitleCondition { get; set; }

		/// <summary>
		/// On a failed validity check it returns false and leaves QueryCondition and TitleCondition
		/// as they were.
		/// </summary>
		public bool CreateQueryConditionString()
		{
			if (!InputValidity())
				return false;
			ConsultQueryParameter condition = new ConsultQueryParameter();
			string title = "";
			foreach (Control input in Inputs)
			{
				// Blank or whitespace-only inputs add neither a condition row nor title text, so a
				// form left empty yields an empty table and an empty title.
				string value = GetValue(input).Trim();
				if (value == "")
					continue;
				condition.Rows.Add(new object[] { input.Name, value });
				// Each entry ends with two spaces and the final Trim drops the last ones, giving
				// e.g. "编码: 01  名称: A".
				title += Label(input) + ": " + value + "  ";
			}
			QueryCondition = condition;
			TitleCondition = title.Trim();
			return true;
		}
	}
}
