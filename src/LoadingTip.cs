/*
 * Shows one loading tip per call in rotating order, starting from a saved cursor so the sequence
 * carries over between runs.
 */
using UnityEngine;

public class LoadingTip : MonoBehaviour {
    private int tipCursor = 2;
    private string[] listTips =
    {
        "KEEP AN EYE ON THE MINI-MAP TO LOOKOUT FOR ITEMS.",
        "REMEMBER TO BACKUP GAMEDATA IN THE SETTINGS MENU.",
        "REMEMBER TO ALWAYS RESTOCK YOUR ASSAULT TECHS.",
        "STAY BEHIND OTHER CARS TO GAIN SPEED BOOST.",
        "KEEP AN EYE OUT FOR RARE DIAMOND THAT SPAWNS ON TRACK.",
        "USE CHARGE TO RAM THRUGH LANDMINE AND MULTIPLAY MAPBOMB.",
        "MASTER CHARGE ATTACK, AND IT WILL MAKE YOU A UNSTOPABLE FORCE ON A RACE.",
        "KEEP TRACK OF THE HELICOPTER'S SHADOW, USE IT AS A CUE TO DODGE LANDMINES.",
        "RANK MATCH IS A GREAT WAY TO WIN CP AND DIAMOND... IF YOU HAVE THE SKILL."
    };

    private void Awake()
    {
        tipCursor = SaveDataManager.getLoadingTipCursor();
    }

    public void displayTip()
    {
        UILabel label = GetComponent<UILabel>();

        // Starts the label fully transparent.
        GetComponent<UILabel>().alpha = 0;
        // Guards against a saved cursor past the end: a value of 9 or more restarts at the first
        // tip.
        if (tipCursor >= listTips.Length)
        {
            tipCursor = 0;
        }
        label.text = listTips[tipCursor];
        
        // The cursor is advanced and wrapped before saving, so the next call shows the following
        // tip.
        tipCursor++;
        if (tipCursor >= listTips.Length)
        {
            tipCursor = 0;
        }

        SaveDataManager.saveLoadingTipCursor(tipCursor);
    }
}
