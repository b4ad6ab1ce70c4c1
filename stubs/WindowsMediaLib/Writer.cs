// Stands in for the Windows Media Format SDK's writer: it takes a profile, attributes and codec
// infos, and writes the samples given to it between BeginWriting and EndWriting into the named file,
// as a stand-in container that its reader opens again.
using System;
using System.IO;

namespace WindowsMediaLib
{
    /// <summary>
    /// Replaces the inherited streams with a profile's, writes the header into the file
    /// BeginWriting creates and appends each sample until EndWriting closes it; WMUtils returns
    /// these objects where the SDK creates its own.
    /// </summary>
    internal class Writer : Header, IWMWriter, IWMWriterAdvanced
    {
        string _fileName;
        BinaryWriter _output;

        public void SetProfile(IWMProfile pProfile)
        {
            _header.Streams.Clear();
            int count;
            pProfile.GetStreamCount(out count);
            for (int i = 0; i < count; i++)
            {
                IWMStreamConfig config;
                pProfile.GetStream(i, out config);
                AddStream(config);
            }
        }

        public void SetOutputFilename(string pwszFilename)
        {
            _fileName = pwszFilename;
        }

        public void GetInputCount(out int pcInputs)
        {
            pcInputs = _header.Streams.Count;
        }

        public void SetInputProps(int dwInputNum, object pInput)
        {
        }

        public void BeginWriting()
        {
            _output = new BinaryWriter(new FileStream(_fileName, FileMode.Create));
            _header.Write(_output);
        }

        public void WriteStreamSample(short wStreamNum, long cnsSampleTime, int msSampleSendTime, long cnsSampleDuration, SampleFlag dwFlags, INSSBuffer pSample)
        {
            if (_output == null)
                throw new InvalidOperationException("BeginWriting was not called.");
            ContainerSample sample = new ContainerSample();
            sample.Stream = wStreamNum;
            sample.Time = cnsSampleTime;
            sample.Duration = cnsSampleDuration;
            sample.CleanPoint = (dwFlags & SampleFlag.CleanPoint) != 0;
            sample.Data = ((Buffer)pSample).Data;
            sample.Write(_output);
        }

        public void EndWriting()
        {
            _output.Close();
            _output = null;
        }
    }

    public static class WMUtils
    {
        public static void WMCreateReader(IntPtr pUnkCert, int dwRights, out IWMReader ppReader)
        {
            ppReader = new Reader();
        }

        public static void WMCreateWriter(IntPtr pUnkReserved, out IWMWriter ppWriter)
        {
            ppWriter = new Writer();
        }

        public static void WMCreateProfileManager(out IWMProfileManager ppProfileManager)
        {
            ppProfileManager = new ProfileManager();
        }
    }
}
