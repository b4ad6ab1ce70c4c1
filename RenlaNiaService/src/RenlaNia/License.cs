/*
 * Reads a license key from a file under the machine-wide application data folder and maps it to
 * usage limits. The constructor loads the key, and each limit property switches on it. SaveLicense
 * writes a new key to the same path, so only a License constructed afterwards reads it.
 */
using System;

namespace RenlaNia
{
  class License
  {
    private static License _instance = new License();

    internal static License Instance
    {
      get
      {
        if (_instance != null)
        {
          _instance = new License();
        }
        return _instance;
      }
    }

    string _licKey;

    internal License()
    {
      // Starts empty so that a missing or unreadable file gives a key that matches no case, which
      // yields the default limits. The empty catch swallows every read exception.
      _licKey = "";
      try
      {
        _licKey = System.IO.File.ReadAllText(LicenseFileName);
      }
      catch
      {
      }
    }

    static string LicenseFileName
    {
      get
      {
        // Reading and saving both build their path here, so they always use the same file.
        return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\RenlaNia\License.dat";
      }
    }

    internal void SaveLicense(string LicKey)
    {
      // WriteAllText does not create missing folders and would throw, so the folder is created
      // first.
      if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(LicenseFileName)))
      {
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(LicenseFileName));
      }
      System.IO.File.WriteAllText(LicenseFileName, LicKey);
    }

    internal int StreamLimit
    {
      get
      {
        // The match is exact and case-sensitive on the whole file text, so a trailing newline or
        // space in the file falls through to the default case.
        switch (_licKey)
        {
          case "LICENSE-KEY-UNLIMITED":
            return Int32.MaxValue;
          case "LICENSE-KEY-PROFESSIONAL":
            return 30;
          case "LICENSE-KEY-STANDARD":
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
        switch (_licKey)
        {
          case "LICENSE-KEY-UNLIMITED":
            return Int32.MaxValue;
          case "LICENSE-KEY-PROFESSIONAL":
            return Int32.MaxValue;
          case "LICENSE-KEY-STANDARD":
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
          case "LICENSE-KEY-UNLIMITED":
            return true;
          case "LICENSE-KEY-PROFESSIONAL":
            return true;
          case "LICENSE-KEY-STANDARD":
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
        switch (_licKey)
        {
          case "LICENSE-KEY-UNLIMITED":
            return true;
          case "LICENSE-KEY-PROFESSIONAL":
            return false;
          case "LICENSE-KEY-STANDARD":
            return false;
          default:
            return false;
        }
      }
    }
  }
}
