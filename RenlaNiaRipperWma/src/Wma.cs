/*
 * Records a Windows Media audio stream from the URL in _info into numbered .wma files. Start
 * builds the cutting strategy and starts a thread that opens a reader, with this object as its
 * callback. OpenInput waits for the Opened status from OnStatus, picks one audio stream by bitrate
 * and starts the reader. Compressed samples then arrive in OnStreamSample, which creates a writer
 * per file, copies header attributes and codec info into it, and starts a new file whenever the
 * cutting strategy asks. Stop, reader errors, client disconnects and stream restarts all end in
 * InternalStop, which closes the file and records its duration; except after an internal error, it
 * first waits for the Stopped status.
 */
using System;
using System.Text;
using WindowsMediaLib;
using Defs = WindowsMediaLib.Defs;
using ErrorEventArgs = RenlaNia.Data.ErrorEventArgs;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using RenlaNia.Data;
using RenlaNia.CuttingStrategy.Factory;

namespace RenlaNia.Ripper.Wma
{
	// WMA Ripper
	[RenlaNiaAttribute("WMA Ripper")]
	public class Wma : RenlaNiaRipperBase, IWMReaderCallbackAdvanced, IWMReaderCallback, IWMStatusCallback
	{
		public Wma()
		{
			this._stateChanged = new AutoResetEvent(false);

			_multipleBitrates = true;
		}

		/// <summary>
		/// Start only acts from Disconnected while no stop is running, so a call made while ripping
		/// returns at once. The cutting strategy is built once and kept across restarts. It gets
		/// the configured params with the bitrate appended as the last argument: params {600} with
		/// bitrate 64 give {600, 64}.
		/// </summary>
		public override void Start()
		{
			try
			{
				if (this._ripperState != RenlaNiaRipperState.Disconnected || _isStopping)
					return;
				if (this._cuttingStrategy == null)
				{
					var builder = vpFactory<IRenlaNiaCuttingStrategy, CuttingStrategyBuilder>.Factory.GetBuilder(this._info.CuttingStrategyType);
					this._cuttingStrategy = builder.Build();

					var args = new object[this._info.CuttingStrategyParams.Length + 1];
					for (int i = 0; i < this._info.CuttingStrategyParams.Length; i++)
						args[i] = this._info.CuttingStrategyParams[i];

					args[args.Length - 1] = this._info.Bitrate;
					this._cuttingStrategy.Open(args);
				}
				// A durations stream left from an earlier run is closed before CreateDurationsFile
				// opens a new one.
				if (this._durationsStream != null)
				{
					_durationsStream.Close();
					_durationsStream.Dispose();
					_durationsStream = null;
				}
				CreateDurationsFile();

				// Any previous ripping thread is aborted, so that only one thread opens and drives
				// a reader.
				if (this._rippingThread != null)
				{
					this._rippingThread.Abort();
					this._rippingThread = null;
				}

				this._desiredState = RenlaNiaRipperState.Streaming;
				// Cleared so that the first Started status of this run counts as initial buffering
				// and not as a restart (see OnStatus).
				this._bufferedOnce = false;

				this._rippingThread = new Thread(this.ThreadFunction);
				this._rippingThread.Start();

				this._stateChanged.Set();
			}
			catch (Exception e)
			{
				base.FireOnLog(e.Message);
			}
		}

		/// <summary>
		/// Returns at once, because the teardown runs on its own thread: InternalStop blocks until
		/// the reader reports Stopped through OnStatus. _isLegalStop marks this as a requested
		/// stop, so InternalStop reports a state change rather than a disconnect.
		/// </summary>
		public override void Stop()
		{
            if (_isStopping)
                return;

			this._isLegalStop = true;
            _isError = false;
            _isStopping = true;   // before the thread starts, so a second Stop does not start another
            Thread thread=new Thread(() => 
            {
                StopInternal();
            }
            );
            thread.Start();
		}

