/*
 * Defines enums for cutting strategy, error kind and codec kind, and structs describing one codec
 * and the metadata that combines the audio and video codecs with a bitrate.
 */
using System;
using System.Text;

namespace RenlaNia.Data{
    public enum RenlaNiaCuttingStrategy { Time, HourTime, FileSize }
    public enum RenlaNiaErrorType { Disconnect, DiskFull, Unknown, WriteError, Windows }
    public enum RenlaNiaCodecInfoType { Audio = 0x0, Video = 0x1, Unknown = 0xffffff }

    public struct RenlaNiaCodecInfo 
    {
        public System.Text.StringBuilder Name;
        public System.Text.StringBuilder Description;
        public RenlaNiaCodecInfoType codecInfo;
        public short cbCodecInfo;
        public Byte[] pbCodecInfo;
    }

    public struct RenlaNiaMetadata
    {
        public RenlaNiaCodecInfo audio;
        public RenlaNiaCodecInfo video;
        public int bitrate;
        /// <summary>
        /// This is typed as object, so readers must cast it back.
        /// </summary>
        public object profile;
    }
}
