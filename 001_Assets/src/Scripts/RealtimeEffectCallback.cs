/// <summary>
/// A callback that receives a battle slot and an effect.
/// </summary>
public delegate void RealtimeEffectCallback(BattleSlotBase slot, Effect effect);
