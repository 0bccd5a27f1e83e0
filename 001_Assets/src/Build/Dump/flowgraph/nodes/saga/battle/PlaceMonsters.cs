/*
 * Flowgraph node that, when started, pulls living hostile monsters from the far slots into the
 * near row, but only when that row is empty. Each moved monster gets a move animation, and the
 * longest animation time sets how long the node runs. Update counts elapsed time until it passes
 * maxTime, then ends and fires OnMonstersPlaced. GetProgress reports the fraction of that wait.
 */
using UnityEngine;
using Saga;
using Saga.Common;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnMonstersPlaced", AnchorType.Event)]
	public class PlaceMonsters : Node
	{
		/// <summary>
		/// Seconds since start; reset in start and advanced by update.
		/// </summary>
		[HideInInspector]
		public float elapsedTime = 0f;
		/// <summary>
		/// Wait in seconds before OnMonstersPlaced. It is reset to 0.1 on each start and raised to
		/// the longest move time.
		/// </summary>
		public float maxTime = 0.1f;

		public PlaceMonsters ()
		{
		}

		/// <summary>
		/// Returns the living hostile monsters in the far-left and far-right slots that are not
		/// rooted, but only when none of the Left, Center or Right slots holds a living hostile;
		/// otherwise it returns an empty set. For example, one monster alive at HostileFarRight
		/// with the near row empty yields that one monster.
		/// </summary>
		public BattleSlots checkMonstersPositions()
		{
			var battleController = BattleController.Instance;
			var aliveMonsters = battleController.AllSlots.Alive().WithFraction(Fractions.Hostile);
			var furthestFistClosed = aliveMonsters.WithSlot(Slots.HostileLeft | Slots.HostileCenter | Slots.HostileRight);
			var furthestFist = aliveMonsters.WithSlot(Slots.HostileFarLeft | Slots.HostileFarRight).NotRooted();
			var fistClosedNr = furthestFistClosed.Count;
			var fistFurthestNr = furthestFist.Count;
			if (fistClosedNr == 0 && fistFurthestNr > 0)
				return furthestFist;

			return new BattleSlots();
		}

		public override void start ()
		{
			base.start ();
			maxTime = 0.1f;
			elapsedTime = 0;

			// This flag records whether HostileLeft has been filled in this pass. The first far
			// monster moves to HostileLeft (node 0). A later far-left one goes to HostileCenter
			// (node 1), and a later far-right one to HostileRight (node 2).
			var affectedFistClosed = false;
			var monstersToMove = checkMonstersPositions();
			if (monstersToMove.Count > 0)
			{
				foreach (BattleSlotMonster monster in monstersToMove)
				{
					GameConsole.LogFormat("Monster {0} is shifting...", monster.Title);
					GameObject destinationNode = null;
					if (monster.Slot == Slots.HostileFarLeft)
					{
						if(affectedFistClosed)
						{
							destinationNode = BattleController.Instance.hostileMonstersSlots[1];
							monster.Slot = Slots.HostileCenter;
						}
						else
						{
							destinationNode = BattleController.Instance.hostileMonstersSlots[0];
							monster.Slot = Slots.HostileLeft;
							affectedFistClosed = true;
						}
					}
					else if (monster.Slot == Slots.HostileFarRight)
					{
						if(affectedFistClosed)
						{
							destinationNode = BattleController.Instance.hostileMonstersSlots[2];
							monster.Slot = Slots.HostileRight;
						}
						else
						{
							destinationNode = BattleController.Instance.hostileMonstersSlots[0];
							monster.Slot = Slots.HostileLeft;
							affectedFistClosed = true;
						}
					}
					// If the destination node already holds a child, its first child moves to the
					// monster's old parent with a zeroed local position, so the two swap nodes.
					if (destinationNode.transform.childCount > 0)
					{
						var furthestChild = destinationNode.transform.GetChild(0);
						furthestChild.parent = monster.transform.parent;
						furthestChild.localPosition = Vector3.zero;
					}
					monster.transform.parent = destinationNode.transform;
					var oldPos = monster.transform.position;
					var newPos = BattleController.getPositionForUnitAndSlot(monster, monster.Slot);
					// Move time scales with distance. For example, a distance of 2 with
					// timeForAnimationMoveBack 0.3 gives 0.6 seconds, raising maxTime from 0.1 to
					// 0.6.
					var time = Vector3.Distance(oldPos, newPos) * BattleController.Instance.timeForAnimationMoveBack;
					maxTime = Mathf.Max(maxTime, time);
					// Sorting and input priority are refreshed after the slot and parent change so
					// they reflect the new position.
					monster.updateSortingOrders();
					monster.updateInputPriority();
					MoveAnimation.CreateOrAdd(monster.gameObject, oldPos, newPos, time, true);
				}
			}
		}

		public override void update (float dt)
		{
			base.update (dt);

			if (isRunning)
			{
				elapsedTime += dt;
				// The test is strictly greater than. With maxTime 0.1 and dt 0.04, elapsed goes
				// 0.04, 0.08, 0.12, so the node ends on the third update.
				if ( elapsedTime > maxTime)
				{
					end ();
					SyncVia ("OnMonstersPlaced");
				}
			}
		}

		/// <summary>
		/// While running, progress is elapsed over maxTime clamped to 0..1; for example, 0.3 of 0.6
		/// reports 0.5.
		/// </summary>
		public override float GetProgress ()
		{
			if (isRunning)
				return Mathf.Clamp01 (elapsedTime / maxTime);
			return base.GetProgress ();
		}

		public void Sync ()
		{
			start ();
		}

	}
}
