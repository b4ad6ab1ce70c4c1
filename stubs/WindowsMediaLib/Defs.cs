// Stands in for WindowsMediaLib, the .NET wrapper of the Windows Media Format SDK: the enums,
// interfaces and media types that the WMA and WMV rippers use.
using System;
using System.Text;

namespace WindowsMediaLib
{
    /// <summary>
    /// Declares the enums, callback and object interfaces, and media-type GUIDs that the stub
    /// reader, writer and header implement; several interfaces carry only some of the SDK's
    /// methods, so IWMReader has no Pause, Resume or output-format calls and IWMWriter has no
    /// WriteSample.
    /// </summary>
    public enum Status { Error, Opened, BufferingStart, BufferingStop, EndOfFile, Started, Stopped, ClientDisconnect, SourceSwitch }

    public enum AttrDataType { DWORD, STRING, BINARY, BOOL, QWORD, WORD, GUID }

    [Flags]
    public enum SampleFlag { None = 0, CleanPoint = 1, Discontinuity = 2, Dataloss = 4 }

    public enum StreamSelection { Off, CleanPointOnly, On }

    public enum PlayMode { Local, Download, Streaming }

    public enum WMVersion { V4_0 = 0x40000, V7_0 = 0x70000, V8_0 = 0x80000, V9_0 = 0x90000 }

    public enum CodecInfoType { Audio = 0x0, Video = 0x1, Unknown = 0xffffff }

    /// <summary>
    /// A sample's bytes, handed from the reader to the writer.
    /// </summary>
    public interface INSSBuffer
    {
    }

    public interface IWMStatusCallback
    {
        void OnStatus(Status iStatus, int hr, AttrDataType dwType, IntPtr pValue, IntPtr pvContext);
    }

    public interface IWMReaderCallback : IWMStatusCallback
    {
        void OnSample(int dwOutputNum, long cnsSampleTime, long cnsSampleDuration, SampleFlag dwFlags, INSSBuffer pSample, IntPtr pvContext);
    }

    public interface IWMReaderCallbackAdvanced
    {
        void OnStreamSample(short wStreamNum, long cnsSampleTime, long cnsSampleDuration, SampleFlag dwFlags, INSSBuffer pSample, IntPtr pvContext);
        void OnTime(long cnsCurrentTime, IntPtr pvContext);
        void OnStreamSelection(short wStreamCount, short[] pStreamNumbers, StreamSelection[] pSelections, IntPtr pvContext);
        void OnOutputPropsChanged(int dwOutputNum, Defs.AMMediaType pMediaType, IntPtr pvContext);
        void AllocateForStream(short wStreamNum, int cbBuffer, out INSSBuffer ppBuffer, IntPtr pvContext);
        void AllocateForOutput(int dwOutputNum, int cbBuffer, out INSSBuffer ppBuffer, IntPtr pvContext);
    }

    public interface IWMStreamConfig
    {
        void GetStreamType(out Guid pguidStreamType);
        void GetStreamNumber(out short pwStreamNum);
        void GetBitrate(out int pdwBitrate);
    }

    public interface IWMProfile
    {
        void GetVersion(out WMVersion pdwVersion);
        void GetStreamCount(out int pcStreams);
        void GetStream(int dwStreamIndex, out IWMStreamConfig ppConfig);
        void AddStream(IWMStreamConfig pConfig);
    }

    public interface IWMProfileManager
    {
        void CreateEmptyProfile(WMVersion dwVersion, out IWMProfile ppProfile);
    }

    public interface IWMReader
    {
        void Open(string pwszURL, IWMReaderCallback pCallback, IntPtr pvContext);
        void Close();
        void Start(long cnsStart, long cnsDuration, float fRate, IntPtr pvContext);
        void Stop();
    }

    public interface IWMReaderAdvanced
    {
        void SetStreamsSelected(short cStreamCount, short[] pwStreamNumbers, StreamSelection[] pSelections);
        void SetReceiveStreamSamples(short wStreamNum, bool fReceiveStreamSamples);
    }

    public interface IWMReaderAdvanced2 : IWMReaderAdvanced
    {
        void GetPlayMode(out PlayMode pMode);
    }

    public interface IWMHeaderInfo
    {
        void GetAttributeCount(short wStreamNum, out short pcAttributes);
        void GetAttributeByIndex(short wIndex, ref short pwStreamNum, StringBuilder pwszName, ref short pcchNameLen, out AttrDataType pType, byte[] pValue, ref short pcbLength);
        void SetAttribute(short wStreamNum, string pszName, AttrDataType Type, byte[] pValue, short cbLength);
    }

    public interface IWMHeaderInfo2 : IWMHeaderInfo
    {
        void GetCodecInfoCount(out int pcCodecInfos);
        void GetCodecInfo(int wIndex, ref short pcchName, StringBuilder pwszName, ref short pcchDescription, StringBuilder pwszDescription, out CodecInfoType pCodecType, ref short pcbCodecInfo, byte[] pbCodecInfo);
    }

    public interface IWMHeaderInfo3 : IWMHeaderInfo2
    {
        void AddCodecInfo(string pwszName, string pwszDescription, CodecInfoType codecType, short cbCodecInfo, byte[] pbCodecInfo);
    }

    public interface IWMWriter
    {
        void SetProfile(IWMProfile pProfile);
        void SetOutputFilename(string pwszFilename);
        void GetInputCount(out int pcInputs);
        void SetInputProps(int dwInputNum, object pInput);
        void BeginWriting();
        void EndWriting();
    }

    public interface IWMWriterAdvanced
    {
        void WriteStreamSample(short wStreamNum, long cnsSampleTime, int msSampleSendTime, long cnsSampleDuration, SampleFlag dwFlags, INSSBuffer pSample);
    }
}

namespace WindowsMediaLib.Defs
{
    public static class MediaType
    {
        public static readonly Guid Audio = new Guid("73647561-0000-0010-8000-00AA00389B71");
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
    }

    /// <summary>
    /// Has no members in this stub, unlike the SDK's wrapper of AM_MEDIA_TYPE, which carries the
    /// major type, subtype and format block.
    /// </summary>
    public class AMMediaType
    {
    }
}
