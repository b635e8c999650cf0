using System;
using System.Xml.Serialization;

namespace ObvaTor.Core.Profiling
{
  /// <summary>
  /// Core class for statistics.
  /// </summary>
  [Serializable()]
  public sealed class ProfilingStatistics
  {
    /// <summary>
    /// Total time for profiling.
    /// </summary>
    [XmlElement]
    public long totalProfilingTime;	
    
    /// <summary>
    /// Total documents profiled.
    /// </summary>
    [XmlElement]
    public uint documentsProfiled;				
    
    /// <summary>
    /// Total initialization time.
    /// </summary>
    [XmlElement]
    public long totalInitializationTime;	
    
    /// <summary>
    /// Times initialized.
    /// </summary>
    [XmlElement]
    public uint timesInitialized;
  }
}
