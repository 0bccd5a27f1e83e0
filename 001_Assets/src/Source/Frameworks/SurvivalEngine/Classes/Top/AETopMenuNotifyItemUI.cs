/*
 * One clickable notification entry. SetItem shows the entry's icon, a count badge when the count
 * is positive and a countdown when time remains, and a click passes the entry's action to the
 * handler. The countdown works on the entry's own timeLeft. When a mercenaries countdown ends, it
 * zeroes the shared mercenaries info and rebuilds the handler's list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AETopMenuNotifyItemUI : ALTEVEL.Button
{
    public enum Action
    {
        Lottery,
        Mercenaries
    }

    public AETopMenuNotifyHandler handler;
    public RedNotifier red;
    public GameObject red_bg;
    public TMPro.TextMeshPro lb_timer;

    AETopMenuNotifyHandler.Item item;

    protected override void OnClick()
    {
        base.OnClick();
        handler.ButtonClick( item.action );
    }

    public void SetItem( AETopMenuNotifyHandler.Item item )
    {
        this.item = item;

        red_bg.SetActive( false );
        SetNormalSpriteName( item.icon );

        if ( item.count > 0 ) {
            red.AnimateNumber( item.count );
        } else {
            red.gameObject.SetActive( false );
        }

        if ( item.timeLeft > 0 ) {
            lb_timer.transform.parent.gameObject.SetActive( true );
            // The coroutine reads this.item on every tick, so it follows whichever entry was set
            // last.
            StartCoroutine( "coTimer" );
        } else {
            lb_timer.transform.parent.gameObject.SetActive( false );
        }
    }

    IEnumerator coTimer()
    {
        while ( item.timeLeft >= 0 ) {
            // timeLeft is in milliseconds: 3725000 gives 3725 seconds, which shows as 01:02:05.
            int total = (int)(item.timeLeft/1000);

            var h = Mathf.FloorToInt( total / 3600 );
            total -= h * 3600;
            var m = Mathf.FloorToInt( total / 60 );
            total -= m * 60;
            var s = total;

            // Argument 3 is the separator, so the text reads hours:minutes:seconds, with any value
            // below 10 padded to two digits.
            lb_timer.text = string.Format( "{0}{3}{1}{3}{2}",
                h < 10 ? "0" + h : h.ToString(),
                m < 10 ? "0" + m : m.ToString(),
                s < 10 ? "0" + s : s.ToString(), ":"
            );

            yield return new WaitForSeconds( 1 );
            // The decrement comes after the wait, so the last tick shows 00:00:00 and the loop
            // ends once timeLeft drops below zero.
            item.timeLeft -= 1000;
        }

        switch ( item.action )
        {
            case Action.Mercenaries:
				// Clearing both values makes the handler's mercenaries check fail, so UpdateItems
				// drops that entry.
				AETopMenu.self.Info.mercsCount = 0;
				AETopMenu.self.Info.mercsTimeLeft = 0;
                AETopMenu.self.notifyHandler.UpdateItems();
                break;
        }
    }
}
