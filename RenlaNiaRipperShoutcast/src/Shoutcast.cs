/*
 * Records an ICY (Shoutcast-style) HTTP audio stream to disk. It requests in-band metadata and
 * reads the metadata interval and bitrate from the response headers. It then splits the incoming
 * bytes into audio, written to numbered track files, and metadata, written to a log. A dedicated
 * worker thread runs a state machine driven by _desiredState and the _stateChanged event. Start
 * launches the worker, and Stop uses a helper thread to push it back to Idle, then Dead, and joins
 * it. A cutting strategy, checked at each metadata boundary, decides when to close the current
 * track and open the next.
 */
namespace RenlaNia.Ripper.Shoutcast
{
	#region USING DIRECTIVES

	using System;
	using System.IO;
	using System.Net;
	using System.Threading;
	using RenlaNia.Data;
	using RenlaNia.CuttingStrategy;
	using RenlaNia.CuttingStrategy.Factory;

	#endregion USING DIRECTIVES

	[RenlaNiaAttribute("Shoutcast Ripper")]
	public class Shoutcast : RenlaNiaRipperBase
	{
		#region MEMBERS
		private Thread _rippingThread;
		private AutoResetEvent _stateChanged;
		/// <summary>
		/// Target state written by Start and Stop; the worker compares it with _ripperState each
		/// time it wakes.
		/// </summary>
		private RenlaNiaRipperState _desiredState;
		private string server; //Shoutcast server
		private string destPath; //Destination path
		private HttpWebRequest request;
		private HttpWebResponse response;
		/// <summary>
		/// Number of audio bytes between metadata blocks, taken from the icy-metaint header.
		/// </summary>
		private int metaInt;
		/// <summary>
		/// Audio bytes seen since the last metadata block; when it reaches metaInt, the next byte
		/// is a metadata length byte.
		/// </summary>
		private int count;
		/// <summary>
		/// Metadata bytes still to be consumed before audio resumes.
		/// </summary>
		private int metadataLength;
		private Stream socketStream;
		private Stream byteOut;
		private StreamWriter logOut;
		private string extension = ".track";
		private byte[] buffer = new byte[512];
		private string metadataHeader = "";
		private DateTime ripStart;
		/// <summary>
		/// Set by Stop and passed with every state-change event; it also stops ShutdownInternal
		/// from raising the disconnected event.
		/// </summary>
		private bool _isLegalStop = false;
		private bool _isStopping = false;
		private bool _isError = false;
		#endregion

		#region METHODS
		public Shoutcast()
			: base()
		{
			this._stateChanged = new AutoResetEvent(false);
			this._desiredState = RenlaNiaRipperState.Idle;
			_multipleBitrates = false;
		}

		public override void Start()
		{
			if (IsStarted || _isStopping)
				return;

			// Starting is only allowed from Idle; any other state means a run is still in
			// progress.
			if (_ripperState != RenlaNiaRipperState.Idle)
				return;

			if(_rippingThread != null)
			{
				_rippingThread.Abort();
				_rippingThread = null;
			}

			_isLegalStop = false;
			this._desiredState = RenlaNiaRipperState.Playing;
			this._rippingThread = new Thread(ThreadFunction);
			this._rippingThread.Name = this.Name + " Thread";
			this._rippingThread.Start();
			// The worker blocks on this AutoResetEvent, which stays signalled, so the wake-up is
			// kept even if the worker has not reached WaitOne yet.
			this._stateChanged.Set();
		}

