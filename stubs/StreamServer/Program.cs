/*
 * Stands in for a Shoutcast server, which cannot be had here.
 * Usage: StreamServer.exe <port> <source file> <kbit/s>
 * Listens on 127.0.0.1 at the port and sends every client an endless stream of the source file's
 * bytes (looped), paced at the bitrate. When the request carries "Icy-MetaData: 1", a metadata
 * block follows every METAINT bytes of audio; it carries StreamTitle='<file name> #<n>'; when the
 * title has changed (n counts the loops over the source), else a zero length byte.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace StreamServer
{
    class Program
    {
        const int METAINT = 8192;

        static byte[] _source;
        static string _name;
        static int _kbps;

        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            _source = File.ReadAllBytes(args[1]);
            _name = Path.GetFileName(args[1]);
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
            Pace(_kbps * 1000 / 8, delegate(MemoryStream chunk, int length)
            {
                for (int i = 0; i < length; i++)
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

        /// <summary>
        /// Sends, ten times a second, a chunk that fill makes of a tenth of bytesPerSecond.
        /// </summary>
        static void Pace(int bytesPerSecond, Action<MemoryStream, int> fill, Stream stream)
        {
            DateTime start = DateTime.Now;
            for (long tick = 1; ; tick++)
            {
                MemoryStream chunk = new MemoryStream();
                fill(chunk, bytesPerSecond / 10);
                stream.Write(chunk.GetBuffer(), 0, (int)chunk.Length);
                TimeSpan wait = start.AddMilliseconds(tick * 100) - DateTime.Now;
                if (wait > TimeSpan.Zero)
                    Thread.Sleep(wait);
            }
        }
    }
}
