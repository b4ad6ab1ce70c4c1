using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Exceptions
{
    /// <summary>
    /// Writes unhandled exceptions, with their stack, to a log file named after the application;
    /// one on the UI thread is also shown to the user and the program goes on.
    /// </summary>
    public class ExceptionHandler
    {
        static string _logFile;

        public static void InitializeExceptionHandler(string applicationName)
        {
            _logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, applicationName + ".Exceptions.log");

            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            WriteToLog(e.Exception);
            MessageBox.Show(e.Exception.Message, "Unexpected error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            WriteToLog(e.ExceptionObject as Exception);
        }

        static void WriteToLog(Exception ex)
        {
            try
            {
                lock (typeof(ExceptionHandler))
                    File.AppendAllText(_logFile, DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss") + "   " + ex + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
