/*
 * A push button that, after the base push handling, asks its assigned BattlePanel to skip through
 * callPushedSkip.
 */
using UnityEngine;
using Saga;
using Saga.Common;

[RequireComponent (typeof(SpriteRenderer))]
public class ButtonChangeTurn : ButtonPushable {
    public BattlePanel panel;

    void Start() {
        init();
    }

    public override void OnPushed() {
        base.OnPushed();
        panel.callPushedSkip();
    }
}
