/*
 * Records a Windows Media stream into .wmv files by acting as the reader's callback object. Start
 * launches ThreadFunction, whose OpenInput opens the URL, asks for raw stream samples and starts
 * reading. OnStatus then moves the state through Connected and Buffering, and OnStreamSample sets
 * Ripping and passes each sample unchanged to a writer built from the input profile, starting a
 * new file at the next clean point when the cutting strategy asks. Stop, stream errors and
 * rebuffering all end in StopInternal and InternalStop, which close reader and writer, move or log
 * the finished file and raise either Disconnected or a state change. GetAvailableBitrates uses a
 * separate probe reader.
 */
using System;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using WindowsMediaLib;
using WindowsMediaLib.Defs;
using System.ComponentModel;
using System.Diagnostics;
using RenlaNia.Data;
using ErrorEventArgs = RenlaNia.Data.ErrorEventArgs;

namespace RenlaNia.Ripper.Wmv
{
    [RenlaNiaAttribute("WMV Ripper")]
    public class Wmv2 : RenlaNiaRipperBase, IWMReaderCallbackAdvanced, IWMReaderCallback, IWMStatusCallback
    {
        
        /// <summary>
        /// Full path of the file being written. It is empty until the first file is made, and the
        /// stop path moves or logs a file only when it is not empty.
        /// </summary>
        String _currentFileName = String.Empty;

        IWMReader _reader = null;
        /// <summary>
        /// Signalled by OnStatus on Opened, whatever the result. Each opening path makes a new one
        /// before Open and blocks on it, so the state is checked only after the reader has
        /// answered.
        /// </summary>
        AutoResetEvent _opened = null;
        /// <summary>
        /// Signalled by OnStatus on Stopped. InternalStop calls Stop on the reader and blocks here
        /// before closing it.
        /// </summary>
        AutoResetEvent _stopped = null;
        int _streamCount = 0;
        AutoResetEvent _stateChanged = null;
        Thread _rippingThread = null;
        RenlaNiaRipperState _desiredState = RenlaNiaRipperState.Ripping;
        /// <summary>
        /// Bits per second of the last audio and video stream seen, -1 until read. GetBitrate
        /// reports their sum in Kb/s with integer division: 64000 and 300000 give 364000 / 1024 =
        /// 355.
        /// </summary>
        protected int _bitrateAudio = -1;
        protected int _bitrateVideo = -1;
        /// <summary>
        /// Stream numbers from the profile, -1 while no stream of that kind is known. A source
        /// switch uses them to ask for raw samples again.
        /// </summary>
        short videoStreamIndex = -1;
        short audioStreamIndex = -1;

        IWMWriter _writer = null;
        IWMProfile _inputProfile;
        /// <summary>
        /// Time written to the current file in 100-nanosecond units, summed from stream 1 samples
        /// and reset for each file. Divided by 10000 it gives milliseconds, so 600000000 gives a
        /// duration entry of 60000 (one minute).
        /// </summary>
        long _sampleTime = 0;
        int[] _bitrateArray = null;
        /// <summary>
        /// True when the user asked for the stop. Paths that end recording on their own set it
        /// false; with _isError also set, InternalStop then raises Disconnected instead of a state
        /// change.
        /// </summary>
        Boolean _isLegalStop = true;
        /// <summary>
        /// Set once a cut is due. The file switch then waits for the next sample flagged
        /// CleanPoint, even if ShouldCut is no longer true by then, and the flag is cleared after
        /// the switch.
        /// </summary>
        bool _cutAtCleanpoint = false;
        RenlaNiaCodecInfo _audioCodec;
        RenlaNiaCodecInfo _videoCodec;
        /// <summary>
        /// True while a stop is running. Start, Stop, ThreadFunction and the callback stop paths
        /// check it, so no second stop or new start overlaps one.
        /// </summary>
        bool _isStopping = false;
        /// <summary>
        /// Set by the Error status. InternalStop then skips stopping and closing the reader, and
        /// clears the flag.
        /// </summary>
        bool _wmaInternalError = false;
        /// <summary>
        /// False until the first BufferingStart of a run, which is normal start-up buffering. Any
        /// later BufferingStart is treated as a lost stream and ends the recording.
        /// </summary>
        bool _bufferedOnce = false;
        bool _isError = false;
        /// <summary>
        /// Set after a source switch has already started a new file, so the next sample skips the
        /// cut check once and clears the flag.
        /// </summary>
        bool _doNotCut = false;


