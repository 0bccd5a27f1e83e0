/*
 * On Sync, logs the build version from PlayerInfo.sharedInstance as a "version"/"game_version"
 * event, then fires Sync.
 */
namespace flowgraph.nodes.analitics
{
  using UnityEngine;

  [System.Serializable]
  [FlowgraphNode( "LogEventGameStart" )]
  [FlowgraphInput( "Sync", Type = AnchorType.Default )]
  [FlowgraphOutput( "Sync", AnchorType.Default )]
  public class LogEventGameStart : Node
  {
    public LogEventGameStart()
    {
    }

    public void Sync()
    {
      GoogleAnaliticsComponent.Instance.LogEvent( "version", "game_version", PlayerInfo.sharedInstance.BuildVersion );

      this.SyncVia( "Sync" );
    }
  }
}
