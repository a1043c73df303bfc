/*
 * Lets the player rebind eight game actions to keys and saves the bindings. The KEY_ constants
 * index both the static MappedKeys list and the KeyLabels array. A Map method selects an action
 * and starts listening. OnGUI then takes the next key event, stores its key in MappedKeys, updates
 * the label and saves. Because MappedKeys is static, it is loaded once and shared by every
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyMapper : MonoBehaviour {
	public const int KEY_ARROWLEFT = 0;
	public const int KEY_ARROWRIGHT = 1;
	public const int KEY_CHARGE = 2;
    public const int KEY_NITRO = 3;
    public const int KEY_REPAIR = 4;
	public const int KEY_WEAPON1 = 5;
	public const int KEY_WEAPON2 = 6;
	public const int KEY_WEAPON3 = 7;
	
    private bool isListeningForKey;
    private int currentKey = 0;
    public static List<KeyCode> MappedKeys;
    public UILabel[] KeyLabels;

	void Awake()
	{
		//get the key info
		if(MappedKeys == null)
		{	
           	// Loaded only when no list is in memory yet.
           	MappedKeys = SaveDataManager.loadMappedKey();

			// A missing or mismatched saved list is replaced by the eight defaults and saved.
			// KeyLabels must have no more entries than those eight defaults, or the loop below
			// indexes past the list.
			if(MappedKeys == null || MappedKeys.Count != KeyLabels.Length)
			{
				setupDefaultKeys();
				SaveDataManager.saveMappedKey(MappedKeys);
			}
		}
		for(int i=0; i< KeyLabels.Length; i++)
        {
            // The label shows the KeyCode name, for example "Space".
            KeyLabels[i].text = MappedKeys[i].ToString();
        }
	}

    void OnGUI()
    {
        // OnGUI runs for several events per frame, and only a key event ends listening.
        if (isListeningForKey)
        {
            Event e = Event.current;

            if (e.isKey)
            {
                // Any key event is accepted, whether a press or a release.
                KeyLabels[currentKey].color = Color.white;
                KeyLabels[currentKey].text = e.keyCode.ToString();
                isListeningForKey = false;

                // Stored and saved at once, so each binding is kept as soon as it is made.
                MappedKeys[currentKey] = e.keyCode;
                SaveDataManager.saveMappedKey(MappedKeys);
            }
            else
            {
                // Other events, such as layout and repaint, keep the label red while waiting.
                KeyLabels[currentKey].color = Color.red;
            }
        }
    }

    public void MapKeyArrowLeft()
    {
        isListeningForKey = true;
        // Clears the highlight on the previously selected label before switching. The new label
        // turns red only through OnGUI.
        KeyLabels[currentKey].color = Color.white;
        currentKey = KEY_ARROWLEFT;
    }

    public void MapKeyArrowRight()
    {
        isListeningForKey = true;
        KeyLabels[currentKey].color = Color.white;
        currentKey = KEY_ARROWRIGHT;
    }

    public void MapKeyCharge()
    {
        isListeningForKey = true;
        KeyLabels[currentKey].color = Color.white;
        currentKey = KEY_CHARGE;
    }

    public void MapKEYNITRO()
    {
        isListeningForKey = true;
        KeyLabels[currentKey].color = Color.white;
        currentKey = KEY_NITRO;
    }

    public void MapKEY_REPAIR()
    {
        isListeningForKey = true;
        KeyLabels[currentKey].color = Color.white;
        currentKey = KEY_REPAIR;
    }

    public void MapKEY_WEAPON1()
    {
        isListeningForKey = true;
        KeyLabels[currentKey].color = Color.white;
        currentKey = KEY_WEAPON1;
    }

    public void MapKEY_WEAPON2()
    {
        isListeningForKey = true;
        KeyLabels[currentKey].color = Color.white;
        currentKey = KEY_WEAPON2;
    }

    public void MapKEY_WEAPON3()
    {
        isListeningForKey = true;
        KeyLabels[currentKey].color = Color.white;
        currentKey = KEY_WEAPON3;
    }


    public static void setupDefaultKeys()
    {
        // The default order follows the KEY_ constants: A for left, D for right, K for charge,
        // Space for nitro, L for repair, and U, I, O for weapons 1–3.
        MappedKeys = new List<KeyCode>();
        MappedKeys.Add(KeyCode.A);
        MappedKeys.Add(KeyCode.D);
        MappedKeys.Add(KeyCode.K);
        MappedKeys.Add(KeyCode.Space);
        MappedKeys.Add(KeyCode.L);
        MappedKeys.Add(KeyCode.U);
        MappedKeys.Add(KeyCode.I);
        MappedKeys.Add(KeyCode.O);
    }

    public void onEnter()
    {
        this.gameObject.SetActive(true);
        this.GetComponent<UIWidget>().alpha = 1;
    }

    public void onExit()
    {
        // Cancels any pending capture and clears the red highlight before hiding.
        isListeningForKey = false;
        KeyLabels[currentKey].color = Color.white;
        this.gameObject.SetActive(false);
        this.GetComponent<UIWidget>().alpha = 0;  
    }
}
