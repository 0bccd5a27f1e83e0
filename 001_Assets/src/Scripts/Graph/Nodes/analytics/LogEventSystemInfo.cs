/*
 * On Sync, reports device details from Unity's SystemInfo as "tech_stats" events, one for each
 * property, and then fires Sync.
 */
namespace flowgraph.nodes.analitics
{
  using SimpleJSON;
  using UnityEngine;

  [System.Serializable]
  [FlowgraphNode( "LogEventSystemInfo" )]
  [FlowgraphInput( "Sync", Type = AnchorType.Default )]
  [FlowgraphOutput( "Sync", AnchorType.Default )]
  public class LogEventSystemInfo : Node
  {
    public LogEventSystemInfo()
    {
    }

    public void Sync()
    {
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "os_info", SystemInfo.operatingSystem );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "device_model", SystemInfo.deviceModel );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "graphics_device_name", SystemInfo.graphicsDeviceName );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "graphics_device_vendor", SystemInfo.graphicsDeviceVendor );
      // Numeric properties such as shader level and memory size go through ToString because this
      // three-argument LogEvent takes a string as its third argument.
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "graphics_device_shader_level", SystemInfo.graphicsShaderLevel.ToString() );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "graphics_device_version", SystemInfo.graphicsDeviceVersion );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "device_cpu", SystemInfo.processorType );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "ram_amount", SystemInfo.systemMemorySize.ToString() );

      // Sync fires only after all eight events have been passed on.
      this.SyncVia( "Sync" );
    }
  }
}
