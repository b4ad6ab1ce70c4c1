// Stands in for the DevExpress WinForms suite (XtraGrid): a GridControl is a DataGridView whose rows
// are the data source's items in order; each column shows the property named by its FieldName.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.Utils
{
    public enum FormatType { None, Numeric, DateTime, Custom }

    public class FormatInfo
    {
        public IFormatProvider Format { get; set; }
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }

        /// <summary>
        /// Format, where set, is the ICustomFormatter that String.Format hands FormatString to.
        /// </summary>
        public string GetDisplayText(object value)
        {
            if (FormatType == FormatType.None || String.IsNullOrEmpty(FormatString))
                return Convert.ToString(value);
            return String.Format(Format, "{0:" + FormatString + "}", value);
        }
    }
}

namespace DevExpress.Data
{
    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView
    {
        object _dataSource;

        public GridControl()
        {
            ViewCollection = new ItemList<BaseView>();
            // Cells stay read-only whatever a column's OptionsColumn says, while the real grid
            // lets columns be edited by default.
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }

        public event EventHandler Load;

        public BaseView MainView { get; set; }
        public ItemList<BaseView> ViewCollection { get; private set; }

        public new object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; RefreshDataSource(); }
        }

        internal IList Items
        {
            // A source that is not an IList, such as a DataTable, shows no rows here, while the
            // real GridControl binds it.
            get { return _dataSource as IList ?? new object[0]; }
        }

        /// <summary>
        /// One row for each item of the data source, its cells read again from the items.
        /// </summary>
        public void RefreshDataSource()
        {
            IList items = Items;
            while (Rows.Count > items.Count)
                Rows.RemoveAt(Rows.Count - 1);
            if (Rows.Count < items.Count)
                Rows.Add(items.Count - Rows.Count);
            for (int row = 0; row < items.Count; row++)
                foreach (DataGridViewColumn column in Columns)
                {
                    GridColumn gridColumn = (GridColumn)column.Tag;
                    // A FieldName that names no public property of the item throws here, while the
                    // real grid leaves such a column empty.
                    object value = items[row].GetType().GetProperty(gridColumn.FieldName).GetValue(items[row], null);
                    Rows[row].Cells[column.Index].Value = gridColumn.DisplayFormat.GetDisplayText(value);
                }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (Load != null)
                Load(this, EventArgs.Empty);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; }
        public bool ReadOnly { get; set; }
    }

    public class GridColumn : Component
    {
        public GridColumn()
        {
            OptionsColumn = new OptionsColumn();
            DisplayFormat = new FormatInfo();
        }

        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public OptionsColumn OptionsColumn { get; private set; }
        public FormatInfo DisplayFormat { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }

        public virtual void BeginInit()
        {
        }

        public virtual void EndInit()
        {
        }
    }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; private set; }
        public int FocusedRowHandle { get; private set; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedRow { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; }
        public bool InvertSelection { get; set; }
    }

    public class RowClickEventArgs : MouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, int rowHandle)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; private set; }
    }

    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);

    /// <summary>
    /// Sets up its GridControl's columns, selection and events; row handles are the rows' indexes.
    /// </summary>
    public class GridView : BaseView
    {
        int _focusedRowHandle = -1;

        public GridView()
        {
            Columns = new ItemList<GridColumn>();
            OptionsSelection = new GridOptionsSelection();
        }

        public event DevExpress.Data.SelectionChangedEventHandler SelectionChanged;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event RowClickEventHandler RowClick;

        public ItemList<GridColumn> Columns { get; private set; }
        public GridOptionsSelection OptionsSelection { get; private set; }
        /// <summary>
        /// Only stored, like the appearance flags of OptionsSelection; in DevExpress these change
        /// how focus and selection are drawn.
        /// </summary>
        public DrawFocusRectStyle FocusRectStyle { get; set; }

        /// <summary>
        /// Grid columns are built only here, so columns added or made visible after EndInit never
        /// appear, while the real GridView updates at any time.
        /// </summary>
        public override void EndInit()
        {
            GridControl.MultiSelect = OptionsSelection.MultiSelect;
            List<GridColumn> columns = Columns.FindAll(c => c.Visible);
            columns.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
            foreach (GridColumn column in columns)
            {
                DataGridViewTextBoxColumn gridColumn = new DataGridViewTextBoxColumn();
                gridColumn.HeaderText = column.Caption;
                gridColumn.Name = column.Name;
                gridColumn.Tag = column;
                GridControl.Columns.Add(gridColumn);
            }

            GridControl.SelectionChanged += delegate
            {
                if (SelectionChanged != null)
                    SelectionChanged(this, new DevExpress.Data.SelectionChangedEventArgs());
            };
            GridControl.CurrentCellChanged += delegate
            {
                int previous = _focusedRowHandle;
                _focusedRowHandle = GridControl.CurrentCell == null ? -1 : GridControl.CurrentCell.RowIndex;
                if (FocusedRowChanged != null && previous != _focusedRowHandle)
                    FocusedRowChanged(this, new FocusedRowChangedEventArgs(previous, _focusedRowHandle));
            };
            GridControl.CellMouseClick += delegate(object sender, DataGridViewCellMouseEventArgs e) { OnRowClick(e); };
            GridControl.CellMouseDoubleClick += delegate(object sender, DataGridViewCellMouseEventArgs e) { OnRowClick(e); };
        }

        void OnRowClick(DataGridViewCellMouseEventArgs e)
        {
            if (RowClick != null && e.RowIndex >= 0)
                RowClick(this, new RowClickEventArgs(e, e.RowIndex));
        }

        public int FocusedRowHandle
        {
            get { return _focusedRowHandle; }
            set
            {
                if (value >= 0 && value < GridControl.Rows.Count)
                    GridControl.CurrentCell = GridControl.Rows[value].Cells[GridControl.FirstDisplayedScrollingColumnIndex < 0 ? 0 : GridControl.FirstDisplayedScrollingColumnIndex];
            }
        }

        /// <summary>
        /// Always the index itself; real row handles follow sorting and grouping and then differ
        /// from data source indexes.
        /// </summary>
        public int GetRowHandle(int dataSourceIndex)
        {
            return dataSourceIndex;
        }

        public object GetRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < GridControl.Items.Count ? GridControl.Items[rowHandle] : null;
        }

        public int[] GetSelectedRows()
        {
            List<int> rows = new List<int>();
            foreach (DataGridViewRow row in GridControl.SelectedRows)
                rows.Add(row.Index);
            rows.Sort();
            return rows.ToArray();
        }

        public void ClearSelection()
        {
            GridControl.ClearSelection();
        }

        public void SelectRow(int rowHandle)
        {
            if (rowHandle >= 0 && rowHandle < GridControl.Rows.Count)
                GridControl.Rows[rowHandle].Selected = true;
        }
    }
}
