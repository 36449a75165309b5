/*
 * Caps an InfiniteScroll list at max rows. After setup it listens for item updates, clamps the
 * parent ScrollRect and sizes its own RectTransform to hold max rows. Each update hides objects
 * whose index falls outside 0 to max−1 and passes in-range indices to the child Item.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLimited : UnityEngine.EventSystems.UIBehaviour , IInfiniteScrollSetup {
    public int max = 30;
    public void OnPostSetupItems()
    {
        InfiniteScroll scroller = GetComponent<InfiniteScroll>();
        scroller.onUpdateItem.AddListener(OnUpdateItem);
        GetComponentInParent<ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Clamped;
        RectTransform rt = GetComponent<RectTransform>();
        Vector2 size = rt.sizeDelta;
        // Content height is row size times max; for example, ItemScale 120 and max 30 give 3600.
        size.y = scroller.ItemScale*max;
        rt.sizeDelta = size;
    }

    public void OnUpdateItem(int itemCount,GameObject obj)
    {
        if(itemCount<0 || itemCount >= max){
            obj.SetActive(false);
            return;
        } else {
            obj.SetActive(true);
        }
        
        Item item = obj.GetComponentInChildren<Item>();
        item.UpdateItem(itemCount);
    }
}