		public override void Stop()
		{
			// Set even when a stop is already running, so the pending state event reports a
			// requested stop.
			_isLegalStop = true;
			if (_isStopping)
				return;

			// set before the stopper thread starts, so a second Stop does not start another
			_isStopping = true;
			Thread s = new Thread(
				() =>
				{
					try
					{
						if (_rippingThread != null && _rippingThread.IsAlive)
						{
							// The signal is repeated every 100 ms because the worker only looks at
							// _desiredState after waking, and while playing it may be blocked in a
							// read.
							while (_ripperState != RenlaNiaRipperState.Idle)
							{
								_desiredState = RenlaNiaRipperState.Idle;
								_stateChanged.Set();
								Thread.Sleep(100);
							}
						}

						// Dead ends the worker loop on its next wake; the Join then waits for
						// ShutdownInternal to finish.
						_desiredState = RenlaNiaRipperState.Dead;
						_stateChanged.Set();
						if (_rippingThread != null && _rippingThread.IsAlive)
						{
							_rippingThread.Join();
							_rippingThread = null;
							_ripperState = RenlaNiaRipperState.Idle;
						}
						else
						{
							_ripperState = RenlaNiaRipperState.Idle;
						}

						FireOnStateChanged(new StateChangedEventArgs(_ripperState, _isLegalStop));
					}
					finally
					{
						_isStopping = false;
					}
				});
			s.Start();
		}

		public override bool GetAvailableBitrates()
		{
			return false;
		}

		protected override int GetBitrate()
		{
			return this._bitrate;
		}

		#endregion

		#region PROPERTIES

		public override string Type
		{
			get { return "Shoutcast Ripper"; }
		}
		#endregion

		#region THREAD FUNCTIONS

