/*
 * Base class for rippers. Subclasses implement Start, Stop, GetAvailableBitrates and GetBitrate.
 * This class holds the StreamerInfo settings, the state and the events with their Fire helpers.
 * When a subclass finishes a file it calls CopyFiles. CopyFiles queues a move in RenlaNiaCopy with
 * FireOnLog and WriteDurationEntry as callbacks, then starts a background cleanup of old archive
 * files. WriteDurationEntry runs on the copy thread after a successful move. It appends the file
 * name and duration to durations.vpr in the output directory and raises
 * GlobalEventHooks.FireVprLogAdd.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

namespace RenlaNia.Data
{
    public abstract class RenlaNiaRipperBase : IRenlaNiaRipper
    {                                       
        #region Constructor

        protected RenlaNiaRipperBase()
        {
        }

        #endregion
 
        #region Public methods

        public abstract void Start();

        public abstract void Stop();

        public abstract bool GetAvailableBitrates();

        /// <summary>
        /// describe the cutting strategy
        /// </summary>
        public IRenlaNiaCuttingStrategy Strategy 
        {
            get { return _cuttingStrategy; }
            set { _cuttingStrategy = value; }
        }

        public bool IsStarted
        {
            // True for any state whose numeric value is greater than Stopped.
            get { return _ripperState > RenlaNiaRipperState.Stopped; }
        }

        public virtual string Type
        {
            get { return String.Empty; }
        }

        public StreamerInfo Info
        {
            get { return _info; }
            set { _info = value; }
        }

        public int Bitrate
        {
            // Calls the subclass's GetBitrate on every read; nothing is cached here.
            get { return GetBitrate(); }
        }

        public string Name
        {
            get { return _info.Name; }
        }

        public bool MultipleBitrates
        {
            get { return _multipleBitrates; }
        }

        public TimeSpan Uptime
        {
            get
            {
                // MinValue marks a ripper that was never started, which reports zero uptime.
                // Subclasses set _timeStarted.
                if (_timeStarted == DateTime.MinValue)
                    return TimeSpan.Zero;

                return DateTime.Now.Subtract(_timeStarted);
            }
        }

        public string StateString
        {
            get
            {
                // A non-empty override text wins over the enum name; setting an empty string
                // brings the enum name back.
                if (!String.IsNullOrEmpty(_stateString))
                    return _stateString;

                return _ripperState.ToString();
            }
            set { _stateString = value; }
        }

        #endregion

        #region Protected methods
                       
        /// <summary>
        /// Each Fire helper runs its handlers on the calling thread and does nothing when there are
        /// none. The helpers read the event fields without the lock the accessors take.
        /// </summary>
        protected void FireOnMetadataChanged(MetadataChangeEventArgs args)
        {
            if (_onMetadataChanged != null) 
                _onMetadataChanged(this, args);
        }      

        protected void FireOnError(ErrorEventArgs args)
        {
            if (_onError != null)
                _onError(this, args);
        }        

        protected void FireOnStateChanged(StateChangedEventArgs args)
        {
            if (_onStateChanged != null)
                _onStateChanged(this, args);
        }

        protected void FireOnLog(string message)
        {
            if (_onLog != null)
                _onLog(this, message);
        }

        protected void FireOnBitrate(int[] bitrate)
        {
            if (_onBitrate != null) 
                _onBitrate(this, bitrate);
        }

        protected void FireOnDisconnected(ConnectionEventArgs args)
        {
            if (_disconnected != null)
                _disconnected(this, args);
        }
      
       

        /// <summary>
        /// Raises the same Disconnected event as FireOnDisconnected.
        /// </summary>
        protected void FireOnDisconnectedInvoked(ConnectionEventArgs args)
        {
            if (_disconnected != null)
                _disconnected(this, args);
        }

        protected abstract int GetBitrate();

        /// <summary>
        /// Called when a subclass has finished a file. The source must carry the timestamp that
        /// GetDateTime reads, because WriteDurationEntry parses the destination name the same way.
        /// </summary>
        protected void CopyFiles(string sourceFile, string destFile, int miliSeconds)
        {
            // already queued
            if (RenlaNiaCopy.FileExists(sourceFile))
                return;

            CopyFilesParam param = new CopyFilesParam();

            param.SourceFile = sourceFile;
            param.DestFile = destFile;
            // Each queued item keeps this ripper's throttling and callbacks, so log messages and
            // duration entries come back to this instance.
            param.CopyThrottling = _info.CopyThrottling;
            param._copyLog = new OnCopyLog(FireOnLog);
            param._copyFinished = new OnCopyFinished(WriteDurationEntry);
            param.MiliSeconds = miliSeconds;

            RenlaNiaCopy.AddNew(param);

            // The archive cleanup runs once per queued file, on its own thread.
            DeleteOldFiles();
        }

        protected void CreateDurationsFile()
        {
            // Changes the stored OutputDirectory for good, and the changed value is saved with the
            // ripper's settings.
            if (!_info.OutputDirectory.EndsWith("\\"))
                _info.OutputDirectory += "\\";

            if (!Directory.Exists(_info.OutputDirectory))
                Directory.CreateDirectory(_info.OutputDirectory);

            string durationsFile = GetDurationsFile();
            _fileNr = 0;

            if (File.Exists(durationsFile))
            {
                // find the next file number
                StreamReader reader = new StreamReader(durationsFile);
                while (reader.Peek() != -1)
                {
                    string line = reader.ReadLine();
                    int nr;

                    // Each line must be at least five characters long, or Substring throws. The
                    // highest leading number wins, so lines starting with 00007 and 00012 give
                    // _fileNr 13.
                    if (int.TryParse(line.Substring(0, 5), out nr) && _fileNr < nr + 1)
                        _fileNr = nr + 1;
                }
                reader.Close();
                reader.Dispose();
                reader = null;
            }

            // Opened for appending; the stream stays in _durationsStream until someone closes it.
            _durationsStream = new StreamWriter(durationsFile, true);
        }

        protected string GetDurationsFile()
        {
            // Joins by plain concatenation, so it relies on the trailing backslash that
            // CreateDurationsFile adds.
            return _info.OutputDirectory + "durations.vpr";
        }

        /// <summary>
        /// Each call starts a new thread. That thread deletes files in the output directory whose
        /// name timestamp is more than ArchiveLifeTime days old. With 30, a file stamped 31 days
        /// ago is deleted. Names without a valid stamp, such as durations.vpr, make GetDateTime
        /// throw and are skipped by the inner catch.
        /// </summary>
        protected void DeleteOldFiles()
        {
            // never do this on the ripping thread
            Thread deleteThread = new Thread(delegate()
            {
                try
                {
                    if (!Directory.Exists(Info.OutputDirectory))
                        return;

                    string[] files = Directory.GetFiles(Info.OutputDirectory);
                    DateTime fileDate;

                    foreach (string file in files)
                    {
                        try
                        {
                            fileDate = GetDateTime(file);

                            // An ArchiveLifeTime of 0 keeps every file.
                            if (Info.ArchiveLifeTime != 0)
                            {
                                if (DateTime.Now.Subtract(fileDate).TotalDays > Info.ArchiveLifeTime)
                                {
                                    File.Delete(file);
                                    FireOnLog(String.Format("File {0} deleted from archive.", file));
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
            deleteThread.Start();
        }

        /// <summary>
        /// If no stream is open, one is opened, written and closed again. A stream a subclass keeps
        /// open is left open.
        /// </summary>
        protected void WriteDurationEntry(string fileName, int lengthInMiliseconds)
        {
            bool closeAfterWrite = false;

            if (_durationsStream == null)
            {
                CreateDurationsFile();
                closeAfterWrite = true;
            }

            // The line is the name, a comma and five spaces, then the milliseconds. Flush puts it
            // on disk at once.
            _durationsStream.WriteLine(fileName + ",     " + lengthInMiliseconds.ToString());
            _durationsStream.Flush();

            // fileName must contain the timestamp; otherwise GetDateTime throws after the line has
            // been written and before the hook fires.
            GlobalEventHooks.FireVprLogAdd(_info.Name, fileName, GetDateTime(fileName), lengthInMiliseconds);

            if (closeAfterWrite && _durationsStream != null)
            {
                _durationsStream.Close();
                _durationsStream.Dispose();
                _durationsStream = null;
            }
        }

        #endregion

        #region Private methods

        private static DateTime GetDateTime(string file)
        {
            // Takes the fourteen characters after the first six and reads them as year (4 digits),
            // then month, day, hour, minute and second (2 each). Non-digits or out-of-range parts
            // make int.Parse or the DateTime constructor throw.
            string stamp = Path.GetFileName(file).Substring(6, 14);

            DateTime dateTime = new DateTime(
                int.Parse(stamp.Substring(0, 4)),
                int.Parse(stamp.Substring(4, 2)),
                int.Parse(stamp.Substring(6, 2)),
                int.Parse(stamp.Substring(8, 2)),
                int.Parse(stamp.Substring(10, 2)),
                int.Parse(stamp.Substring(12, 2)));

            return dateTime;
        }

        #endregion

        #region Protected fields - inherited

        protected IRenlaNiaCuttingStrategy _cuttingStrategy = null;        
        protected RenlaNiaRipperState _ripperState;
        protected int _bitrate = -1;
        protected bool _multipleBitrates = false;
        protected StreamWriter _durationsStream;
        /// <summary>
        /// Next file number, derived from durations.vpr by CreateDurationsFile.
        /// </summary>
        protected int _fileNr;
        
        protected StreamerInfo _info = new StreamerInfo();
        protected DateTime _timeStarted = DateTime.MinValue;
        protected string _stateString = String.Empty;
        #endregion
        #region Implementation of events
        /// <summary>
        /// Each public event has explicit accessors marked Synchronized, so adding and removing
        /// handlers locks this instance.
        /// </summary>
        private event OnMetadataChangedHandler _onMetadataChanged;
        public event OnMetadataChangedHandler OnMetadataChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _onMetadataChanged += value;
            }
             [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _onMetadataChanged -= value;
            }
        }


        private event OnErrorHandler _onError;
        public event OnErrorHandler OnError
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
             {
                 _onError += value;
              }
             [MethodImpl(MethodImplOptions.Synchronized)]
             remove
             {
                 _onError -= value;
              }        
        }

        private event OnStateChangedHandler _onStateChanged;
        public event OnStateChangedHandler OnStateChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _onStateChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _onStateChanged -= value;
            }
        }

        private event LogFunction _onLog;
        public event LogFunction OnLog
        {
             [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _onLog += value;
            }
              [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _onLog -= value;
            }
        }

        private event OnBitrateHandler _onBitrate;
        public event OnBitrateHandler OnBitrate
        {
              [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _onBitrate += value;
              }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
              {
                _onBitrate -= value;
              }        
        }

        private event ConnectionHandler _disconnected;
        public event ConnectionHandler Disconnected
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _disconnected += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
              {
                _disconnected -= value;
              }
        }

        #endregion

        #region IRenlaNiaRipper Members


        /// <summary>
        /// Setting State does not raise OnStateChanged.
        /// </summary>
        public RenlaNiaRipperState State
        {
            get
            {
                return _ripperState;
            }
            set
            {
                _ripperState = value;
            }
        }

        #endregion
    }
}
