/*
 * Scroll-list callbacks: one after item setup, one per item refresh with its index and object.
 */
using UnityEngine;

public interface IInfiniteScrollSetup {
    void OnPostSetupItems();
    void OnUpdateItem(int itemCount,GameObject obj);
}
