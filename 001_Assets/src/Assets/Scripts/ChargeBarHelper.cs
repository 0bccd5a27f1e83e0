using UnityEngine;

// Row of charge pips: as many shown as the count, as many lit as the charge count
public class ChargeBarHelper : MonoBehaviour {
    public GameObject[] pips;
    public GameObject[] charged;
    public int count;
    public int chargeCount;

    public void setCount(int value) {
        count = value;
        show(pips, count);
        show(charged, Mathf.Min(chargeCount, count));
    }

    public void setChargeCount(int value) {
        chargeCount = value;
        show(charged, Mathf.Min(chargeCount, count));
    }

    static void show(GameObject[] items, int n) {
        if (items == null) return;
        for (int i = 0; i < items.Length; i++) {
            if (items[i]) items[i].SetActive(i < n);
        }
    }
}
