/// <summary>
/// Implements IScene with empty bodies, so Start and any AuctionButton action click do nothing.
/// </summary>
public class SceneLore : IScene
{
    void Start()
    {
    }

    public void ButtonClick(AuctionButton.Action action)
    {
    }
}
