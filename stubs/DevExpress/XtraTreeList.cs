// Stands in for the DevExpress WinForms suite (XtraTreeList): a TreeList is a details ListView whose
// rows show the node values of its columns.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public enum LineStyle { None, Percent50, Dark, Solid, Light, Wide, Large }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; }
    }

    public class TreeListOptionsView
    {
        public bool ShowHorzLines { get; set; }
        public bool ShowRoot { get; set; }
        public bool ShowVertLines { get; set; }
    }

    public class TreeList : ListView, ISupportInitialize
    {
        public TreeList()
        {
            Columns = new ItemList<TreeListColumn>();
            Nodes = new TreeListNodes(this);
            OptionsBehavior = new TreeListOptionsBehavior();
            OptionsView = new TreeListOptionsView();
            View = View.Details;
            FullRowSelect = true;
            HideSelection = false;
        }

        public new ItemList<TreeListColumn> Columns { get; private set; }
        public TreeListNodes Nodes { get; private set; }
        public TreeListOptionsBehavior OptionsBehavior { get; private set; }
        public TreeListOptionsView OptionsView { get; private set; }
        public LineStyle TreeLineStyle { get; set; }

        public void BeginInit()
        {
        }

        /// <summary>
        /// A header for each visible column, in VisibleIndex order.
        /// </summary>
        public void EndInit()
        {
            LabelEdit = OptionsBehavior.Editable;
            GridLines = OptionsView.ShowHorzLines || OptionsView.ShowVertLines;
            List<TreeListColumn> visible = Columns.FindAll(c => c.Visible);
            visible.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
            foreach (TreeListColumn column in visible)
                base.Columns.Add(column.FieldName, column.Caption, column.Width);
        }

        /// <summary>
        /// Ignores nodeData and parentNodeId and adds a flat row with empty cells, while the real
        /// TreeList nests the node under its parent and fills it from nodeData.
        /// </summary>
        public TreeListNode AppendNode(object nodeData, int parentNodeId)
        {
            ListViewItem item = new ListViewItem(new string[base.Columns.Count]);
            Items.Add(item);
            return new TreeListNode(this, item);
        }

        public void MoveLast()
        {
            if (Items.Count == 0)
                return;
            ListViewItem last = Items[Items.Count - 1];
            last.Focused = true;
            last.EnsureVisible();
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn : Component
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public int Width { get; set; }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        readonly TreeList _treeList;
        readonly ListViewItem _item;

        internal TreeListNode(TreeList treeList, ListViewItem item)
        {
            _treeList = treeList;
            _item = item;
            item.Tag = this;
        }

        /// <summary>
        /// Takes only a field name string, while the real node also takes a TreeListColumn or a
        /// column index.
        /// </summary>
        int Index(object fieldName)
        {
            return ((ListView)_treeList).Columns.IndexOfKey((string)fieldName);
        }

        public void SetValue(object column, object value)
        {
            _item.SubItems[Index(column)].Text = value == null ? "" : value.ToString();
        }

        /// <summary>
        /// Gives back the cell's text, so a number set earlier comes back as a string, unlike the
        /// real node, which keeps the object.
        /// </summary>
        public object GetValue(object column)
        {
            return _item.SubItems[Index(column)].Text;
        }

        public string GetDisplayText(object column)
        {
            return (string)GetValue(column);
        }
    }

    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        readonly TreeList _treeList;

        internal TreeListNodes(TreeList treeList)
        {
            _treeList = treeList;
        }

        public int Count
        {
            get { return _treeList.Items.Count; }
        }

        public void RemoveAt(int index)
        {
            _treeList.Items.RemoveAt(index);
        }

        public void Clear()
        {
            _treeList.Items.Clear();
        }

        public IEnumerator<TreeListNode> GetEnumerator()
        {
            foreach (ListViewItem item in _treeList.Items)
                yield return (TreeListNode)item.Tag;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
