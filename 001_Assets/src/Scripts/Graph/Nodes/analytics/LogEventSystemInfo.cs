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
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "os_info", SystemInfo.operatingSystem, 0 );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "device_model", SystemInfo.deviceModel, 0 );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "graphics_device_name", SystemInfo.graphicsDeviceName, 0 );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "graphics_device_vendor", SystemInfo.graphicsDeviceVendor, 0 );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "graphics_device_shader_level", SystemInfo.graphicsShaderLevel.ToString(), 0 );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "graphics_device_version", SystemInfo.graphicsDeviceVersion, 0 );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "device_cpu", SystemInfo.processorType, 0 );
      GoogleAnaliticsComponent.Instance.LogEvent( "tech_stats", "ram_amount", SystemInfo.systemMemorySize.ToString(), 0 );

      this.SyncVia( "Sync" );
    }
  }
}
