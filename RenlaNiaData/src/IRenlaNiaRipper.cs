/*
 * Defines what the UI needs from any ripper: its states, the events it raises for metadata,
 * errors, state, log text, bitrates and disconnection, Start and Stop, and status such as name,
 * type, bitrate and uptime. RipperAdded announces a new ripper.
 */
using System;

namespace RenlaNia.Data
{
    // Stopped and Disconnected are Idle; Playing (Shoutcast), Streaming (Wma) and Ripping (Wmv) are Started.
    public enum RenlaNiaRipperState { Idle, ShuttingDown, Connecting, Connected, Disconnect, Reconnect, Buffering, Started, Running,
        /// <summary>
        /// Member order is relied on: Wmv2.GetBitrate treats Buffering and every later member as
        /// live, so a new state must be placed with that in mind.
        /// </summary>
        Disposed, Dead, ConnectingDone, ReadyForPlaying, Opened,
        /// <summary>
        /// Because these share values, State == Stopped holds for any Idle ripper, a switch cannot
        /// list an alias beside its base, and ToString may print either name.
        /// </summary>
        Stopped = Idle, Disconnected = Idle, Playing = Started, Streaming = Started, Ripping = Started }


    public delegate void OnMetadataChangedHandler(object sender, MetadataChangeEventArgs e);
    public delegate void OnErrorHandler(object sender,ErrorEventArgs e);
    public delegate void OnStateChangedHandler(object sender, StateChangedEventArgs e);
    public delegate void LogFunction(object sender, string log);
    public delegate void OnBitrateHandler(object sender, int[] bitrate);
    

    public interface IRenlaNiaRipper
    {
        #region Public fields
        event OnMetadataChangedHandler OnMetadataChanged;

        event OnErrorHandler OnError;

        event OnStateChangedHandler OnStateChanged;

        event LogFunction OnLog;

        event OnBitrateHandler OnBitrate;

        event ConnectionHandler Disconnected;

        /// <summary>
        /// describe the cutting strategy
        /// </summary>
        IRenlaNiaCuttingStrategy Strategy { get;set; }

        bool GetAvailableBitrates();
        #endregion

        #region Start/Stop

        void Start();

        void Stop();
        #endregion

        /// <summary>
        /// retireve state
        /// </summary>
        bool IsStarted { get; }

        string Type { get; }                

        string StateString { get; set; }

        string Name { get; }

        StreamerInfo Info { get; set; }

        RenlaNiaRipperState State { get; set; }

        TimeSpan Uptime { get; }

        bool MultipleBitrates { get; }

        int Bitrate { get; }
    }


    public delegate void RipperAdded(IRenlaNiaRipper ripper);
}
