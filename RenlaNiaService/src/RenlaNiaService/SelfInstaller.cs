/*
 * Registers or removes the running executable as a Windows service through
 * ManagedInstallerClass.InstallHelper, which looks for RunInstaller classes in the assembly.
 * RenlaNiaServiceInstaller is that class and describes the service "RenlaNia", run as LocalSystem
 * and started automatically.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;

namespace ServiceInstaller
{
  /// <summary>
  /// Installs or uninstalls this program as a Windows service; needs Windows' service manager.
  /// </summary>
  public class SelfInstaller
  {
    static readonly string _exePath = Assembly.GetExecutingAssembly().Location;

    public static bool InstallMe()
    {
      return Run(new string[] { _exePath });
    }

    public static bool UninstallMe()
    {
      // The /u switch makes InstallHelper uninstall the assembly's services instead of installing
      // them.
      return Run(new string[] { "/u", _exePath });
    }

    static bool Run(string[] args)
    {
      try
      {
        ManagedInstallerClass.InstallHelper(args);
        return true;
      }
      catch (Exception ex)
      {
        // A failure is printed to the console and reported as false rather than thrown.
        Console.WriteLine(ex.Message);
        return false;
      }
    }
  }

  /// <summary>
  /// The RenlaNia service, run as LocalSystem and started automatically.
  /// </summary>
  [RunInstaller(true)]
  public class RenlaNiaServiceInstaller : Installer
  {
    public RenlaNiaServiceInstaller()
    {
      ServiceProcessInstaller process = new ServiceProcessInstaller();
      process.Account = ServiceAccount.LocalSystem;
      System.ServiceProcess.ServiceInstaller service = new System.ServiceProcess.ServiceInstaller();
      service.ServiceName = "RenlaNia";
      service.StartType = ServiceStartMode.Automatic;
      Installers.Add(process);
      Installers.Add(service);
    }
  }
}
