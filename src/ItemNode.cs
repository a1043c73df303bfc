/*
 * Fills a scrolling list entry with an item's name, description, price and icon, and keeps its
 * background width matched to ItemGrid.ItemBgWidth on every physics step.
 */
using UnityEngine;

public class ItemNode : MonoBehaviour {
    public UIDragScrollView dragScroll;
    public UILabel label_name;
    public UILabel label_descr;
    public UILabel label_price;
    public UISprite[] icons;
    public UISprite bg;
    private float price;
    private int id = -1;

    public void setItem(string _name, string descr, float _price, int _id) {
        // Needs the node's grandparent to hold the UIScrollView so dragging the entry scrolls the
        // list.
        dragScroll.scrollView = transform.parent.parent.GetComponent<UIScrollView>();
        price = _price;
        label_name.text = _name;
        label_descr.text = descr;
        label_price.text = "$" + price.ToString();
        id = _id;
        // _id indexes icons, so it must be in range.
        icons[id].gameObject.SetActive(true);
        bg.width = (int)ItemGrid.ItemBgWidth;
    }

    void FixedUpdate() {
        bg.width = (int)ItemGrid.ItemBgWidth;
    }

    public void onClick() {
        // -1 means setItem has not run yet.
        if (id == -1) return;
    }
}
