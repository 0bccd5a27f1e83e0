/*
 * Keeps the top-menu stamina label in step with StaminaManager by polling it every quarter second,
 * in a coroutine that runs while the object is enabled. When the whole-number stamina or maximum
 * changes, the maximum updates at once. The shown stamina eases from the last shown value to the
 * new one over about half a second. A static call lets the top-menu button open the refill popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ALTEVEL;

public class AETopMenuStamina : MonoBehaviour 
{
    public TMPro.TextMeshPro lb_stamina;

    public static AETopMenuStamina self;

    /// <summary>
    /// These are the values last shown on the label, not the live ones, and they are compared
    /// against the truncated manager values.
    /// </summary>
    public float stamina;
    public float staminaMax;

    static float coef = 0.04f;

    void Awake () 
    {        
        self = this;

        lb_stamina.text = "0/0";
    }

    void OnEnable ()
    {
        // Started by name, so that the StopCoroutine by name in OnDisable can stop it.
        StartCoroutine ("checkStamina");
    }

    void OnDisable ()
    {
        StopCoroutine ("checkStamina");
    }

    void OnDestroy () 
    {
        self = null;
    }
    
    IEnumerator checkStamina ()
    { 
        while (true)
        {
            int sTemp = (int) StaminaManager.Instance.Stamina;
            int smTemp = (int) StaminaManager.Instance.StaminaMax;

            if ( sTemp != stamina || smTemp != staminaMax )
            { 
                float val;
                float step = 0;

                staminaMax = smTemp;   

                while (step != 1)
                {
                    // step grows by twice the frame time, so it reaches 1 after about 0.5 seconds.
                    // Clamping makes it land exactly on 1, which ends the loop.
                    step = Mathf.Clamp01( step + Time.deltaTime * 2.0f );
                    val = Mathf.SmoothStep( stamina, sTemp, step );
                    lb_stamina.text = (int) val + "/" + staminaMax;

                    yield return new WaitForEndOfFrame();
                }    
                
                // Stored only after the easing ends, so a change during the animation is picked up
                // by the next poll.
                stamina = sTemp;
            }
            
            yield return new WaitForSeconds( 0.25f );
        }
    }

    public static void RefillStaminaRequest ()
    {
        StaminaRefillPopup.self.Show();
    }
}