        public Wmv2()
        {
            _stateChanged = new AutoResetEvent(false);
            _multipleBitrates = true;
        }

        /// <summary>
        /// Ignored unless the ripper is Idle and no stop is running. Returns before any connection
        /// is made: opening and reading happen on the new thread and in the reader callbacks.
        /// </summary>
        public override void Start()
        {
            if (_ripperState != RenlaNiaRipperState.Idle || _isStopping)
            {
                return;
            }
            // The strategy is built only once and kept across restarts.
            if (_cuttingStrategy == null)
            {
                var builder = vpFactory<RenlaNia.Data.IRenlaNiaCuttingStrategy, RenlaNia.CuttingStrategy.Factory.CuttingStrategyBuilder>.Factory.GetBuilder(_info.CuttingStrategyType);
                this._cuttingStrategy = builder.Build();
                // The strategy gets the saved params with the saved bitrate appended last, so
                // params {600} with bitrate 128 become {600, 128}. An empty params array gives
                // just {128}.
                object[] parameters = new object[_info.CuttingStrategyParams.Length + 1];

                for (int i = 0; i < _info.CuttingStrategyParams.Length; i++)
                {
                    parameters[i] = _info.CuttingStrategyParams[i];
                }
                parameters[parameters.Length - 1] = _info.Bitrate;
                _cuttingStrategy.Open(parameters);
            }
            // A durations stream still open from an earlier run is closed before
            // CreateDurationsFile is called.
            if (_durationsStream != null)
            {
                _durationsStream.Close();
                _durationsStream.Dispose();
                _durationsStream = null;
            }
            CreateDurationsFile();
            if (_rippingThread != null)
            {
                _rippingThread = null;
            }
            // Reset so the first BufferingStart of this run counts as start-up buffering, not a
            // drop.
            _bufferedOnce = false;
            _desiredState = RenlaNiaRipperState.Ripping;
            _rippingThread = new Thread(ThreadFunction);
            _rippingThread.Start();
            _stateChanged.Set();
        }

        /// <summary>
        /// Runs the stop on a new thread and returns, because InternalStop blocks until the reader
        /// reports Stopped. If a stop is already running, this call does nothing.
        /// </summary>
        public override void Stop()
        {
            if (_isStopping)
            { 
                return; 
            }
            _isLegalStop = true;
            _isError = false;
            _isStopping = true;   // before the thread starts, so a second Stop does not start another

			Thread thr = new Thread(delegate() { StopInternal();});
			thr.Start();			
	}
    
        
		
		
		/// <summary>
		/// Shared by Stop and the callback stop paths, which call it directly, so it sets
		/// _isStopping itself. The finally clears the flag even if InternalStop throws, so later
		/// Start calls are not locked out. On success the state becomes Idle and the start time is
		/// cleared.
		/// </summary>
		void StopInternal()
		{
			_isStopping = true;
            try
            {
                InternalStop();
                _ripperState = RenlaNiaRipperState.Idle;
                _timeStarted = DateTime.MinValue;
            }
            finally
            {
                _isStopping = false;
            }
        }
        

        // Begin WMA profile handling

        public int[] GetBitrates()
        {
			// The probe runs on a background thread, so it does not keep the process alive, and
			// this method returns before any bitrate is known.
			Thread thr = new Thread(delegate() { FirstConnect();});
            
            thr.IsBackground = true;
            thr.Start();
            return _bitrateArray;
        }

        /// <summary>
        /// The bitrates arrive later through OnBitrate, raised at the end of FirstConnect. True
        /// only means the probe was started.
        /// </summary>
        public override bool GetAvailableBitrates()
        {
            GetBitrates();
            return true;
        }
        // End WMA profile handling



        public override string Type
        {
            get { return "WMV Ripper"; }
        }

        /// <summary>
        /// From Buffering on in enum order, which also covers Started, Running and later states,
        /// the live stream bitrates are used. Before that the saved bitrate is reported.
        /// </summary>
        protected override int GetBitrate()
        {
            if (_ripperState >= RenlaNiaRipperState.Buffering)
                return (_bitrateVideo + _bitrateAudio) / 1024;
            return _info.Bitrate;
        }


        
		
