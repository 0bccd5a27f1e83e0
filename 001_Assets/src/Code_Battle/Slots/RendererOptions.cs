using UnityEngine;

// Sorting order of the renderer on this object (a monster skin)
public class RendererOptions : MonoBehaviour
{
    public int sortingOrder = 0;

    void Start()
    {
        updateOrdering();
    }

    public void updateOrdering()
    {
        Renderer r = GetComponent<Renderer>();
        if (r) r.sortingOrder = sortingOrder;
    }
}
