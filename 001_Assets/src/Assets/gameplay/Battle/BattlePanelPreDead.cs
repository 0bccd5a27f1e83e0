using UnityEngine;

// Battle panel part that BattleEffectsController requires on its object
public class BattlePanelPreDead : MonoBehaviour
{
}