		/// <summary>
		/// Opens a separate reader with this object as callback and waits for Opened. Only if the
		/// open succeeded does it read each stream's bitrate, keeping the last audio and the last
		/// video one, and store their sum in Kb/s as a one-element array. The result goes out
		/// through FireOnBitrate.
		/// </summary>
		void FirstConnect()
        {
			_opened = new AutoResetEvent(false);
            IWMReader lReader;
            WMUtils.WMCreateReader(IntPtr.Zero, 0, out lReader);

            lReader.Open(_info.URL, this, IntPtr.Zero);
            _opened.WaitOne();
            if (_ripperState != RenlaNiaRipperState.Idle)
            {
                int lStreamCount = 0;
                IWMProfile lProfile;

                lProfile = (IWMProfile)lReader;

                lProfile.GetStreamCount(out lStreamCount);
                if (lStreamCount != 0)
                {
                    IWMStreamConfig lStreamConfig;
                    _bitrateArray = new int[1];
                    for (short i = 0; i < lStreamCount; i++)
                    {
						lProfile.GetStream(i, out lStreamConfig);
					
						int bitrate;						
						lStreamConfig.GetBitrate(out bitrate);						
												
						Guid streamType;
						lStreamConfig.GetStreamType(out streamType);
						
						if(streamType == MediaType.Audio)
							_bitrateAudio = bitrate;
                        else if(streamType == MediaType.Video)
                            _bitrateVideo = bitrate;
                    }
					_bitrateArray[0] = (_bitrateAudio + _bitrateVideo) / 1024;
                    lReader.Close();
                }
                else
                {
                    InternalStop();
                }
            }
			_opened = null;
            _ripperState = RenlaNiaRipperState.Idle;   // Connected was the probe's, so Start can rip

            FireOnBitrate(_bitrateArray);
        }


        /// <summary>
        /// Body of the thread started by Start. Buffering is set here only if the state is still
        /// Connecting after OpenInput returns; a state already set by the callbacks is left as it
        /// is.
        /// </summary>
        void ThreadFunction()
        {
            if (_isStopping)
            {
                return;
            }
            try
            {
                _ripperState = RenlaNiaRipperState.Connecting;
                if (OpenInput() && _ripperState == RenlaNiaRipperState.Connecting)
                {
                    _ripperState = RenlaNiaRipperState.Buffering;
                }
            }
            catch (Exception e)
            {
                // An exception while opening is logged and the ripper torn down. _isError, with
                // _isLegalStop as it stands, decides in InternalStop whether Disconnected is
                // raised, and the state ends Idle either way.
                _isError = true;
                FireOnLog(e.Message);
                InternalStop();
                _ripperState = RenlaNiaRipperState.Idle;
            }
        }

        /// <summary>
        /// Tears down in order: stop the reader and wait for Stopped before closing it, end the
        /// writer so the file is finished, record the file, and last close the durations stream.
        /// Any exception is reported as an error and leaves the state Idle. The finally raises
        /// exactly one event: Disconnected when a failure was not requested by the user, else a
        /// state change.
        /// </summary>
        private void InternalStop()
        {
            try
            {

                if(_reader != null)
                {
                    if (!_wmaInternalError)
                    {
                        _reader.Stop();
                        _stopped.WaitOne();

                        _reader.Close();
                    }
                    _reader = null;
                }
                if (_writer != null)
                {
                    _writer.EndWriting();
                    _writer = null;
                }
                long duration = _sampleTime/10000L;

                // With a temp folder, the file is handed to CopyFiles with its output path and
                // duration. Without one it already sits in the output folder, and only its
                // duration entry is written.
                if (!String.IsNullOrEmpty(_info.TempDirectory) && !String.IsNullOrEmpty(_currentFileName))
                {
                    // OutputDirectory is joined by plain concatenation, so it must end with a path
                    // separator.
                    String destination = _info.OutputDirectory + Path.GetFileName(_currentFileName);
                    CopyFiles(_currentFileName, destination, (int)duration);
                }
                else if (!String.IsNullOrEmpty(_currentFileName))
                {
                    WriteDurationEntry(Path.GetFileName(_currentFileName), (int)duration);
                }    
                
                if (_durationsStream != null)
                {
                    _durationsStream.Close();
                    _durationsStream.Dispose();
                    _durationsStream = null;
                }
            }
            catch (Exception e)
            {
                FireOnError(new ErrorEventArgs(RenlaNiaErrorType.Windows, e, Info.Name, Info.URL, Info.OutputDirectory));
                _ripperState = RenlaNiaRipperState.Idle;
                _isError = true;
            }
            finally
            {
                
                _wmaInternalError = false;
                if (_isError && !_isLegalStop) 
                {
                    _isError = false;
                    FireOnDisconnectedInvoked(new RenlaNia.Data.ConnectionEventArgs());
                }
                else
                {
                    FireOnStateChanged(new StateChangedEventArgs(_ripperState, _isLegalStop));
                }
            }
        }