        /// <summary>
        /// Used by Stop and by the OnStatus error paths. _isStopping stays true for the whole
        /// teardown, so Start, Stop and the restart handler ignore calls in the meantime. The
        /// finally clears it even when InternalStop throws.
        /// </summary>
        private void StopInternal()
        {
            _isStopping = true;
            try
            {
                InternalStop();
                _ripperState = RenlaNiaRipperState.Disconnected;
                _timeStarted = DateTime.MinValue;

            }
            finally
            {
                _isStopping = false;
            }
        }
		/// <summary>
		/// Starts the probe in the background and returns _bitrateArray as it stands at that
		/// moment, which is an earlier probe's result or null. The fresh list arrives later through
		/// FireOnBitrate.
		/// </summary>
		public int[] GetBitrates()
		{
			Thread thread = new Thread(new ThreadStart(this.FirstConnect));
            thread.IsBackground = true;
            thread.Start();

			return this._bitrateArray;
		}
        public override bool GetAvailableBitrates()
        {
            GetBitrates();
            return true;
        }
		public override string Type
		{
			get
			{
				return "WMA Ripper";
			}
		}

		protected override int GetBitrate()
		{
			return this._info.Bitrate;
		}

		/// <summary>
		/// Opens a separate local reader only to read the profile, and blocks on _opened until
		/// OnStatus reports Opened. The array has one slot per stream, but only audio streams fill
		/// a slot, in kbps. The other slots stay 0 and sort to the front, so one 64000 bps audio
		/// stream plus one video stream give {0, 64}.
		/// </summary>
		private void FirstConnect()
		{
			this._opened = new AutoResetEvent(false);

			IWMReader reader;
			WMUtils.WMCreateReader(IntPtr.Zero, 0, out reader);
			reader.Open(this._info.URL, this, IntPtr.Zero);

			this._opened.WaitOne();

			if (this._ripperState != RenlaNiaRipperState.Disconnected)
			{
				int streamCount = 0;
				short[] streamNumbers;
				IWMProfile profile = (IWMProfile)reader;

				profile.GetStreamCount(out streamCount);
				if (streamCount != 0)
				{
					streamNumbers = new short[streamCount];
					this._bitrateArray = new int[streamCount];

					IWMStreamConfig config;
					int i = 0;
					for (short stream = 0; stream < streamCount; stream++)
					{
						profile.GetStream(stream, out config);

						int bitRate;
						config.GetBitrate(out bitRate);

						Guid streamType;
						config.GetStreamType(out streamType);

						if (streamType == Defs.MediaType.Audio)
						{	// only if it is an audio stream, otherwise don't
							config.GetStreamNumber(out streamNumbers[i]);
							this._bitrateArray[i] = bitRate / 1000;

							i++;
						}
					}

					Array.Sort(this._bitrateArray);

					reader.Close();
				}
				else
					this.InternalStop();
			}

			this._opened = null;
			this._ripperState = RenlaNiaRipperState.Disconnected;   // Opened was the probe's, so Start can rip

			base.FireOnBitrate(this._bitrateArray);
		}
		
		/// <summary>
		/// Runs on _rippingThread. The state moves to Connected only if OpenInput succeeded and no
		/// callback has changed the state from Connecting in the meantime. Any exception is logged,
		/// marked as an error and torn down.
		/// </summary>
		private void ThreadFunction()
		{
			try
			{
				this._isError = false;
				this._ripperState = RenlaNiaRipperState.Connecting;

				if (this.OpenInput() && this._ripperState == RenlaNiaRipperState.Connecting)
					this._ripperState = RenlaNiaRipperState.Connected;
			}
			catch (Exception e)
			{
				this._isError = true;
				base.FireOnLog(e.Message);
				this.InternalStop();
				this._ripperState = RenlaNiaRipperState.Disconnected;
			}
		}
		
