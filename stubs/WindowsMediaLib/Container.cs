// Stands in for the Windows Media container (ASF): the simple format of the WindowsMediaLib
// stand-in, written by its writer and by stubs/StreamServer, read by its reader. A header
// ("WMSF", the streams, the attributes, the codec infos), then the samples until the end.
using System.Collections.Generic;
using System.IO;

namespace WindowsMediaLib
{
    internal class ContainerStream
    {
        public short Number;
        public bool Video;
        public int Bitrate;
    }

    internal class ContainerAttribute
    {
        public short Stream;
        public string Name;
        public int Type;
        public byte[] Value;
    }

    internal class ContainerCodecInfo
    {
        public string Name;
        public string Description;
        public int Type;
        public byte[] Data;
    }

    internal class ContainerHeader
    {
        const string MAGIC = "WMSF";

        public List<ContainerStream> Streams = new List<ContainerStream>();
        public List<ContainerAttribute> Attributes = new List<ContainerAttribute>();
        public List<ContainerCodecInfo> CodecInfos = new List<ContainerCodecInfo>();

        public void Write(BinaryWriter writer)
        {
            // The data opens with this BinaryWriter length-prefixed string, not with the 16-byte
            // GUID of a header object as real ASF data does.
            writer.Write(MAGIC);
            writer.Write(Streams.Count);
            foreach (ContainerStream stream in Streams)
            {
                writer.Write(stream.Number);
                writer.Write(stream.Video);
                writer.Write(stream.Bitrate);
            }
            writer.Write(Attributes.Count);
            foreach (ContainerAttribute attribute in Attributes)
            {
                writer.Write(attribute.Stream);
                writer.Write(attribute.Name);
                writer.Write(attribute.Type);
                writer.Write(attribute.Value.Length);
                writer.Write(attribute.Value);
            }
            writer.Write(CodecInfos.Count);
            foreach (ContainerCodecInfo info in CodecInfos)
            {
                writer.Write(info.Name);
                writer.Write(info.Description);
                writer.Write(info.Type);
                writer.Write(info.Data.Length);
                writer.Write(info.Data);
            }
            writer.Flush();
        }

        public static ContainerHeader Read(BinaryReader reader)
        {
            if (reader.ReadString() != MAGIC)
                throw new InvalidDataException("Not a stand-in Windows Media stream.");

            ContainerHeader header = new ContainerHeader();
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                ContainerStream stream = new ContainerStream();
                stream.Number = reader.ReadInt16();
                stream.Video = reader.ReadBoolean();
                stream.Bitrate = reader.ReadInt32();
                header.Streams.Add(stream);
            }
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                ContainerAttribute attribute = new ContainerAttribute();
                attribute.Stream = reader.ReadInt16();
                attribute.Name = reader.ReadString();
                attribute.Type = reader.ReadInt32();
                attribute.Value = reader.ReadBytes(reader.ReadInt32());
                header.Attributes.Add(attribute);
            }
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                ContainerCodecInfo info = new ContainerCodecInfo();
                info.Name = reader.ReadString();
                info.Description = reader.ReadString();
                info.Type = reader.ReadInt32();
                info.Data = reader.ReadBytes(reader.ReadInt32());
                header.CodecInfos.Add(info);
            }
            return header;
        }
    }

    internal class ContainerSample
    {
        public short Stream;
        public long Time;
        public long Duration;
        public bool CleanPoint;
        public byte[] Data;

        public void Write(BinaryWriter writer)
        {
            writer.Write(Stream);
            writer.Write(Time);
            writer.Write(Duration);
            writer.Write(CleanPoint);
            writer.Write(Data.Length);
            writer.Write(Data);
        }

        /// <summary>
        /// Throws EndOfStreamException at the end of the samples.
        /// </summary>
        public static ContainerSample Read(BinaryReader reader)
        {
            ContainerSample sample = new ContainerSample();
            sample.Stream = reader.ReadInt16();
            sample.Time = reader.ReadInt64();
            sample.Duration = reader.ReadInt64();
            sample.CleanPoint = reader.ReadBoolean();
            int length = reader.ReadInt32();
            sample.Data = reader.ReadBytes(length);
            if (sample.Data.Length < length)
                throw new EndOfStreamException();
            return sample;
        }
    }
}