        /// <summary>
        /// try to open the WMA-File, call InternalStop and stop showing Message if something goes wrong
        /// </summary>
        private bool OpenInput()
        {
            // Creates the ripper's own reader and new events, opens the URL with this object as
            // callback and blocks until Opened. For each audio or video stream it stores the
            // stream number and bitrate and asks for raw stream samples, which go to
            // OnStreamSample. A profile with no streams ends the recording, marked as not
            // requested unless a stop is already running.
            bool lReturn = false;

            WMUtils.WMCreateReader(IntPtr.Zero, 0, out _reader);
            _opened = new AutoResetEvent(false);
            _stopped = new AutoResetEvent(false);
            _reader.Open(_info.URL, this, IntPtr.Zero);
     
            
            IWMReaderAdvanced lAdvancedReader;
            lAdvancedReader = (IWMReaderAdvanced)_reader;
            IWMReaderAdvanced2 lAdvancedReader2;
            lAdvancedReader2 = (IWMReaderAdvanced2)_reader;
            PlayMode playMode;
            // The play mode is only written to the trace.
            lAdvancedReader2.GetPlayMode(out playMode);
            Trace.WriteLine("playmode = " + playMode);
            
            _opened.WaitOne();
            if (_ripperState != RenlaNiaRipperState.Idle)
            {
                _inputProfile = (IWMProfile)_reader;
                _inputProfile.GetStreamCount(out _streamCount);
                LogOutput("profile has " + _streamCount + " streams");
                if (_streamCount != 0)
                {
                    for (short i=0; i < _streamCount;i++)
                    {
                        int bitrate;
                        IWMStreamConfig streamConfig;
					
						_inputProfile.GetStream(i, out streamConfig);
					
						streamConfig.GetBitrate(out bitrate);						
												
						Guid streamType;
						streamConfig.GetStreamType(out streamType);
						
						if(streamType == MediaType.Video)
                        {
                            streamConfig.GetStreamNumber(out videoStreamIndex);
							lAdvancedReader.SetReceiveStreamSamples(videoStreamIndex, true);
                            _bitrateVideo = bitrate;
                        }
                        else if(streamType == MediaType.Audio) 
                        {
                            streamConfig.GetStreamNumber(out audioStreamIndex);
                            lAdvancedReader.SetReceiveStreamSamples(audioStreamIndex, true);
                            _bitrateAudio = bitrate;
                        }
                        
                    }

                    // Reads from position 0 with duration 0, meaning to the end, at normal rate;
                    // samples then flow into OnStreamSample.
                    _reader.Start(0, 0, 1, IntPtr.Zero);
                    lReturn = true;
                }
                else
                {
                    if (!_isStopping)
                    { _isLegalStop = false; }
                    InternalStop();
                    _ripperState = RenlaNiaRipperState.Idle;
                }
            }

            return lReturn;
        }


		#region OutputFiles

        /// <summary>
        /// Makes sure the folder exists, then builds a writer with the input profile so the
        /// reader's samples fit it unchanged. The name is the five-digit file number, a hyphen and
        /// the local time as yyyyMMddHHmmss, so file number 7 gives a name starting 00007-. Any
        /// failure here is only logged.
        /// </summary>
        private void CreateOutputFile(string destPath, DateTime Now)
        {
            try
            {
                // A trailing backslash is added so the file name can be appended directly.
                if(!destPath.EndsWith("\\"))
                {
                    destPath += @"\";
                }
                if (!Directory.Exists(destPath))
                {
                    Directory.CreateDirectory(destPath);
                }
                int lOutputs;
                WMUtils.WMCreateWriter(IntPtr.Zero, out _writer);
                _writer.SetProfile(_inputProfile);
                _writer.GetInputCount(out lOutputs);
                for (int i = 0; i < lOutputs; i++)
                {
                    // Null input properties mark each input as taking compressed samples, which
                    // WriteStreamSample needs.
                    _writer.SetInputProps(i, null);
                }

                _currentFileName = destPath + _fileNr.ToString("00000") + "-" + Now.ToString("yyyyMMddHHmmss") + ".wmv";

                _writer.SetOutputFilename(_currentFileName);
                // Attributes and codec info are copied before BeginWriting, so they go into the
                // new file's header.
                CopyAttribute();
                CopyCodecInfo();
                _sampleTime = 0;
                _writer.BeginWriting();
            }
            catch (Exception e)
            {
                LogOutput(e.Message);
            }
        }
		
