using System;
using System.Windows.Forms;

namespace RenlaNia.Data
{
    public enum RenlaNiaRipperState { Idle, ShuttingDown, Connecting, Connected, Disconnect, Reconnect, Buffering, Started, Running }


    public delegate void OnMetadataChangedHandler(object sender, MetadataChangeEventArgs e);
    public delegate void OnErrorHandler(object sender,ErrorEventArgs e);
    public delegate void OnStateChangedHandler(object sender, StateChangedEventArgs e);
    public delegate void LogFunction(object sender, string log);
    public delegate void OnBitrateHandler(object sender, int[] bitrate);
    

    public interface IRenlaNiaRipper
    {
        StreamerInfo Info { get; set; }

        IRenlaNiaCuttingStrategy Strategy { get; set; }

        void Start();

        void Stop();

        RenlaNiaRipperState State { get; set; }

        string StateString { get; set; }

        bool IsStarted { get; }

        string Type { get; }

        int Bitrate { get; }

        string Name { get; }

        bool GetAvailableBitrates();

        bool MultipleBitrates { get; }

        TimeSpan Uptime { get; }
        
        event OnMetadataChangedHandler OnMetadataChanged;
        event OnErrorHandler OnError;
        event OnStateChangedHandler OnStateChanged;
        event LogFunction OnLog;
        event OnBitrateHandler OnBitrate;

        event RenlaNia.Data.ConnectionHandler Disconnected;
    }


    public delegate void RipperAdded(IRenlaNiaRipper ripper);
}
