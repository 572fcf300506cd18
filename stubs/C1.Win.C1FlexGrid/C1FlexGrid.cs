// Stand-in for ComponentOne's C1FlexGrid (C1.Win.C1FlexGrid), which no registry serves.
// A Control hosting a docked DataGridView; as in C1, the fixed caption row and row-header column
// are counted in every index (data rows start at Rows.Fixed, data columns at Cols.Fixed).
// Only the members the module and the ZENLEREX.Win framework call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public enum TreeStyleFlags { None }

	public class GridTree
	{
		/// <summary>
		/// Style is only stored in this stub and nothing draws an outline tree from it, unlike
		/// C1FlexGrid, whose Tree.Style changes how the grid's tree is shown.
		/// </summary>
		public TreeStyleFlags Style { get; set; }
	}

	public class RangeEventArgs : EventArgs { }
	public delegate void RangeEventHandler(object sender, RangeEventArgs e);

	public class RowColEventArgs : EventArgs
	{
		public RowColEventArgs(int row, int col) { Row = row; Col = col; }
		public int Row { get; private set; }
		public int Col { get; private set; }
	}
	public delegate void RowColEventHandler(object sender, RowColEventArgs e);

	public class Column
	{
		internal DataGridViewColumn View;
		private readonly C1FlexGrid grid;
		private Type dataType;
		internal Column(C1FlexGrid grid, DataGridViewColumn view) { this.grid = grid; View = view; AllowEditing = true; }

		public string Name { get { return View == null ? "" : View.Name; } set { View.Name = value; } }
		public string Caption { get { return View.HeaderText; } set { View.HeaderText = value; } }
		public bool Visible { get { return View == null || View.Visible; } set { View.Visible = value; } }
		public int Width { get { return View.Width; } set { View.Width = value; } }
		public int Index { get { return View == null ? 0 : View.Index + grid.Cols.Fixed; } }
		public bool AllowEditing { get; set; }

		// decimal columns parse what the user types; bool columns show a check box.
		public Type DataType
		{
			get { return dataType; }
			set
			{
				dataType = value;
				if (value != typeof(bool)) return;
				DataGridViewColumn check = new DataGridViewCheckBoxColumn();
				check.Name = View.Name; check.HeaderText = View.HeaderText; check.Width = View.Width; check.Visible = View.Visible;
				int index = View.Index;
				grid.View.Columns.RemoveAt(index);
				grid.View.Columns.Insert(index, check);
				View = check;
			}
		}
	}

	public class ColumnCollection
	{
		private readonly C1FlexGrid grid;
		internal readonly List<Column> List = new List<Column>();
		internal ColumnCollection(C1FlexGrid grid) { this.grid = grid; List.Add(new Column(grid, null)); }

		/// <summary>
		/// Fixed is always 1 in this stub and has no setter, unlike C1FlexGrid, where Cols.Fixed
		/// can be set to another count of fixed columns.
		/// </summary>
		public int Fixed { get { return 1; } }
		public Column this[int index] { get { return List[index]; } }
		public Column this[string name]
		{
			get { return List.Find(c => c.View != null && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)); }
		}
		public int Count
		{
			get { return List.Count; }
			set
			{
				while (List.Count > Math.Max(value, Fixed))
				{
					grid.View.Columns.RemoveAt(grid.View.Columns.Count - 1);
					List.RemoveAt(List.Count - 1);
				}
				while (List.Count < value)
				{
					DataGridViewColumn view = new DataGridViewTextBoxColumn();
					view.SortMode = DataGridViewColumnSortMode.NotSortable;
					grid.View.Columns.Add(view);
					List.Add(new Column(grid, view));
				}
				grid.Rows.Count = grid.Rows.Count;
			}
		}
	}

	public class RowCollection
	{
		private readonly C1FlexGrid grid;
		private int count = 1;
		internal RowCollection(C1FlexGrid grid) { this.grid = grid; }

		/// <summary>
		/// Fixed is always 1 in this stub and has no setter, unlike C1FlexGrid, where Rows.Fixed
		/// can be set to another count of fixed rows.
		/// </summary>
		public int Fixed { get { return 1; } }
		// Mono draws no Chinese text in a row lower than 22 pixels: rows are kept at least that high
		public int DefaultSize { get { return grid.View.RowTemplate.Height; } set { grid.View.RowTemplate.Height = Math.Max(value, 22); } }
		// a DataGridView holds no row without columns: the count waits for them
		public int Count
		{
			get { return grid.View.Columns.Count == 0 ? count : grid.View.Rows.Count + Fixed; }
			set
			{
				count = Math.Max(value, Fixed);
				if (grid.View.Columns.Count == 0) return;
				DataGridViewRowCollection rows = grid.View.Rows;
				while (rows.Count > count - Fixed) rows.RemoveAt(rows.Count - 1);
				if (rows.Count < count - Fixed) rows.Add(count - Fixed - rows.Count);
			}
		}
	}

	public class C1FlexGrid : Control, ISupportInitialize
	{
		internal readonly DataGridView View = new DataGridView();
		private readonly RowCollection rows;
		private readonly ColumnCollection cols;
		private readonly GridTree tree = new GridTree();
		private object editValue;

		public event RangeEventHandler AfterRowColChange;
		public event RowColEventHandler AfterEdit;

		public C1FlexGrid()
		{
			rows = new RowCollection(this);
			cols = new ColumnCollection(this);
			AllowEditing = true;
			View.Dock = DockStyle.Fill;
			View.AllowUserToAddRows = false;
			View.AllowUserToDeleteRows = false;
			View.SelectionMode = DataGridViewSelectionMode.CellSelect;
			View.MultiSelect = false;
			View.CurrentCellChanged += delegate { if (AfterRowColChange != null) AfterRowColChange(this, new RangeEventArgs()); };
			View.CellBeginEdit += View_CellBeginEdit;
			View.CellEndEdit += View_CellEndEdit;
			View.DoubleClick += delegate(object s, EventArgs e) { OnDoubleClick(e); };
			Controls.Add(View);
		}

		public RowCollection Rows { get { return rows; } }
		public ColumnCollection Cols { get { return cols; } }
		public GridTree Tree { get { return tree; } }
		public bool AllowEditing { get; set; }

		public int Row { get { return View.CurrentCell == null ? rows.Fixed - 1 : View.CurrentCell.RowIndex + rows.Fixed; } }
		public int Col { get { return View.CurrentCell == null ? cols.Fixed - 1 : View.CurrentCell.ColumnIndex + cols.Fixed; } }

		public void Select(int row, int col)
		{
			View.CurrentCell = View[col - cols.Fixed, row - rows.Fixed];
		}

		// an empty cell, or one holding "" or DBNull, reads as null
		public object this[int row, int col]
		{
			get
			{
				object value = View[col - cols.Fixed, row - rows.Fixed].Value;
				return value == null || value is DBNull || "".Equals(value) ? null : value;
			}
			set { View[col - cols.Fixed, row - rows.Fixed].Value = value; }
		}

		public object this[int row, string col]
		{
			get { return this[row, ColumnIndex(col)]; }
			set { this[row, ColumnIndex(col)] = value; }
		}

		private int ColumnIndex(string name)
		{
			Column column = cols[name];
			if (column == null) throw new ArgumentException("No column named " + name);
			return column.Index;
		}

		private void View_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			e.Cancel = !AllowEditing || !cols[e.ColumnIndex + cols.Fixed].AllowEditing;
			editValue = View[e.ColumnIndex, e.RowIndex].Value;
		}

		// what the user typed in a decimal column becomes a decimal; text that is no number gives the old value back
		private void View_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			DataGridViewCell cell = View[e.ColumnIndex, e.RowIndex];
			string text = Convert.ToString(cell.Value).Trim();
			decimal number;
			if (cols[e.ColumnIndex + cols.Fixed].DataType == typeof(decimal) && !(cell.Value is decimal))
				cell.Value = text == "" ? null : decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out number) ? (object)number : editValue;
			if (AfterEdit != null) AfterEdit(this, new RowColEventArgs(e.RowIndex + rows.Fixed, e.ColumnIndex + cols.Fixed));
		}

		public void BeginInit() { }
		public void EndInit() { }
	}
}