		/// <summary>
		/// Copies header attributes from the reader to the writer. Each attribute is read twice:
		/// first with null buffers to get the name and value sizes, then into buffers of those
		/// sizes. The writer's stream number is the one the reader returns.
		/// </summary>
		protected void CopyAttribute()
		{
			AttrDataType type;
			short pwNameLen = 0;
			short pcbLength = 0;
			StringBuilder pwszName = null;
			byte[] pValue = null;
			IWMHeaderInfo reader = this._reader as IWMHeaderInfo;
			IWMHeaderInfo writer = this._writer as IWMHeaderInfo;
			int infocount;
			IWMProfile lProfile;
		
			lProfile = (IWMProfile)this._reader;
		
			lProfile.GetStreamCount(out infocount);
			for (short i = 0; i < infocount; i++)
			{
                short pcAttributes = 0;
                reader.GetAttributeCount(i, out pcAttributes);
                for (short j = 1; j < pcAttributes; j++)
                {
                    short pwStreamNum = 0;
                    reader.GetAttributeByIndex(j, ref pwStreamNum, null, ref pwNameLen, out type, null, ref pcbLength); 

                    pwszName = new System.Text.StringBuilder(pwNameLen);
                    pValue = new byte[pcbLength];

                    reader.GetAttributeByIndex(j, ref pwStreamNum, pwszName, ref pwNameLen, out type, pValue, ref pcbLength);
                    try
                    {
                        writer.SetAttribute(pwStreamNum, pwszName.ToString(), type, pValue, pcbLength);
                    }
                    catch (Exception e)
                    {
                        // Attributes the writer refuses as read-only are skipped silently. Any
                        // other failure is logged, and copying goes on.
                        const int WMHead_E_ATTRIBUTE_READONLY = -2147024809;
                        int err = Marshal.GetHRForException(e);
                        if (WMHead_E_ATTRIBUTE_READONLY != err)
                        {
                            LogOutput("Failed to copy attributes. Reported error is: " + e.Message);
                        }
                    }
                }
			}
			
		}
		
		/// <summary>
		/// Reads audio and video codec entries from the reader's header and adds each one found to
		/// the writer. A kind with no entry keeps a null Name and is skipped.
		/// </summary>
		protected void CopyCodecInfo()
		{
            IWMHeaderInfo2 reader = this._reader as IWMHeaderInfo2;
            IWMHeaderInfo3 writer = this._writer as IWMHeaderInfo3;

            this.GetCodecInfo(reader, out _audioCodec, out _videoCodec);

            if (_audioCodec.Name != null)
            {
                writer.AddCodecInfo(_audioCodec.Name.ToString(), _audioCodec.Description.ToString(), (CodecInfoType)_audioCodec.codecInfo, _audioCodec.cbCodecInfo, _audioCodec.pbCodecInfo);
            }
            if (_videoCodec.Name != null)
            {
                writer.AddCodecInfo(_videoCodec.Name.ToString(), _videoCodec.Description.ToString(), (CodecInfoType)_videoCodec.codecInfo, _videoCodec.cbCodecInfo, _videoCodec.pbCodecInfo);
            }
		}
		

		
		#region CodecInfo
		
