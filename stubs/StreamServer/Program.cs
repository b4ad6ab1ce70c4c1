/*
 * Stands in for a Shoutcast server and for a Windows Media server, which cannot be had here.
 * Usage: StreamServer.exe <port> <source file> <kbit/s>
 *        StreamServer.exe <port> <source file> --streams audio:32,audio:64[,video:256...]
 * Listens on 127.0.0.1 at the port and sends every client an endless stream of the source file's
 * bytes (looped), paced at the bitrate. When the request carries "Icy-MetaData: 1", a metadata
 * block follows every METAINT bytes of audio; it carries StreamTitle='<file name> #<n>'; when the
 * title has changed (n counts the loops over the source), else a zero length byte.
 * With --streams it sends the container of the WindowsMediaLib stand-in instead: a header with the
 * streams (numbered from 1, bitrates in kbit/s), a Title attribute and a codec info for each kind
 * of stream, then every 100 ms a sample of each stream, cut from the source bytes at that stream's
 * bitrate; audio samples are clean points, video ones once a second.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using WindowsMediaLib;

namespace StreamServer
{
    class Program
    {
        const int METAINT = 8192;

        static byte[] _source;
        static string _name;
        static int _kbps;
        static string _streams;

        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            _source = File.ReadAllBytes(args[1]);
            _name = Path.GetFileName(args[1]);
            if (args[2] == "--streams")
                _streams = args[3];
            else
                _kbps = int.Parse(args[2]);

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(() => Serve(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    string request = ReadRequest(stream);
                    Console.WriteLine(request.Split('\r')[0]);
                    bool metadata = Regex.IsMatch(request, @"^Icy-MetaData:\s*1", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                    if (_streams != null)
                        SendWindowsMedia(stream);
                    else
                        SendShoutcast(stream, metadata);
                }
            }
            catch (IOException)
            {
                Console.WriteLine("Client gone");
            }
        }

        static string ReadRequest(Stream stream)
        {
            StringBuilder request = new StringBuilder();
            while (!request.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                    break;
                request.Append((char)b);
            }
            return request.ToString();
        }

        static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        static void SendShoutcast(Stream stream, bool metadata)
        {
            Write(stream, "HTTP/1.0 200 OK\r\nContent-Type: audio/mpeg\r\nicy-br: " + _kbps + "\r\nicy-name: " + _name + "\r\n"
                + (metadata ? "icy-metaint: " + METAINT + "\r\n" : "") + "\r\n");

            int position = 0, loop = 1, sinceMetadata = 0, sentLoop = 0;
            Pace(delegate(MemoryStream chunk, long tick)
            {
                for (int i = 0; i < _kbps * 1000 / 8 / 10; i++)
                {
                    chunk.WriteByte(_source[position]);
                    if (++position == _source.Length)
                    {
                        position = 0;
                        loop++;
                    }
                    if (metadata && ++sinceMetadata == METAINT)
                    {
                        sinceMetadata = 0;
                        byte[] title = sentLoop == loop ? new byte[0] : Encoding.ASCII.GetBytes("StreamTitle='" + _name + " #" + loop + "';");
                        sentLoop = loop;
                        int blocks = (title.Length + 15) / 16;
                        chunk.WriteByte((byte)blocks);
                        chunk.Write(title, 0, title.Length);
                        chunk.Write(new byte[blocks * 16 - title.Length], 0, blocks * 16 - title.Length);
                    }
                }
            }, stream);
        }

        static void SendWindowsMedia(Stream stream)
        {
            Write(stream, "HTTP/1.0 200 OK\r\nContent-Type: application/vnd.ms-asf\r\n\r\n");

            ContainerHeader header = new ContainerHeader();
            foreach (string spec in _streams.Split(','))
            {
                ContainerStream wmStream = new ContainerStream();
                wmStream.Number = (short)(header.Streams.Count + 1);
                wmStream.Video = spec.StartsWith("video");
                wmStream.Bitrate = int.Parse(spec.Split(':')[1]) * 1000;
                header.Streams.Add(wmStream);
                if (!header.CodecInfos.Exists(c => c.Type == (wmStream.Video ? 1 : 0)))
                {
                    ContainerCodecInfo codec = new ContainerCodecInfo();
                    codec.Name = wmStream.Video ? "Stand-in video" : "Stand-in audio";
                    codec.Description = "Source bytes cut into samples";
                    codec.Type = wmStream.Video ? 1 : 0;     // CodecInfoType.Video : Audio
                    codec.Data = new byte[] { 1, 2, 3, 4 };
                    header.CodecInfos.Add(codec);
                }
            }
            ContainerAttribute title = new ContainerAttribute();
            title.Name = "Title";
            title.Type = 1;                                // AttrDataType.STRING
            title.Value = Encoding.Unicode.GetBytes(_name + "\0");
            header.Attributes.Add(title);
            header.Write(new BinaryWriter(stream));

            int[] positions = new int[header.Streams.Count];
            Pace(delegate(MemoryStream chunk, long tick)
            {
                BinaryWriter writer = new BinaryWriter(chunk);
                for (int i = 0; i < header.Streams.Count; i++)
                {
                    ContainerSample sample = new ContainerSample();
                    sample.Stream = header.Streams[i].Number;
                    sample.Time = (tick - 1) * 1000000;
                    sample.Duration = 1000000;
                    sample.CleanPoint = !header.Streams[i].Video || tick % 10 == 1;
                    sample.Data = new byte[header.Streams[i].Bitrate / 8 / 10];
                    for (int b = 0; b < sample.Data.Length; b++)
                    {
                        sample.Data[b] = _source[positions[i]];
                        positions[i] = (positions[i] + 1) % _source.Length;
                    }
                    sample.Write(writer);
                }
            }, stream);
        }

        /// <summary>
        /// Sends, ten times a second, the chunk that fill makes for that tick.
        /// </summary>
        static void Pace(Action<MemoryStream, long> fill, Stream stream)
        {
            DateTime start = DateTime.Now;
            for (long tick = 1; ; tick++)
            {
                MemoryStream chunk = new MemoryStream();
                fill(chunk, tick);
                stream.Write(chunk.GetBuffer(), 0, (int)chunk.Length);
                TimeSpan wait = start.AddMilliseconds(tick * 100) - DateTime.Now;
                if (wait > TimeSpan.Zero)
                    Thread.Sleep(wait);
            }
        }
    }
}
