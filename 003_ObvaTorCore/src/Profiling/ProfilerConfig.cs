using System;

namespace ObvaTor.Core.Profiling
{
    /// <summary>
    /// Configuration settings for profiler
    /// </summary>
    [Serializable]
    public class ProfilerConfig
    {
        /// <summary>
        /// Name of unique id field. This value will be used when storing profiling data.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public string UniqueIdFieldName
        { get; set; }
    }
}