		/// <summary>
		/// Uses the same two-call pattern for each codec entry: sizes first, then buffers. The
		/// entry's type decides whether it fills audio or video, so a later entry of one type
		/// replaces an earlier one. A failure on one entry is swallowed and the loop goes on,
		/// leaving that result as it was.
		/// </summary>
		private void GetCodecInfo(IWMHeaderInfo2 headerInfo, out RenlaNiaCodecInfo audio, out RenlaNiaCodecInfo video)
		{				
			IWMStreamConfig lStreamConfig;
												
			int lCodecInfos = 0;
			audio = new RenlaNiaCodecInfo();
			video = new RenlaNiaCodecInfo();
			
			headerInfo.GetCodecInfoCount(out lCodecInfos);
			for(int i = 0; i < lCodecInfos; i++ )
			{
                try
                {
                    _inputProfile.GetStream(i, out lStreamConfig);

                    int lBitrate;
                    lStreamConfig.GetBitrate(out lBitrate);

                    CodecInfoType type;
                    short pcchName = 0;
                    short pcchDescription = 0;
                    short pcbCodecInfo = 0;

                    headerInfo.GetCodecInfo(
                            i,
                            ref pcchName,
                            null,
                            ref pcchDescription,
                            null,
                            out type,
                            ref pcbCodecInfo,
                            null);

                    StringBuilder pwszName = new StringBuilder(pcchName);
                    StringBuilder pwszDescription = new StringBuilder(pcchDescription);
                    byte[] pbCodecInfo = new byte[pcbCodecInfo];

                    headerInfo.GetCodecInfo(
                            i,
                            ref pcchName,
                            pwszName,
                            ref pcchDescription,
                            pwszDescription,
                            out type,
                            ref pcbCodecInfo,
                            pbCodecInfo);

                    if (type == CodecInfoType.Audio)
                    {

                        audio.Name = pwszName;
                        audio.Description = pwszDescription;
                        audio.codecInfo = (RenlaNiaCodecInfoType)type;
                        audio.cbCodecInfo = pcbCodecInfo;
                        audio.pbCodecInfo = pbCodecInfo;


                    }
                    if (type == CodecInfoType.Video)
                    {
                        video.Name = pwszName;
                        video.Description = pwszDescription;
                        video.codecInfo = (RenlaNiaCodecInfoType)type;
                        video.cbCodecInfo = pcbCodecInfo;
                        video.pbCodecInfo = pbCodecInfo;
                    }
                }
                catch (Exception)
                {
                }
			}	
		}

		#endregion

        /// <summary>
        /// Local time with milliseconds and no colons, so 12:30:05.045 gives 12-30-05 045 after the
        /// date part.
        /// </summary>
        private static string FormatDateTime(DateTime Now)
        {
            return Now.ToString("yyyy-MM-dd HH-mm-ss fff");
        }

        #endregion



        #region IWMReaderCallback Members

        /// <summary>
        /// Maps the reader's status events to ripper state and stop actions. The state on entry is
        /// kept, and OnStateChanged is raised at the end only if it changed, so cases that only set
        /// the state need no event of their own.
        /// </summary>
        public void OnStatus(Status iStatus, int hr, AttrDataType dwType, IntPtr pValue, IntPtr pvContext)
        {
            RenlaNiaRipperState oldState = _ripperState;

            Trace.WriteLine(string.Format("{0} OnStatus = {1}", this.Info.Name, iStatus));
            switch (iStatus)
            {
                case Status.Opened:

                    // a failed open leaves the state, so the probe reads no profile
                    if (hr >= 0)
                        _ripperState = RenlaNiaRipperState.Connected;
                    _opened.Set();
                    break;

                // A second BufferingStart stops on a new thread because stopping blocks until
                // Stopped. A user stop already running takes precedence.
                case Status.BufferingStart:
                    if (_bufferedOnce)
                    {
                        Thread thr =new Thread(delegate()
                            {
                                if (!_isStopping)
                                { 
                                    _isLegalStop = false;
                                    StopInternal();
                                    FireOnDisconnectedInvoked(new RenlaNia.Data.ConnectionEventArgs());
                                }
                         });

                        thr.Start();
                    }
                    else
                    {
                        _ripperState = RenlaNiaRipperState.Buffering;
                        _bufferedOnce = true;
                    }
                    break;
                // A reader error is reported and stops the ripper right here as not requested.
                // _wmaInternalError makes InternalStop skip the reader Stop and the wait for
                // Stopped, so this callback thread is not blocked. The error is ignored while a
                // stop is running.
                case Status.Error:
                    if (!_isStopping)
                    {
                        FireOnError(new ErrorEventArgs(RenlaNiaErrorType.Windows, new Exception("WMA internal error!"), _info.Name, _info.URL, _info.OutputDirectory));
                        _isLegalStop = false;
                        _wmaInternalError = true;
                        StopInternal();
			            FireOnDisconnectedInvoked(new RenlaNia.Data.ConnectionEventArgs());
                    }
                    break;

                // Releases InternalStop's wait; the state change is raised at the end of OnStatus.
                case Status.Stopped:

                    _stopped.Set();
                    _ripperState = RenlaNiaRipperState.Idle;
                    break;
                // Finishes the current file at once, so the next sample opens a new one, and
                // _doNotCut stops that sample from also triggering a cut. Raw samples are asked
                // for again on the stream numbers found by OpenInput, and reading restarts from
                // position 0.
                case Status.SourceSwitch:
                    if (_reader != null)
                    {
                        SwitchFile();
                        _doNotCut = true;
                        IWMReaderAdvanced lAdvancedReader;
                        lAdvancedReader = (IWMReaderAdvanced)_reader;
                        if (videoStreamIndex != -1)
                        {
                            lAdvancedReader.SetReceiveStreamSamples(videoStreamIndex, true);
                        }
                        if (audioStreamIndex != -1)
                        {
                            lAdvancedReader.SetReceiveStreamSamples(audioStreamIndex, true);
                        }

                        _reader.Start(0, 0, 1, IntPtr.Zero);
                    }
                    break;
                // The error is raised even during a user stop; only the stop and the Disconnected
                // event are skipped then.
                case Status.ClientDisconnect:
                    FireOnError(new ErrorEventArgs(RenlaNiaErrorType.Windows, new Exception("Client is disconnected!"), _info.Name, _info.URL, _info.OutputDirectory));
                    if (!_isStopping)
                    {
                        _isLegalStop = false;
                        // stopping waits for Stopped, which comes on this thread: stop on another one
                        new Thread(delegate()
                        {
                            StopInternal();
                            FireOnDisconnectedInvoked(new RenlaNia.Data.ConnectionEventArgs());
                        }).Start();
                    }
                    break;
            }

            if (oldState != _ripperState)
            {
                FireOnStateChanged(new StateChangedEventArgs(_ripperState, _isLegalStop));
            }
        }

