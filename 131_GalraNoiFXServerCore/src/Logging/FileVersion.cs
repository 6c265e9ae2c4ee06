namespace GalraNo.iFX.Server.Logging
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A file of the server (a log): its name, file version, last write time and length.
    /// </summary>
    [DataContract]
    public class FileVersion
    {
        public FileVersion(string name, string version, DateTime lastWriteTime, long length)
        {
            Name = name;
            Version = version;
            LastWriteTime = lastWriteTime;
            Length = length;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public DateTime LastWriteTime { get; set; }

        [DataMember]
        public long Length { get; set; }
    }
}
