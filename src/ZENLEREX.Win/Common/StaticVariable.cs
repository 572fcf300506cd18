/*
 * Global state for the whole client. The host fills in the operator and the web service before any
 * form calls the server, and the rounding helpers read their decimal places from here.
 */
using System;
using ZENLEREX.Server;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 系统全局变量：宿主登录后设置操作员与服务
	/// </summary>
	public class StaticVariable
	{
		public static string MessageBoxTitle = "ZENLEREX";
		public static string OperationUserCode = "";
		public static string OperationUserName = "";
		public static ZENLEREXWebService sZENLEREXWebService;
		//系统保留的小数位数：数量、单价、金额
		public static int NumberDecimal = 4;
		public static int UnitPriceDecimal = 4;
		public static int MoneyDecimal = 2;

		public static DateTime NewDateTime
		{
			get { return DateTime.Now; }
		}
	}
}
