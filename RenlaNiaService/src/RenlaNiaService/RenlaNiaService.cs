/*
 * Runs the saved rippers as a Windows service. OnStart opens an appending log and stops early if
 * the licence disallows service mode or a mutex of the same name already exists. Otherwise it
 * initialises the hook and strategy managers, registers OnRipperAdded, loads the rippers, then
 * opens their connection monitors and starts the rippers. OnRipperAdded pairs a ripper with a
 * monitor and sends both objects' events to Log. OnStop undoes the start only when _recording
 * shows it finished, then releases the mutex and closes the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using RenlaNia.CuttingStrategy;
using RenlaNia.Data;

namespace RenlaNia
{
  /// <summary>
  /// Records the saved rippers without a window, as the window does, behind the licence: only the
  /// Unlimited key allows service mode. Its log is RenlaNiaService.log beside the program.
  /// </summary>
  public class RenlaNiaService : ServiceBase
  {
    List<IRenlaNiaConnectionMonitor> _connectionMonitors = new List<IRenlaNiaConnectionMonitor>();
    StreamWriter _logWriter;
    Mutex _mutex;
    bool _recording;

    public RenlaNiaService()
    {
      // Must equal the name the installer registers, "RenlaNia", so that the service manager can
      // match the running service to it.
      ServiceName = "RenlaNia";
    }

    /// <summary>
    /// DebugStart and DebugStop call the protected service hooks directly, so the same start and
    /// stop path can run without the service manager.
    /// </summary>
    public void DebugStart()
    {
      OnStart(new string[0]);
    }

    public void DebugStop()
    {
      OnStop();
    }

    protected override void OnStart(string[] args)
    {
      // The second argument true opens the log in append mode, so each start adds to the file;
      // AutoFlush writes each line at once.
      _logWriter = new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RenlaNiaService.log"), true);
      _logWriter.AutoFlush = true;
      if (!License.Instance.AllowService)
      {
        Log("Only the Unlimited key allows service mode: nothing is recorded.");
        return;
      }

      bool noRunning;
      // The mutex is requested as owned; noRunning is false when the name already exists, and then
      // nothing is started and _recording stays false.
      _mutex = new Mutex(true, "RenlaNia", out noRunning);
      if (!noRunning)
      {
        Log("Another RenlaNia runs: the service and the window must not run at the same time.");
        return;
      }

      GlobalEventHooks.Init();
      CuttingStrategyManager.Initialize();
      StreamerInfoManager.SetRipperAddedDelegate(new RipperAdded(OnRipperAdded));
      StreamerInfoManager.Load();
      foreach (IRenlaNiaConnectionMonitor monitor in _connectionMonitors)
        monitor.Open();
      foreach (IRenlaNiaRipper ripper in StreamerInfoManager.Rippers)
        ripper.Start();
      _recording = true;
      Log("Service started with " + StreamerInfoManager.Rippers.Count + " ripper(s).");
    }

    protected override void OnStop()
    {
      // After either early return in OnStart, _recording is false, so only the mutex and the log
      // are closed here.
      if (_recording)
      {
        foreach (IRenlaNiaConnectionMonitor monitor in _connectionMonitors)
          monitor.Close();
        foreach (IRenlaNiaRipper ripper in StreamerInfoManager.Rippers)
          ripper.Stop();
        _recording = false;
        Log("Service stopped.");
      }
      if (_mutex != null)
        _mutex.Close();
      _logWriter.Close();
    }

    /// <summary>
    /// Gives each ripper a connection monitor and logs its events.
    /// </summary>
    void OnRipperAdded(IRenlaNiaRipper ripper)
    {
      IRenlaNiaConnectionMonitor monitor = new ConnectionMonitor.ConnectionMonitor();
      monitor.Log += delegate(object sender, string log) { Log(log); };
      monitor.Ripper = ripper;
      _connectionMonitors.Add(monitor);
      ripper.OnLog += delegate(object sender, string log) { Log(ripper.Name + " : " + log); };
      ripper.OnStateChanged += delegate(object sender, StateChangedEventArgs e) { Log(ripper.Name + " : " + e.NewState); };
      // Error lines use the name carried by the event arguments rather than ripper.Name.
      ripper.OnError += delegate(object sender, RenlaNia.Data.ErrorEventArgs e) { Log(e.Name + " | " + e.ErrorType + " | " + e.Ex.Message); };
    }

    void Log(string message)
    {
      // The lock serialises lines from the event handlers and from the service itself. Each line
      // is the local time as year.month.day hour:minute:second (24-hour), then three spaces, then
      // the message.
      lock (_logWriter)
        _logWriter.WriteLine(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss") + "   " + message);
    }
  }
}
