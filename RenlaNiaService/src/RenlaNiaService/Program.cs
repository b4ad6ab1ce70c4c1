/*
 * Runs the service under the service control manager, or, given one command prefixed with a dash
 * or slash, runs it interactively for debugging, installs it or uninstalls it. Command names are
 * matched case-insensitively.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;

namespace RenlaNiaService
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    static void Main(string[] args)
    {
      // provide some global exception handler
      Exceptions.ExceptionHandler.InitializeExceptionHandler("RenlaNia");

      // Only the form's click handler sets this, and the polling loop below reads it.
      bool stop = false;
      // if an argument is given, handle it as a command
      if ((args != null) && (args.Length == 1) && (args[0].Length > 1))
      {
        char startChar = args[0][0];
        // A single unprefixed argument reaches no branch, so Main returns without doing anything.
        if ((startChar == '-') || (startChar == '/'))
        {
          string arg = args[0].Substring(1).ToLower();
          switch (arg)
          {
            case "run":
              {
                RenlaNia.RenlaNiaService DebugService = new RenlaNia.RenlaNiaService();
                DebugService.DebugStart();
                Form stopform = new Form();
                stopform.Click += (o, e) => { stop = true; };
                stopform.Text = "click form to stop";
                stopform.Show();
                // DoEvents pumps window messages every 500 ms so the click can be handled on this
                // thread. Without it, stop never becomes true.
                while (!stop)
                {
                  Application.DoEvents();
                  Thread.Sleep(500);
                }// while             
                stopform.Close();
                DebugService.DebugStop();
              }
              break;

            case "install":
            case "i":
              {
                ServiceInstaller.SelfInstaller.InstallMe();
              }
              break;

            case "uninstall":
            case "u":
              {
                ServiceInstaller.SelfInstaller.UninstallMe();
              }
              break;

            // An unknown prefixed command, such as /x, starts the service as if no argument had
            // been given.
            default:
              {
                RenlaNia.RenlaNiaService ServiceInstance = new RenlaNia.RenlaNiaService();
                ServiceBase.Run(ServiceInstance);
              }
              break;
          }// switch
        }// if
      }
      else
      {
        RenlaNia.RenlaNiaService ServiceInstance = new RenlaNia.RenlaNiaService();
        ServiceBase.Run(ServiceInstance);
      }// if
    }// method
  }// class
}
