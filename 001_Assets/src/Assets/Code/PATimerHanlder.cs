using Saga.Database.Entities;

// Real-time end of persistent actions (potions, blessings)
public static class PATimerHanlder
{
	public static bool TimeIsUpForPersistentAction(PersistentAction action)
	{
		return action == null || action.isFinished(PlayerInfo.GetServerTime());
	}
}