		/// <summary>
		/// Steps run in order: stop the reader and wait for its Stopped status before closing it,
		/// then end the writer so the file is finished, then record the file's duration.
		/// _sampleTime is in 100-ns units, so dividing by 10000 gives milliseconds: 1,800,000,000
		/// becomes 180000 ms, which is three minutes.
		/// </summary>
		private void InternalStop()
		{
			try
			{
				if (this._reader != null)
				{
                    // After Status.Error the reader is only dropped: it is not stopped or closed,
                    // and _stopped is not waited on.
                    if (!_wmaInternalError)
                    {
                        this._reader.Stop();
                        this._stopped.WaitOne();
                        this._reader.Close();
                    }
                    this._reader = null;
				}

				if (this._writer != null)
				{
                    this._writer.EndWriting();
                    this._writer = null;
                }

				long duration = this._sampleTime / 10000;
                // With a temp directory, the finished file goes to CopyFiles with its output path
                // and duration. Otherwise only a duration entry is written.
                if (!string.IsNullOrEmpty(_info.TempDirectory) && !string.IsNullOrEmpty(_currentFileName))
                {
                    var destfile = _info.OutputDirectory + System.IO.Path.GetFileName(_currentFileName);
                    base.CopyFiles(_currentFileName, destfile, (int)duration);
                }
                else if (!string.IsNullOrEmpty(_currentFileName))
                    base.WriteDurationEntry(System.IO.Path.GetFileName(_currentFileName), (int)duration);
                if (this._durationsStream != null)
                {
                    _durationsStream.Close();
                    _durationsStream.Dispose();
                    _durationsStream = null;
                }
			}
			catch (Exception e)
			{
                FireOnError(new ErrorEventArgs(RenlaNiaErrorType.WriteError, e, this.Info.Name, this.Info.URL, this.Info.OutputDirectory));

				this._ripperState = RenlaNiaRipperState.Disconnected;
                _isError = true;
            }
            finally
            {
                // The internal-error flag lasts for one teardown only. An error during a stop that
                // was not requested is reported as a disconnect; every other case reports the
                // current state together with the legal-stop flag.
                _wmaInternalError = false;
                if (_isError && !this._isLegalStop)
                {
                    _isError = false;
                    base.FireOnDisconnectedInvoked(new ConnectionEventArgs());


                }
                else
                    base.FireOnStateChanged(new StateChangedEventArgs(this._ripperState, this._isLegalStop));
            }
		}

		/// <summary>
		/// Blocks on _opened, as FirstConnect does. With Bitrate 0 or -1 the highest audio bitrate
		/// wins, and each new best replaces _outputProfile with an empty profile that holds only
		/// that stream. Otherwise the first audio stream whose kbps equals Bitrate wins. Streams of
		/// 32000 and 64000 bps with Bitrate 0 select the 64000 stream and set Bitrate to 64. With
		/// no match, chosenBitrate stays 0, so Bitrate and _streamNumber are both set to 0.
		/// </summary>
		private bool OpenInput()
		{
			bool success = false;
			WMUtils.WMCreateReader(IntPtr.Zero, 0, out this._reader);

			this._opened = new AutoResetEvent(false);
            this._stopped = new AutoResetEvent(false);

			this._reader.Open(this._info.URL, this, IntPtr.Zero);

			IWMReaderAdvanced advanced = (IWMReaderAdvanced)this._reader;
            IWMReaderAdvanced2 advanced2 = (IWMReaderAdvanced2)this._reader;
            PlayMode mode;
            advanced2.GetPlayMode(out mode);
            System.Diagnostics.Trace.WriteLine("playmode = " + mode.ToString());

			this._opened.WaitOne();

			if (this._ripperState != RenlaNiaRipperState.Disconnected)
			{
				this._inputProfile = (IWMProfile)this._reader;
				this._inputProfile.GetStreamCount(out this._streamCount);

				this.LogOutput("profile has " + this._streamCount.ToString() + " streams");

				this._outputProfile = null;
				if (this._streamCount != 0)
				{
					IWMStreamConfig config;
					short streamNumber = 0;
					int highestBitrate = 0;
					int chosenBitrate = 0;
					
                    // Stream numbers are collected in profile order, so that index i matches
                    // streamNumbers[i] in the selection calls below.
                    short[] streamNumbers=GetStreamNumbers(_streamCount);

					for (short stream = 0; stream < this._streamCount; stream++)
					{
						this._inputProfile.GetStream(stream, out config);

						int bitRate;
						config.GetBitrate(out bitRate);

						short streamNr;
						config.GetStreamNumber(out streamNr);

						Guid streamType;
						config.GetStreamType(out streamType);
						if (streamType != Defs.MediaType.Audio)
							continue;   // a WMA file takes an audio stream only

						if (this._info.Bitrate == 0 || this._info.Bitrate == -1)
						{	// pick the highest bitrate
							if (bitRate > highestBitrate)
							{
								streamNumber = streamNr;
								chosenBitrate = bitRate / 1000;
								highestBitrate = bitRate;

								//save bitrate of the current stream
                                this._streamBitrate = bitRate;

								this._outputProfile = this.GetEmptyProfile();
								this._outputProfile.AddStream(config);
							}
						}
						else
						if (bitRate / 1000 == this._info.Bitrate)
						{	// pick the selected bitrate
							streamNumber = streamNr;
							chosenBitrate = this._info.Bitrate;

							//save bitrate of the current stream
                            this._streamBitrate = bitRate;

							this._outputProfile = this.GetEmptyProfile();
							this._outputProfile.AddStream(config);

							break;
						}
					}

					this._info.Bitrate = chosenBitrate;
					this._streamNumber = streamNumber;


                    // Asks the reader to deliver the chosen stream's compressed samples to
                    // OnStreamSample, which writes them without decoding.
                    for (int i = 0; i < _streamCount; i++)
                    {
                        if (streamNumbers[i] == _streamNumber)
                            advanced.SetReceiveStreamSamples(streamNumbers[i], true);

                    }

                    // Other streams are switched off here only when the chosen number is above 1.
                    // OnStreamSelection applies the same choice when the reader asks for it.
                    if (_streamNumber > 1) //default is 1
                    {
                        StreamSelection[] choice = new StreamSelection[_streamCount];
                        for (int i = 0; i < _streamCount; i++)
                        {
                            if (streamNumbers[i] != _streamNumber)
                                choice[i] = StreamSelection.Off;
                            else
                                choice[i] = StreamSelection.On;
                        }
                        advanced.SetStreamsSelected((short)_streamCount, streamNumbers, choice);
                    }

					this.LogOutput("stream #" + streamNumber.ToString() + " has bitrate=" + chosenBitrate.ToString());


                    // Reading starts at time 0 at normal rate, and samples then arrive through the
                    // callbacks.
                    _reader.Start(0, 0, 1.0f, IntPtr.Zero);
					success = true;

				}
				else
				{	// no streams
					// An empty profile counts as an unrequested stop unless a stop is already in
					// progress, so InternalStop reports the state change with the legal-stop flag
					// false.
					if (!this._isStopping)
						this._isLegalStop = false;

					this.InternalStop();
					this._ripperState = RenlaNiaRipperState.Disconnected;
				}
			}

			return success;
		}

