// Stand-in for the ZENLEREX ERP application server, which can't be had: in-process, it keeps its
// data in a DataSet loaded from ServerData.xml when it is created, and answers the calls of the
// ZENLEREX.Win framework and the purchase-invoice module from that data and what earlier calls stored.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace ZENLEREX.Server
{
	public class ZENLEREXWebService
	{
		private class Refusal : Exception
		{
			public Refusal(string message) : base(message) { }
		}

		//来源行的业务字段：目标=来源，只写一个名字时两者相同
		private const string MaterialFields = "MaterialCode=Code,MaterialName=Name,PrimaryUnitName=UnitName,AssiUnitCode,AssiUnitName,ConverRate,IsFloat,TaxRate,IsPackageManage,IsGradeManage";
		private const string AmountFields = "PriceYb,TaxPriceYb,MoneyYb,TaxMoneyYb,MoneyTotalYb";
		private const string CurrencyFields = "ForeignCurrName=Name,StandardFlag";

		private readonly DataSet data = new DataSet();

		public ZENLEREXWebService()
		{
			using (var stream = typeof(ZENLEREXWebService).Assembly.GetManifestResourceStream("ServerData.xml"))
				data.ReadXml(stream);
		}

		/// <summary>
		/// dsInput: InOperation(ObjectCode, JudgeCode) and the call's tables; on failure dsReturn's first table is Exception(Message)
		/// </summary>
		public bool Execute(DataSet dsInput, out DataSet dsReturn)
		{
			dsReturn = new DataSet();
			DataRow operation = dsInput.Tables["InOperation"].Rows[0];
			DataTable[] input = dsInput.Tables.Cast<DataTable>().Where(t => t.TableName != "InOperation").ToArray();
			string objectCode = operation["ObjectCode"].ToString();
			try
			{
				foreach (DataTable table in Answer(objectCode, operation["JudgeCode"].ToString(), input))
					dsReturn.Tables.Add(table);
				return true;
			}
			catch (Refusal refusal)
			{
				DataTable exception = dsReturn.Tables.Add("Exception");
				exception.Columns.Add("Message");
				exception.Rows.Add(refusal.Message);
				return false;
			}
		}

		private IEnumerable<DataTable> Answer(string objectCode, string judgeCode, DataTable[] input)
		{
			DataTable first = input.FirstOrDefault();
			switch (objectCode)
			{
				case "ValidityCheck": return ValidityCheck(judgeCode, first);
				case "Company": return Return(ReturnTable(Rows("Company")));
				case "Security": return Security(first.Rows[0]);
				case "GetBillIdCode": return GetBillIdCode(first.Rows[0]);
				case "Cg_Invoice_Insert": return Save(input[0], input[1], true);
				case "Cg_Invoice_Update": return Save(input[0], input[1], false);
				case "Cg_Invoice_Delete": return Delete(Unchecked(Invoice(first), "删除"));
				case "Cg_Invoice_QueryOne": return QueryOne(Invoice(first));
				case "Cg_Invoice_Check": return Check(Invoice(first), first);
				case "Cg_Invoice_AbandonCheck": return AbandonCheck(Invoice(first));
				case "Cg_Invoice_ConditionQuery": return ConditionQuery(first);
				case "Cg_Invoice_TOrderQuery": return OrderQuery("转", "0");
				case "Cg_Invoice_OrderQuery": return OrderQuery("赊", "0");
				case "Cg_Invoice_TRedOrderQuery": return OrderQuery("转", "1");
				case "Cg_Invoice_RedOrderQuery": return OrderQuery("赊", "1");
				case "Cg_Invoice_CInvoiceQuery": return BlueInvoiceQuery("1102");
				case "Cg_Invoice_EInvoiceQuery": return BlueInvoiceQuery("1104");
				case "Cg_Invoice_FInvoiceQuery": return BlueInvoiceQuery("1143");
				case "Cg_InvoiceReferOrderPrice_Query": return ReferOrderPrice(Invoice(first));
				case "Cg_Invoice_GetSuppMaterial": return GetSuppMaterial(first.Rows[0]);
				case "Cg_Invoice_NowPay": return NowPay(Invoice(first), first);
			}
			throw new Refusal("未知的操作对象: " + objectCode);
		}

		#region 数据辅助
		private static string Condition(DataTable condition, string name)
		{
			DataRow row = condition.Rows.Cast<DataRow>().FirstOrDefault(r => r["Name"].ToString() == name);
			return row == null ? null : row["Value"].ToString();
		}

		private IEnumerable<DataRow> Rows(string table)
		{
			return data.Tables.Contains(table) ? data.Tables[table].Rows.Cast<DataRow>() : Enumerable.Empty<DataRow>();
		}

		private IEnumerable<DataRow> Rows(string table, string column, string value)
		{
			return Rows(table).Where(r => r[column].ToString() == value);
		}

		private DataRow Find(string table, string column, string value)
		{
			return Rows(table, column, value).FirstOrDefault();
		}

		private static decimal Number(object value)
		{
			string text = value.ToString();
			return text == "" ? 0 : decimal.Parse(text, CultureInfo.InvariantCulture);
		}

		private static string Text(object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static bool Checked(DataRow invoice)
		{
			return invoice["Checker"].ToString() != "";
		}

		private static IEnumerable<DataTable> Return(params DataTable[] tables)
		{
			return tables;
		}

		private static DataTable ReturnTable(IEnumerable<DataRow> rows, string name = "ReturnTable")
		{
			DataTable table = new DataTable(name);
			foreach (DataRow row in rows)
				Put(table, row);
			return table;
		}

		//把source的各列(不存在的列先加上)写成table的一行
		private static DataRow Put(DataTable table, DataRow source, params string[] skip)
		{
			DataRow row = table.NewRow();
			table.Rows.Add(row);
			foreach (DataColumn column in source.Table.Columns)
				if (!skip.Contains(column.ColumnName))
					Set(row, column.ColumnName, source[column]);
			return row;
		}

		private static void Set(DataRow row, string column, object value)
		{
			if (!row.Table.Columns.Contains(column))
				row.Table.Columns.Add(column);
			row[column] = Text(value);
		}

		//fields: "目标=来源,同名字段"
		private static void Join(DataRow row, DataRow source, string fields)
		{
			foreach (string field in fields.Split(','))
			{
				string[] names = field.Split('=');
				Set(row, names[0], source == null ? "" : source[names[names.Length - 1]]);
			}
		}

		private int Next(string name)
		{
			DataRow sequence = Find("Sequence", "Name", name);
			if (sequence == null)
			{
				sequence = data.Tables["Sequence"].NewRow();
				sequence["Name"] = name;
				sequence["Value"] = "0";
				data.Tables["Sequence"].Rows.Add(sequence);
			}
			sequence["Value"] = Text(int.Parse(sequence["Value"].ToString()) + 1);
			return int.Parse(sequence["Value"].ToString());
		}
		#endregion

		private IEnumerable<DataTable> ValidityCheck(string judgeCode, DataTable condition)
		{
			DataRow judge = Find("System_Judge", "JudgeCode", judgeCode);
			if (judge == null)
				throw new Refusal("未定义的有效性检查: " + judgeCode);
			DataTable table = data.Tables[judge["TableName"].ToString()];
			string code = Condition(condition, "Code");
			DataRow found = table.Rows.Cast<DataRow>().FirstOrDefault(r => r["Code"].ToString() == code &&
				condition.Rows.Cast<DataRow>().All(c => !table.Columns.Contains(c["Name"].ToString()) || c["Name"].ToString() == "Code" || r[c["Name"].ToString()].ToString() == c["Value"].ToString()));
			if (found == null)
				throw new Refusal(string.Format(judge["Message"].ToString(), code));
			DataTable judgeData = table.Clone();
			judgeData.TableName = "JudgeData";
			judgeData.ImportRow(found);
			DataTable returns = new DataTable("System_JudgeReturnObject");
			returns.Columns.Add("ObjectName");
			returns.Columns.Add("DataField");
			foreach (string field in judge["Returns"].ToString().Split(','))
			{
				string[] names = field.Split('=');
				returns.Rows.Add(names[0], names[names.Length - 1]);
			}
			return Return(judgeData, returns);
		}

		private IEnumerable<DataTable> Security(DataRow right)
		{
			DataRow user = Find("User", "Code", right["UserCode"].ToString());
			if (user == null || !user["Rights"].ToString().Split(',').Contains(right["RightCode"].ToString()))
				throw new Refusal("没有此操作权限");
			return Return();
		}

		/// <summary>
		/// 下一个单据ID；单号按公司、类型及日期所在期间顺序编号
		/// </summary>
		private IEnumerable<DataTable> GetBillIdCode(DataRow bill)
		{
			string date = bill["BillDate"].ToString();
			string period = date == "" ? "" : DateTime.Parse(date, CultureInfo.InvariantCulture).ToString("yyyyMM") + "-";
			string type = bill["BillCode"].ToString();
			DataTable table = new DataTable("ReturnTable");
			table.Columns.Add("BillID");
			table.Columns.Add("BillNumber");
			int number = Next(bill["CompanyID"] + "|" + type + "|" + period);
			table.Rows.Add(Text(Next("InvoiceMainID")), type + "-" + period + number.ToString("0000"));
			return Return(table);
		}

		//条件中InvoiceMainID所指的发票
		private DataRow Invoice(DataTable condition)
		{
			DataRow invoice = Find("InvoiceMain", "InvoiceMainID", Condition(condition, "InvoiceMainID"));
			if (invoice == null)
				throw new Refusal("单据不存在！");
			return invoice;
		}

		private static DataRow Unchecked(DataRow invoice, string operation)
		{
			if (Checked(invoice))
				throw new Refusal("当前单据已审核,不能" + operation + "！");
			return invoice;
		}

		private IEnumerable<DataTable> Save(DataTable main, DataTable lines, bool insert)
		{
			string id = main.Rows[0]["InvoiceMainID"].ToString();
			DataRow old = Find("InvoiceMain", "InvoiceMainID", id);
			if (insert && old != null)
				throw new Refusal("单据已存在！");
			if (!insert && old == null)
				throw new Refusal("单据不存在！");
			if (!insert)
				Delete(Unchecked(old, "修改"));
			DataRow invoice = Put(data.Tables["InvoiceMain"], main.Rows[0]);
			Set(invoice, "Checker", "");
			Set(invoice, "CheckerName", "");
			Set(invoice, "CheckDate", "");
			Set(invoice, "NowPay", "");
			foreach (DataRow line in lines.Rows)
			{
				DataRow detail = Put(data.Tables["InvoiceDetail"], line);
				Set(detail, "InvoiceMainID", id);
				Set(detail, "InvoiceDetailID", Next("InvoiceDetailID"));
			}
			return Return();
		}

		private IEnumerable<DataTable> Delete(DataRow invoice)
		{
			foreach (DataRow line in Rows("InvoiceDetail", "InvoiceMainID", invoice["InvoiceMainID"].ToString()).ToList())
				line.Delete();
			invoice.Delete();
			data.AcceptChanges();
			return Return();
		}

		private IEnumerable<DataTable> QueryOne(DataRow invoice)
		{
			return Return(ReturnTable(new[] { invoice }, "MainTable"),
				ReturnTable(Rows("InvoiceDetail", "InvoiceMainID", invoice["InvoiceMainID"].ToString()), "DetailTable"));
		}

		private IEnumerable<DataTable> Check(DataRow invoice, DataTable condition)
		{
			if (Checked(invoice))
				throw new Refusal("当前单据已审核！");
			DataRow user = Find("User", "Code", Condition(condition, "Checker"));
			invoice["Checker"] = Condition(condition, "Checker");
			invoice["CheckerName"] = user == null ? "" : user["Name"];
			invoice["CheckDate"] = Condition(condition, "CheckDate");
			return Return();
		}

		private IEnumerable<DataTable> AbandonCheck(DataRow invoice)
		{
			if (!Checked(invoice))
				throw new Refusal("当前单据未审核！");
			invoice["Checker"] = invoice["CheckerName"] = invoice["CheckDate"] = "";
			return Return();
		}

		/// <summary>
		/// 条件名为列名；…From、…To为该列的上下限
		/// </summary>
		private IEnumerable<DataTable> ConditionQuery(DataTable condition)
		{
			DataTable table = new DataTable("ReturnTable");
			foreach (DataRow invoice in Rows("InvoiceMain"))
			{
				bool meets = true;
				foreach (DataRow c in condition == null ? new DataRow[0] : condition.Rows.Cast<DataRow>().ToArray())
				{
					string name = c["Name"].ToString(), value = c["Value"].ToString();
					if (name.EndsWith("From"))
						meets &= string.CompareOrdinal(invoice[name.Substring(0, name.Length - 4)].ToString(), value) >= 0;
					else if (name.EndsWith("To"))
						meets &= string.CompareOrdinal(invoice[name.Substring(0, name.Length - 2)].ToString(), value) <= 0;
					else
						meets &= invoice[name].ToString() == value;
				}
				if (!meets)
					continue;
				DataRow row = table.NewRow();
				table.Rows.Add(row);
				Join(row, invoice, "InvoiceMainID,BillCode,InvoiceCode,BillDate,SupplierName,OriginalInvoice");
				Set(row, "MoneyTotalBb", Rows("InvoiceDetail", "InvoiceMainID", invoice["InvoiceMainID"].ToString()).Sum(l => Number(l["MoneyTotalBb"])));
				Join(row, invoice, "CheckerName");
			}
			return Return(table);
		}

		/// <summary>
		/// 订单分录：Quantity为尚未开票的数量，OrderQuantity为订单数量
		/// </summary>
		private IEnumerable<DataTable> OrderQuery(string kind, string red)
		{
			DataTable table = new DataTable("ReturnTable");
			foreach (DataRow order in Rows("OrderMain").Where(o => o["Kind"].ToString() == kind && o["Red"].ToString() == red))
				foreach (DataRow line in Rows("OrderDetail", "OrderCode", order["OrderCode"].ToString()))
				{
					decimal invoiced = Rows("InvoiceDetail", "OrderDetailID", line["OrderDetailID"].ToString()).Sum(l => Number(l["Quantity"]));
					if (Number(line["Quantity"]) == invoiced)
						continue;
					DataRow row = table.NewRow();
					table.Rows.Add(row);
					Join(row, order, "OrderCode,SupplierCode,ForeignCurrCode,AccRate");
					Join(row, Find("Supplier", "Code", order["SupplierCode"].ToString()), "SupplierName=Name");
					Join(row, Find("Currency", "Code", order["ForeignCurrCode"].ToString()), CurrencyFields);
					Join(row, line, "OrderDetailID");
					Join(row, Find("Material", "Code", line["MaterialCode"].ToString()), MaterialFields);
					Set(row, "Quantity", Number(line["Quantity"]) - invoiced);
					Set(row, "OrderQuantity", line["Quantity"]);
					Join(row, line, AmountFields);
				}
			return Return(table);
		}

		/// <summary>
		/// 已审核蓝字发票的分录，BlueInvoiceCode为其单号
		/// </summary>
		private IEnumerable<DataTable> BlueInvoiceQuery(string billCode)
		{
			DataTable table = new DataTable("ReturnTable");
			foreach (DataRow invoice in Rows("InvoiceMain", "BillCode", billCode).Where(Checked))
				foreach (DataRow line in Rows("InvoiceDetail", "InvoiceMainID", invoice["InvoiceMainID"].ToString()))
				{
					DataRow row = Put(table, line, "InvoiceMainID", "InvoiceDetailID", "OrderDetailID");
					Join(row, invoice, "SupplierCode,SupplierName,ForeignCurrCode,ForeignCurrName,AccRate,StandardFlag,BlueInvoiceCode=InvoiceCode");
				}
			return Return(table);
		}

		/// <summary>
		/// 发票中含税单价与所引订单分录不同的分录
		/// </summary>
		private IEnumerable<DataTable> ReferOrderPrice(DataRow invoice)
		{
			DataTable table = new DataTable("ReturnTable");
			foreach (DataRow line in Rows("InvoiceDetail", "InvoiceMainID", invoice["InvoiceMainID"].ToString()))
			{
				DataRow order = Find("OrderDetail", "OrderDetailID", line["OrderDetailID"].ToString());
				if (order == null || Number(order["TaxPriceYb"]) == Number(line["TaxPriceYb"]))
					continue;
				DataRow row = table.NewRow();
				table.Rows.Add(row);
				Join(row, order, "OrderCode");
				Join(row, line, "MaterialCode,MaterialName,TaxPriceYb");
				Join(row, order, "OrderTaxPriceYb=TaxPriceYb");
			}
			return Return(table);
		}

		private IEnumerable<DataTable> GetSuppMaterial(DataRow condition)
		{
			DataTable table = new DataTable("QuoteSuppMaterial");
			foreach (DataRow material in Rows("SupMaterial", "SupplierCode", condition["SupplierCode"].ToString())
				.Where(m => m["MaterialCode"].ToString() == condition["MaterialCode"].ToString()))
				Join(table.Rows.Add(), material, "SupMaterialCode=Code,SupMaterialName=Name");
			return Return(table);
		}

		private IEnumerable<DataTable> NowPay(DataRow invoice, DataTable condition)
		{
			if (!Checked(invoice))
				throw new Refusal("当前单据未审核,不能现付！");
			if (invoice["NowPay"].ToString() == "1")
				throw new Refusal("当前单据已现付,不能重复现付！");
			invoice["NowPay"] = "1";
			Set(invoice, "Payer", Condition(condition, "Payer"));
			Set(invoice, "PayDate", Condition(condition, "PayDate"));
			return Return();
		}
	}
}
