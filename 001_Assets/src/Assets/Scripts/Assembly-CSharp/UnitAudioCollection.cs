/*
 * Holds a unit's hit, cast, death and extra sound clips. On Awake it registers every assigned clip
 * with the shared effects sound layer. Clips are then played by name at a volume set by the unit's
 * battle slot.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class UnitAudioCollection : MonoBehaviour
{

	public AudioClip onHit;
	public AudioClip onCast;
	public AudioClip onDie;
	public AudioClip[] others;
    public BattleSlotBase battleSlot;
	
	private void Awake ()
	{
		if (onHit != null)
			SoundManager.sharedManager.sfx.registerSound (SoundLayers.Effects, onHit);
		
		if (onCast != null)
			SoundManager.sharedManager.sfx.registerSound (SoundLayers.Effects, onCast);
		
		if (onDie != null)
			SoundManager.sharedManager.sfx.registerSound (SoundLayers.Effects, onDie);
		
		if (others != null) {
			foreach (AudioClip clip in others) {
				if (clip != null)
					SoundManager.sharedManager.sfx.registerSound (SoundLayers.Effects, clip);
			}
		}
	}

    public float getVolume()
    {
        // The slot comes from a BattleSlotMonster on the parent, looked up on each call. Volume
        // falls off from the center, e.g. Left gives 0.5 and RightEnd 0.25. A slot missing from
        // the map throws KeyNotFoundException.
        battleSlot = transform.parent.gameObject.GetComponent<BattleSlotMonster>();
        var dic = new System.Collections.Generic.Dictionary<Saga.Common.Slots, float>();
        dic[Saga.Common.Slots.Center] = 1.0f;
        dic[Saga.Common.Slots.Left] = 0.5f;
        dic[Saga.Common.Slots.Right] = 0.5f;
        dic[Saga.Common.Slots.LeftEnd] = 0.25f;
        dic[Saga.Common.Slots.RightEnd] = 0.25f;
        return dic[battleSlot.Slot];
    }

	public void playHit ()
	{
		play (onHit);
	}
	
	public void playDeath ()
	{
		play (onDie);
	}
	
	public void playAttack ()
	{
		play (onCast);
	}
	
	public void play (string other)
	{
		AudioClip clip = null;
		if (others != null) {
			// Takes the first clip whose name matches; with no match, null is passed on and an
			// error is logged.
			foreach (AudioClip other_clip in others) {
				if (other_clip.name == other) {
					clip = other_clip;
					break;
				}
			}
		}
		play (clip);
	}
	
	public void play (AudioClip clip)
	{
		if (clip != null) {
            SoundManager.sharedManager.sfx.playSound (SoundLayers.Effects, clip.name, getVolume());
		} else {
			Debug.LogError ("Clip NULL");
		}
	}
	
	public void play (int idx)
	{
		AudioClip clip = null;
		// An out-of-range index or an empty entry logs a warning instead of playing.
		if (others != null && idx >= 0 && idx < others.Length)
			clip = others [idx];
		if (clip != null) {
            SoundManager.sharedManager.sfx.playSound (SoundLayers.Effects, clip.name, getVolume());
		} else {
			GameConsole.LogWarning ("Clip + #" + idx + " NOT FOUND");
		}
	}
}
