/*
 * Squad and roster cells that show a unit portrait, share one selection tracked by index, and set
 * up drag targets. Each instance joins the static items list on Awake and leaves it on OnDestroy.
 * Selected finds cells by index to move the highlight, and UpdateTargets links each squad cell
 * with every roster cell in both directions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TavernUnitUI : ALTEVEL.Button
	{
	static int selected;
	static public List<TavernUnitUI> items = new List<TavernUnitUI>();

        /// <summary>
        /// Setting clears the highlight on the cell with the old index and sets it on the cell with
        /// the new one; if several cells share an index, only the first found in items changes.
        /// </summary>
        public static int Selected
            {
            get { return selected; }
            set
                {
                var s = FindByIndex(selected);
                if (s != null) s.SetSelected(false);
                selected = value;
                s = FindByIndex(selected);
                if (s != null) s.SetSelected(true);
                }
            }

    /// <summary>
    /// Linear search over all live cells; returns null when no cell holds that index.
    /// </summary>
    public static TavernUnitUI FindByIndex(int index)
        {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].index == index)
            {
                return items[i];
            }
        }
        return null;
        }

    public TavernUnitUIDnD dragNDrop { get; private set; }
	public SpriteRenderer icon;
	public GameObject target, dead_icon;
	public bool squadMember;
	[HideInInspector] public UnitInfo unit;

	int index;
	BattleSlotBase bsb;
	protected override void Awake()
        {
        base.Awake();
        dragNDrop = GetComponent<TavernUnitUIDnD>();
		items.Add(this);
		target.SetActive(false);
		dead_icon.SetActive(false);
	}

	protected override void Start()
        {
		base.Start();
        // Runs in every cell's Start, after the Awake calls of cells already in the scene, so
        // those cells are in items; the Contains checks keep repeated runs from adding duplicates.
        UpdateTargets();
    }

	protected override void OnDestroy()
        {
		base.OnDestroy();
		items.Remove(this);
    }

	protected override void OnClick()
        {
		base.OnClick();
		if(unit != null){
			Selected = index;
            // Stats are computed again on each click to fill the detail box.
            SceneTavern.self.unitInfoBox.Show(SceneTavern.self.bsCalc.calcStatsSingle(unit));
            SceneTavern.self.lb_placeholder.gameObject.SetActive(false);
        }
	}
    
	void SetSelected(bool isSelected)
        {
		if(isSelected)
            {
			selected = index;
			target.SetActive(true);
		}else{
			target.SetActive(false);
		}
	}

	public void SetUnit(UnitInfo unit, int index)
        {
		this.unit = unit;
		// SceneTavern assigns this index on every redraw, so a cell's index follows its current
		// position, not the unit.
		this.index = index;
		if(unit != null){
			// The computed slot is needed only for the alive check here.
			bsb = SceneTavern.self.bsCalc.calcStatsSingle(unit);
            (rend2 as tk2dSlicedSprite).BorderOnly = true;
			dead_icon.SetActive(!bsb.Alive);
			icon.sprite = SpriteManager.findManagerByNameOrAdd("characters").findSpriteByName(unit.Skin);
		}else{
			icon.sprite = null;
			(rend2 as tk2dSlicedSprite).BorderOnly = false;
			dead_icon.SetActive(false);
		}
	}
	static void UpdateTargets(){
		for (int i = 0; i < items.Count; i++)
            {
			TavernUnitUI unit_i = items[i];
            if (unit_i.squadMember)
            {
                for (int j = 0; j < items.Count; j++)
                {
                    TavernUnitUI unit_j = items[j];
                    // A squad cell gets every non-squad cell as a drop target, never another squad
                    // cell.
                    if (!unit_j.squadMember &&
                        !unit_i.dragNDrop.targets.Contains(unit_j.dragNDrop)) unit_i.dragNDrop.targets.Add(unit_j.dragNDrop);
                }
            }
		}
		for (int i = 0; i < items.Count; i++) //Check Reverce
            {
			TavernUnitUI unit_i = items[i];
			if(!unit_i.squadMember)
                {
				for (int j = 0; j < items.Count; j++)
                    {
					TavernUnitUI unit_j = items[j];
					// Reverse direction: each roster cell also accepts drops on every squad cell.
					if(unit_j.squadMember && !unit_i.dragNDrop.targets.Contains(unit_j.dragNDrop))unit_i.dragNDrop.targets.Add(unit_j.dragNDrop);
				}
			}
			
		}
	}
}
