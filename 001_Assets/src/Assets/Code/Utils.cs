/*
 * Static helpers for a Unity game. They cover debug-only logging, counting and merging inventory
 * lists, walking transform hierarchies, setting sprites and colors across several text and sprite
 * component kinds, scene navigation with a back stack, and small string and number formatters.
 * Most hierarchy helpers (layers, bounds, fades, component searches) go through IterateChildren,
 * which calls a callback for each descendant but never for the root, so callers that need the root
 * handle it themselves. Shared static state includes sceneBackStack, which LoadLevelAsync pushes
 * and LoadLastLevel pops, and loop, the latest label animation closure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Saga.Database.Entities;
using Transformation = Saga.Common.Transformation;
using TimingType = Saga.Common.TimingType;
using System.Text;
using Saga.Database;
using Saga.Common;
using Action = Saga.Database.Entities.Action;

namespace ALTEVEL
{
	/// <summary>
	/// Callback that IterateChildren invokes once for each visited descendant transform.
	/// </summary>
	public delegate void voidTransform(Transform t);

	public static class Utils
	{
		/// <summary>
		/// Holds the closure most recently built by AnimateLabelNumberText; each call overwrites
		/// it, but the delegate already handed to TweenEngine is a separate reference and is
		/// unaffected.
		/// </summary>
		private static boolDel loop;

		#region debug

		/// <summary>
		/// Logs only in debug builds; msg.ToString() runs only then, but any string concatenation
		/// at the call site is still built in release builds because arguments are evaluated before
		/// the call.
		/// </summary>
		public static void print(object msg)
		{
			if (Debug.isDebugBuild)
				Debug.Log(msg.ToString());
		}

		public static void printFormat(string msg, params object[] objs)
		{
			if (Debug.isDebugBuild)
				Debug.LogFormat(msg, objs);
		}

		public static void Perf()
		{
			
		}
		#endregion//debug
		#region inventory

		/// <summary>
		/// Equipment adds its quantity minus the copies equipped on the given units, while skill
		/// materials, blueprints and essences add one per entry whatever their itemCount; other
		/// types add nothing. Example: an equipment entry with itemCount 3, equipped on two units,
		/// adds 1.
		/// </summary>
		public static int InventoryItemsCount(InventoryItemInfoList items, UnitInfoList units = null)
		{
			// A null list counts as zero items; a null units list means no equipped copies are
			// subtracted.
			if(items == null)
			{
				return 0;
			}
			int count = 0;
			for(int i = 0; i < items.Count; i++)
			{
				InventoryItemInfo item = items[i];
				switch(item.itemType)
				{
					case RewardItemType.Equippment:
					{
						int equippedItemCount = 0;
						if (units != null)
						{
							for (int unitIndex = 0; unitIndex < units.Count; ++unitIndex)
							{
								EquippmentInfoList equips = units[unitIndex].EquippedItems;
								for (int equipIndex = 0; equipIndex < equips.Count; ++equipIndex)
								{
									if (item.Id.Equals(equips[equipIndex].ItemID))
									{
										equippedItemCount++;
									}
								}
							}
						}
						// Clamping keeps an entry equipped more often than owned at 0 instead of
						// lowering the total, e.g. itemCount 1 with 2 matches adds 0.
						count += Mathf.Clamp(item.itemCount - equippedItemCount, 0, int.MaxValue);
					}
					break;
					 
					case RewardItemType.SkillMaterial:
					case RewardItemType.Blueprint:
					case RewardItemType.Essence:
						count ++;
						break;
				}
			}
			return count;
		}

		/// <summary>
		/// Produces one ItemIDCount per sell record, in the same order, without merging duplicate
		/// ids; sold must not be null.
		/// </summary>
		public static ItemIDCountList GetSoldItems(InventoryItemSellInfoList sold)
		{
			ItemIDCountList items = new ItemIDCountList();
			for(int i = 0; i < sold.Count; i++)
			{
				items.Add(new ItemIDCount(sold[i].itemId, sold[i].count, sold[i].inVault));
			}
			return items;
		}

		/// <summary>
		/// hp_max is base HP truncated to int; hp_cur adds 0.5 before rounding and is capped at
		/// hp_max, so actual 0.3 HP shows as 1 (0.8 rounds to 1) and 10.2 shows as 11.
		/// </summary>
		public static void CalcUnitHP(BattleSlotBase bsb, out int hp_cur, out int hp_max)
		{
			hp_max = (int)bsb.statsBase.HP;
			hp_cur = Mathf.Min(hp_max, Mathf.RoundToInt(bsb.statsActual.HP + 0.5f));
		}

		/// <summary>
		/// Merges addList into list in place. Equipment is always appended as its own entry even
		/// when an entry with the same itemID exists, while other types stack onto the first entry
		/// with that itemID or are appended if none exists.
		/// </summary>
		public static void InventoryItemsAdd(InventoryItemInfoList list, InventoryItemInfoList addList)
		{
			// Logs the list as it was before any changes.
			print("add inventory items " + list.ToJSON.ToString());
			for(int i=0;i< addList.Count;++i)
			{
				InventoryItemInfo newItem = addList[i];
				InventoryItemInfo item = list.Find(obj => newItem.itemID.Equals(obj.itemID));
				if(newItem.itemType == RewardItemType.Equippment || item == null)
				{
					print("addnewItem : " + newItem.ToJSON.ToString());
					list.Add(newItem);
				}
				else
				{
					print("incrementItem : " + newItem.ToJSON.ToString());
					item.itemCount += newItem.itemCount;
				}
			}
		}

		/// <summary>
		/// Entries in remList with no itemID match in list are skipped. For equipment, the first
		/// matching entry is removed whatever its count. For other types, an exact count match
		/// removes the entry and any other amount is subtracted, e.g. holding 5 and removing 2
		/// leaves 3, while removing 5 deletes the entry.
		/// </summary>
		public static void InventoryItemsRemove(InventoryItemInfoList list, InventoryItemInfoList remList)
		{
			print("remove inventory items " + list.ToJSON.ToString());
			for(int i=0;i< remList.Count;++i)
			{
				InventoryItemInfo remItem = remList[i];
				InventoryItemInfo item = list.Find(obj => obj.itemID.Equals(remItem.itemID));
				if(item == null)
				{
					continue;
				}
				if(remItem.itemType == RewardItemType.Equippment)
				{
					print("remItem : " + item.ToJSON.ToString());
					list.Remove(item);
				}
				else if(item.itemCount == remItem.itemCount)
				{
					print("remItem count: " + item.ToJSON.ToString());
					list.Remove(item);
				}
				else
				{
					printFormat("decrementItem : [{0}] => [{1}]", item.itemCount, item.itemCount - remItem.itemCount);
					item.itemCount -= remItem.itemCount;
				}
			}
		}

		/// <summary>
		/// Same as the list overload, with keys as itemIDs and values as amounts, but without the
		/// equipment case: every match is removed on an exact count or decremented otherwise.
		/// </summary>
		public static void InventoryItemsRemove(InventoryItemInfoList list, Dictionary<string, int> remList)
		{
			print("remove inventory items " + list.ToJSON.ToString());
			foreach (KeyValuePair<string, int> kvp in remList)
			{
				InventoryItemInfo item = list.Find(obj => obj.itemID.Equals(kvp.Key));
				if (item != null)
				{
					if (item.itemCount == kvp.Value)
					{
						print("remItem count: " + item.ToJSON.ToString());
						list.Remove(item);
					}
					else
					{
						printFormat("decrementItem : [{0}] => [{1}]", item.itemCount, item.itemCount - kvp.Value);
						item.itemCount -= kvp.Value;
					}
				}
			}
		}

		#endregion //inventory

		#region math

		/// <summary>
		/// While the decimal text is longer than six characters, drops its last three digits and
		/// adds one 'k'. Example: 1234567 gives "1234k" and 1234567890 gives "1234kk"; a minus sign
		/// counts toward the six characters.
		/// </summary>
		public static string ShortNumber(int val)
		{
			string s = val.ToString();
			StringBuilder sb = new StringBuilder();
			while(s.Length > 6)
			{
				sb.Append('k');
				s = s.Substring(0, s.Length - 3);
			}
			// Inserting the remaining digits at the front puts them before the accumulated k
			// suffix.
			sb.Insert(0, s);
			return sb.ToString();
		}
		
		#endregion //math

		#region tranform utils

		/// <summary>
		/// Iterates through the children.
		/// </summary>
		/// <param name='t'>
		/// Root transform
		/// </param>
		/// <param name='callback'>
		/// voidTransform callback function
		/// </param>
		/// <param name='depth'>
		/// Depth of iteration, one level at a time
		/// </param>
		/// <remarks>
		/// remember to release callback to be C SHARP Friendly
		/// </remarks>

		public static void IterateChildren(Transform t, voidTransform callback, int depth = int.MaxValue)
		{
			// A null callback visits nothing. Negative depth is raised to 0, and depth 0 visits
			// only direct children, depth 1 adds grandchildren, and the default covers the whole
			// subtree. The root itself is never passed to the callback.
			if (callback == null) return;
			depth = Mathf.Max(0, depth);
			ParseChildren(t, depth, callback);
			callback = null;

		}

		/// <summary>
		/// Visits in pre-order: each child goes to the callback before its own children are walked.
		/// childCount is re-read on every pass, so a callback that reparents children changes what
		/// is visited.
		/// </summary>
		private static void ParseChildren(Transform trans, int depth, voidTransform callback)
		{
			if (trans.childCount > 0)
			{
				for (int i = 0; i < trans.childCount; i++)
				{
					Transform child = trans.GetChild(i);
					callback((Transform)child);
					if (depth - 1 >= 0)
					{
						ParseChildren(child, depth - 1, callback);
					}
				}
			}
		}

		/// <summary>
		/// Counts ancestors up to the scene root, so a root transform gives 0 and its direct child
		/// gives 1.
		/// </summary>
		public static int TransformDepth(Transform t)
		{
			int depth = 0;
			while((t = t.parent) != null)
			{
				depth ++;
			}
			return depth;
		}

		#endregion

		#region model 3d info render

		/// <summary>
		/// The root's layer is set first because IterateChildren skips the root.
		/// </summary>
		public static void SetLayerRecursive(Transform trans, string layer)
		{
			trans.gameObject.layer = LayerMask.NameToLayer(layer);
			IterateChildren(trans, (t) => {
				t.gameObject.layer = LayerMask.NameToLayer(layer);
			});
		}

		/// <summary>
		/// Hides the rarity sprite unless the item is equipment or a blueprint with a defined
		/// rarity; otherwise shows it using the sprite name from R.RarityString[rarity].
		/// </summary>
		public static void SetRarity(tk2dBaseSprite sprite, RewardItemType itemType, Rarity rarity)
		{
			if(rarity == Rarity.undefined || (itemType != RewardItemType.Equippment && itemType != RewardItemType.Blueprint))
			{
				sprite.gameObject.SetActive(false);
			}
			else
			{
				sprite.gameObject.SetActive(true);
				sprite.SetSprite(R.RarityString[rarity]);
			}
		}

		#endregion //model 3d info render

		#region ecomony
		/// <summary>
		/// Each bucket includes its lower bound and excludes its upper one: 9 gives "0-10", 50
		/// gives "50-100", negatives fall in "0-10", and 1000000 and above give "&gt;1000000".
		/// </summary>
		public static string GemsBucket(int gemsCount)
		{
			if(gemsCount < 10)
				return "0-10";
			if(gemsCount < 50)
				return "10-50";
			if(gemsCount < 100)
				return "50-100";
			if(gemsCount < 500)
				return "100-500";
			if(gemsCount < 1000)
				return "500-1000";
			if(gemsCount < 10000)
				return "1000-10000";
			if(gemsCount < 100000)
				return "10000-100000";
			if(gemsCount < 1000000)
				return "100000-1000000";
			return ">1000000";
		}
		#endregion
		
		/// <summary>
		/// Offsets iniPos by the sprite's world half-extents in x and y, with z zeroed, and mirrors
		/// x when the sprite name contains "right" in any case. Example: extents (1,2,0.5) and
		/// iniPos (5,0,0) give (6,2,0), or (4,2,0) for a "right" sprite. Without a renderer or
		/// sprite, the result is Vector3.zero rather than iniPos.
		/// </summary>
		public static Vector3 CalcNPCPosition(SpriteRenderer sr, Vector3 iniPos)
		{
			if(sr != null && sr.sprite != null)
			{
				Vector3 extend = sr.bounds.extents;
				extend.z = 0;
				if(sr.sprite.name.ToLower().Contains("right"))
				{
					extend.x = -extend.x;
				}
				return iniPos + extend;
			}
			return Vector3.zero;
		}

		#region rarity sprite wrap
		static List<Material> splitSpriteMats = new List<Material>();

		/// <summary>
		/// Linear search returning the first stored material whose main texture is mainTex, or null
		/// when none matches.
		/// </summary>
		private static Material FindSplitMaterialByMainTexture(Texture mainTex)
		{
			for (int i = 0; i < splitSpriteMats.Count; ++i)
			{
				if (splitSpriteMats[i].mainTexture == mainTex)
					return splitSpriteMats[i];
			}
			return null;
		}

		/// <summary>
		/// Replaces the sprite only when an rgb part exists, keeping the current sprite otherwise,
		/// but always writes _AlphaTex, clearing it to null when there is no mask.
		/// </summary>
		public static void SetSplitSprite(UnityEngine.UI.Image sr, SpriteSplit ss)
		{
			if (sr != null)
			{
				if (ss.rgb != null)
				{
					sr.sprite = ss.rgb;
				}
				sr.material.SetTexture("_AlphaTex", ss.a != null ? ss.a.texture : null);
			}
		}

		public static void SetSplitSprite(this SpriteRenderer sr, SpriteSplit ss)
		{
			if (sr != null)
			{
				if (ss.rgb != null)
				{
					sr.sprite = ss.rgb;
				}
				// Renderer.material hands back this renderer's own material instance, so the alpha
				// texture is set for this renderer alone.
				sr.material.SetTexture("_AlphaTex", ss.a != null ? ss.a.texture : null);
			}
		}

		public static SpriteSplit GetSpriteIconByItemType(InventoryItemInfo item)
		{
			return GetSpriteIconByItemType(item.icon, item.itemType);
		}

		/// <summary>
		/// Chooses the sprite manager by item type, with consumables and skill materials sharing
		/// one and unlisted types going to "inventory", then fills both halves of the returned
		/// SpriteSplit through out parameters.
		/// </summary>
		public static SpriteSplit GetSpriteIconByItemType(string spriteName, RewardItemType type)
		{
			SpriteSplit ss = new SpriteSplit();
			switch (type)
			{
				case RewardItemType.Consumable:
				case RewardItemType.SkillMaterial:
					SpriteManager.findManagerByNameOrAdd("consumables").findSpriteAndMaskByName(spriteName, out ss.rgb, out ss.a);
					break;

				case RewardItemType.Equippment:
					SpriteManager.findManagerByNameOrAdd("equippment").findSpriteAndMaskByName(spriteName, out ss.rgb, out ss.a);
					break;

				case RewardItemType.Essence:
					SpriteManager.findManagerByNameOrAdd("essences").findSpriteAndMaskByName(spriteName, out ss.rgb, out ss.a);
					break;

				case RewardItemType.Blueprint:
					SpriteManager.findManagerByNameOrAdd("blueprints").findSpriteAndMaskByName(spriteName, out ss.rgb, out ss.a);
					break;

				default:
					SpriteManager.findManagerByNameOrAdd("inventory").findSpriteAndMaskByName(spriteName, out ss.rgb, out ss.a);
					break;
			}
			return ss;
		}
		#endregion// rarity sprite wrapper

		#region String utilities

		/// <summary>
		/// Returns null for non-equipment. Equipment without info or actions yields an empty array,
		/// or just the exclusive-character line when that applies.
		/// </summary>
		public static string[] GetEquipmentDesc(InventoryItemInfo item)
		{
			if (item.itemType != RewardItemType.Equippment)
			{
				return null;
			}

			List<string> lines = new List<string>();
			if (item.equippmentInfo != null && item.equippmentInfo.Actions != null)
			{
				foreach (Saga.Database.Entities.Action action in item.equippmentInfo.Actions)
				{
                    // An empty string is passed as the second argument of getActionDescriptionId.
                    string id = item.equippmentInfo.getActionDescriptionId(action, string.Empty);
                    string line = LocalLang.GetActionFormatedDescription(action, id);
					// Actions that format to identical text contribute only one line.
					if (!lines.Contains(line))
					{
						lines.Add(line);
					}
				}
			}

			if (item.equippmentInfo != null && (item.equippmentInfo.exclusiveCharacterId != null) && (!item.equippmentInfo.exclusiveCharacterId.Equals(string.Empty)))
			{
				// Fills {0} of the localized equipable template with the localized title of the
				// exclusive character.
				lines.Add(ALTEVEL.Utils.ReplaceStrings(LocalLang.findTextWithStringId("inv_item_lb_equipable"), LocalLang.findTextWithStringId(item.equippmentInfo.exclusiveCharacterTitleId)));
			}
			return lines.ToArray();
		}

		/// <summary>
		/// Inserts a space before each uppercase letter. The extra i++ steps past the letter that
		/// the insert shifted right, so it is not matched again, and Trim drops the leading space
		/// that a capitalized first letter produces. Example: "MaxHealth" gives "Max Health" and
		/// "HP" gives "H P".
		/// </summary>
		public static string SplitStringByUpperCaseChar(string str)
		{
			StringBuilder result = new StringBuilder(str);
			for (int i = 0; i < result.Length; i++)
			{
				if (Char.IsUpper(result[i]))
				{
					result.Insert(i, " ");
					i++;
				}
			}
			return result.ToString().Trim(); ;
		}

		/// <summary>
		/// Writes #RRGGBBAA with alpha last, e.g. (255,128,0,255) gives "#FF8000FF".
		/// </summary>
		public static string ColorToHex(Color32 c)
		{
			StringBuilder sb = new StringBuilder("#");
			sb.Append(((int)c.r).ToString("X2"));
			sb.Append(((int)c.g).ToString("X2"));
			sb.Append(((int)c.b).ToString("X2"));
			sb.Append(((int)c.a).ToString("X2"));
			return sb.ToString();
		}

		public static string ColorToHex(Color c)
		{
			StringBuilder sb = new StringBuilder("#");
			// Each float channel is scaled by 255 and truncated, so 0.5 becomes 127 and prints as
			// "7F".
			sb.Append(((int)(c.r * 255)).ToString("X2"));
			sb.Append(((int)(c.g * 255)).ToString("X2"));
			sb.Append(((int)(c.b * 255)).ToString("X2"));
			sb.Append(((int)(c.a * 255)).ToString("X2"));
			return sb.ToString();
		}

		/// <summary>
		/// Localizes each ';'-separated id, skipping empty segments, and follows each with a space.
		/// Example: "a;b" gives text(a)+" "+text(b)+" ", with a trailing space. An input with no
		/// ids gives an empty string, and null input gives null.
		/// </summary>
		public static string GetItemTitle(string titleID)
		{
			if (titleID == null)
				return null;
			string[] ids = titleID.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
			StringBuilder sb = new StringBuilder();
			foreach(string id in ids)
			{
				sb.Append(LocalLang.findTextWithStringId(id));
				sb.Append(' ');
			}
			return sb.ToString();
		}
		#endregion //string utilities

		#region code language wrapper, perf & debug
		/// <summary>
		/// https://answers.unity.com/questions/431800/how-to-find-all-gameobjects-in-a-scene.html
		/// </summary>
		/// <returns></returns>
		public static List<GameObject> GetAllSceneGameObjects()
		{
			// Unity's FindObjectsOfType returns only active objects, so the parents and
			// descendants of each result are added as well, which picks up inactive objects
			// sharing a hierarchy with active ones. List.Contains makes this quadratic in object
			// count.
			GameObject[] ob = UnityEngine.Object.FindObjectsOfType<GameObject>();
			List<GameObject> objs = new List<GameObject>(ob);
			foreach (GameObject obj in ob)
			{
				Transform t = obj.transform;
				while ((t = t.parent) != null)
				{
					if(!objs.Contains(t.gameObject))
						objs.Add(t.gameObject);
				}
				ALTEVEL.Utils.IterateChildren(obj.transform, (tr) => 
				{
					if (!objs.Contains(tr.gameObject))
						objs.Add(tr.gameObject);
				});
			}
			return objs;
		}

		/// <summary>
		/// Collects the first T on each descendant of root, root excluded, including inactive
		/// objects, since IterateChildren applies no activity filter.
		/// </summary>
		public static T[] FindObjectsOfType<T>(Transform root)
		{
			List<T> result = new List<T>();
			ALTEVEL.Utils.IterateChildren(root, (tr) =>
			{
				T comp = tr.GetComponent<T>();
				if(comp != null)
				{
					result.Add(comp);
				}
			});
			return result.ToArray();
		}

		#endregion //code language wrapper

		/// <summary>
		/// Shakes the transform.
		/// </summary>
		/// <param name="t">Target transform</param>
		/// <param name="extend">Extend vector</param>
		/// <param name="time">Duration of whole shake</param>
		/// <param name="rounds">Required repeating rounds</param>
		public static void ShakeTransform(this Transform t, Vector3 extend, float time, int rounds = 1)
		{
			// Each round takes time/rounds and is split 25/50/25 into three tweens: centre to
			// +round, +round to -round, then back to centre. All tweens are created at once and
			// offset by delays. Amplitude falls linearly with the round index: with rounds=2 and
			// time=1, round 0 uses the full extend starting at 0, and round 1 uses half of it
			// starting at 0.5. The centre is the local position at the moment of the call.
			var center = t.localPosition;

			//Each round
			for (int i = 0; i < rounds; i++)
			{
				float roundTime = time / rounds;
				float roundTimeOffset = i == 0 ? 0 : ((float)i / rounds * time);
				Vector3 round = Vector3.Lerp(extend * 0, extend, (float)(rounds - i) / rounds);

				Tween.Create(t, TweenParam.Position, 0.25f * roundTime)
					.RangeEnd(center + round)
					.Delayed(roundTimeOffset).Start();
				Tween.Create(t, TweenParam.Position, 0.5f * roundTime)
					.Range(center + round, center - round)
					.Delayed(roundTimeOffset + 0.25f * roundTime).Start();
				Tween.Create(t, TweenParam.Position, 0.25f * roundTime)
					.Range(center - round, center)
					.Delayed(roundTimeOffset + 0.75f * roundTime).Start();
			}
		}

		/// <summary>
		/// For each equipped entry with a non-empty ItemID, finds the inventory item whose
		/// Id.ToString() equals it and gives the entry that item's Actions. Entries with no match
		/// keep their current Actions.
		/// </summary>
		public static void SetUnitsEquipment(UnitInfoList units, InventoryItemInfoList items)
		{
			foreach (UnitInfo unit in units)
			{
				foreach (EquippmentInfo equip in unit.EquippedItems)
				{
					string itemID = equip.ItemID;
					if (itemID != null && itemID.Length > 0)
					{
						InventoryItemInfo item = items.Find((obj) => obj.Id.ToString().Equals(itemID));
						if (item != null)
						{
							equip.Actions = item.equippmentInfo.Actions;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the item level.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public static int GetEquipmentLevel(InventoryItemInfo item)
		{
			return item.Level;
		}

		/// <summary>
		/// Sums power.fixedValue per stat into four totals that start at 0, ignoring other stats;
		/// two Strength actions of 5 and 3 give kStr 8.
		/// </summary>
		public static void GetAttrEffectsFromItem(ActionList actions, out float kStr, out float kDex, out float kVit, out float kInt)
		{
			kStr = 0;
			kDex = 0;
			kVit = 0;
			kInt = 0;
			foreach (Saga.Database.Entities.Action action in actions)
			{
				Saga.Database.Entities.SkillPower power = action.Power;
				switch(action.Stats)
				{
					case SkillStats.Strength:
					kStr += power.fixedValue;
					break;

					case SkillStats.Dexterity:
					kDex += power.fixedValue;
					break;

					case SkillStats.Vit:
					kVit += power.fixedValue;
					break;

					case SkillStats.Intelligence:
					kInt += power.fixedValue;
					break;
				}
			}
		}

		/// <summary>
		/// Aura, debuff and buff effects are shown while their persistent-action timer has not run
		/// out. Any other effect is shown if it updates a property, or if it is a perk cast by a
		/// unit other than this one.
		/// </summary>
		public static bool WillShowEffect(BattleSlotBase unit, Effect effect)
		{
			if(effect.action.Type == SkillTypes.Aura || effect.action.Type == SkillTypes.Debuff || effect.action.Type == SkillTypes.Buff)
			{
				if(!PATimerHanlder.TimeIsUpForPersistentAction(effect.action as PersistentAction))
				{
					return true;
				}
				return false;
			}
			return effect.effectType == ActionType.UpdateProperty || (effect.effectType == ActionType.Perk && effect.caster != unit);
		}

		public static long Miliseconds
		{
			get
			{
				// A DateTime tick is 100 ns, so dividing by 10000 gives milliseconds. DateTime.Now
				// is local time, so the value jumps when the local clock or offset changes.
				return DateTime.Now.Ticks / 10000;
			}
		}

		/// <summary>
		/// Picks a random sign with even odds and a magnitude of random*maxBorder raised to at
		/// least minBorder. Draws below the lower border therefore collapse onto it: with min 2 and
		/// max 10, a draw of 0.1 gives 1, which is clamped to 2.
		/// </summary>
		public static float RandomSignValueBetween(float min, float max)
		{
			float minBorder = Mathf.Abs(Mathf.Min(min, max));
			float maxBorder = Mathf.Abs(Mathf.Max(min, max));
			return (UnityEngine.Random.value < 0.5 ? 1.0f : -1.0f) * Mathf.Clamp(UnityEngine.Random.value * maxBorder, minBorder, maxBorder); ;
		}

		/// <summary>
		/// Joins the parts with the platform's directory separator, e.g. ("a","b","c") gives
		/// "a/b/c" on Unix-like systems; at least one part is required, since the last index is
		/// read unconditionally.
		/// </summary>
		public static string FilePath(params string[] pathKey)
		{
			StringBuilder path = new StringBuilder();
			for (int i = 0; i < pathKey.Length - 1; i++)
			{
				path.Append(pathKey[i] + System.IO.Path.DirectorySeparatorChar);
			}
			path.Append(pathKey[pathKey.Length - 1]);
			return path.ToString();
		}

		/// <summary>
		/// Gets the combined bounds of all active renderers.
		/// </summary>
		/// <returns></returns>
		/// <param name="transform">Transform.</param>
		public static Bounds GetGameObjectBounds(Transform transform, params Transform[] exclude)
		{
			// The root's renderer is included whatever its active state and is never excluded.
			// Descendants are skipped when inactive in the hierarchy or when IsChildOf matches an
			// excluded transform, which includes the excluded transform itself. The boundsEmpty
			// flag makes the first renderer found replace the default bounds rather than stretch
			// them from the origin. With no renderer at all, a zero-size Bounds at the origin is
			// returned.
			Bounds bounds = new Bounds();
			bool boundsEmpty = true;
			if (transform.GetComponent<Renderer>() != null)
			{
				bounds = transform.GetComponent<Renderer>().bounds;
				boundsEmpty = false;
			}
			IterateChildren(transform, (t) =>
			{
				if (!t.gameObject.activeInHierarchy)
					return;
				foreach (Transform e in exclude)
				{
					if (t.IsChildOf(e))
						return;
				}
					
				if (t.GetComponent<Renderer>() != null)
				{
					if (boundsEmpty)
					{
						bounds = t.GetComponent<Renderer>().bounds;
						boundsEmpty = false;
					}
					else
					{
						bounds.Encapsulate(t.GetComponent<Renderer>().bounds);
					}
				}
			});
			return bounds;
		}

		/// <summary>
		/// Gets the game object collider bounds.
		/// </summary>
		/// <returns>The game object collider bounds.</returns>
		/// <param name="transform">Transform.</param>
		public static Bounds GetGameObjectColliderBounds(Transform transform)
		{
			// Works like GetGameObjectBounds but with colliders and no exclude list; on each
			// object a 3D Collider takes precedence over a Collider2D.
			Bounds bounds = new Bounds();
			bool boundsEmpty = true;
			if (transform.GetComponent<Collider>() != null)
			{
				bounds = transform.GetComponent<Collider>().bounds;
				boundsEmpty = false;
			}
			else if (transform.GetComponent<Collider2D>() != null)
			{
				bounds = transform.GetComponent<Collider2D>().bounds;
				boundsEmpty = false;
			}
			IterateChildren(transform, (t) =>
			{
				if (!t.gameObject.activeInHierarchy)
					return;

				if (t.GetComponent<Collider>() != null)
				{
					if (boundsEmpty)
					{
						bounds = t.GetComponent<Collider>().bounds;
						boundsEmpty = false;
					}
					else
					{
						bounds.Encapsulate(t.GetComponent<Collider>().bounds);
					}
				}
				else if (t.GetComponent<Collider2D>() != null)
				{
					if (boundsEmpty)
					{
						bounds = t.GetComponent<Collider2D>().bounds;
						boundsEmpty = false;
					}
					else
					{
						bounds.Encapsulate(t.GetComponent<Collider2D>().bounds);
					}
				}
			});
			return bounds;
		}

		/// <summary>
		/// Greedy wrap that counts each word plus one trailing space against step. Every word is
		/// followed by a space, and "\n" goes before any word that would overflow. Example: "aa bb
		/// cc" with step 6 gives "aa bb \ncc ". A first word longer than step makes the output
		/// start with a newline.
		/// </summary>
		public static string WordWrapWithStep(string original, int step)
		{
			if (step == 0 || original == null || original.Length == 0)
				return original;

			StringBuilder newString = new StringBuilder();
			string[] words = original.Split(' ');

			int lenthcount = 0;
			foreach (string w in words)
			{
				if (lenthcount + w.Length + 1 <= step)
				{
					newString.Append(w);
					newString.Append(" ");
					lenthcount += w.Length + 1;
				}
				else
				{
					newString.Append("\n");
					newString.Append(w);
					newString.Append(" ");
					lenthcount = w.Length + 1;
				}
			}
			return newString.ToString();
		}

		#region scene load, setup & manipurate

		/// <summary>
		/// Navigation history of scene names or chamber ids, with the most recent at the end.
		/// </summary>
		public static List<string> sceneBackStack = new List<string>();

		public static string BackScene()
		{
			// Peeks at the top entry without removing it and falls back to "Map" when the stack is
			// empty.
			return sceneBackStack.Count != 0 ? sceneBackStack[sceneBackStack.Count - 1] : "Map";
		}

		public static void LoadLevelAsync(string name, bool putCurrentAsBackScene = true, object data = null)
		{
			// While the "Map" scene is loaded, the current chamber id is recorded instead of the
			// scene name, so going back returns to that chamber.
			string currentSceneName = Application.loadedLevelName.Equals("Map") ? Chamber.CurrentChamberID : Application.loadedLevelName;
			print(" ========================>>>>> LOAD LEVEL ASYNC : " + currentSceneName + " -> " + name);
			if (putCurrentAsBackScene)
			{
				sceneBackStack.Add(currentSceneName);
			}
			// When both the current and target names are merged chambers, the chamber is switched
			// without a scene load. Otherwise a merged target loads "Map" with the chamber name as
			// data, which replaces the caller's data, and any other target loads by name with
			// data.
			if (Chamber.SceneMerged(currentSceneName) && Chamber.SceneMerged(name))
			{
				Chamber.EnterChamber(name);
			}
			else
			{
				SceneManager.sharedManager.changeSceneAsync(Chamber.SceneMerged(name) ? "Map" : name, Chamber.SceneMerged(name) ? name : data);
			}
		}

		/// <summary>
		/// Pops the top entry and routes it the same three ways as LoadLevelAsync, except that a
		/// merged target reached from outside loads "Map" without passing the chamber name. An
		/// empty stack logs and enters the "Map" chamber instead.
		/// </summary>
		public static void LoadLastLevel()
		{
			if (sceneBackStack.Count > 0)
			{
				string currentSceneName = Application.loadedLevelName.Equals("Map") ? Chamber.CurrentChamberID : Application.loadedLevelName;
				string name = sceneBackStack[sceneBackStack.Count - 1];
				// The entry is removed before loading, so the scene being returned to is not left
				// on the stack.
				sceneBackStack.RemoveAt(sceneBackStack.Count - 1);
				print(" ========================>>>>> LOAD LAST LEVEL : " + currentSceneName + " -> " + name);

				if (Chamber.SceneMerged(currentSceneName) && Chamber.SceneMerged(name))
				{
					Chamber.EnterChamber(name);
				}
				else if (Chamber.SceneMerged(name))
				{
					SceneManager.sharedManager.changeSceneAsync("Map");
				}
				else
				{
					SceneManager.sharedManager.changeSceneAsync(name);
				}
			}
			else
			{
				print("Error: no scene in scene stack to go(load) back! Go to root scene!");
				Chamber.EnterChamber("Map");
			}
		}


		/// <summary>
		/// Scans from the top of the stack down, and whichever of "Map" or "City" appears first
		/// decides the result: [Map, City, Shop] gives false and [City, Map, Shop] gives true, and
		/// a stack with neither gives false.
		/// </summary>
		public static bool IsParentSceneMapOrCity {
			get
			{
				for (int i = sceneBackStack.Count - 1; i >= 0; i--)
				{
					if (sceneBackStack[i].Equals("Map"))
						return true;
					else if (sceneBackStack[i].Equals("City"))
						return false;
				}
				return false;
			}
		}

		#endregion //scene load, setup & manipurate

		#region UI utilities

		/// <summary>
		/// Fits as many copies of innerUnit as the layout width allows and centres them on x=0 of
		/// the parent. Example: width 10, unit 2 and spacing 1 give row 3, leftover 1 and minX -3,
		/// placing units at -3, 0 and 3. The first slot reuses innerUnit itself. When a single unit
		/// does not fit, row is 0 and nothing is moved.
		/// </summary>
		public static int GenerateGridRow(tk2dUIScrollableArea scroll, Transform innerUnit, float spacing)
		{
			tk2dUILayout layout = scroll.GetComponent<tk2dUILayout>();
			float areaWidth = layout.GetMaxBounds().x - layout.GetMinBounds().x;
			float unitWidth = GetGameObjectBounds(innerUnit).extents.x * 2;
			int row = (int)((areaWidth) / (unitWidth + spacing));
			float count = areaWidth - (row * (unitWidth + spacing));
			float minX = 0.5f * (-areaWidth + count + spacing + unitWidth);

			for (int i = 0; i < row; i++)
			{
				Transform t = i == 0 ? innerUnit : (UnityEngine.Object.Instantiate(innerUnit.gameObject) as GameObject).transform;
				t.parent = innerUnit.parent;
				t.localPosition = new Vector3(minX + i * (unitWidth + spacing), 0, innerUnit.localPosition.z);
			}
			return row;
		}

		/// <summary>
		/// Replaces the literal {0}, {1} and so on with each argument's ToString, so arguments must
		/// be non-null. Other braces and placeholders without a matching argument are left as they
		/// are, and format specifiers are not supported.
		/// </summary>
		public static string ReplaceStrings(string source, params object[] replaces)
		{
			StringBuilder sb = new StringBuilder(source);
			for (int i = 0; i < replaces.Length; ++i)
			{
				sb.Replace("{" + i + "}", replaces[i].ToString());
			}
			return sb.ToString();
		}

		/// <summary>
		/// Counts the label from fromVal to toVal over time seconds, truncating intermediate values
		/// and formatting them with ShortNumber. Example: 0 to 100 over 0.4 s shows "25" at 0.1 s.
		/// Equal values set plain toVal.ToString() immediately, without shortening.
		/// </summary>
		public static void AnimateLabelNumberText(TMPro.TextMeshPro mesh, int fromVal, int toVal, float time = 0.4f)
		{
			if(fromVal != toVal)
			{
				float startTime = Time.timeSinceLevelLoad;
				loop = 
					() =>
				{
					float fraction = Mathf.Clamp01((Time.timeSinceLevelLoad - startTime) / time);
					mesh.text = ShortNumber((int)Mathf.Lerp(fromVal, toVal, fraction));
					// The closure returns true until the elapsed fraction reaches 1 and false from
					// then on.
					return !fraction.Equals(1);
				};
				TweenEngine.Instance.InvokeDelayed(loop, 0, 0.03f);
			}
			else
			{
				mesh.text = toVal.ToString();
			}
		}

		/// <summary>
		/// The root is faded explicitly because IterateChildren does not pass it to the callback.
		/// </summary>
		public static void FadeRecursive(Transform root, bool visible, float animTime = 0)
		{
			Fade(root, visible, animTime);
			IterateChildren(root, (t) => 
				{
					Fade(t, visible, animTime);
				});
		}

		/// <summary>
		/// Only the first matching component kind is faded, in the order tk2dTextMesh, TextMeshPro,
		/// tk2d sprite, SpriteRenderer, and objects with none are left alone. Alpha is forced to 0
		/// for fade-in or 1 for fade-out before tweening, so the fade always starts from fully
		/// hidden or fully shown whatever the current alpha, while RGB is kept. An animTime of 0
		/// sets the final alpha at once.
		/// </summary>
		public static void Fade(Transform t, bool visible, float animTime = 0)
		{
			tk2dTextMesh tm;
			TMPro.TextMeshPro tmp;
			tk2dBaseSprite tk_sp;
			SpriteRenderer sp;
			if ((tm = t.GetComponent<tk2dTextMesh>()) != null)
			{
				Color startColor = tm.color;
				startColor.a = visible ? 0 : 1;
				Color targetColor = startColor;
				targetColor.a = visible ? 1 : 0;
				if (animTime != 0)
				{
					tm.color = startColor;
					Tween.Create(t, TweenParam.tk2dTextMeshColor, animTime).RangeEnd(targetColor).LerpMode(TweenMode.Smooth).Start();
				}
				else
				{
					tm.color = targetColor;
				}
			}
			else if((tmp = t.GetComponent<TMPro.TextMeshPro>()) != null)
			{
				Color startColor = tmp.color;
				startColor.a = visible ? 0 : 1;
				Color targetColor = startColor;
				targetColor.a = visible ? 1 : 0;
				if (animTime != 0)
				{
					tmp.color = startColor;
					Tween.Create(t, TweenParam.TextMeshProColor, animTime).RangeEnd(targetColor).LerpMode(TweenMode.Smooth).Start();
				}
				else
				{
					tmp.color = targetColor;
				}
			}
			else if ((tk_sp = t.GetComponent<tk2dBaseSprite>()) != null)
			{
				Color startColor = tk_sp.color;
				startColor.a = visible ? 0 : 1;
				Color targetColor = startColor;
				targetColor.a = visible ? 1 : 0;
				if (animTime != 0)
				{
					tk_sp.color = startColor;
					Tween.Create(t, TweenParam.tk2dSpriteColor, animTime).RangeEnd(targetColor).LerpMode(TweenMode.Smooth).Start();
				}
				else
				{
					tk_sp.color = targetColor;
				}
			}
			else if ((sp = t.GetComponent(typeof(Renderer)) as SpriteRenderer) != null)
			{
				Color startColor = sp.color;
				startColor.a = visible ? 0 : 1;
				Color targetColor = startColor;
				targetColor.a = visible ? 1 : 0;
				if (animTime != 0)
				{
					sp.color = startColor;
					Tween.Create(t, TweenParam.SpriteRendererColor, animTime).RangeEnd(targetColor).LerpMode(TweenMode.Smooth).Start();
				}
				else
				{
					sp.color = targetColor;
				}
			}
		}

		/// <summary>
		/// Clamps alpha to 0..1 and sets it on the first match in the order tk2dTextMesh, TextMesh,
		/// TextMeshPro, tk2d sprite, SpriteRenderer. This list includes TextMesh, which Fade does
		/// not handle, and the checks rely on Unity's bool conversion of components.
		/// </summary>
		public static void SetUIElementAlpha(Transform t, float a)
		{
			a = Mathf.Clamp01(a);
			tk2dTextMesh tk_tm = t.GetComponent<tk2dTextMesh>();
			TextMesh tm = t.GetComponent<TextMesh>();
			TMPro.TextMeshPro tmp = t.GetComponent<TMPro.TextMeshPro>();
			tk2dBaseSprite tk_sp = t.GetComponent<tk2dBaseSprite>();
			SpriteRenderer sp = t.GetComponent(typeof(Renderer)) as SpriteRenderer;
			if (tk_tm)
			{
				Color color = tk_tm.color;
				color.a = a;
				tk_tm.color = color;
			}
			else if (tm)
			{
				Color color = tm.color;
				color.a = a;
				tm.color = color;
			}
			else if (tmp)
			{
				Color color = tmp.color;
				color.a = a;
				tmp.color = color;
			}
			else if (tk_sp)
			{
				Color color = tk_sp.color;
				color.a = a;
				tk_sp.color = color;
			}
			else if (sp)
			{
				Color color = sp.color;
				color.a = a;
				sp.color = color;
			}
		}

		/// <summary>
		/// Uses the same priority order as SetUIElementAlpha and returns white when no supported
		/// component is present.
		/// </summary>
		public static Color GetUIElementColor(this Transform t)
		{
			tk2dTextMesh tk_tm = t.GetComponent<tk2dTextMesh>();
			TextMesh tm = t.GetComponent<TextMesh>();
			TMPro.TextMeshPro tmp = t.GetComponent<TMPro.TextMeshPro>();
			tk2dBaseSprite tk_sp = t.GetComponent<tk2dBaseSprite>();
			SpriteRenderer sp = t.GetComponent(typeof(Renderer)) as SpriteRenderer;
			if (tk_tm)
			{
				return tk_tm.color;
			}
			else if (tm)
			{
				return tm.color;
			}
			else if (tmp)
			{
				return tmp.color;
			}
			else if (tk_sp)
			{
				return tk_sp.color;
			}
			else if (sp)
			{
				return sp.color;
			}
			return Color.white;
		}

		/// <summary>
		/// Uses the same priority order as GetUIElementColor and does nothing when no supported
		/// component is present.
		/// </summary>
		public static void SetUIElementColor(this Transform t, Color c)
		{
			tk2dTextMesh tk_tm = t.GetComponent<tk2dTextMesh>();
			TextMesh tm = t.GetComponent<TextMesh>();
			TMPro.TextMeshPro tmp = t.GetComponent<TMPro.TextMeshPro>();
			tk2dBaseSprite tk_sp = t.GetComponent<tk2dBaseSprite>();
			SpriteRenderer sp = t.GetComponent(typeof(Renderer)) as SpriteRenderer;
			if (tk_tm)
			{
				tk_tm.color = c;
			}
			else if (tm)
			{
				tm.color = c;
			}
			else if (tmp)
			{
				tmp.color = c;
			}
			else if (tk_sp)
			{
				tk_sp.color = c;
			}
			else if (sp)
			{
				sp.color = c;
			}
		}

		public static readonly float mapTooltipScale = 0.755f;


		#endregion //UI utilities
	}
}
