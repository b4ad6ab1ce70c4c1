// Stands in for the DevExpress WinForms suite (XtraBars): a BarManager shows its bars as tool strips
// on its form, the status bar as a status strip.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarItemLinkAlignment { Default, Left, Right }
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    [Flags]
    public enum BarCanDockStyle { Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemList<T> : List<T>
    {
        public new void AddRange(IEnumerable<T> items)
        {
            base.AddRange(items);
        }
    }

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager(IContainer container)
        {
            container.Add(this);
            Bars = new ItemList<Bar>();
            DockControls = new ItemList<BarDockControl>();
            Items = new ItemList<BarItem>();
        }

        public ItemList<Bar> Bars { get; private set; }
        public ItemList<BarDockControl> DockControls { get; private set; }
        public ItemList<BarItem> Items { get; private set; }
        public Control Form { get; set; }
        public int MaxItemId { get; set; }
        public Bar StatusBar { get; set; }

        public void BeginInit()
        {
        }

        /// <summary>
        /// Adds a strip for each bar to the form, after its other controls, so that it docks first.
        /// </summary>
        public void EndInit()
        {
            foreach (Bar bar in Bars)
            {
                ToolStrip strip = bar == StatusBar ? new StatusStrip() : new ToolStrip();
                // Only Bottom docks at the bottom. Left and Right bars become top strips in this
                // stub, unlike DevExpress, where they dock at the form's side edges.
                strip.Dock = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : DockStyle.Top;
                strip.Text = bar.Text;
                foreach (LinkPersistInfo link in bar.LinksPersistInfo)
                    strip.Items.Add(link.Item.CreateLink());
                Form.Controls.Add(strip);
            }
        }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; }
        public bool UseWholeRow { get; set; }
        public bool DrawDragBorder { get; set; }
    }

    public class Bar
    {
        public Bar()
        {
            LinksPersistInfo = new ItemList<LinkPersistInfo>();
            OptionsBar = new BarOptions();
        }

        public string BarName { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; }
        public ItemList<LinkPersistInfo> LinksPersistInfo { get; private set; }
        public BarOptions OptionsBar { get; private set; }
        public string Text { get; set; }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    public class BarDockControl : Control
    {
    }

    /// <summary>
    /// Caption, Hint, Enabled and Visibility show at once on the strip item that links it.
    /// </summary>
    public abstract class BarItem : Component
    {
        ToolStripItem _link;
        string _caption, _hint;
        bool _enabled = true;
        BarItemVisibility _visibility;

        public event ItemClickEventHandler ItemClick;

        public int Id { get; set; }
        public string Name { get; set; }
        public BarItemLinkAlignment Alignment { get; set; }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; Update(); }
        }

        public string Hint
        {
            get { return _hint; }
            set { _hint = value; Update(); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; Update(); }
        }

        public BarItemVisibility Visibility
        {
            get { return _visibility; }
            set { _visibility = value; Update(); }
        }

        protected virtual ToolStripItem NewLink()
        {
            return new ToolStripButton();
        }

        internal ToolStripItem CreateLink()
        {
            _link = NewLink();
            _link.Click += delegate { if (ItemClick != null) ItemClick(this, new ItemClickEventArgs(this)); };
            Update();
            return _link;
        }

        void Update()
        {
            if (_link == null)
                return;
            _link.Text = _caption;
            _link.ToolTipText = _hint;
            _link.Enabled = _enabled;
            // Only Never hides the link. OnlyInCustomizing items show at run time in this stub,
            // unlike DevExpress, which shows them only in customization mode.
            _link.Visible = _visibility != BarItemVisibility.Never;
            _link.Alignment = Alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    /// <summary>
    /// Has no Checked state in this stub and shows as a plain button, unlike the DevExpress check
    /// item, which toggles a checked state when clicked.
    /// </summary>
    public class BarCheckItem : BarItem
    {
    }

    public class BarStaticItem : BarItem
    {
        public StringAlignment TextAlignment { get; set; }

        protected override ToolStripItem NewLink()
        {
            ToolStripStatusLabel label = new ToolStripStatusLabel();
            label.Spring = true;
            label.TextAlign = TextAlignment == StringAlignment.Far ? ContentAlignment.MiddleRight
                : TextAlignment == StringAlignment.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
            return label;
        }
    }
}