		private void ThreadFunction()
		{
			this._isError = false;
			this._ripperState = RenlaNiaRipperState.Idle;
			while (this._desiredState != RenlaNiaRipperState.Dead)
			{
				// Remembered so the finally block reports only real state changes.
				RenlaNiaRipperState old = this._ripperState;
				// Each transition that must continue re-signals the event itself, so Playing keeps
				// reading one buffer per loop pass.
				this._stateChanged.WaitOne();

				try
				{
					switch (_ripperState)
					{
						case RenlaNiaRipperState.Idle:
							switch (_desiredState)
							{
								case RenlaNiaRipperState.Playing:
									// Reported explicitly because Connect can block for up to the
									// 30-second request timeout.
									this._ripperState = RenlaNiaRipperState.Connecting;
									FireOnStateChanged(new StateChangedEventArgs(this._ripperState, _isLegalStop));
									Connect();
									this._ripperState = RenlaNiaRipperState.ConnectingDone;
									this._stateChanged.Set();
									break;
								// Any other state is not valid when idle.
							}
							break;
						case RenlaNiaRipperState.ConnectingDone:
							switch (this._desiredState)
							{
								case RenlaNiaRipperState.Idle:
									Disconnect();
									this._ripperState = RenlaNiaRipperState.Idle;
									break;
								case RenlaNiaRipperState.Playing:
									StartRipping();
									this._ripperState = RenlaNiaRipperState.ReadyForPlaying;
									this._stateChanged.Set();
									break;
							}
							break;
						case RenlaNiaRipperState.ReadyForPlaying:
							switch (this._desiredState)
							{
								case RenlaNiaRipperState.Idle:
									ResetAll();
									this._ripperState = RenlaNiaRipperState.Idle;
									break;
								case RenlaNiaRipperState.Playing:
									// False means the stream ended; RipContinuously has already
									// finished the last track.
									if (RipContinuously())
									{
										this._ripperState = RenlaNiaRipperState.Playing;
										this._stateChanged.Set();
									}
									else
									{
										ResetAll();
										this._ripperState = RenlaNiaRipperState.Idle;
									}
									break;
							}
							break;
						case RenlaNiaRipperState.Playing:
							switch (this._desiredState)
							{
								case RenlaNiaRipperState.Idle:
									ResetAll();
									this._ripperState = RenlaNiaRipperState.Idle;
									break;
								case RenlaNiaRipperState.Playing:
									if (RipContinuously())
									{
										this._ripperState = RenlaNiaRipperState.Playing;
										this._stateChanged.Set();
									}
									else
									{
										ResetAll();
										this._ripperState = RenlaNiaRipperState.Idle;
									}
									break;
								// Any other state is not valid when playing.
							}
							break;
					}
				}
				catch (Exception exc)
				{
					// An exception raised during a Stop keeps the requested-stop flag, while any
					// other exception counts as an unplanned disconnect.
					if(!_isStopping)
						_isLegalStop = false;
					FireOnLog(exc.Message);
					ResetAll();
					this._ripperState = RenlaNiaRipperState.Idle;
					FireOnStateChanged(new StateChangedEventArgs(this._ripperState, _isLegalStop));
					old = this._ripperState;   // reported just above, not again in finally
					_isError = true;
				}
				finally
				{
					if (this._ripperState != old)
						FireOnStateChanged(new StateChangedEventArgs(this._ripperState, _isLegalStop));
				}
				
				// After an error the worker exits instead of waiting; a later Stop finds the
				// thread no longer alive and only resets the state.
				if (_isError)
					break;
			}
			ShutdownInternal();
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Closes the connection and finishes the current track, then closes the log and durations
		/// streams. Any exception is only logged.
		/// </summary>
		private void ResetAll()
		{
			try
			{
				if (response != null)
				{
					response.Close();
					response = null;
				}

				if (socketStream != null)
				{
					socketStream.Close();
					socketStream = null;
				}

				if (byteOut != null)
				{
					int duration = 0;
					// Duration is bytes divided by bitrate/8; for example, at bitrate 128,
					// 1,600,000 bytes / 16 = 100,000, which is milliseconds for a kbit/s rate.
					if (_bitrate != 0)
						duration = (int)(byteOut.Length / (_bitrate / 8.0));

					string track = string.Empty,
						srcTrackName = string.Empty;

					if (byteOut != null)
					{
						track = Path.GetFileName(((FileStream)byteOut).Name);
						srcTrackName = ((FileStream)byteOut).Name;
						byteOut.Flush();
						byteOut.Close();
					}
					_fileNr++;

					byteOut.Close();
					byteOut = null;

					// With a temp directory, the finished track is copied to the output directory;
					// otherwise only its duration entry is written.
					if (!string.IsNullOrEmpty(_info.TempDirectory))
					{
						string destTrackName = _info.OutputDirectory + track;
						CopyFiles(srcTrackName, destTrackName, duration);
					}
					else
					{
						WriteDurationEntry(track, duration);
					}
				}

				if (logOut != null)
				{
					logOut.Close();
					logOut = null;
				}

				if (_durationsStream != null)
				{
					_durationsStream.Close();
					_durationsStream.Dispose();
					_durationsStream = null;
				}

				_timeStarted = DateTime.MinValue;
			}
			catch (Exception e)
			{
				FireOnLog(e.Message);
			}
		}

		private bool RipContinuously()
		{
			// Blocks until data arrives, up to the 10-second ReadTimeout; a failing read throws to
			// ThreadFunction's catch.
			int bytesRead = socketStream.Read(buffer, 0, buffer.Length);

			if (_bitrate != 0)
			{
				// Paces reading to real time: 512 bytes at bitrate 128 give 512*8000/128/1024 = 31
				// ms.
				int delay = bytesRead * 1000 * 8 / _bitrate / 1024;
				Thread.Sleep(delay);
			}

			// Zero bytes means the server closed the stream.
			if (bytesRead <= 0)
			{
				// keep the last track (copied or listed in durations) before the files are closed
				ResetAll();
				ShutdownInternal();
				return false;
			}

			// Parsed byte by byte because a metadata block can start or end anywhere inside the
			// 512-byte buffer.
			for (int i = 0; i < bytesRead; i++)
			{
				if (metadataLength > 0)
				{
					metadataHeader = metadataHeader + Convert.ToChar(buffer[i]);
					metadataLength -= 1;
					if (metadataLength == 0)
					{
						logOut.WriteLine(FormatDateTime(DateTime.Now) + ": " + metadataHeader);
						logOut.Flush();
						// Metadata is padded with null characters, so only the text before the
						// first null is reported.
						FireOnLog(metadataHeader.Split(new char[] { '\0' })[0]);
						metadataHeader = "";
					}
					continue;
				}
				// Post-increment: with metaInt 8192, bytes at count 0 to 8191 are audio, and the
				// byte at count 8192 is the length byte.
				if (count++ < metaInt)
				{
					if (byteOut != null)
					{
						byteOut.Write(buffer, i, 1);
						if (count % 100 == 0)
							byteOut.Flush();
					}
					continue;
				}

				// The length byte counts 16-byte units, so 2 means 32 metadata bytes; 0 means no
				// metadata and audio resumes at once.
				metadataLength = Convert.ToInt32(buffer[i]) * 16;
				count = 0;

				// Cuts happen only at metadata boundaries, so each track ends exactly at the end
				// of an audio block.
				if (_cuttingStrategy != null && _cuttingStrategy.ShouldCut)
					SwitchFile();
			}

			return true;
		}

		private void SwitchFile()
		{
			DateTime Now = DateTime.Now;
			// byteOut is null after createNewFile failed, and audio bytes are dropped until a file
			// opens.
			if (byteOut == null)
			{	// the last file could not be created: try again
				byteOut = createNewFile(destPath, Now);
				return;
			}
			int duration = (int)(byteOut.Length / (_bitrate / 8.0));

			string track = string.Empty;
			string srcTrackName = string.Empty;
			
			if (byteOut != null)
			{
				track = Path.GetFileName(((FileStream)byteOut).Name);
				srcTrackName = ((FileStream)byteOut).Name;
				byteOut.Flush();
				byteOut.Close();
			}
			// Incremented before the new file is created, so each track gets the next number.
			_fileNr++;

			byteOut = createNewFile(destPath, Now);

			if (!string.IsNullOrEmpty(_info.TempDirectory))
			{
				string destTrackName = _info.OutputDirectory + track;
				CopyFiles(srcTrackName, destTrackName, duration);
			}
			else
			{
				WriteDurationEntry(track, duration);
			}
		}

		private void ResetConnection()
		{
			byteOut.Close();
			byteOut = null;
			logOut.Close();
			logOut = null;
		}

		private void StartRipping()
		{
			metaInt = Convert.ToInt32(response.GetResponseHeader("icy-metaint"));
			// icy-br can hold several comma-separated values; only the first is used.
			_bitrate = Convert.ToInt32(response.GetResponseHeader("icy-br").Split(new char[] { ',' })[0]);
			FireOnLog("metadata interval: " + metaInt);
            FireOnLog("bitrate: " + _bitrate);
			RenlaNia.CuttingStrategy.Factory.CuttingStrategyBuilder builder = vpFactory<IRenlaNiaCuttingStrategy, RenlaNia.CuttingStrategy.Factory.CuttingStrategyBuilder>.Factory.GetBuilder(_info.CuttingStrategyType);

			_cuttingStrategy = builder.Build();
			// The configured strategy parameters are passed with the bitrate appended as the last
			// element.
			var formatParams = new object[_info.CuttingStrategyParams.Length + 1];
			for (int i = 0; i < _info.CuttingStrategyParams.Length; i++)
				formatParams[i] = _info.CuttingStrategyParams[i];
			formatParams[formatParams.Length - 1] = _bitrate;
			_cuttingStrategy.Open(formatParams);

			socketStream = response.GetResponseStream();
			socketStream.ReadTimeout = 10000;

			// The durations file is opened before the first track exists, so every finished track
			// can be listed.
			CreateDurationsFile();

			ripStart = DateTime.Now;
			_timeStarted = DateTime.Now;
			byteOut = createNewFile(destPath, ripStart);
			// Opened in append mode, so the log accumulates across runs in the same directory.
			logOut = new StreamWriter(destPath + "ripping.log", true);
			DumpHeaders(ripStart, logOut, response.Headers);
			logOut.Flush();
		}

		private void StopRipping()
		{
			socketStream.Close();
			socketStream = null;
		}

		/// <summary>
		/// Closes streams without nulling them and swallows every exception, so it can run after a
		/// partial reset.
		/// </summary>
		private void ShutdownInternal()
		{
			try
			{
				if (byteOut != null)
				{
					byteOut.Close();
				}
				if (logOut != null)
				{
					logOut.Close();
				}
				if (response != null)
				{
					response.Close();
				}
				if (socketStream != null)
				{
					socketStream.Close();
				}
				if (_durationsStream != null)
				{
					_durationsStream.Close();
				}
				// The disconnected event is raised only for an error not caused by Stop, and
				// _isError is cleared so it fires once.
				if(_isError && !_isLegalStop)
				{
					_isError = false;
					FireOnDisconnectedInvoked(
						new ConnectionEventArgs());
				}
			}
			catch (Exception)
			{
			}
		}

		private void Connect()
		{
			server = _info.URL;
			if (!string.IsNullOrEmpty(_info.TempDirectory))
				destPath = _info.TempDirectory;
			else
				destPath = _info.OutputDirectory;

			// Needed because file names are built by plain concatenation onto destPath.
			if (!destPath.EndsWith(@"\"))
				destPath += @"\";

			// Clears all per-connection parse state so a reconnect starts at audio byte zero.
			request = null;
			response = null;
			metaInt = 0;
			count = 0;
			metadataLength = 0;
			metadataHeader = "";
			socketStream = null;
			byteOut = null;
			logOut = null;
			request = (HttpWebRequest)WebRequest.Create(server);
			request.Headers.Clear();
			// Without this header the server sends no interleaved metadata and no icy-metaint.
			request.Headers.Add("Icy-MetaData", "1");
			request.UserAgent = "WinampMPEG/5.09";
			request.Timeout = 30000;
			// Throws on connection or HTTP failure; the worker's catch resets to Idle.
			response = (HttpWebResponse)request.GetResponse();

            DetermineExtension(response.ContentType);
		}

		private void Disconnect()
		{
			response.Close();
			response = null;
		}

		private void DumpHeaders(DateTime Now, StreamWriter logOut, WebHeaderCollection webHeaderCollection)
		{
			foreach (string key in webHeaderCollection.AllKeys)
			{
				logOut.WriteLine(FormatDateTime(Now) + ": [" + key + "]: " + webHeaderCollection[key]);
			}
		}

		private Stream createNewFile(string destPath, DateTime Now)
		{
			try
			{
				if (!Directory.Exists(destPath))
					Directory.CreateDirectory(destPath);

				FireOnLog("create new output file");
				// Produces names such as 00003-<yyyyMMddHHmmss>.mp3. Only IOException is caught;
				// other errors reach the worker.
				return File.Create(destPath + _fileNr.ToString("00000") + "-" + Now.ToString("yyyyMMddHHmmss") + extension);
			}
			catch (IOException e)
			{
				FireOnLog(e.Message);
				return null;
			}
		}

		private static string FormatDateTime(DateTime Now)
		{
			return Now.ToString("yyyy-MM-dd HH-mm-ss fff");
		}

		private void DetermineExtension(string contentType)
		{
            // Only exact content-type strings match; anything else is saved with the .track
            // extension.
            switch (contentType)
            {
                case "audio/mp4":
                    extension = ".m4a";
                    break;
                case "audio/mpeg":
                    extension = ".mp3";
                    break;
                case "audio/aac":
                    extension = ".aac";
                    break;
                case "audio/aacp":
                    extension = ".aac";
                    break;
                default:
                    extension = ".track";
                    break;
            }
		}

		#endregion
	}
}
