/*
 * Pairs one battle's info with the state in which it ended.
 */
using Saga.Database.Entities;

public class BattleResult 
{
    public BattleInfo battleInfo;
	public BattleCompletionState battleCompletionState;

}