        private void LogOutput(string LogText)
        {
            FireOnLog(LogText);
        }
        #endregion

        #region IWMReaderCallbackAdvanced Members

        public void AllocateForOutput(int dwOutputNum, int cbBuffer, out INSSBuffer ppBuffer, IntPtr pvContext)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void AllocateForStream(short wStreamNum, int cbBuffer, out INSSBuffer ppBuffer, IntPtr pvContext)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void OnOutputPropsChanged(int dwOutputNum, AMMediaType pMediaType, IntPtr pvContext)
        {

        }

        /// <summary>
        /// Take first file (like CopyAttribute)
        /// Use this to get all info and set info.Profile
        /// </summary>
        /// <param name="info"></param>
        private void GetMetadataFromFile(out RenlaNiaMetadata info)
        {


            // Opens a separate reader like FirstConnect and fills info with the profile, the codec
            // info and the bitrate summed over all streams in bits per second.
            info = new RenlaNiaMetadata();
            info.bitrate = 0;

            _opened = new AutoResetEvent(false);
            IWMReader pReader;
            WMUtils.WMCreateReader(IntPtr.Zero, 0, out pReader);

            pReader.Open(_info.URL, this, IntPtr.Zero);
            
            _opened.WaitOne();

            IWMReaderAdvanced lAdvancedReader;
            lAdvancedReader = (IWMReaderAdvanced)_reader;
            IWMReaderAdvanced2 lAdvancedReader2;
            lAdvancedReader2 = (IWMReaderAdvanced2)_reader;

            if (_ripperState != RenlaNiaRipperState.Idle)
            {
                int lStreamCount = 0;
                IWMProfile lProfile;

                lProfile = (IWMProfile)pReader;

                info.profile = (IWMProfile) pReader;

                lProfile.GetStreamCount(out lStreamCount);
                this._streamCount = lStreamCount;
                if (lStreamCount != 0)
                {
                    IWMStreamConfig lStreamConfig;

                    // collect bitrate and settings
                    for (short i = 0; i < lStreamCount; i++)
                    {
                        lProfile.GetStream(i, out lStreamConfig);
                        int bitrate;
                        lStreamConfig.GetBitrate(out bitrate);
                        info.bitrate += bitrate;

                        short wStreamNum;
                        lStreamConfig.GetStreamNumber(out wStreamNum);
                        lAdvancedReader.SetReceiveStreamSamples(wStreamNum, true);
                    }

                    // get codec information
                    IWMHeaderInfo header = (IWMHeaderInfo)pReader;
                    RenlaNiaCodecInfo audio;
                    RenlaNiaCodecInfo video;

                    this.GetCodecInfo((IWMHeaderInfo2) header, out audio, out video);

                    info.audio = audio;
                    info.video = video;
                }
            }
        }


