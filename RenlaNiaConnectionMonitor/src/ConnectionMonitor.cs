/*
 * Watches an IRenlaNiaRipper and starts it again after it reports a disconnection. Setting Ripper
 * hooks the ripper's Disconnected and OnStateChanged events and starts a background thread that
 * blocks on an AutoResetEvent. The Disconnected handler replaces that thread, waits for the ripper
 * to become Idle, then signals the event. The thread then counts down one second per earlier
 * attempt, logs, calls Start and raises the attempt count. Close aborts the thread and sets a flag
 * that makes both handlers ignore events until Open clears it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

using RenlaNia.Data;

namespace RenlaNia.ConnectionMonitor
{
	/// <summary>
	/// A monitor that will attempt to reconnect to a server if the connection
	/// is accidently dropped or closed
	/// </summary>
	public class ConnectionMonitor : IRenlaNiaConnectionMonitor
	{

		#region Protected Data

		protected AutoResetEvent _disconnectedEvent = new AutoResetEvent( false );
		protected IRenlaNiaRipper _ripper;
		/// <summary>
		/// Counts Start calls since the last Connected, Idle or Disposed state and sets the delay
		/// in seconds before the next Start; after two Start calls with no reset, the next retry
		/// waits two seconds.
		/// </summary>
		protected int _connectionAttempts = 0;
		protected Thread _monitorThread = null;
		protected bool _abort = false;
		/// <summary>
		/// True while the thread counts down and restarts; the Disconnected handler does not signal
		/// while it is set.
		/// </summary>
		protected bool _isReconecting = false;
		protected bool _monitorClosed = false;

		#endregion

		#region Public Properties

		public IRenlaNiaRipper Ripper
		{
			get
			{
				return _ripper;
			}
			set
			{
				// Unhook the old ripper first so its events no longer reach this monitor.
				if( _ripper != null )
				{
					_ripper.Disconnected -= new ConnectionHandler( Ripper_Disconnected );
					_ripper.OnStateChanged -= new OnStateChangedHandler( Ripper_OnStateChanged );
				}
				_ripper = value;
				if( _ripper != null )
				{
					_ripper.Disconnected += new ConnectionHandler( Ripper_Disconnected );
					_ripper.OnStateChanged += new OnStateChangedHandler( Ripper_OnStateChanged );
				}

				// The thread is created here only when none exists yet.
				if( _monitorThread == null )
				{
					_monitorThread = new Thread( new ThreadStart( MonitorThread ) );
					_monitorThread.Name = "Monitor thread";
					_monitorThread.Start();
				}
			}
		}
		
		#endregion

		#region Public Methods

		/// <summary>
		/// Close the monitor, deactivating the monitoring permanently
		/// </summary>
		public void Close()
		{
			if( _monitorThread != null )
				_monitorThread.Abort();

			_monitorClosed = true;
		}

		/// <summary>
		/// Open (or re-open a closed) monitor, reactivating the monitoring
		/// </summary>
		public void Open()
		{
			_monitorClosed = false;
		}
	
		#endregion

		#region Log Event

		private LogFunction _log;

		public event LogFunction Log
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_log = (LogFunction)Delegate.Combine( _log, value );
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_log = (LogFunction)Delegate.Remove( _log, value );
			}
		}

		#endregion Log Event

		#region Private Event Handlers

		private void Ripper_Disconnected( object sender, ConnectionEventArgs args )
		{
			if( _ripper != null && !_monitorClosed )
			{
				_disconnectedEvent.Reset(); // Make sure we get re-activated

				if( _monitorThread == null )
				{
					_monitorThread = new Thread( new ThreadStart( MonitorThread ) );
					_monitorThread.Name = "Monitor thread";
					_monitorThread.Start();
				}
				else
				{
					// The aborted thread's finally block clears StateString and _isReconecting
					// before the new thread starts.
					_monitorThread.Abort();
					_monitorThread = null;
					_monitorThread = new Thread( new ThreadStart( MonitorThread ) );
					_monitorThread.Name = "Monitor thread";
					_monitorThread.Start();
				}

				_abort = false;

				// Polls every 50 ms until the ripper is Idle, so Start runs on an idle ripper; the
				// thread that raised Disconnected stays blocked meanwhile.
				do
				{
					Thread.Sleep( 50 );
				}
				while( _ripper.State != RenlaNiaRipperState.Idle );

				if( !_isReconecting )
					_disconnectedEvent.Set();
			}
		}

		private void Ripper_OnStateChanged( object sender, StateChangedEventArgs e )
		{
			if( _monitorClosed )
				return;

			if( e.NewState == RenlaNiaRipperState.Connected 
				|| e.NewState == RenlaNiaRipperState.Idle
				|| e.NewState == RenlaNiaRipperState.Disposed )
			{
				_connectionAttempts = 0;
			}
		}
		
		#endregion

		private void MonitorThread()
		{
			try
			{
				while( true )
				{
					_disconnectedEvent.WaitOne( );

					if( _abort )
						break;

					_isReconecting = true;
					// A copy is counted down so the attempt count itself is unchanged.
					int waitTime = _connectionAttempts;

					while( true )
					{
						if( _abort )
							break;

						_ripper.StateString = "Retrying (" + waitTime.ToString() + ")";
						// With zero attempts the text reads "Retrying (0)" and Start runs at once.
						if( waitTime <= 0 )
							break;

						Thread.Sleep( 1000 );
						waitTime--;
					}

					if( _abort )
						break;
					
					if( _log != null )
					{
						string str = "Connection monitor trying to reconnect " + 
							this._ripper.Name + ", " + _connectionAttempts.ToString() +
							" time(s)";
						_log( this, str );
					}

					_ripper.StateString = string.Empty;

					_ripper.Start( );
					_connectionAttempts++;
					
					_isReconecting = false;
				}
			}
			catch
			{

			}
			finally
			{
				// Runs on normal exit and on Abort, leaving the ripper's state text blank.
				_ripper.StateString = string.Empty;
				_isReconecting = false;
			}
		}
	}
}
