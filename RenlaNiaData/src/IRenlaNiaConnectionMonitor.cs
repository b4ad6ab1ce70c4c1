/*
 * Declares an Open/Close connection monitor bound to a ripper that raises Log events.
 */
namespace RenlaNia.Data
{
    public interface IRenlaNiaConnectionMonitor
    {
        IRenlaNiaRipper Ripper { get; set; }

        void Close();

        void Open();

        event RenlaNia.Data.LogFunction Log;
    }
}
