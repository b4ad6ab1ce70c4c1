// Stands in for WindowsMediaLib's profiles and header info: the streams, attributes and codec infos
// of a stand-in container header. The reader and the writer are one too, as the rippers cast them.
using System;
using System.Collections.Generic;
using System.Text;
using WindowsMediaLib.Defs;

namespace WindowsMediaLib
{
    /// <summary>
    /// Keeps a profile's streams, the attributes and the codec infos in one ContainerHeader that
    /// Reader and Writer inherit; StreamConfig exposes one stored stream, and AddStream copies a
    /// config's type, number and bitrate into a new one.
    /// </summary>
    internal class StreamConfig : IWMStreamConfig
    {
        readonly ContainerStream _stream;

        public StreamConfig(ContainerStream stream)
        {
            _stream = stream;
        }

        public void GetStreamType(out Guid pguidStreamType)
        {
            pguidStreamType = _stream.Video ? MediaType.Video : MediaType.Audio;
        }

        public void GetStreamNumber(out short pwStreamNum)
        {
            pwStreamNum = _stream.Number;
        }

        public void GetBitrate(out int pdwBitrate)
        {
            pdwBitrate = _stream.Bitrate;
        }
    }

    internal class Header : IWMProfile, IWMHeaderInfo3
    {
        protected ContainerHeader _header = new ContainerHeader();

        public void GetVersion(out WMVersion pdwVersion)
        {
            pdwVersion = WMVersion.V9_0;
        }

        public void GetStreamCount(out int pcStreams)
        {
            pcStreams = _header.Streams.Count;
        }

        public void GetStream(int dwStreamIndex, out IWMStreamConfig ppConfig)
        {
            ppConfig = new StreamConfig(_header.Streams[dwStreamIndex]);
        }

        public void AddStream(IWMStreamConfig pConfig)
        {
            ContainerStream stream = new ContainerStream();
            Guid type;
            pConfig.GetStreamType(out type);
            stream.Video = type == MediaType.Video;
            pConfig.GetStreamNumber(out stream.Number);
            pConfig.GetBitrate(out stream.Bitrate);
            _header.Streams.Add(stream);
        }

        List<ContainerAttribute> AttributesOf(short stream)
        {
            return _header.Attributes.FindAll(a => a.Stream == stream);
        }

        public void GetAttributeCount(short wStreamNum, out short pcAttributes)
        {
            pcAttributes = (short)AttributesOf(wStreamNum).Count;
        }

        /// <summary>
        /// Gives the lengths (the name's with its closing null) and, where buffers are given, the
        /// name and value of the stream's attribute at the index.
        /// </summary>
        public void GetAttributeByIndex(short wIndex, ref short pwStreamNum, StringBuilder pwszName, ref short pcchNameLen, out AttrDataType pType, byte[] pValue, ref short pcbLength)
        {
            ContainerAttribute attribute = AttributesOf(pwStreamNum)[wIndex];
            pType = (AttrDataType)attribute.Type;
            pcchNameLen = (short)(attribute.Name.Length + 1);
            pcbLength = (short)attribute.Value.Length;
            // Buffer sizes passed in are not checked here, unlike the SDK, which fails when a
            // buffer is too short.
            if (pwszName != null)
                pwszName.Append(attribute.Name);
            if (pValue != null)
                Array.Copy(attribute.Value, pValue, attribute.Value.Length);
        }

        public void SetAttribute(short wStreamNum, string pszName, AttrDataType Type, byte[] pValue, short cbLength)
        {
            _header.Attributes.RemoveAll(a => a.Stream == wStreamNum && a.Name == pszName);
            ContainerAttribute attribute = new ContainerAttribute();
            attribute.Stream = wStreamNum;
            attribute.Name = pszName;
            attribute.Type = (int)Type;
            attribute.Value = new byte[cbLength];
            Array.Copy(pValue, attribute.Value, cbLength);
            _header.Attributes.Add(attribute);
        }

        public void GetCodecInfoCount(out int pcCodecInfos)
        {
            pcCodecInfos = _header.CodecInfos.Count;
        }

        public void GetCodecInfo(int wIndex, ref short pcchName, StringBuilder pwszName, ref short pcchDescription, StringBuilder pwszDescription, out CodecInfoType pCodecType, ref short pcbCodecInfo, byte[] pbCodecInfo)
        {
            ContainerCodecInfo info = _header.CodecInfos[wIndex];
            pCodecType = (CodecInfoType)info.Type;
            pcchName = (short)(info.Name.Length + 1);
            pcchDescription = (short)(info.Description.Length + 1);
            pcbCodecInfo = (short)info.Data.Length;
            if (pwszName != null)
                pwszName.Append(info.Name);
            if (pwszDescription != null)
                pwszDescription.Append(info.Description);
            if (pbCodecInfo != null)
                Array.Copy(info.Data, pbCodecInfo, info.Data.Length);
        }

        public void AddCodecInfo(string pwszName, string pwszDescription, CodecInfoType codecType, short cbCodecInfo, byte[] pbCodecInfo)
        {
            ContainerCodecInfo info = new ContainerCodecInfo();
            info.Name = pwszName;
            info.Description = pwszDescription;
            info.Type = (int)codecType;
            info.Data = new byte[cbCodecInfo];
            Array.Copy(pbCodecInfo, info.Data, cbCodecInfo);
            _header.CodecInfos.Add(info);
        }
    }

    internal class ProfileManager : IWMProfileManager
    {
        /// <summary>
        /// dwVersion is ignored and GetVersion always gives V9_0, whereas the SDK keeps the version
        /// the profile was created with.
        /// </summary>
        public void CreateEmptyProfile(WMVersion dwVersion, out IWMProfile ppProfile)
        {
            ppProfile = new Header();
        }
    }
}
