/*
 * Builds the top menu's notification entries and lays them out in a vertical column of item views.
 * UpdateItems always adds a lottery entry with the total key count. It adds a mercenaries entry
 * only while both their time left and their count are positive. It then clones the first view
 * until there are enough views, shows and fills one view per entry, and hides the rest. Clicks on
 * a view come back through ButtonClick, which loads the matching scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class AETopMenuNotifyHandler : MonoBehaviour
{
    public List<AETopMenuNotifyItemUI> items;

    public void UpdateItems()
    {
        List<Item> its = new List<Item>();
        its.Add( new Item( AETopMenuNotifyItemUI.Action.Lottery, "a164", SceneMap.self.data.TotalLotteryKeysCount, 0 ) );

		if ( AETopMenu.self.Info.mercsTimeLeft > 0 && AETopMenu.self.Info.mercsCount > 0 ) {
            its.Add( new Item( AETopMenuNotifyItemUI.Action.Mercenaries, "a139", AETopMenu.self.Info.mercsCount, AETopMenu.self.Info.mercsTimeLeft ) );
        }

        // Clones copy items[0], so the list must hold at least one view. Each new view sits 5.35
        // units below the one before; the third sits 10.7 down.
        while ( its.Count > items.Count ) {
            var item = Instantiate( items[0] ) as AETopMenuNotifyItemUI;
            item.transform.parent = items[0].transform.parent;
            item.transform.localPosition = items[0].transform.localPosition + Vector3.down * 5.35f * items.Count;
            items.Add( item );
        }

        for ( int i = 0; i < items.Count; i++ ) {
			var act = items[i];

            // Views beyond the number of entries are hidden, not destroyed, so later calls reuse
            // them.
            if ( i < its.Count ) {
                act.gameObject.SetActive( true );
                act.transform.localPosition = items[0].transform.localPosition + Vector3.down * 5.35f * i;
                act.SetItem( its[i] );
            } else {
				act.gameObject.SetActive( false );
            }
        }
    }

    public void ButtonClick( AETopMenuNotifyItemUI.Action action )
    {
        switch ( action )
        {
            case AETopMenuNotifyItemUI.Action.Lottery:
				ALTEVEL.Utils.LoadLevelAsync( "Lottery", true, null );			
				break;

            case AETopMenuNotifyItemUI.Action.Mercenaries:
				ALTEVEL.Utils.LoadLevelAsync( "ShopUnits", true, null );
                break;
        }
    }

    /// <summary>
    /// Data for one entry. icon is a sprite name, and timeLeft is in milliseconds, as the item
    /// view's timer reads it.
    /// </summary>
    public class Item
    {
        public AETopMenuNotifyItemUI.Action action;
        public string icon;
        public int count;
        public long timeLeft;

        public Item( AETopMenuNotifyItemUI.Action action, string icon, int count, long timeLeft )
        {
            this.action = action;
            this.icon = icon;
            this.count = count;
            this.timeLeft = timeLeft;
        }
    }
}