        /// <summary>
        /// results[i] holds the stream number at index i of the input profile.
        /// </summary>
        private short[] GetStreamNumbers(int streamCount)
        {
            var results = new short[streamCount];
            IWMStreamConfig config;
            for (short stream = 0; stream < streamCount; stream++)
            {
                _inputProfile.GetStream(stream, out config);
                short streamNr;
                config.GetStreamNumber(out streamNr);
                results[stream] = streamNr;
            }
            return results;
        }

		/// <summary>
		/// The output profile takes the input profile's version so that the copied stream config
		/// fits it.
		/// </summary>
		private IWMProfile GetEmptyProfile()
		{
            IWMProfile profile;
			IWMProfileManager manager;
			WMUtils.WMCreateProfileManager(out manager);
			WMVersion version;
			this._inputProfile.GetVersion(out version);
			manager.CreateEmptyProfile(version, out profile);

            return profile;
		}

		/// <summary>
		/// Opens a writer for one output file using _outputProfile. Passing null to SetInputProps
		/// sets no uncompressed input format, which matches the compressed samples that
		/// OnStreamSample writes. The file name is the five-digit file number, a dash, a 14-digit
		/// timestamp and ".wma": _fileNr 3 gives "00003-" followed by the time. Header attributes
		/// and codec info are copied before BeginWriting, and any failure is only logged.
		/// </summary>
		private void CreateOutputFile(string destPath,DateTime Now)
		{
			try
			{
                if (!destPath.EndsWith("\\"))
				{
					destPath = destPath + "\\";
				}

				if (!Directory.Exists(destPath))
					Directory.CreateDirectory(destPath);

				int inputCount = 0;

				WMUtils.WMCreateWriter(IntPtr.Zero, out this._writer);

				this._writer.SetProfile(this._outputProfile);
				this._writer.GetInputCount(out inputCount);
           
				for (int i = 0; i < inputCount; i++)
				{
					this._writer.SetInputProps(i, null);
				}
                this._currentFileName = destPath + _fileNr.ToString("00000") + "-" + Now.ToString("yyyyMMddHHmmss") + ".wma";
				
				this._writer.SetOutputFilename(this._currentFileName);
				CopyAttribute();
				CopyCodecInfo();

				this._sampleTime = 0;
				this._writer.BeginWriting();
			}
			catch (Exception e)
			{
				LogOutput(e.Message);
			}
		}

