namespace RenlaNia
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.barManager2 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barButtonStart = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonStartAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonStopAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonAddNew = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonInfo = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonRemove = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonOptions = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonOpenFolder = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonAddFromXML = new DevExpress.XtraBars.BarButtonItem();
            this.cmdAbout = new DevExpress.XtraBars.BarButtonItem();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem7 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem5 = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItem1 = new DevExpress.XtraBars.BarCheckItem();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.ripperGrid = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.coltype = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colStatus = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colBitrate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colUptime = new DevExpress.XtraGrid.Columns.GridColumn();
            this.btnCopyLog = new DevExpress.XtraEditors.SimpleButton();
            this.btnclearLog = new DevExpress.XtraEditors.SimpleButton();
            this.treeList1 = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this._timerUI = new System.Windows.Forms.Timer(this.components);
            this.timerShutdown = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ripperGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager2
            // 
            this.barManager2.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar3});
            this.barManager2.DockControls.Add(this.barDockControl1);
            this.barManager2.DockControls.Add(this.barDockControl2);
            this.barManager2.DockControls.Add(this.barDockControl3);
            this.barManager2.DockControls.Add(this.barDockControl4);
            this.barManager2.Form = this;
            this.barManager2.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItem4,
            this.barButtonStart,
            this.barButtonItem7,
            this.barButtonAddNew,
            this.barButtonInfo,
            this.barStaticItem1,
            this.barButtonOptions,
            this.barButtonItem5,
            this.barCheckItem1,
            this.barButtonRemove,
            this.barButtonStartAll,
            this.barButtonOpenFolder,
            this.barButtonAddFromXML,
            this.barButtonStopAll,
            this.cmdAbout});
            this.barManager2.MaxItemId = 20;
            this.barManager2.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonStart),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonStartAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonStopAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonAddNew),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonInfo),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonOptions),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonOpenFolder),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonAddFromXML),
            new DevExpress.XtraBars.LinkPersistInfo(this.cmdAbout)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // barButtonStart
            // 
            this.barButtonStart.Caption = "Start";
            this.barButtonStart.Hint = "Start/Stop selected ripper(s)";
            this.barButtonStart.Id = 1;
            this.barButtonStart.Name = "barButtonStart";
            this.barButtonStart.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonStart_ItemClick);
            // 
            // barButtonStartAll
            // 
            this.barButtonStartAll.Caption = "Start All";
            this.barButtonStartAll.Hint = "Start/Stop all of the rippers in the list";
            this.barButtonStartAll.Id = 15;
            this.barButtonStartAll.Name = "barButtonStartAll";
            this.barButtonStartAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonStartAll_ItemClick);
            // 
            // barButtonStopAll
            // 
            this.barButtonStopAll.Caption = "Stop All";
            this.barButtonStopAll.Enabled = false;
            this.barButtonStopAll.Id = 18;
            this.barButtonStopAll.Name = "barButtonStopAll";
            this.barButtonStopAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonStopAll_ItemClick);
            // 
            // barButtonAddNew
            // 
            this.barButtonAddNew.Caption = "Add New";
            this.barButtonAddNew.Hint = "Add new ripper";
            this.barButtonAddNew.Id = 7;
            this.barButtonAddNew.Name = "barButtonAddNew";
            this.barButtonAddNew.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonAddNew_ItemClick);
            // 
            // barButtonInfo
            // 
            this.barButtonInfo.Caption = "Info";
            this.barButtonInfo.Hint = "Shows information dialog about the selected ripper";
            this.barButtonInfo.Id = 8;
            this.barButtonInfo.Name = "barButtonInfo";
            this.barButtonInfo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonInfo_ItemClick);
            // 
            // barButtonRemove
            // 
            this.barButtonRemove.Caption = "Remove";
            this.barButtonRemove.Hint = "Remove selected ripper(s)";
            this.barButtonRemove.Id = 14;
            this.barButtonRemove.Name = "barButtonRemove";
            this.barButtonRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonRemove_ItemClick);
            // 
            // barButtonOptions
            // 
            this.barButtonOptions.Caption = "Options";
            this.barButtonOptions.Hint = "General options for the application";
            this.barButtonOptions.Id = 11;
            this.barButtonOptions.Name = "barButtonOptions";
            this.barButtonOptions.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonOptions_ItemClick);
            // 
            // barButtonOpenFolder
            // 
            this.barButtonOpenFolder.Caption = "Open Folder";
            this.barButtonOpenFolder.Id = 16;
            this.barButtonOpenFolder.Name = "barButtonOpenFolder";
            this.barButtonOpenFolder.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonOpenFolder_ItemClick);
            // 
            // barButtonAddFromXML
            // 
            this.barButtonAddFromXML.Caption = "Add from XML";
            this.barButtonAddFromXML.Id = 17;
            this.barButtonAddFromXML.Name = "barButtonAddFromXML";
            this.barButtonAddFromXML.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonAddFromXML_ItemClick);
            // 
            // cmdAbout
            // 
            this.cmdAbout.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.cmdAbout.Caption = "About ...";
            this.cmdAbout.Id = 19;
            this.cmdAbout.Name = "cmdAbout";
            this.cmdAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdAbout_ItemClick);
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem1)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            // 
            // barStaticItem1
            // 
            this.barStaticItem1.Caption = "Bitrate:               Disk left:               Daily consumption:               Days left:               ";
            this.barStaticItem1.Id = 10;
            this.barStaticItem1.Name = "barStaticItem1";
            this.barStaticItem1.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barButtonItem4
            // 
            this.barButtonItem4.Caption = "Start All";
            this.barButtonItem4.Id = 0;
            this.barButtonItem4.Name = "barButtonItem4";
            // 
            // barButtonItem7
            // 
            this.barButtonItem7.Caption = "Start All";
            this.barButtonItem7.Id = 3;
            this.barButtonItem7.Name = "barButtonItem7";
            // 
            // barButtonItem5
            // 
            this.barButtonItem5.Caption = "Add New";
            this.barButtonItem5.Id = 12;
            this.barButtonItem5.Name = "barButtonItem5";
            // 
            // barCheckItem1
            // 
            this.barCheckItem1.Caption = "barCheckItem1";
            this.barCheckItem1.Id = 13;
            this.barCheckItem1.Name = "barCheckItem1";
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 24);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.ripperGrid);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.btnCopyLog);
            this.splitContainerControl1.Panel2.Controls.Add(this.btnclearLog);
            this.splitContainerControl1.Panel2.Controls.Add(this.treeList1);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(724, 511);
            this.splitContainerControl1.SplitterPosition = 182;
            this.splitContainerControl1.TabIndex = 8;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // ripperGrid
            // 
            this.ripperGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ripperGrid.Location = new System.Drawing.Point(0, 0);
            this.ripperGrid.MainView = this.gridView1;
            this.ripperGrid.Name = "ripperGrid";
            this.ripperGrid.Size = new System.Drawing.Size(724, 323);
            this.ripperGrid.TabIndex = 0;
            this.ripperGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            this.ripperGrid.Load += new System.EventHandler(this.ripperGrid_Load);
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colName,
            this.coltype,
            this.colStatus,
            this.colBitrate,
            this.colUptime});
            this.gridView1.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.gridView1.GridControl = this.ripperGrid;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsSelection.MultiSelect = true;
            this.gridView1.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView1_FocusedRowChanged);
            this.gridView1.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridView1_SelectionChanged);
            this.gridView1.RowClick += new DevExpress.XtraGrid.Views.Grid.RowClickEventHandler(this.gridView1_RowClick);
            // 
            // colName
            // 
            this.colName.Caption = "Name";
            this.colName.FieldName = "Name";
            this.colName.Name = "colName";
            this.colName.OptionsColumn.AllowEdit = false;
            this.colName.OptionsColumn.ReadOnly = true;
            this.colName.Visible = true;
            this.colName.VisibleIndex = 0;
            // 
            // coltype
            // 
            this.coltype.Caption = "Type";
            this.coltype.FieldName = "Type";
            this.coltype.Name = "coltype";
            this.coltype.OptionsColumn.AllowEdit = false;
            this.coltype.OptionsColumn.ReadOnly = true;
            this.coltype.Visible = true;
            this.coltype.VisibleIndex = 1;
            // 
            // colStatus
            // 
            this.colStatus.Caption = "Status";
            this.colStatus.FieldName = "StateString";
            this.colStatus.Name = "colStatus";
            this.colStatus.OptionsColumn.AllowEdit = false;
            this.colStatus.OptionsColumn.ReadOnly = true;
            this.colStatus.Visible = true;
            this.colStatus.VisibleIndex = 2;
            // 
            // colBitrate
            // 
            this.colBitrate.Caption = "Bitrate (Kb/s)";
            this.colBitrate.FieldName = "Bitrate";
            this.colBitrate.Name = "colBitrate";
            this.colBitrate.OptionsColumn.AllowEdit = false;
            this.colBitrate.OptionsColumn.ReadOnly = true;
            this.colBitrate.Visible = true;
            this.colBitrate.VisibleIndex = 4;
            // 
            // colUptime
            // 
            this.colUptime.Caption = "Uptime";
            this.colUptime.FieldName = "Uptime";
            this.colUptime.Name = "colUptime";
            this.colUptime.OptionsColumn.AllowEdit = false;
            this.colUptime.OptionsColumn.ReadOnly = true;
            this.colUptime.Visible = true;
            this.colUptime.VisibleIndex = 3;
            // 
            // btnCopyLog
            // 
            this.btnCopyLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCopyLog.Location = new System.Drawing.Point(84, 156);
            this.btnCopyLog.Name = "btnCopyLog";
            this.btnCopyLog.Size = new System.Drawing.Size(97, 23);
            this.btnCopyLog.TabIndex = 2;
            this.btnCopyLog.Text = "Copy to clipboard";
            this.btnCopyLog.ToolTip = "Copy all of the log entries to clipboard";
            this.btnCopyLog.Click += new System.EventHandler(this.btnCopyLog_Click);
            // 
            // btnclearLog
            // 
            this.btnclearLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnclearLog.Location = new System.Drawing.Point(3, 156);
            this.btnclearLog.Name = "btnclearLog";
            this.btnclearLog.Size = new System.Drawing.Size(75, 23);
            this.btnclearLog.TabIndex = 1;
            this.btnclearLog.Text = "Clear";
            this.btnclearLog.ToolTip = "Clear all of the entries from the log";
            this.btnclearLog.Click += new System.EventHandler(this.btnclearLog_Click);
            // 
            // treeList1
            // 
            this.treeList1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2});
            this.treeList1.Location = new System.Drawing.Point(3, 1);
            this.treeList1.Name = "treeList1";
            this.treeList1.OptionsBehavior.Editable = false;
            this.treeList1.OptionsView.ShowHorzLines = false;
            this.treeList1.OptionsView.ShowRoot = false;
            this.treeList1.OptionsView.ShowVertLines = false;
            this.treeList1.Size = new System.Drawing.Size(718, 153);
            this.treeList1.TabIndex = 0;
            this.treeList1.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.None;
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "Log";
            this.treeListColumn1.FieldName = "Log";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 1;
            this.treeListColumn1.Width = 565;
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.Caption = "Time";
            this.treeListColumn2.FieldName = "Time";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.Visible = true;
            this.treeListColumn2.VisibleIndex = 0;
            this.treeListColumn2.Width = 132;
            // 
            // _timerUI
            // 
            this._timerUI.Tick += new System.EventHandler(this._timerUI_Tick);
            // 
            // timerShutdown
            // 
            this.timerShutdown.Tick += new System.EventHandler(this.timerShutdown_Tick);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(724, 558);
            this.Controls.Add(this.splitContainerControl1);
            this.Controls.Add(this.barDockControl3);
            this.Controls.Add(this.barDockControl4);
            this.Controls.Add(this.barDockControl2);
            this.Controls.Add(this.barDockControl1);
            this.LookAndFeel.SkinName = "Dark Side";
            this.Name = "frmMain";
            this.Text = "RenlaNia";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.barManager2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ripperGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraBars.BarManager barManager2;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl3;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private DevExpress.XtraBars.BarButtonItem barButtonStart;
        private DevExpress.XtraBars.BarButtonItem barButtonItem7;
        private DevExpress.XtraBars.BarButtonItem barButtonAddNew;
        private DevExpress.XtraBars.BarButtonItem barButtonInfo;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraGrid.GridControl ripperGrid;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn colName;
        private DevExpress.XtraBars.BarButtonItem barButtonOptions;
        private DevExpress.XtraGrid.Columns.GridColumn coltype;
        private DevExpress.XtraGrid.Columns.GridColumn colStatus;
        private DevExpress.XtraGrid.Columns.GridColumn colUptime;
        private DevExpress.XtraGrid.Columns.GridColumn colBitrate;
        private DevExpress.XtraBars.BarButtonItem barButtonItem5;
        private DevExpress.XtraBars.BarButtonItem barButtonRemove;
        private DevExpress.XtraBars.BarCheckItem barCheckItem1;
        private System.Windows.Forms.Timer _timerUI;
        private DevExpress.XtraBars.BarButtonItem barButtonStartAll;
        private DevExpress.XtraEditors.SimpleButton btnclearLog;
        private DevExpress.XtraTreeList.TreeList treeList1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraEditors.SimpleButton btnCopyLog;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraBars.BarButtonItem barButtonOpenFolder;
        private DevExpress.XtraBars.BarButtonItem barButtonAddFromXML;
        private DevExpress.XtraBars.BarButtonItem barButtonStopAll;
        private DevExpress.XtraBars.BarButtonItem cmdAbout;
        private System.Windows.Forms.Timer timerShutdown;
    }
}
