/*
 * Sets the text of a named descendant control, and does nothing when no such child exists.
 */
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
	public class CommonProcess
	{
		/// <summary>
		/// 设置控件中指定子控件的文本
		/// </summary>
		public void BrowseRowData(Control control, string childName, string text)
		{
			Control child = CommonFunction.FindControl(control, childName);
			if (child != null)
				child.Text = text;
		}
	}
}
