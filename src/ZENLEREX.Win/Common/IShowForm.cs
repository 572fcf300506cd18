namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 由主程序设置MdiParent后按名称调用Show…方法
	/// </summary>
	public interface IShowForm
	{
		/// <summary>
		/// Only MdiParent belongs to the contract; the Show methods are found by name.
		/// </summary>
		object MdiParent { get; set; }
	}
}
