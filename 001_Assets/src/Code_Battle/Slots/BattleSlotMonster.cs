/*
 * Drives one enemy monster in a battle slot: it clones a Spine skeleton skin from a prefab
 * manager, keeps the helper UI (health bar, cooldown, selection arrow, effect icons) in step with
 * the base slot's state, and plays idle, attack, hit and death animations whose lengths it returns
 * so callers can wait on them. Initialize loads the skin and copies HP and a random starting
 * cooldown into the UI, or marks the slot empty when the unit has no skin name. Render order and
 * input priority both come from the slot position, with front slots getting the higher values.
 * Performing a skill starts the attack animation and schedules OnPrePerformMainStarted for when it
 * ends, and death removes lasting effects this monster owns from other living slots.
 */
using Saga.Common;
using Saga.Database.Entities;
using Spine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleSlotMonster : BattleSlotBase
{
    /// <summary>
    /// Tracks the last animation started; startGetHit and startDeath compare it against Death so a
    /// dying monster is not pushed into hit or death again.
    /// </summary>
    public enum AnimationID
    {
        None,
        Idle,
        GetHit,
        Death,
        Attack,
    }

    /// <summary>
    /// Typed view of the base Entity; it yields null when the entity is not a MonsterInfo, which
    /// Initialize treats the same as having no skin.
    /// </summary>
    public MonsterInfo Unit
    {
        get
        {
            return Entity as MonsterInfo;
        }
        set
        {
            Entity = value;
        }
    }

    public GameObject monsterSkin;
    public UnitAudioCollection sounds;
    public MonsterSlotHelper helper;
    public AnimationID currentAnimation;
    /// <summary>
    /// Starts at -1 and goes up by one in each OnResurrected, so the first resurrection brings it
    /// to 0.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public int resurectCount = -1;
    /// <summary>
    /// Checked by setSkin to refuse a second load while one is pending; OnSkinLoaded clears it.
    /// </summary>
    private bool isLoadingSkin;
    /// <summary>
    /// True only until the first OnSkinLoaded finishes, so the skin's health bar size and offset
    /// are applied once; the offset is added with +=, so a skin reloaded on resurrection would
    /// otherwise shift the bar again.
    /// </summary>
    private bool initialSetup = true;
    public static float offsetScale = 1.0f;

    public BattleSlotMonster()
    {
    }

    public override bool Initialize(UnitInfo info, BalanceAsset balance)
    {
        // Stops before any skin or UI work when the base slot fails to initialize.
        if (base.Initialize(info, balance) == false) return false;
        // A slot counts as filled only with a MonsterInfo whose skin name is not empty; anything
        // else becomes an empty slot.
        bool skin = Unit != null;
        if (skin)
        {
            if (Unit.Skin == null || Unit.Skin == string.Empty)
            {
                skin = false;
            }
        }
        if (skin)
        {
            setSkin(Unit.Skin);
            // Total and current life both start at the actual HP stat, so the monster enters at
            // full health.
            setTotalLife(statsActual.HP);
            setActualLife(statsActual.HP);
            for (int i = 0; i < Skills.Count; i++)
            {
                SkillInfo s = Unit.Skills[i];
                setSkill(i, s);
            }
            setState(BattleSlotStates.Default);
            // The int overload of Random.Range excludes its upper bound, so this picks 1 to Rate
            // inclusive; with Rate 3 the result is 1, 2 or 3, which staggers when monsters first
            // act.
            ActualCooldown = UnityEngine.Random.Range(1, Rate + 1);
            setActualCooldown(Cooldown);
            updateSortingOrders();
            updateInputPriority();
            initializeSounds();
            if (helper)
            {
                helper.setBossType(Unit.bossType);
                helper.Canvas.gameObject.SetActive(true);
            }
        }
        else
        {
            setEmpty();
        }
        return true;
    }

    public override void setAsAOETarget(bool value)
    {
        base.setAsAOETarget(value);
        if (helper)
        {
            // Skips the flashing parameter while the overlay is not active in the hierarchy, for
            // example when the bar is hidden.
            if (false == helper.imageBarOverlayAnim.gameObject.activeInHierarchy) return;
            helper.imageBarOverlayAnim.SetBool("flashing", value);
        }
    }

    /// <summary>
    /// Shows or hides the rooted indicator by setting the visible flag on its animator, and only
    /// when both helper and animator exist.
    /// </summary>
    public override void OnIsRootedChanged(bool isNowRooted)
    {
        if (helper)
        {
            if (helper.animatorRoot)
            {
                if (isNowRooted)
                {
                    helper.animatorRoot.SetBool("visible", true);
                }
                else
                {
                    helper.animatorRoot.SetBool("visible", false);
                }
            }
        }
    }

    /// <summary>
    /// Runs the base handling first, then mirrors the immune state onto the immune indicator's
    /// visible flag.
    /// </summary>
    public override void OnIsImmuneChanged(bool isNowImmune)
    {
        base.OnIsImmuneChanged(isNowImmune);
        if (helper.animatorImmune)
        {
                if (isNowImmune)
                {
                    helper.animatorImmune.SetBool("visible", true);
                }
                else
                {
                    helper.animatorImmune.SetBool("visible", false);
                }
        }
    }

    /// <summary>
    /// Registers each assigned clip of the collection on the effects layer of the shared sound
    /// manager; unassigned clips, including empty entries in others, are skipped.
    /// </summary>
    private void initializeSounds()
    {
        if (sounds != null)
        {
            if (sounds.onCast)
            {
                SoundManager.sharedManager.sfx.registerSound(SoundLayers.Effects, sounds.onCast);
            }
            if (sounds.onHit)
            {
                SoundManager.sharedManager.sfx.registerSound(SoundLayers.Effects, sounds.onHit);
            }
            if (sounds.onDie)
            {
                SoundManager.sharedManager.sfx.registerSound(SoundLayers.Effects, sounds.onDie);
            }
            if (sounds.others != null)
            {
                foreach (AudioClip c in sounds.others)
                {
                    if (c)
                    {
                        SoundManager.sharedManager.sfx.registerSound(SoundLayers.Effects, c);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The hit test is delegated to the skin's 2D collider, and with no skin nothing is hit; the
    /// skin must carry a Collider2D because the GetComponent result is used directly.
    /// </summary>
    public override bool hitTest(Vector2 position)
    {
        if ((monsterSkin != null) && monsterSkin.GetComponent<Collider2D>().OverlapPoint(position))
        {
            return true;
        }
        return false;
    }

    public override void setState(BattleSlotStates newState, ActionDescriptor newAction = null)
    {
        // Returns before the base runs when the monster is not alive, so the Dead and
        // DeadWithAction cases below run only while Alive is still true.
        if (Alive == false) return;
        base.setState(newState, newAction);
        // Tints the skeleton with colours from BattleController and toggles the selection arrow;
        // SelectedWithAction keeps the deselected tint but shows the arrow, and Inactive darkens
        // to a 0.3 grey.
        switch (newState)
        {
            case BattleSlotStates.Default:
                setSkeletonColor(BattleController.Instance.enemyDeselected);
                markNotSelected();
                break;
            case BattleSlotStates.Selected:
                setSkeletonColor(BattleController.Instance.enemySelected);
                markSelected();
                break;
            case BattleSlotStates.SelectedWithAction:
                setSkeletonColor(BattleController.Instance.enemyDeselected);
                markSelected();
                break;
            case BattleSlotStates.Dead:
                markNotSelected();
                break;
            case BattleSlotStates.DeadWithAction:
                markSelected();
                break;
            case BattleSlotStates.Inactive:
                setSkeletonColor(new Color(0.3f, 0.3f, 0.3f, 1.0f));
                markNotSelected();
                break;
        }
    }

    private void markNotSelected()
    {
        if (helper)
        {
            helper.selectedArrow.SetActive(false);
        }
    }

    private void markSelected()
    {
        if (helper)
        {
            helper.selectedArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Maps slot position to render order: Front -50, MidLeft and MidRight -55, BackLeft and
    /// BackRight -60, so front monsters draw over those behind. The same value goes to the skin
    /// renderer, the helper canvas and the charged group, and a Slot outside these five keys would
    /// throw from the dictionary.
    /// </summary>
    public void updateSortingOrders()
    {
        Dictionary<Slots, int> sortingOrders = new Dictionary<Slots, int>();
        sortingOrders[Slots.Front] = -50;
        sortingOrders[Slots.MidLeft] = -55;
        sortingOrders[Slots.MidRight] = -55;
        sortingOrders[Slots.BackLeft] = -60;
        sortingOrders[Slots.BackRight] = -60;
        if (monsterSkin != null)
        {
            RendererOptions options = monsterSkin.GetComponent<RendererOptions>();
            if (options != null)
            {
                options.sortingOrder = sortingOrders[Slot];
                options.updateOrdering();
            }
        }
        if (helper != null && helper.Canvas != null)
        {
            helper.Canvas.sortingOrder = sortingOrders[Slot];

            RendererOptionsAll renderer = helper.groupIsCharged.GetComponent<RendererOptionsAll>();
            renderer.sortingOrder = sortingOrders[Slot];
            renderer.updateOrdering();
        }
    }

    /// <summary>
    /// Front gets input priority 3, the two middle slots 2 and the two back slots 1; the value is
    /// passed to Input2D for the skin's touch component and is set only once a skin exists.
    /// </summary>
    public void updateInputPriority()
    {
        if (monsterSkin != null)
        {
            Dictionary<Slots, int> sortingOrders = new Dictionary<Slots, int>();
            sortingOrders[Slots.Front] = 3;
            sortingOrders[Slots.MidLeft] = 2;
            sortingOrders[Slots.MidRight] = 2;
            sortingOrders[Slots.BackLeft] = 1;
            sortingOrders[Slots.BackRight] = 1;
            GameConsole.Log("Setting input priority to : " + sortingOrders[Slot]);
            Input2D.Instance.setPriority(monsterSkin.GetComponent<ITouchable2D>(), sortingOrders[Slot]);
        }
    }

    /// <summary>
    /// Looks for a PrefabManager named after the skin, e.g. skin "m1" gives "monsters/m1/m1". If
    /// that manager exists and holds a prefab named after the skin, the prefab is handed straight
    /// to OnSkinLoaded. If no manager exists, one is created on a new GameObject and asked to add
    /// the path, and OnSkinLoaded then gets whatever prefab it finds, which can be null and leads
    /// to the null-skin branch.
    /// </summary>
    public override void setSkin(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            GameConsole.LogErrorFormat("Skin is null for {0}", gameObject.name);
            return;
        }

        if (isLoadingSkin == true)
        {
            GameConsole.LogErrorFormat("Skin is loading for {0}. Wait...", gameObject.name);
            return;
        }

        string managerName = string.Format("monsters/{0}/{0}", value);
        PrefabManager manager = PrefabManager.findManagerByName(managerName);
        if (manager != null)
        {
            GameConsole.LogFormat("Manager {0} found", managerName);
            GameObject prefab = manager.findPrefabByName(value);
            if (prefab != null)
            {
                GameConsole.LogFormat("Skin {0} allready loaded. Assigning...", value);
                OnSkinLoaded(manager.findPrefabByName(value), null);
            }
        }
        else
        {
            GameConsole.LogWarningFormat("Manager {0} not found", managerName);
            GameObject o = new GameObject(managerName);
            manager = o.AddComponent<PrefabManager>();
            manager.addPrefab(managerName);
            
            OnSkinLoaded(manager.findPrefabByName(value), null);

            isLoadingSkin = false;
        }
    }

    /// <summary>
    /// Clones the prefab under this slot at zero local offset, applies scale and the one-time
    /// health bar layout from MonsterSkinOptions, routes the skin's touches to this slot's
    /// GameObject, refreshes order and input priority, starts a looping Idle, and takes the sound
    /// collection from the skin. A null or non-GameObject prefab clears the skin and sounds
    /// instead; initialSetup is cleared on every path, and spawnedObject is not read.
    /// </summary>
    public void OnSkinLoaded(UnityEngine.Object prefab, GameObject spawnedObject)
    {
        isLoadingSkin = false;

        GameObject skinFile = prefab as GameObject;
        if (skinFile != null)
        {
            monsterSkin = Instantiate(skinFile);
            if (monsterSkin != null)
            {
                monsterSkin.transform.parent = transform;
                monsterSkin.transform.localPosition = Vector3.zero;
                monsterSkin.transform.localRotation = Quaternion.identity;

                MonsterSkinOptions monsterOptions = monsterSkin.GetComponent<MonsterSkinOptions>();
                if (monsterOptions)
                {
                    monsterSkin.transform.localScale = new Vector3(1.0f * monsterOptions.scale.x, 1.0f * monsterOptions.scale.y, 1.0f);
                    if (initialSetup == true)
                    {
                        if (monsterOptions.healthBarSize > 0.0f)
                        {
                            helper.monsterBar.GetComponent<RectTransform>().sizeDelta = new Vector2(monsterOptions.healthBarSize, helper.monsterBar.GetComponent<RectTransform>().sizeDelta.y);
                        }
                        helper.monsterBar.GetComponent<RectTransform>().anchoredPosition += monsterOptions.healthBarOffset;
                    }
                }
                else
                {
                    GameConsole.LogWarningFormat("Skin {0} has no MonsterSkinOptions", skinFile.name);
                    monsterSkin.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }

                ITouchable2D input = monsterSkin.GetComponent<ITouchable2D>();
                if (input != null)
                {
                    input.receiver = gameObject;
                }
                else
                {
                    GameConsole.LogWarningFormat("Skin {0} has no ITouchable2D", skinFile.name);
                }

                updateSortingOrders();
                updateInputPriority();

                SkeletonAnimation skelAnim = monsterSkin.GetComponent<SkeletonAnimation>();
                if (skelAnim)
                {
                    skelAnim.state.SetAnimation(0, "Idle", true);
                    // Advancing the new skeleton by a random 0.1 to 10 seconds puts its idle loop
                    // at a random phase, so identical monsters do not move in lockstep.
                    skelAnim.Update(UnityEngine.Random.Range(0.1f, 10.0f));
                    // Each skin instance has its own animation state, so the event handlers are
                    // attached for every skin loaded.
                    skelAnim.state.Event += OnSkeletonAnimationEvent;
                    skelAnim.state.End += OnSkeletonAnimationFinished;
                    currentAnimation = AnimationID.Idle;
                }
                else
                {
                    GameConsole.LogErrorFormat("Skin {0} has no Skeleton Animation", skinFile.name);
                }

                // Replaces any collection set before, so sounds now come from the current skin, or
                // are null if it has none.
                sounds = monsterSkin.GetComponent<UnitAudioCollection>();
                if (sounds == null)
                {
                    GameConsole.LogErrorFormat("Skin {0} has no UnitAudioCollection", skinFile.name);
                }

                // Resetting to Default gives the new skeleton the deselected tint and hides the
                // arrow; a dead monster is left as is because setState returns early.
                setState(BattleSlotStates.Default);
            }
            else
            {
                GameConsole.LogErrorFormat("Error initializing unit {0}. Invalid skin '{1}'!", gameObject.name, skinFile.name);
                sounds = null;
            }
        }
        else
        {
            GameConsole.LogErrorFormat("Null skin: {0}", gameObject.name);
            monsterSkin = null;
            sounds = null;
        }
        initialSetup = false;
    }

    /// <summary>
    /// An empty slot has no animation, and its helper canvas is hidden along with the rest of the
    /// base empty state.
    /// </summary>
    public override void setEmpty()
    {
        base.setEmpty();

        currentAnimation = AnimationID.None;

        if (helper)
        {
            helper.Canvas.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// _isSelected guards this method and setDeselected, so a second select or deselect is logged
    /// as an error and changes nothing.
    /// </summary>
    public override void setSelected()
    {
        if (false == _isSelected)
        {
            _isSelected = true;
            setState(BattleSlotStates.Selected);
        }
        else
        {
            GameConsole.LogError(string.Format("Trying to select a slot that is allready selected! [{0}]", Title));
        }
    }

    public override void setDeselected()
    {
        if (_isSelected)
        {
            _isSelected = false;
            setState(BattleSlotStates.Default);
        }
        else
        {
            GameConsole.LogError(string.Format("Trying to deselect a slot that is not selected! [{0}]", Title));
        }
    }

    public override void setSkill(int skillIndex, SkillInfo value)
    {
    }

    /// <summary>
    /// Only the helper's effect display is updated by this override; the effects list on the slot
    /// is not touched here.
    /// </summary>
    public override void addEffect(Effect temp)
    {
        helper.addEffect(temp);
    }

    public override void updateSkill()
    {
    }

    /// <summary>
    /// Turns the skin's touch component on or off; setDead calls it with false and setAlive with
    /// true.
    /// </summary>
    public override void setInput(bool inputActive)
    {
        if (monsterSkin != null)
        {
            ITouchable2D t = monsterSkin.GetComponent<ITouchable2D>();
            if (t)
            {
                GameConsole.Log("Input activity = " + inputActive);
                t.enabled = inputActive;
            }
            else
            {
                GameConsole.LogError("No ITouchable2D detected!");
            }
        }
    }

    /// <summary>
    /// After the base death handling, the helper UI is hidden and touches on the skin are switched
    /// off.
    /// </summary>
    public override void setDead()
    {
        base.setDead();
        helper.hide();
        setInput(false);
    }

    public override void setAlive()
    {
        base.setAlive();
        helper.show();
        setInput(true);
    }

    /// <summary>
    /// This property and skeletonAnimation look up the component on every access and are null
    /// without a skin; the animation methods below use them only after checking monsterSkin.
    /// </summary>
    public MonsterSkinOptions monsterSkinOptions
    {
        get
        {
            if (monsterSkin)
                return monsterSkin.GetComponent<MonsterSkinOptions>();
            return null;
        }
    }

    public SkeletonAnimation skeletonAnimation
    {
        get
        {
            if (monsterSkin)
                return monsterSkin.GetComponent<SkeletonAnimation>();
            return null;
        }
    }

    public override void setActualCooldown(int value)
    {
        base.setActualCooldown(value);
        helper.setCooldown(value);
    }

    public override void setActualLife(float value)
    {
        base.setActualLife(value);
        helper.setHealth(ActiveHealth, TotalHealth);
    }

    /// <summary>
    /// Uses the idle name from the skin options, unlike OnSkinLoaded, which starts the fixed name
    /// "Idle".
    /// </summary>
    public override void startIdle()
    {
        if (monsterSkin)
        {
            skeletonAnimation.state.SetAnimation(0, monsterSkinOptions.animationIdle, true);
            currentAnimation = AnimationID.Idle;
        }
    }

    /// <summary>
    /// Front and middle slots play the front attack animation and back slots the back one. The
    /// returned wait is the attack track's EndTime, and idle is queued right after it, so
    /// currentAnimation is set to Idle at once; without a skin it returns 0.
    /// </summary>
    public override float startAttack()
    {
        float waitTime = 0.0f;
        if (monsterSkin)
        {
            if (Slot == Slots.Front || Slot == Slots.MidLeft || Slot == Slots.MidRight)
            {
                skeletonAnimation.state.SetAnimation(0, monsterSkinOptions.animationAttackFront, false);
            }
            else
            {
                skeletonAnimation.state.SetAnimation(0, monsterSkinOptions.animationAttackBack, false);
            }
            waitTime = skeletonAnimation.state.GetCurrent(0).EndTime;
            skeletonAnimation.state.AddAnimation(0, monsterSkinOptions.animationIdle, true, 0.0f);
            currentAnimation = AnimationID.Idle;
        }

        return waitTime;
    }

    /// <summary>
    /// Returns a short 0.1 s wait when the monster is already dead or its current track is already
    /// playing hit or death, so repeated hits do not restart the animation, and returns 0 once a
    /// death has started. Otherwise it plays hit once, returns that track's EndTime and queues idle
    /// behind it.
    /// </summary>
    public override float startGetHit()
    {
        if (Alive == false)
        {
            return 0.1f;
        }
        if (currentAnimation != AnimationID.Death)
        {
            float waitTime = 0.0f;
            if (monsterSkin)
            {
                TrackEntry entry = skeletonAnimation.state.GetCurrent(0);
                if (entry.Animation.Name == monsterSkinOptions.animationHit || entry.Animation.Name == monsterSkinOptions.animationDeath)
                {
                    return 0.1f;
                }

                skeletonAnimation.state.SetAnimation(0, monsterSkinOptions.animationHit, false);
                waitTime = skeletonAnimation.state.GetCurrent(0).EndTime;
                skeletonAnimation.state.AddAnimation(0, monsterSkinOptions.animationIdle, true, 0.0f);
                currentAnimation = AnimationID.Idle;
            }

            return waitTime;
        }

        return 0.0f;
    }

    /// <summary>
    /// Runs at most once per death: currentAnimation becomes Death first, so later calls here and
    /// in startGetHit return 0 until OnResurrectEnded sets Idle. It returns the death track's
    /// EndTime, or 0 without a skin.
    /// </summary>
    public override float startDeath()
    {
        if (currentAnimation != AnimationID.Death)
        {
            currentAnimation = AnimationID.Death;
            float waitTime = 0.0f;

            if (monsterSkin)
            {
                skeletonAnimation.state.SetAnimation(0, monsterSkinOptions.animationDeath, false);
                waitTime = skeletonAnimation.state.GetCurrent(0).EndTime;
            }

            return waitTime;
        }

        return 0.0f;
    }

    /// <summary>
    /// Rebuilds the monster: the old skin is destroyed and setSkin loads a new one from the
    /// entity's skin name, the new skin grows from zero scale over 0.5 s, and OnResurrectEnded is
    /// invoked just after, at 0.51 s.
    /// </summary>
    public override void OnResurrected()
    {
        resurectCount++;
        GameConsole.LogFormat("ON RESURECTED");
        updateSortingOrders();
        updateInputPriority();
        startIdle();
        float duration = 0.5f;
        Destroy(monsterSkin);
        setSkin(Entity.Skin);
        setState(BattleSlotStates.Default);
        if (monsterSkin)
        {
            startGrowAnimation(duration);
        }

        Invoke("OnResurrectEnded", duration + 0.01f);
    }

    /// <summary>
    /// Passes the skin's current scale and the duration to ScaleAnimation.CreateOrAdd, then sets
    /// the scale to zero so the grow starts from nothing.
    /// </summary>
    public void startGrowAnimation(float dt)
    {
        Vector3 initialScale = monsterSkin.transform.localScale;
        ScaleAnimation.CreateOrAdd(monsterSkin, dt, initialScale, true);
        monsterSkin.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Sets Idle before the base runs, which lifts the Death guard in startGetHit and startDeath.
    /// </summary>
    public override void OnResurrectEnded()
    {
        currentAnimation = AnimationID.Idle;
        base.OnResurrectEnded();
    }

    /// <summary>
    /// After the base handling, life is shown as 0. Effects this monster owns on other living slots
    /// are then removed when they are neither action-finite nor conditional; matches are gathered
    /// first into two lists kept index-aligned and removed afterwards, because removing inside the
    /// foreach would break the enumeration of slot.effects.
    /// </summary>
    public override void OnDeadth()
    {
        base.OnDeadth();
        setActualLife(0);

        ///Unassign effects with Monster as owner
        if (BattleController.Instance != null)
        {
            BattleSlots slots = BattleController.Instance.AllSlots.Alive().Excluding(this);
            List<Effect> newEffects = new List<Effect>();
            List<BattleSlotBase> slotBases = new List<BattleSlotBase>();
            foreach (BattleSlotBase slot in slots)
            {
                foreach (Effect effect in slot.effects)
                {
                    if (effect.owner == this && effect.IsActionFinite == false && effect.isConditional == false)
                    {
                        newEffects.Add(effect);
                        slotBases.Add(slot);
                    }
                }
            }
            
            for (int i = 0; i < slotBases.Count; i++)
            {
                slotBases[i].effects.removeEffect(newEffects[i], slotBases[i]);
            }
        }

        if (helper != null)
        {
            // Iterates a copy for the same reason; non-perk effects leave both the slot's list and
            // the helper icons, while perks stay.
            List<Effect> effectList = new List<Effect>(effects);
            foreach (Effect effect in effectList)
            {
                if (effect.effectType != Saga.Common.ActionType.Perk)
                {
                    effects.Remove(effect);
                    helper.removeEffect(effect);
                }
            }
        }
    }

    public override void OnDeathEnded()
    {
        base.OnDeathEnded();
    }

    private void OnSkeletonAnimationFinished(Spine.AnimationState state, int trackIndex)
    {
    }

    /// <summary>
    /// Maps Spine event Int codes to sounds: 100 attack, 101 death, 110 a clip named by the event
    /// String, 300 a clip chosen by the event Float cast to int, e.g. 2.7 becomes 2. Other codes
    /// play nothing, and nothing plays without a sound collection.
    /// </summary>
    private void OnSkeletonAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Int == 100) { if (sounds) sounds.playAttack(); } /// attack sound at event
        else if (e.Int == 101) { if (sounds) sounds.playDeath(); } /// death sound at event
        else if (e.Int == 110) /// custom sound
        {
            if (sounds)
            {
                string audioID = e.String;
                sounds.play(audioID);
            }
        }
        else if (e.Int == 300)
        {
            if (sounds)
            {
                int audioID = (int)e.Float;
                sounds.play(audioID);
            }
        }
    }

    /// <summary>
    /// Copies all four channels of the colour onto the skeleton tint; without a skin or skeleton
    /// nothing changes.
    /// </summary>
    private void setSkeletonColor(Color color)
    {
        if (monsterSkin)
        {
            SkeletonAnimation anim = monsterSkin.GetComponent<SkeletonAnimation>();
            if (anim)
            {
                anim.skeleton.a = color.a;
                anim.skeleton.r = color.r;
                anim.skeleton.g = color.g;
                anim.skeleton.b = color.b;
            }
        }
    }

    /// <summary>
    /// Saves the main target and skill for OnPerformSkillEnded, marks the slot as moved, turns off
    /// the game controller input layer and reports the start to BattleHandler.
    /// OnPrePerformMainStarted is then invoked once the attack's EndTime has passed, e.g. an
    /// EndTime of 1.2 s delays it by 1.2 s; without a skin the delay is 0.
    /// </summary>
    public override void performSkill(SkillInfo skillInfo, BattleSlots targets, BattleSlotBase selected)
    {
        _savedMainTarget = selected;
        _savedSkill = skillInfo;

        setActiveTargets(targets);
        setMoved(true);

        resetPreviousTargets();

        InputLayers.setLayerActivity(InputLayers.layerGameController, false);
        BattleHandler.Instance.callSkillPerformStarted(this, _savedMainTarget, _savedSkill);
        float waitTime = startAttack();

        Invoke("OnPrePerformMainStarted", waitTime);
        GameConsole.LogFormat("  PERFORM SKILL BY {0} on {1}", Title, targets.ToString());
    }

    /// <summary>
    /// Resets the cooldown rate with -1 and reports completion using the target and skill saved in
    /// performSkill.
    /// </summary>
    public override void OnPerformSkillEnded()
    {
        resetCooldownRate(-1);
        BattleHandler.Instance.callSkillPerformed(this, _savedMainTarget, _savedSkill);
    }

    /// <summary>
    /// Shows the charged indicator on the helper after reporting the charged super skill to
    /// BattleHandler.
    /// </summary>
    public override void OnSkillCharged()
    {
        updateSkill();
        BattleHandler.Instance.callSkillCharged(this, SuperSkill);
        helper.setIsCharged(true);
    }

    /// <summary>
    /// Resets the cooldown rate to SuperSkillRate and hides the charged indicator; the cooldown
    /// argument is not read.
    /// </summary>
    public override void OnSkillUncharged(int cooldown)
    {
        resetCooldownRate(SuperSkillRate);
        updateSkill();
        helper.setIsCharged(false);
    }

    /// <summary>
    /// Shakes the helper after the base damage handling, when a helper exists.
    /// </summary>
    public override void OnDamage(BattleSlotBase caster, Saga.Database.Entities.Action action, float value, SkillPerformFlag flag)
    {
        base.OnDamage(caster, action, value, flag);
        if (helper)
        {
            helper.shaker.startShaking();
        }
    }
}
