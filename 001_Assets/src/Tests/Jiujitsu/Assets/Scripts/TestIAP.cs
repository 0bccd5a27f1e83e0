using UnityEngine;
using ALTEVEL;

/// <summary>
/// On init, asks the top menu for data by sending a unified request. Its completion then calls the
/// supplied finalizer.
/// </summary>
public class TestIAP : IScene
{
    public override void init()
    {
        base.init();

        AETopMenu.self.RequestData(delegate(voidEmpty finilize)
         {
             // The response data is ignored; only completion matters.
             UnifiedRequest.Instance.Send(data => finilize());
         });
    }

}
