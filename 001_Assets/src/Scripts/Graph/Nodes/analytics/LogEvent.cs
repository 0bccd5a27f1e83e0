/*
 * On each Sync, sends one analytics event through GoogleAnaliticsComponent.Instance using the
 * category, action, label and value fields, then fires Sync. A connected input with a non-null
 * value overrides its field first.
 */
namespace flowgraph.nodes.analitics
{
  using UnityEngine;

  [System.Serializable]
  [FlowgraphInput( "Sync", Type = AnchorType.Default )]
  [FlowgraphNode( "LogEvent" )]
  [FlowgraphInput( "action", AnchorType.String )]
  [FlowgraphInput( "label", AnchorType.String )]
  [FlowgraphInput( "value", AnchorType.Integer )]
  [FlowgraphOutput( "Sync", AnchorType.Default )]
  [FlowgraphInput( "category", AnchorType.String )]
  public class LogEvent : Node
  {
    public string category = string.Empty;

    public string action = string.Empty;

    public string label = string.Empty;

    public int value;

    public LogEvent()
    {
    }

    public void Sync()
    {
      // A null input value keeps the field's serialized value; a missing input anchor also logs an
      // error and gives null.
      if (this.getInputValue( "category" ) != null)
      {
        this.category = this.getInputString( "category", string.Empty );
      }

      if (this.getInputValue( "action" ) != null)
      {
        this.action = this.getInputString( "action", string.Empty );
      }

      if (this.getInputValue( "label" ) != null)
      {
        this.label = this.getInputString( "label", string.Empty );
      }

      if (this.getInputValue( "value" ) != null)
      {
        // getInputInt casts with (int), so the connected value must be a boxed int.
        this.value = this.getInputInt( "value" );
      }

      GoogleAnaliticsComponent.Instance.LogEvent( this.category, this.action, this.label, this.value );

      this.SyncVia( "Sync" );
    }
  }
}
