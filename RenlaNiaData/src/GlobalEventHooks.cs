/*
 * Lets plug-in assemblies in the application's base directory receive a call each time a
 * recording's duration is logged. Init scans every *.dll there. For each one, GetTypeFromAssembly
 * picks a type that has a parameterless constructor and implements IVprLogger. LoadModules creates
 * one instance of that type and subscribes a delegate that forwards to its AddToLog. FireVprLogAdd
 * then calls every subscribed logger in turn. Loggers are attached only by Init, so firing before
 * Init reaches none, and a second Init subscribes each logger again.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace RenlaNia.Data
{
    public class GlobalEventHooks
    {
        #region Static methods and events
        


        /// <summary>
        /// Process-wide and static. It stays null until LoadModules attaches a logger.
        /// </summary>
        public static event VprLogAdd OnVprLogAdd;

        /// <summary>
        /// Does nothing when there are no subscribers. A logger that throws stops the remaining
        /// loggers in the list, and the exception reaches the caller.
        /// </summary>
        public static void FireVprLogAdd(string Station, string FileName, DateTime TimeStamp, int Duration)
        {
            if (OnVprLogAdd != null)
                OnVprLogAdd(Station, FileName, TimeStamp, Duration);
        }

        public static void Init()
        {
            LoadModules();
        }

        private static Type GetTypeFromAssembly(string AssemblyFile, Type TypeToGet)
        {
            // Keeps the text after the last directory separator and drops its last four
            // characters. For example, "C:\app\Logger.dll" gives "Logger", the simple name that
            // Assembly.Load expects. The file must end in a four-character extension such as
            // ".dll".
            string AssemblyName = AssemblyFile.Substring(AssemblyFile.LastIndexOf(Path.DirectorySeparatorChar) + 1);
            AssemblyName = AssemblyName.Substring(0, AssemblyName.Length - 4) ;

            try
            {
                // Load the files as Assembly
                Assembly MyAssembly = System.Reflection.Assembly.Load(AssemblyName);

                // Returns the first matching type only; later matches in the same assembly are
                // ignored.
                foreach (Type type in MyAssembly.GetTypes())
                {
                    // Check to see if this class as a contructor with no arguments?
                    if ((type.GetConstructor(new Type[] { }) != null) && (type.GetInterface(TypeToGet.FullName) != null))
                    {

                        // This type meats are conditions, send it back to the calling code
                        return type;
                    }
                }
            }
            catch (ReflectionTypeLoadException ex)
            {
                // GetTypes throws this when some types cannot be loaded. The file path and each
                // loader message go to Trace, and the method then returns null.
                StringBuilder sb = new StringBuilder();
                sb.Append("Loading: ");
                sb.AppendLine(AssemblyFile);
                foreach (Exception exSub in ex.LoaderExceptions)
                {
                    sb.AppendLine(exSub.Message);
                }
                System.Diagnostics.Trace.WriteLine(sb.ToString());
            }
            catch (Exception)
            {
                // not a .NET assembly (a native library, for example): no logger in it
            }
            // Null means no usable logger type, and LoadModules skips the file.
            return null;
        }

        private static void LoadModules()
        {
            // Only the base directory itself is searched, not its subdirectories.
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);            
         
            // Find all the Assemblies
            FileInfo[] AssemblySearch = dir.GetFiles("*.dll");

            foreach (FileInfo file in AssemblySearch)
            {
                Type type = GetTypeFromAssembly(file.FullName, typeof(IVprLogger));
               
                if (type != null)
                {
                    // GetTypeFromAssembly already checked for a parameterless constructor, so
                    // GetConstructor finds one here.
                    IVprLogger logger = type.GetConstructor(new Type[] { }).Invoke(new object[] { }) as IVprLogger;
                    // The anonymous method captures this iteration's logger variable, so each
                    // subscription calls its own instance.
                    OnVprLogAdd += new VprLogAdd(
                        delegate(string Station, string FileName, DateTime TimeStamp, int Duration)
                        {
                            logger.AddToLog(Station, FileName, TimeStamp, Duration);
                        }
                        );
                }
            }            
        }
        #endregion
    }
}