		/// <summary>
		/// Copies each header attribute from the reader to the writer in two calls. The first call,
		/// with null buffers, fills in nameLen and valueLen; the second fills buffers of those
		/// sizes. index is the stream number, passed by reference to both calls and then to
		/// SetAttribute. Errors with the HRESULT in hresult are skipped, so one attribute the
		/// writer refuses does not stop the copy. Any other error is logged and rethrown to
		/// CreateOutputFile.
		/// </summary>
		protected void CopyAttribute()
		{
			short index;
			short count;
			AttrDataType type;
			short nameLen = 0;
			short valueLen = 0;
			StringBuilder Name = null;
			byte[] value = null;

			IWMHeaderInfo source = this._reader as IWMHeaderInfo;
			IWMHeaderInfo dest = this._writer as IWMHeaderInfo;
			index = 0;
			source.GetAttributeCount(index, out count);

			for (short i = 0; i < count; i++)
			{
				source.GetAttributeByIndex(i, ref index, null, ref nameLen, out type, null, ref valueLen);

				Name = new StringBuilder(nameLen);
				value = new byte[valueLen];

				source.GetAttributeByIndex(i, ref index, Name, ref nameLen, out type, value, ref valueLen);

				try
				{
					dest.SetAttribute(index, Name.ToString(), type, value, valueLen);
				}
				catch (Exception e)
				{
					const int hresult = unchecked((int)0x80070057);
					int hr = Marshal.GetHRForException(e);
					if (hresult != hr)
					{
						LogOutput(e.Message);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Uses the same two calls, sizes first and then data, for each codec entry. A failing
		/// entry is skipped silently and the copy goes on with the next one.
		/// </summary>
		protected void CopyCodecInfo()
		{
			int count;
			StringBuilder InfoName = null;
			StringBuilder InfoDescription = null;
			byte[] infoData = null;

            IWMHeaderInfo3 source = null;
            IWMHeaderInfo3 destination = null;

            source = this._reader as IWMHeaderInfo3;
            destination = this._writer as IWMHeaderInfo3;

			source.GetCodecInfoCount(out count);

			for (int i = 0; i < count; i++)
			{
                try
                {
                    CodecInfoType type;
                    short infoNameLen = 0;
                    short infoDescriptionLen = 0;
                    short infoDataLen = 0;

                    source.GetCodecInfo(i, ref infoNameLen, null, ref infoDescriptionLen, null, out type, ref infoDataLen, null);

                    InfoName = new StringBuilder(infoNameLen);
                    InfoDescription = new StringBuilder(infoDescriptionLen);
                    infoData = new byte[infoDataLen];

                    source.GetCodecInfo(i, ref infoNameLen, InfoName, ref infoDescriptionLen, InfoDescription, out type, ref infoDataLen, infoData);
                    destination.AddCodecInfo(InfoName.ToString(), InfoDescription.ToString(), type, infoDataLen, infoData);
                }
                catch (Exception)
                {
                }
			}
		}

		/// <summary>
		/// Hyphens in place of colons keep the result usable in file names: a time of 14:05:09.250
		/// becomes "14-05-09 250" after the date.
		/// </summary>
		static string FormatDateTime(DateTime Now)
		{
			return Now.ToString("yyyy-MM-dd HH-mm-ss fff");
		}

		#region WMStatusCallback Members

		/// <summary>
		/// The reader calls this for each status change. Any change to the ripper state made here
		/// is reported once, at the end, through FireOnStateChanged.
		/// </summary>
		public void OnStatus(Status iStatus, int hr, AttrDataType dwType, IntPtr pValue, IntPtr pvContext)
		{
			RenlaNiaRipperState oldRipperState = this._ripperState;

			System.Diagnostics.Trace.WriteLine("OnStatus status=" + iStatus.ToString());

			switch (iStatus)
			{
				case Status.Started:
					// The first Started of a run means initial buffering. A later one means the
					// stream has restarted, and that is treated as a disconnect.
					if (this._bufferedOnce)
					{
                        //the stream started again, so stop and report the disconnect;
                        //this is not allowed in this context so we start another thread to do this.
                        
                        new Thread(() =>
                        {
                            if (!_isStopping)
                            {
                                _isLegalStop = false;
                                StopInternal();
                                base.FireOnDisconnectedInvoked(new ConnectionEventArgs());
                            }

                        }).Start();

                        
                    }
					else
					{
						this._ripperState = RenlaNiaRipperState.Buffering;
						this._bufferedOnce = true;
					}
					break;

				case Status.BufferingStart:
					this._ripperState = RenlaNiaRipperState.Buffering;
					break;

				// The flag makes InternalStop skip stopping and closing the reader. The teardown
				// runs right here on the callback thread, and a disconnect is reported after it.
				case Status.Error:
                    base.FireOnError(new ErrorEventArgs(RenlaNiaErrorType.WriteError, new Exception("WMA internal error!"), _info.Name, _info.URL, _info.OutputDirectory));
                    _isLegalStop = false;
                    _wmaInternalError = true;
                    StopInternal();
                    base.FireOnDisconnectedInvoked(new ConnectionEventArgs());
                    
					break;

				// Releases whichever of FirstConnect or OpenInput is waiting on _opened.
				case Status.Opened:
					if (hr >= 0)   // a failed open leaves the state, so the probe reads no profile
						this._ripperState = RenlaNiaRipperState.Opened;	
					this._opened.Set();
					break;

				// Releases InternalStop, which blocks on _stopped after it calls Stop on the
				// reader.
				case Status.Stopped:
					this._stopped.Set();
					this._ripperState = RenlaNiaRipperState.Disconnected;
					break;

				case Status.ClientDisconnect:
                    base.FireOnError(new ErrorEventArgs(RenlaNiaErrorType.WriteError, new Exception("Client is disconnected!"), _info.Name, _info.URL, _info.OutputDirectory));
                    _isLegalStop = false;
                    //stopping waits for Stopped, which comes on this thread: stop on another one
                    new Thread(() =>
                    {
                        StopInternal();
                        base.FireOnDisconnectedInvoked(new ConnectionEventArgs());
                    }).Start();
                    break;
			}
			if (oldRipperState != this._ripperState)
				base.FireOnStateChanged(new StateChangedEventArgs(this._ripperState, this._isLegalStop));
		}

		private void LogOutput(string LogText)
		{
			base.FireOnLog(LogText);
		}

		#endregion

		#region WMReaderCallback-implementation

		/// <summary>
		/// This callback and the next two throw on every call; samples are taken only through
		/// OnStreamSample.
		/// </summary>
		public void AllocateForOutput(int dwOutputNum, int cbBuffer, out INSSBuffer ppBuffer, IntPtr pvContext)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void AllocateForStream(short wStreamNum, int cbBuffer, out INSSBuffer ppBuffer, IntPtr pvContext)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void OnOutputPropsChanged(int dwOutputNum, Defs.AMMediaType pMediaType, IntPtr pvContext)
		{
			throw new Exception("The method or operation is not implemented.");
		}

        /// <summary>
        /// Only the chosen stream is written. The first sample after any other state sets Streaming
        /// and stamps _timeStarted. On a cut, the current file is ended and recorded with its
        /// duration, and _fileNr moves on. A fresh writer is then opened, in TempDirectory when one
        /// is set. Each sample is written at _sampleTime, the running total of durations within the
        /// current file, so every file starts at 0 whatever cnsSampleTime says.
        /// </summary>
        public void OnStreamSample(short wStreamNum, long cnsSampleTime, long cnsSampleDuration, 
            SampleFlag dwFlags, INSSBuffer pSample, IntPtr pvContext)
		{
            if (wStreamNum != this._streamNumber)
                return;

			RenlaNiaRipperState oldRipperState = this._ripperState;
			this._ripperState = RenlaNiaRipperState.Streaming;

			if (oldRipperState != this._ripperState)
				this._timeStarted = DateTime.Now;

			if (this._cuttingStrategy != null && this._cuttingStrategy.ShouldCut)
			{	// cut into a new file
				if (this._writer != null)
				{
					this._writer.EndWriting();
                    this._writer = null;
                    long duration = this._sampleTime / 10000;
					this._fileNr++;
					this._sampleTime = 0;

                    if (!string.IsNullOrEmpty(_info.TempDirectory))
                    {
                        var destfile = _info.OutputDirectory + System.IO.Path.GetFileName(_currentFileName);
                        base.CopyFiles(_currentFileName, destfile, (int)duration);
                    }
                    else
                        base.WriteDurationEntry(System.IO.Path.GetFileName(_currentFileName), (int)duration);
				}
			}

			if (this._writer == null)
			{
				LogOutput("new output file");
                string destfilename = this._info.OutputDirectory;
                if (!string.IsNullOrEmpty(_info.TempDirectory))
                {
                    destfilename = this._info.TempDirectory;
                }
                this.CreateOutputFile(destfilename,DateTime.Now);
			}

			IWMWriterAdvanced advanced = this._writer as IWMWriterAdvanced;
			try
			{
                advanced.WriteStreamSample(wStreamNum, this._sampleTime, 0, cnsSampleDuration, dwFlags & (~SampleFlag.Discontinuity), pSample);
			}
			catch (Exception e)
			{
				//the sample is lost: report it and stop recording
				base.FireOnError(new ErrorEventArgs(RenlaNiaErrorType.WriteError, e, _info.Name, _info.URL, _info.OutputDirectory));
				// Stop returns at once and tears down on another thread, so this sample callback
				// does not wait for the Stopped status.
				Stop();
			}

			// This also runs after a failed write, so the file's clock keeps moving forward.
			this._sampleTime += cnsSampleDuration;

			if (oldRipperState != this._ripperState)
				base.FireOnStateChanged(new StateChangedEventArgs(this._ripperState, this._isLegalStop));
		}

		/// <summary>
		/// Answers the reader's selection request: only the stream in _streamNumber stays on.
		/// </summary>
		public void OnStreamSelection(short wStreamCount, short[] pStreamNumbers, StreamSelection[] pSelections, IntPtr pvContext)
		{
			for (int i = 0; i < wStreamCount; i++)
			{
                if (pStreamNumbers[i] == this._streamNumber)
                    pSelections[i] = StreamSelection.On;
                else
                    pSelections[i] = StreamSelection.Off;
			}
		}

		#endregion

		#region IWMReaderCallbackAdvanced Members


        /// <summary>
        /// Throws on every call.
        /// </summary>
        public void OnTime(long cnsCurrentTime, IntPtr pvContext)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion

		#region IWMReaderCallback Members

		/// <summary>
		/// Throws on every call, so decoded output samples are never handled.
		/// </summary>
		public void OnSample(int dwOutputNum, long cnsSampleTime, long cnsSampleDuration, SampleFlag dwFlags, INSSBuffer pSample, IntPtr pvContext)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion

		#region members

		/// <summary>
		/// Set in OpenInput, used as the source of headers and codec info, and dropped in
		/// InternalStop.
		/// </summary>
		private IWMReader					_reader;
        private string _currentFileName= string.Empty;
		private IWMWriter					_writer;
		private IWMProfile					_inputProfile;
		private IWMProfile					_outputProfile;
        private AutoResetEvent              _opened;
        private AutoResetEvent              _stopped;
		/// <summary>
		/// Time within the current file, in 100-ns units. It is reset for each new file and divided
		/// by 10000 to give the duration in ms.
		/// </summary>
		private long						_sampleTime;
		private int							_streamCount;
		private AutoResetEvent				_stateChanged;
		private Thread						_rippingThread;
        /// <summary>
        /// Audio bitrates in kbps from the last probe, sorted, with 0 in the slots of non-audio
        /// streams.
        /// </summary>
        int[]								_bitrateArray;
        bool _isLegalStop;
		RenlaNiaRipperState               _desiredState;
        /// <summary>
        /// Number of the audio stream that OpenInput chose, or 0 when none matched.
        /// </summary>
        short _streamNumber = 0;
        /// <summary>
        /// Bits per second of the chosen stream.
        /// </summary>
        int _streamBitrate = 0;
        /// <summary>
        /// Set by Status.Error and cleared at the end of each InternalStop.
        /// </summary>
        bool _wmaInternalError;
        /// <summary>
        /// True while a teardown runs; Start, Stop and the restart handler check it.
        /// </summary>
        bool _isStopping;
        private bool _bufferedOnce;
        /// <summary>
        /// Set by failures. When _isLegalStop is false as well, it makes InternalStop report a
        /// disconnect.
        /// </summary>
        bool _isError;
        #endregion
    }
}
