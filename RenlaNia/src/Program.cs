/*
 * Starts the desktop interface by preparing the theme, possibly showing a splash screen the user
 * can cancel, and then claiming a machine-wide named mutex. The main form opens only if no other
 * process already holds that mutex. Licence tiers come from a key string read from a shared file
 * when a License is constructed. Each limit property maps that exact string to a value, and any
 * other text, including an empty one, falls to the most limited tier. Saving a key writes the file
 * but does not change limits already read into an existing License.
 */
using System;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.UserSkins;
using DevExpress.XtraEditors;
using DevExpress.Skins;
using Exceptions;
using System.Threading;
using System.IO;

namespace RenlaNia
{
    static class Program
    {
        /// <summary>
        /// Kept in a static field so the mutex stays referenced, and its name stays claimed, while
        /// the main form runs.
        /// </summary>
        private static Mutex _mutex;
        [STAThread]
        static void Main()
        {
            RunGUI();
        }

        private static void RunGUI()
        {
                ExceptionHandler.InitializeExceptionHandler("RenlaNia");

                // Runs before the skin is chosen below so the bonus skins are available to pick
                // from.
                BonusSkins.Register();

                //Set the color of the Gui, until a default will be given by the settings.
                UserLookAndFeel.Default.SkinName = "Dark Side";

                Application.EnableVisualStyles();
                SkinManager.EnableFormSkins();

                // Must run before the first window, here the splash, is created.
                Application.SetCompatibleTextRenderingDefault(false);

                // Only the default tier returns 3 or less, so the splash appears exactly when the
                // key matched none of the known strings; cancelling it exits before the mutex is
                // taken.
                if (License.Instance.StreamLimit <= 3)
                {
                    using (SplashScreen splash = new SplashScreen())
                    {
                        if (splash.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                            return;
                    }
                }

                bool noRunning;

                // Requests initial ownership of the named mutex; noRunning comes back false when
                // the name already exists, meaning another process created it first.
                _mutex = new Mutex(true, "RenlaNia", out noRunning);
                if (!noRunning)
                { 
                    XtraMessageBox.Show("You shouldn't run both service and GUI at the same time, or two GUI istances",
                        "Another RenlaNia detected", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // Run the application with the main form

                Application.Run(new frmMain());
            

        }
        
    }
    class License
    {
        private string _licKey;

        private static License _instance = new License();
        internal static License Instance
        {
            get
            {
                if (_instance != null)
                    _instance = new License();
                
                return _instance;
            }

        }

        internal License()
        {
            _licKey = "";

            try
            {
                // Any failure reading the file, such as a missing file or folder, leaves the key
                // empty, which every limit property treats as the default tier: 3 streams, 2
                // hours, one stream type, no service.
                _licKey = System.IO.File.ReadAllText(LicenseFileName);
            }
            catch
            { }
        }

        internal void SaveLicense(string LicKey)
        {
            // WriteAllText does not create folders, so the RenlaNia folder is made first on a
            // fresh machine.
            if (!Directory.Exists(Path.GetDirectoryName(LicenseFileName)))
                Directory.CreateDirectory(Path.GetDirectoryName(LicenseFileName));

            File.WriteAllText(LicenseFileName, LicKey);
        }

        internal int StreamLimit
        {
            get
            {
                // Matching is exact and case sensitive, so a trailing newline kept by ReadAllText
                // sends the key to the default of 3.
                switch (_licKey)
                {
                    case "LICENSE-KEY-PLACEHOLDER-UNLIMITED":
                        return int.MaxValue;
                    case "LICENSE-KEY-PLACEHOLDER-PROFESSIONAL":
                        return 30;
                    case "LICENSE-KEY-PLACEHOLDER-STANDARD":
                        return 10;
                    default:
                        return 3;
                }
                
            }
        }
        internal int HourLimit
        {
            get
            {
                // Professional has no hour cap here, just like Unlimited; only Standard (24) and
                // the default (2) are bounded.
                switch (_licKey)
                {
                    case "LICENSE-KEY-PLACEHOLDER-UNLIMITED":
                        return int.MaxValue;
                    case "LICENSE-KEY-PLACEHOLDER-PROFESSIONAL":
                        return int.MaxValue;
                    case "LICENSE-KEY-PLACEHOLDER-STANDARD":
                        return 24;
                    default:
                        return 2;
                }
            }
        }
        internal bool MultipleStreamTypes
        {
            get
            {
                switch (_licKey)
                {
                    case "LICENSE-KEY-PLACEHOLDER-UNLIMITED":
                        return true;
                    case "LICENSE-KEY-PLACEHOLDER-PROFESSIONAL":
                        return true;
                    case "LICENSE-KEY-PLACEHOLDER-STANDARD":
                        return false;
                    default:
                        return false;
                }
            }
        }
        internal bool AllowService
        {
            get
            {
                // Only the Unlimited key allows service mode.
                switch (_licKey)
                {
                    case "LICENSE-KEY-PLACEHOLDER-UNLIMITED":
                        return true;
                    case "LICENSE-KEY-PLACEHOLDER-PROFESSIONAL":
                        return false;
                    case "LICENSE-KEY-PLACEHOLDER-STANDARD":
                        return false;
                    default:
                        return false;
                }
            }
        }

        private static string LicenseFileName
        {
            get
            {
                // Uses the all-users application data folder, so one saved key applies to every
                // Windows account on the machine.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\RenlaNia\License.dat";
            }
        }
    }
}
