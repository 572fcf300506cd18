/*
 * Docks a 33-pixel bar at the top holding a bold 12-point title on the left and a label named
 * QueryCondition that fills the rest. Only the title is exposed as a property.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 列表窗体的标题栏：窗体标题及查询条件(QueryCondition)
	/// </summary>
	public class TitleBar : System.Windows.Forms.UserControl
	{
		private readonly Label title = new Label();

		public TitleBar()
		{
			Dock = DockStyle.Top;
			Height = 33;
			Label condition = new Label();
			condition.Name = "QueryCondition";
			condition.Dock = DockStyle.Fill;
			condition.TextAlign = ContentAlignment.MiddleLeft;
			title.Dock = DockStyle.Left;
			title.AutoSize = true;
			title.Font = new Font(Font.FontFamily, 12, FontStyle.Bold);
			Controls.Add(condition);
			Controls.Add(title);
		}

		public string Title
		{
			get { return title.Text; }
			set { title.Text = value; }
		}
	}
}
