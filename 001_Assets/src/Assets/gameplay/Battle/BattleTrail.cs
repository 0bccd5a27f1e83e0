/*
 * Spawns a trail's impact effect when the trail object is disabled. If impactPrefab is set,
 * OnDisable asks the PrefabManagerItem's manager to create it at the trail's position, parents it
 * to target and activates it. An impact that has its own BattleTrail is handed to
 * DeactivateWithDelay with its speedScale.
 */
using UnityEngine;

public class BattleTrail : MonoBehaviour
{
	public bool applyAsContinuousEffect;
	public bool hasImpact { get { return !string.IsNullOrEmpty(impactPrefab); } }
	public string impactPrefab;

	public Transform target;
	public float speedScale = 1.0f;
	public bool isTraveling = true;

	private void OnDisable()
	{
		if (hasImpact)
		{
			PrefabManagerItem managerItem = GetComponent<PrefabManagerItem>();
			if (managerItem && managerItem.manager)
			{
				GameObject impactObject = managerItem.manager.create(impactPrefab, this.transform.position);
				if (impactObject)
				{
					// The impact moves with the target; a null target leaves it at the scene root.
					impactObject.transform.SetParent(target);
					impactObject.SetActive(true);

					BattleTrail battleTrail = impactObject.GetComponent<BattleTrail>();
					if (battleTrail != null)
					{
						DeactivateWithDelay.CreateOrAdd(impactObject, battleTrail.speedScale);
					}
				}
			}
		}
	}
}
