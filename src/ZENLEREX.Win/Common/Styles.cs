/*
 * Reads the embedded style tables once per assembly and lets forms look up rows by StylesCode.
 * Helpers turn a row's text cells into strings, flags, grid column settings and data types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using C1.Win.C1FlexGrid;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 界面样式：窗体所在程序集中嵌入的Styles.xml（Input、Column、BillType表）
	/// </summary>
	public class Styles
	{
		private static readonly Dictionary<Assembly, DataSet> loaded = new Dictionary<Assembly, DataSet>();

		public static DataRow[] Rows(object owner, string table, string stylesCode)
		{
			Assembly assembly = owner.GetType().Assembly;
			DataSet styles;
			if (!loaded.TryGetValue(assembly, out styles))
			{
				styles = new DataSet();
				// Every resource whose name ends in Styles.xml is read into the same DataSet.
				foreach (string name in assembly.GetManifestResourceNames())
					if (name.EndsWith("Styles.xml"))
						using (Stream stream = assembly.GetManifestResourceStream(name))
							styles.ReadXml(stream);
				loaded[assembly] = styles;
			}
			// A missing table gives an empty array instead of an error.
			if (!styles.Tables.Contains(table))
				return new DataRow[0];
			return styles.Tables[table].Select("StylesCode='" + stylesCode + "'");
		}

		public static string Text(DataRow row, string column)
		{
			return row.Table.Columns.Contains(column) && !row.IsNull(column) ? row[column].ToString() : "";
		}

		public static bool Flag(DataRow row, string column, bool empty)
		{
			string text = Text(row, column);
			// Only "1" counts as true. An empty or missing cell returns the given default, and any
			// other text gives false.
			return text == "" ? empty : text == "1";
		}

		/// <summary>
		/// 表格列的名称、标题、可见及宽度取自样式
		/// </summary>
		public static void Column(Column column, DataRow row)
		{
			column.Name = Text(row, "Name");
			column.Caption = Text(row, "Caption");
			column.Visible = Flag(row, "Visible", true);
			// The width stays unchanged when the style gives none.
			if (Text(row, "Width") != "")
				column.Width = int.Parse(Text(row, "Width"));
		}

		public static DataType Type(DataRow row)
		{
			string text = Text(row, "DataType");
			// The text must match an enum name exactly, for example DecimalType; an empty cell
			// means StringType.
			return text == "" ? DataType.StringType : (DataType)Enum.Parse(typeof(DataType), text);
		}
	}
}
