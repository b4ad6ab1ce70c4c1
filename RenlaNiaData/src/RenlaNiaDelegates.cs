/*
 * Declares callbacks for a finished copy with its length in milliseconds, for copy log messages,
 * and for timestamped entries.
 */
using System;


namespace RenlaNia.Data
{
    public delegate void OnCopyFinished(string fileName, int lengthInMiliseconds);

    public delegate void OnCopyLog(string message);

    public delegate void VprLogAdd(string Station, string FileName, DateTime TimeStamp, int Duration);
}
