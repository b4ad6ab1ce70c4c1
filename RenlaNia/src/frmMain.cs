/*
 * Runs the main window that drives every recorder: it loads the saved rippers, gives each one a
 * connection monitor and event handlers, and shows them in a multi-select grid. Toolbar commands
 * start, stop, add, inspect and remove rippers, always opening a ripper's monitor before starting
 * it and closing it before stopping it. A one-second UI timer refreshes the grid, the Start/Stop
 * caption, the Start All/Stop All buttons and the status-bar statistics. Events from rippers and
 * monitors all go through AddToLog, which moves them onto the UI thread, keeps a capped on-screen
 * log and copies each line to a file. A second timer stops every ripper once the licensed number
 * of hours has passed, then sets the next deadline.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using RenlaNia.Data;
using System.Security.Cryptography;
using Microsoft.Win32;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using System.IO;
using System.Reflection;
using RenlaNia.CuttingStrategy;
using RenlaNia.ConnectionMonitor;
using DevExpress.XtraTreeList.Nodes;
namespace RenlaNia
{
    public partial class frmMain : DevExpress.XtraEditors.XtraForm
    {
        List<string>  _logList = new List<string>();
        /// <summary>
        /// Holds one monitor per ripper, added in OnRipperAdded; GetMonitor finds a monitor by
        /// comparing its Ripper reference.
        /// </summary>
        List<IRenlaNiaConnectionMonitor>   _connectionMonitors = new List<IRenlaNiaConnectionMonitor>();
        /// <summary>
        /// Upper bound on rows kept in the on-screen log; AddToLog drops the oldest row once the
        /// count reaches it.
        /// </summary>
        int MAX_LOG_LINES = 1000;
        /// <summary>
        /// Mirrors every on-screen log line; created in frmMain_Load and closed in
        /// frmMain_FormClosed, so it is null before loading and after closing.
        /// </summary>
        StreamWriter _logWriter;
        /// <summary>
        /// Set once the window handle is destroyed, so AddToLog stops calling BeginInvoke, which
        /// needs a live handle.
        /// </summary>
        bool _noHandle;

        public frmMain()
        {
            InitializeComponent();
        }


        private void frmMain_Load(object sender, EventArgs e)
        {
            this.cmdAbout.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            timerShutdown.Interval = 1000;
            // The first recording deadline is HourLimit hours after the window loads;
            // timerShutdown_Tick checks it every second.
            _shutdownTime = DateTime.Now.AddHours(License.Instance.HourLimit);
            timerShutdown.Start();
            try
            {
                // Passing false overwrites any log file left from an earlier run instead of
                // appending to it.
                _logWriter = new StreamWriter("RenlaNia.log", false);
                GlobalEventHooks.Init();
                // The delegate is registered before Load is called, so OnRipperAdded is in place
                // for any ripper the manager reports from then on.
                StreamerInfoManager.SetRipperAddedDelegate(new RipperAdded(OnRipperAdded));
                StreamerInfoManager.Load();
                ripperGrid.DataSource = StreamerInfoManager.Rippers;
                // GridRefresh is in seconds; for example, 2 gives a 2000 ms tick.
                _timerUI.Interval = 1000 * RenlaNiaOptionsManager.Options.GridRefresh;
                _timerUI.Start();
                CuttingStrategyManager.Initialize();
                HandleDestroyed += new EventHandler(frmMain_HandleDestroyed);
          
            }
            catch(Exception ex)
            {
                // Any failure above skips the steps after it; SetFullRowSelect still runs because
                // it sits outside the try.
                XtraMessageBox.Show(ex.Message);
            }
            SetFullRowSelect(gridView1); 
        }

        void  frmMain_HandleDestroyed(object sender, EventArgs e)
        {
            // Raised by the form when its window handle goes away, which can happen while ripper
            // threads are still logging.
            _noHandle = true;
        }

        /// <summary>
        /// Wires a new ripper to the UI: it gets an opened monitor whose log goes to AddToLog, the
        /// form's five ripper handlers, and the current transfer-rate cap. The grid is then
        /// refreshed and the new row is selected and focused on its own.
        /// </summary>
        private void OnRipperAdded(IRenlaNiaRipper ripper)
        {
            IRenlaNiaConnectionMonitor monitor = new ConnectionMonitor.ConnectionMonitor();
            monitor.Open();
            monitor.Log += new LogFunction(Monitor_Log);
            monitor.Ripper = ripper;
            _connectionMonitors.Add(monitor);
            ripper.OnBitrate += new OnBitrateHandler(Ripper_OnBitrate);
            ripper.OnError += new OnErrorHandler(Ripper_OnError);
            ripper.OnLog += new LogFunction(Ripper_OnLog);            
            ripper.OnMetadataChanged += new OnMetadataChangedHandler(Ripper_OnMetadataChanged);
            ripper.OnStateChanged += new OnStateChangedHandler(Ripper_OnStateChanged);
            ripper.Info.CopyThrottling = RenlaNiaOptionsManager.Options.MaxTransferRate;
            ripperGrid.RefreshDataSource();
            int index = GetRipperIndex(ripper);
            // The data-source index is converted to a row handle because sorting or grouping in
            // the view can change the visible order.
            int rowhandle = gridView1.GetRowHandle(index);
            gridView1.ClearSelection();
            gridView1.SelectRow(rowhandle);
            gridView1.FocusedRowHandle  = rowhandle;
           
        }

        /// <summary>
        /// Scans the shared ripper list by reference and returns the position of the first match,
        /// or -1 when the ripper is absent.
        /// </summary>
        private int GetRipperIndex(IRenlaNiaRipper ripper)
        {
            int counter = 0;
            foreach (IRenlaNiaRipper r  in StreamerInfoManager.Rippers)
            {
                if (r == ripper)
                    return counter;
                counter++;
            }
            return -1;
        }

        void Monitor_Log(object sender, string log)
        {
            AddToLog(log);
        }

        void Ripper_OnStateChanged(object sender, StateChangedEventArgs e)
        {
            AddToLog(((IRenlaNiaRipper)sender).Name + " : " +  e.NewState.ToString());
        }

        void Ripper_OnMetadataChanged(object sender, MetadataChangeEventArgs e)
        {
            
        }

        void Ripper_OnLog(object sender,string log)
        {
            AddToLog(((IRenlaNiaRipper)sender).Name + " : " + log);
        }

        void Ripper_OnError(object sender, RenlaNia.Data.ErrorEventArgs e)
        {
            // Produces a line such as "name | time | ErrorType | message", using the name carried
            // in the event args rather than the sender.
            AddToLog(e.Name + " | " + DateTime.Now.ToString() + " | " + e.ErrorType.ToString() + " | " + e.Ex.Message);
        }

        void Ripper_OnBitrate(object sender, int[] bitrate)
        {
           
        }

        private void barButtonStart_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The direction comes from the button caption, which _timerUI_Tick and
            // gridView1_SelectionChanged keep up to date for the current selection.
            bool start = barButtonStart.Caption == "Start";
            foreach (IRenlaNiaRipper ripper in GetSelectedRippers())
            {
                IRenlaNiaConnectionMonitor monitor = GetMonitor(ripper);
                if (start)
                {
                    // Only idle rippers are started; the monitor is opened first so it is running
                    // before the ripper connects.
                    if (!ripper.IsStarted)
                    {
                        if(monitor != null)
                            monitor.Open();
                        ripper.Start();
                    }
                }
                else
                {
                    // A ripper whose state text begins with "Retrying" also counts as running, so
                    // it can be stopped while it is not yet started.
                    if (ripper.IsStarted || ripper.StateString.StartsWith("Retrying"))
                    {
                        if (monitor != null)
                            monitor.Close();
                        ripper.Stop();
                    }
                }
            }
        }


        private void barCheckStartAll_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
        }


        private void barButtonStartAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            AddToLog("Start ALL button");
            if (StreamerInfoManager.Rippers.Count == 0)
                return;
            try
            {
                // Starts every ripper that is not already started; an exception ends the loop and
                // is written to the log.
                foreach (IRenlaNiaRipper ripper in StreamerInfoManager.Rippers)
                {
                    IRenlaNiaConnectionMonitor monitor = GetMonitor(ripper);
                    if (!ripper.IsStarted)
                    {
                        if (monitor != null)
                            monitor.Open();
                        ripper.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                AddToLog(ex.Message);
            }
        }


        /// <summary>
        /// Closes each monitor and then stops its ripper, whatever its state; an exception ends the
        /// loop quietly. The Stop All button and the license deadline timer both use it.
        /// </summary>
        private void StopAll()
        {
            try
            {
                foreach (IRenlaNiaRipper ripper in StreamerInfoManager.Rippers)
                {
                    IRenlaNiaConnectionMonitor monitor = GetMonitor(ripper);
                    if (monitor != null)
                        monitor.Close();
                    ripper.Stop();
                }
            }
            catch (Exception) { }
        }

        private void barButtonStopAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            StopAll();
        }

        private void barButtonAddNew_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // When the license stream limit has been reached, the command returns with no message.
            if (StreamerInfoManager.Rippers.Count >= License.Instance.StreamLimit)
                return;
            try
            {
                frmAddchannel frm = new frmAddchannel();
                frm.ShowDialog();
                frm.Dispose();
                frm = null;
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            
        }

        private void barButtonInfo_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (GetSelectedRippers().Count == 0)
                return;
            // With several rows selected, only the first selected ripper is shown.
            frmChannelInfo frm = new frmChannelInfo(GetSelectedRippers()[0]);
            frm.ShowDialog();
            frm.Dispose();
            frm = null;
        }

        private void barButtonOptions_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                frmOptions frm = new frmOptions();
                frm.ShowDialog();
                frm.Dispose();
                frm = null;
                // After the dialog closes, the new transfer cap is pushed to every existing
                // ripper, matching what OnRipperAdded does for new ones.
                foreach (IRenlaNiaRipper ripper in StreamerInfoManager.Rippers)
                {
                    ripper.Info.CopyThrottling = RenlaNiaOptionsManager.Options.MaxTransferRate;
                }
                // Restarting the timer applies the new refresh period; a GridRefresh below 1 makes
                // the Interval setter throw, and the catch reports it.
                _timerUI.Stop();
                _timerUI.Interval = RenlaNiaOptionsManager.Options.GridRefresh * 1000;
                _timerUI.Start();
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message);
            }
        }

        private void gridView1_RowClick(object sender, RowClickEventArgs e)
        {
            // Only a double click opens the info dialog; single clicks just change the selection.
            if (e.Clicks == 2)
            {
                List<IRenlaNiaRipper> rippers = GetSelectedRippers();
                if (rippers.Count > 0)
                {
                    IRenlaNiaRipper selectedRipper = rippers[0];
                    frmChannelInfo frm = new frmChannelInfo(selectedRipper);
                    frm.ShowDialog();
                    frm.Dispose();
                    frm = null;
                }
            }
        }

        private void barButtonRemove_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The second button, No, is the default, so pressing Enter cancels the removal.
            DialogResult ret = XtraMessageBox.Show("Are you sure you want to remove selected ripper(s)?", "RenlaNia", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (ret == DialogResult.No)
                return;
            foreach (IRenlaNiaRipper ripper in GetSelectedRippers())
            {
                if (StreamerInfoManager.Rippers.Contains(ripper))
                {
                    // Removing a freshly created delegate works because delegates are equal when
                    // they share target and method.
                    ripper.OnBitrate -= new OnBitrateHandler(Ripper_OnBitrate);
                    ripper.OnError -= new OnErrorHandler(Ripper_OnError);
                    ripper.OnLog -= new LogFunction(Ripper_OnLog);
                    ripper.OnMetadataChanged -= new OnMetadataChangedHandler(Ripper_OnMetadataChanged);
                    ripper.OnStateChanged -= new OnStateChangedHandler(Ripper_OnStateChanged);
                    ripper.Stop();
                    // The ripper leaves the shared list before its monitor is looked up, because
                    // GetMonitor searches only _connectionMonitors, not the ripper list.
                    lock (StreamerInfoManager.Rippers)
                        StreamerInfoManager.Rippers.Remove(ripper);
                    IRenlaNiaConnectionMonitor monitor = GetMonitor(ripper);
                    if (monitor != null)
                    {
                        monitor.Close();
                        _connectionMonitors.Remove(monitor);
                    }
                }
                // Saving and refreshing run once for each selected ripper, including one no longer
                // in the list.
                StreamerInfoManager.Save();
                ripperGrid.RefreshDataSource();
            }
        }

        /// <summary>
        /// Turns the selected row handles into ripper objects from the grid's data source, in the
        /// order the grid reports them.
        /// </summary>
        private List<IRenlaNiaRipper> GetSelectedRippers()
        {
            List<IRenlaNiaRipper> retvalue = new List<IRenlaNiaRipper>();
            foreach (int row in gridView1.GetSelectedRows())
            {
                retvalue.Add((IRenlaNiaRipper)gridView1.GetRow(row));
            }
            return retvalue;
        }

        private IRenlaNiaConnectionMonitor GetMonitor(IRenlaNiaRipper ripper)
        {
            foreach (IRenlaNiaConnectionMonitor monitor in _connectionMonitors)
            {
                if (monitor.Ripper == ripper)
                    return monitor;
            }
            return null;
        }

        private void gridView1_RowCountChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Can be called from any thread: off the UI thread it queues itself through BeginInvoke
        /// and returns at once. On the UI thread it appends a time-stamped row, trims the oldest
        /// row at the cap, scrolls to the end and writes the same text to the file. All exceptions
        /// are swallowed.
        /// </summary>
        private void AddToLog(string message)
        {
            try
            {
                if (_noHandle)
                    return;
                if (InvokeRequired)
                {
                    BeginInvoke(new AddtoLogDelegate(this.AddToLog), new object[] { message });
                 
                }
                else
                {
                    // The check runs before each append, so the list never holds more than
                    // MAX_LOG_LINES rows.
                    if (treeList1.Nodes.Count >= MAX_LOG_LINES)
                    {
                        treeList1.Nodes.RemoveAt(0);
                    }

                    TreeListNode node = treeList1.AppendNode(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss"), -1);
                    node.SetValue("Time", DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss"));
                    node.SetValue("Log", string.Format("{0}", message));

                    //set node position to last
                    treeList1.MoveLast();
                    


                    if (_logWriter != null)
                    {
                        // Written as time, three spaces, then the message, for example "2000.01.01
                        // 12:00:00   name : Started".
                        _logWriter.WriteLine(node.GetValue("Time").ToString() + "   " + node.GetValue("Log").ToString());
                    }
                }
            }
            catch (Exception) { }
        }

        delegate void AddtoLogDelegate(string message);

        /// <summary>
        /// Each tick refreshes the grid and recalculates the Start/Stop caption: it reads "Start"
        /// when nothing is selected or any selected ripper is neither started nor retrying,
        /// otherwise "Stop". It then updates the Start All/Stop All buttons and the status-bar
        /// statistics.
        /// </summary>
        private void _timerUI_Tick(object sender, EventArgs e)
        {
            ripperGrid.RefreshDataSource();
            ripperGrid.Refresh();
            bool idleFound = false;
            foreach (IRenlaNiaRipper ripper in GetSelectedRippers())
            {
                if (ripper != null)
                {
                    if ((!ripper.IsStarted) && (!ripper.StateString.StartsWith("Retrying")))
                    {
                        idleFound = true;
                        break;
                    }
                }
            }
            if (GetSelectedRippers().Count == 0)
                idleFound = true;
            if (idleFound)
            {
                barButtonStart.Caption = "Start";
            }
            else
            {
                barButtonStart.Caption = "Stop";
            }
            HandleRippersStatuses();
            CalculateStatistics();
        }

        /// <summary>
        /// Enables Start All when any ripper is idle and Stop All when any is started or retrying;
        /// an empty list disables both.
        /// </summary>
        private void HandleRippersStatuses()
        {
            bool startReq = false;
            bool stopReq = false;
            foreach(IRenlaNiaRipper r in StreamerInfoManager.Rippers)
            {
                if((!r.IsStarted)&&(!r.StateString.StartsWith("Retrying")))
                {
                    startReq = true;
                }
                else
                    stopReq = true;
            }
            barButtonStartAll.Enabled = startReq;
            barButtonStopAll.Enabled = stopReq;
        }

        /// <summary>
        /// Totals the bitrate and counts of running and retrying rippers. Free space is read from
        /// the root drive of each started ripper's output folder, so the value left at the end
        /// comes from the last started ripper in the list.
        /// </summary>
        private void CalculateStatistics()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(CalculateStatistics));
                return;
            }
            int bitrate = 0;
            long freespace = 0;
            
            int running = 0;
            int retrying = 0;
            foreach (IRenlaNiaRipper r in StreamerInfoManager.Rippers)
            {
                if (r.State == RenlaNiaRipperState.Started)
                {
                    running++;
                    bitrate += r.Bitrate;
                    
                    DirectoryInfo dirInfo = new DirectoryInfo(r.Info.OutputDirectory);
                    DriveInfo driveInfo = new DriveInfo(dirInfo.Root.FullName);
                    // Bytes are divided by 1024 twice, giving whole megabytes.
                    freespace=(driveInfo.AvailableFreeSpace/1024/1024);
                }
                else
                    if (r.StateString.StartsWith("Retrying"))
                    {
                        retrying++;
                    }

                        
            }
            
            // Bitrate is divided by 8, multiplied by the 86400 seconds in a day, then divided by
            // 1024; for example, 128 gives 16 * 86400 / 1024 = 1350.
            int dailyConsumption = (((bitrate/8) * 60 * 60 * 24) / 1024);

            string daysLeft = string.Empty;
            // Integer division makes any total bitrate below 8 count as zero, which shows
            // "infinite" days.
            if (bitrate / 8 != 0)
                daysLeft = ((freespace * 1024) / (bitrate / 8) / 60 / 60 / 24).ToString();
            else
                daysLeft = "infinite";
                barStaticItem1.Caption = "Bitrate: " + bitrate.ToString() + " KB/s" + "\t\t" + "Disk left: " + freespace + " MB" + "\t\t" + "Daily consumption: " + dailyConsumption.ToString() + " MB" + "\t\t" + "Days left: " + daysLeft + "\t\tStreams: " + StreamerInfoManager.Rippers.Count.ToString() + "\t\tRunning: " + running.ToString() + "\t\tRetrying: " + retrying.ToString();

            
        }

        /// <summary>
        /// Same caption rule as the UI timer, except that a retrying ripper counts as idle here and
        /// an empty selection gives "Stop" until the next tick.
        /// </summary>
        private void gridView1_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            bool idleFound = false;
            foreach (IRenlaNiaRipper ripper in GetSelectedRippers())
            {
                if (ripper != null)
                {
                    if (!ripper.IsStarted)
                    {
                        idleFound = true;
                    }
                }
            }
            if (idleFound)
            {
                barButtonStart.Caption = "Start";
            }
            else
            {
                barButtonStart.Caption = "Stop";
            }
        }


        private void gridView1_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
        }

        private void ripperGrid_Load(object sender, EventArgs e)
        {
            // Uptime values are formatted by TimeSpanFormat, which receives "TS" as its format
            // string.
            colUptime.DisplayFormat.Format = new TimeSpanFormat();
            colUptime.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            colUptime.DisplayFormat.FormatString = "TS";            
        }


        /// <summary>
        /// On close, rippers are stopped before monitors are closed, and the log writer is closed
        /// so buffered lines reach the file.
        /// </summary>
        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            foreach (IRenlaNiaRipper ripper in StreamerInfoManager.Rippers)
                ripper.Stop();
            foreach (IRenlaNiaConnectionMonitor monitor in _connectionMonitors)
                monitor.Close();
            _connectionMonitors.Clear();
            if (_logWriter != null)
            {
                _logWriter.Close();
                _logWriter.Dispose();
                _logWriter = null;
            }
        }

        private void btnclearLog_Click(object sender, EventArgs e)
        {
            treeList1.Nodes.Clear();
        }

        /// <summary>
        /// Builds one "time&gt;&gt; message" line per log row, ending each with a line feed; the
        /// clipboard is touched only when there is at least one row.
        /// </summary>
        private void btnCopyLog_Click(object sender, EventArgs e)
        {
            string text = string.Empty;
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode treeNode in treeList1.Nodes)
            {
                text += treeNode.GetDisplayText("Time") + ">> "+ treeNode.GetDisplayText("Log") + "\n";
            }
            if (text != string.Empty)
            {
                Clipboard.Clear();
                Clipboard.SetText(text, TextDataFormat.UnicodeText);
            }
        }

        /// <summary>
        /// Opens Explorer on the first selected ripper's output folder and does nothing when that
        /// folder is empty.
        /// </summary>
        private void barButtonOpenFolder_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (GetSelectedRippers().Count > 0)
            {
                IRenlaNiaRipper ripper = GetSelectedRippers()[0];
                if (!string.IsNullOrEmpty(ripper.Info.OutputDirectory))
                    System.Diagnostics.Process.Start("explorer.exe", ripper.Info.OutputDirectory);
            }
        }

        private void barButtonAddFromXML_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (StreamerInfoManager.Rippers.Count >= License.Instance.StreamLimit)
                return;
            frmAddFromXML frm = new frmAddFromXML();
            frm.ShowDialog();
            frm.Dispose();
            frm = null;
        }


        /// <summary>
        /// Static so it can be applied to any GridView; it highlights the focused row as a whole
        /// and draws no focus box around single cells.
        /// </summary>
        public static void SetFullRowSelect(GridView View)
        {
            View.OptionsSelection.EnableAppearanceFocusedRow = true;
            View.OptionsSelection.InvertSelection = false;
            View.OptionsSelection.EnableAppearanceFocusedCell = false;
            View.FocusRectStyle = DrawFocusRectStyle.RowFocus;
        }

        private void cmdAbout_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            using (frmAbout dlg = new frmAbout())
            {
                dlg.ShowDialog();
            }
        }


        DateTime _shutdownTime;
        /// <summary>
        /// Ticks every second; after the deadline passes it stops every ripper and sets the next
        /// deadline HourLimit hours from now. Nothing here starts the rippers again.
        /// </summary>
        private void timerShutdown_Tick(object sender, EventArgs e)
        {

            if (DateTime.Now > _shutdownTime)
            {
                StopAll();
                _shutdownTime = DateTime.Now.AddHours(License.Instance.HourLimit);
           }

        }
    }
}