        /// <summary>
        /// Ends the current file and advances the file number for the next name, taking the
        /// duration before _sampleTime is reset. With a temp folder the finished file goes to
        /// CopyFiles; otherwise its duration entry is written. _writer is left null, so
        /// OnStreamSample opens the next file for the sample it is handling.
        /// </summary>
        private void SwitchFile()
        {
            _writer.EndWriting();
            _writer = null;
            long duration = _sampleTime / 10000;
            
            _fileNr++;


            _sampleTime = 0;
            if (!String.IsNullOrEmpty(_info.TempDirectory))
            {

                String destination = _info.OutputDirectory + Path.GetFileName(_currentFileName);
                CopyFiles(_currentFileName, destination, (int)duration);
            }
            else
            {
               if (!String.IsNullOrEmpty(_currentFileName))
                {
                    WriteDurationEntry(Path.GetFileName(_currentFileName), (int)duration);
                }
            }
        }

        /// <summary>
        /// Called for each raw sample of the selected streams. The first sample sets Ripping and
        /// records the start time. A due cut is done at a clean point, then the sample is written
        /// into the current file, which is created on demand in the temp folder if one is set, else
        /// in the output folder.
        /// </summary>
        public void OnStreamSample(short wStreamNum, long cnsSampleTime, long cnsSampleDuration, SampleFlag dwFlags, INSSBuffer pSample, IntPtr pvContext)
        {
            RenlaNiaRipperState oldState = this._ripperState;

            _ripperState = RenlaNiaRipperState.Ripping;

            if (oldState != _ripperState)
            {
                _timeStarted = DateTime.Now;
            }

            if (!_doNotCut)
            {
                // && binds tighter than ||: enter when a pending cut meets a clean point, or when
                // the strategy asks for a cut and a file is open.
                if (_cutAtCleanpoint && dwFlags == SampleFlag.CleanPoint || _cuttingStrategy != null && _cuttingStrategy.ShouldCut && _writer != null)
                {
                    if (!_cutAtCleanpoint)
                    {
                        _cutAtCleanpoint = true;
                    }

                    // A cut asked for on a non-clean sample only sets _cutAtCleanpoint; the switch
                    // happens on the next clean point.
                    if (dwFlags == SampleFlag.CleanPoint)
                    {
                        SwitchFile();
                        _cutAtCleanpoint = false;
                    }
                }
           }
           else
            {
                _doNotCut = false;
            }

            if (_writer == null)
            {
                String destination;

                LogOutput("new output file");

                // get current time with msec
                DateTime Now = DateTime.Now;

                destination = _info.OutputDirectory;
                if (!String.IsNullOrEmpty(_info.TempDirectory))
                {
                    destination = _info.TempDirectory;
                }
                CreateOutputFile(destination, Now);
            }

            IWMWriterAdvanced writerAdvanced = _writer as IWMWriterAdvanced;

            try
            {
                // Sample time, duration and flags are passed through as the reader gave them; the
                // send time is 0.
                writerAdvanced.WriteStreamSample(wStreamNum, cnsSampleTime, 0, cnsSampleDuration, dwFlags, pSample);
            }
            catch (Exception e)
            {
                // the sample is lost: report it and stop recording
                FireOnError(new ErrorEventArgs(RenlaNiaErrorType.Windows, e, _info.Name, _info.URL, _info.OutputDirectory));
                Stop();
            }

            // Only stream number 1 adds to the duration, so two streams are not counted twice. If
            // no stream has number 1, the duration stays 0.
            if (wStreamNum == 1)
            {
                _sampleTime += cnsSampleDuration;
            }

            if (oldState != _ripperState)
            {
                FireOnStateChanged(new StateChangedEventArgs(_ripperState, _isLegalStop));
            }
        }

        public void OnStreamSelection(short wStreamCount, short[] pStreamNumbers, StreamSelection[] pSelections, IntPtr pvContext)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void OnTime(long cnsCurrentTime, IntPtr pvContext)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void OnSample(int dwOutputNum, long cnsSampleTime, long cnsSampleDuration, SampleFlag dwFlags, INSSBuffer pSample, IntPtr pvContext)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
    }


}
