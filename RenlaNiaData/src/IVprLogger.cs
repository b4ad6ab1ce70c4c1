/*
 * Declares a logger that takes a station, file name, timestamp and duration.
 */
using System;

namespace RenlaNia.Data
{
    public interface IVprLogger
    {
        void AddToLog(string Station, string FileName, DateTime TimeStamp, int Duration);
    }
}
