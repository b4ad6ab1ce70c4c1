using System;

namespace RenlaNia.Data
{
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

        RenlaNiaRipperState State { get; }

        TimeSpan Uptime { get; }

        bool MultipleBitrates { get; }

        int Bitrate { get; }
    }
}
