using Saga.Database.Entities;
using Saga.Battle;

public class BattleResult 
{
    public BattleInfo battleInfo;
	public BattleCompletionState battleCompletionState;

}
