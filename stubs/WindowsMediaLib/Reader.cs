// Stands in for the Windows Media Format SDK's reader: it opens a stand-in container from an
// http:// URL or a file, reports Opened (with a failing hr and no streams when the source cannot be
// had), and after Start hands the samples of the streams chosen for it to OnStreamSample, paced by
// their times. A source lost in the middle reports Error (the end of a file, EndOfFile).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WindowsMediaLib
{
    /// <summary>
    /// Opens the source on a background thread, replaces the inherited header with the one read
    /// from it and reports Opened; Start runs a delivery thread that reads samples in turn, sleeps
    /// until each one's time after the start, and passes to OnStreamSample only samples of streams
    /// set to be received and not turned off. Close and Stop set _stopping and close the source.
    /// </summary>
    internal class Reader : Header, IWMReader, IWMReaderAdvanced2
    {
        const int E_FAIL = unchecked((int)0x80004005);

        IWMReaderCallback _callback;
        TcpClient _client;
        BinaryReader _source;
        bool _network;
        Thread _delivery;
        volatile bool _stopping;
        readonly List<short> _received = new List<short>();
        readonly List<short> _off = new List<short>();

        public void Open(string pwszURL, IWMReaderCallback pCallback, IntPtr pvContext)
        {
            _callback = pCallback;
            _network = pwszURL.StartsWith("http://", StringComparison.OrdinalIgnoreCase);
            Thread open = new Thread(delegate()
            {
                int hr = 0;
                try
                {
                    _source = new BinaryReader(_network ? Connect(new Uri(pwszURL)) : File.OpenRead(pwszURL));
                    _header = ContainerHeader.Read(_source);
                }
                catch (Exception)
                {
                    hr = E_FAIL;
                    CloseSource();
                }
                _callback.OnStatus(Status.Opened, hr, AttrDataType.DWORD, IntPtr.Zero, pvContext);
            });
            open.IsBackground = true;
            open.Start();
        }

        /// <summary>
        /// An HTTP/1.0 GET; a read that waits longer than 10 s fails.
        /// </summary>
        Stream Connect(Uri url)
        {
            _client = new TcpClient(url.Host, url.Port);
            _client.ReceiveTimeout = 10000;
            NetworkStream stream = _client.GetStream();
            byte[] request = Encoding.ASCII.GetBytes("GET " + url.PathAndQuery + " HTTP/1.0\r\nHost: " + url.Authority + "\r\n\r\n");
            stream.Write(request, 0, request.Length);

            StringBuilder response = new StringBuilder();
            while (!response.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                    throw new EndOfStreamException();
                response.Append((char)b);
            }
            if (response.ToString().Split(' ')[1] != "200")
                throw new IOException(response.ToString().Split('\r')[0]);
            return stream;
        }

        void CloseSource()
        {
            if (_source != null)
                _source.Close();
            if (_client != null)
                _client.Close();
        }

        public void Close()
        {
            _stopping = true;
            CloseSource();
        }

        /// <summary>
        /// cnsStart, cnsDuration and fRate are ignored, so delivery goes on from the next unread
        /// sample at normal speed, whereas the SDK seeks to cnsStart and plays at the given rate.
        /// </summary>
        public void Start(long cnsStart, long cnsDuration, float fRate, IntPtr pvContext)
        {
            _stopping = false;
            _delivery = new Thread(delegate() { Deliver(pvContext); });
            _delivery.IsBackground = true;
            _delivery.Start();
        }

        void Deliver(IntPtr context)
        {
            _callback.OnStatus(Status.Started, 0, AttrDataType.DWORD, IntPtr.Zero, context);
            _callback.OnStatus(Status.BufferingStart, 0, AttrDataType.DWORD, IntPtr.Zero, context);
            IWMReaderCallbackAdvanced advanced = _callback as IWMReaderCallbackAdvanced;
            DateTime start = DateTime.Now;
            while (!_stopping)
            {
                ContainerSample sample;
                try
                {
                    sample = ContainerSample.Read(_source);
                }
                catch (Exception)
                {
                    if (!_stopping)
                    {
                        CloseSource();
                        _callback.OnStatus(_network ? Status.Error : Status.EndOfFile, E_FAIL, AttrDataType.DWORD, IntPtr.Zero, context);
                    }
                    return;
                }

                TimeSpan wait = start.AddTicks(sample.Time) - DateTime.Now;
                if (wait > TimeSpan.Zero)
                    Thread.Sleep(wait);
                if (!_stopping && advanced != null && _received.Contains(sample.Stream) && !_off.Contains(sample.Stream))
                    advanced.OnStreamSample(sample.Stream, sample.Time, sample.Duration,
                        sample.CleanPoint ? SampleFlag.CleanPoint : SampleFlag.None, new Buffer(sample.Data), context);
            }
        }

        /// <summary>
        /// Ends the delivery, then reports Stopped.
        /// </summary>
        public void Stop()
        {
            _stopping = true;
            CloseSource();
            if (_delivery != null && _delivery != Thread.CurrentThread)
                _delivery.Join();
            _delivery = null;
            _callback.OnStatus(Status.Stopped, 0, AttrDataType.DWORD, IntPtr.Zero, IntPtr.Zero);
        }

        public void SetStreamsSelected(short cStreamCount, short[] pwStreamNumbers, StreamSelection[] pSelections)
        {
            for (int i = 0; i < cStreamCount; i++)
            {
                _off.Remove(pwStreamNumbers[i]);
                if (pSelections[i] == StreamSelection.Off)
                    _off.Add(pwStreamNumbers[i]);
            }
        }

        public void SetReceiveStreamSamples(short wStreamNum, bool fReceiveStreamSamples)
        {
            _received.Remove(wStreamNum);
            if (fReceiveStreamSamples)
                _received.Add(wStreamNum);
        }

        public void GetPlayMode(out PlayMode pMode)
        {
            pMode = _network ? PlayMode.Streaming : PlayMode.Local;
        }
    }

    internal class Buffer : INSSBuffer
    {
        public readonly byte[] Data;

        public Buffer(byte[] data)
        {
            Data = data;
        }
    }
}
