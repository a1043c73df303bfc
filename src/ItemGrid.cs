/*
 * Lists twelve purchasable packs in a scrollable grid and credits the chosen pack once a confirm
 * dialogue approves it. Pack data lives in four parallel arrays indexed by id: name, description,
 * amount and price. launchPurchaseFlow stores the id and opens the dialogue, and
 * onPurchaseConfirmed then applies the stored id. ItemBgWidth is kept at the parent panel's width
 * minus 25.
 */
using UnityEngine;

public class ItemGrid : MonoBehaviour {
	//GRID
	public UnityEngine.GameObject Container;
	public UIGrid grid;
	public UIScrollView scrollview;
	public UIScrollBar bar;

    public ConfirmDialogue purchaseDialogue;

    /// <summary>
    /// Static, so all instances share it. It is overwritten in loadGrid and on every fixed step.
    /// </summary>
    public static float ItemBgWidth = 900;

    /// <summary>
    /// Ids 0–5 are CP packs and ids 6–11 are diamond packs. All four arrays must keep the same
    /// length and order.
    /// </summary>
    private string[] item_name = { "TINY CP PACK", "SMALL CP PACK", "MEDIUM CP PACK", "LARGE CP PACK", "HUGE CP PACK", "ULTRA CP PACK", 
                                    "TINY DIAMON PACK", "SMALL DIAMON PACK","MEDIUM DIAMON PACK","LARGE DIAMON PACK","HUGE DIAMON PACK","ULTRA DIAMON PACK"};
    private string[] item_descr = { "TINY CP PACK CONTAINING 200,000CP", "SMALL CP PACK CONTAINING 640,000CP", "MEDIUM CP PACK CONTAINING 1,360,000CP", "LARGE CP PACK CONTAINING 2,400,000CP", "HUGE CP PACK CONTAINING 5,000,000CP", "ULTRA CP PACK CONTAINING 13,000,000CP", 
                                    "TINY DIAMOND PACK CONTAINING 10 DIAMOND", "SMALL DIAMOND PACK CONTAINING 32 DIAMOND","MEDIUM DIAMOND PACK CONTAINING 68 DIAMOND","LARGE DIAMOND PACK CONTAINING 120 DIAMOND","HUGE DIAMOND PACK CONTAINING 250 DIAMOND","ULTRA DIAMOND PACK CONTAINING 650 DIAMOND"};
    /// <summary>
    /// The amount credited per id; for example, id 2 adds 1,360,000 CP.
    /// </summary>
    private int[] item = { 200000, 640000, 1360000, 2400000, 5000000, 13000000, 
                            10, 32, 68, 120, 250, 650};
    private float[] item_price = { 0.99f, 2.99f, 5.99f, 9.99f, 19.99f, 49.99f, 
                                 0.99f, 2.99f, 5.99f, 9.99f, 19.99f, 49.99f };

    /// <summary>
    /// Stays -1 until a purchase flow starts.
    /// </summary>
    private int PurchaseId = -1;

	// Use this for initialization
	void Start () {
        loadGrid();
	}

    void FixedUpdate()
    {
        // The parent must have a UIPanel. Reading its width on every fixed step keeps the value in
        // line with panel resizes.
        ItemBgWidth = transform.parent.GetComponent<UIPanel>().width-25;
    }

	private void loadGrid(){
        ItemBgWidth = transform.parent.GetComponent<UIPanel>().width - 25;
        // The array index is passed as the id, so it can later be looked up in item.
        for (int i = 0; i < item_name.Length; i++)
        {
            addItemToGrid(item_name[i], item_descr[i], item_price[i], i);
        }
        scrollview.UpdatePosition();
        bar.value = 0.0f;   
    }

    void addItemToGrid(string name, string descr, float price, int id)
    {
		UnityEngine.GameObject child = Instantiate(Container) as UnityEngine.GameObject;
		grid.AddChild(child.transform);
        child.GetComponent<ItemNode>().setItem(name, descr, price, id);

        // Scale is forced back to one after parenting.
        child.transform.localScale = Vector3.one;
	}

    //CONFIRMED

    private void onItemPurchaseConfirmed(int id)
    {
        // Ids 0–5 add to cpAvailable and ids 6–11 add to diamondAvailable; for example, id 8 adds
        // 68 diamonds. Any other id, including the initial -1, adds nothing.
        switch (id)
        {
            case 0:
                CarInfo.cpAvailable += item[id];
                break;
            case 1:
                CarInfo.cpAvailable += item[id];
                break;
            case 2:
                CarInfo.cpAvailable += item[id];
                break;
            case 3:
                CarInfo.cpAvailable += item[id];
                break;
            case 4:
                CarInfo.cpAvailable += item[id];
                break;
            case 5:
                CarInfo.cpAvailable += item[id];
                break;
            case 6:
                CarInfo.diamondAvailable += item[id];
                break;
            case 7:
                CarInfo.diamondAvailable += item[id];
                break;
            case 8:
                CarInfo.diamondAvailable += item[id];
                break;
            case 9:
                CarInfo.diamondAvailable += item[id];
                break;
            case 10:
                CarInfo.diamondAvailable += item[id];
                break;
            case 11:
                CarInfo.diamondAvailable += item[id];
                break;
        }

        // Runs for every id, whether or not it matched a case.
        SaveDataManager.saveCP();

    }

    public void launchPurchaseFlow(int id)
    {
        Debug.Log("launch purchase flow");
        // The id is kept until confirmation, and a second launch before confirming replaces it.
        PurchaseId = id;
        purchaseDialogue.onEnterNoTitleChange();
    }


    public void onPurchaseConfirmed()
    {
        // Credits whichever id was stored last. PurchaseId is left unchanged afterwards.
        onItemPurchaseConfirmed(PurchaseId);
    }
}
