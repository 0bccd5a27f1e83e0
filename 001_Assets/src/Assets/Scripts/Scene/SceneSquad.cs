using UnityEngine;

// The older "Squad" chamber: the squad is managed in the Tavern now, so entering it enters the Tavern.
public class SceneSquad : Chamber
{
    public static SceneSquad self;

    protected override void Awake()
    {
        base.Awake();
        self = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        self = null;
    }

    protected override void Enter()
    {
        EnterChamber("Tavern");
    }
}
