/*
 * Routes keyboard presses and mouse clicks to the car's steering and to the ability buttons. Unity
 * calls OnGUI for every GUI event, and it first hands the event to doKeyboard. doKeyboard fires
 * onKeyboardPress once per key press. Mouse-down events are raycast through UICamera to find which
 * on-screen control was clicked. Steering goes to playerTurn, and abilities go to the TechButton,
 * Nitrogen_scr and ChargeWeapon references assigned on this component.
 */
using UnityEngine;

public class InputV3 : MonoBehaviour {
    public Camera cam;

    //touch ob
    public GameObject hitBoxleft;
    public GameObject hitBoxright;

    private UICamera uicam;

    private bool pressed = false;
    /// <summary>
    /// Holds the key currently down, so repeated KeyDown events for a held key act only once; any
    /// KeyUp resets it to None.
    /// </summary>
    private KeyCode lastKeyPress = KeyCode.None;
    private const string left = "left";
    private const string right = "right";

    //PlayerTurn
    public PlayerTurnV2 playerTurn;
    public Nitrogen_scr nitro;
    public TechButton tech1;
    public TechButton tech2;
    public TechButton tech3;
    public TechButton repair;
    public ChargeWeapon chargeWeapon;
	
	void Awake()
	{
		// Builds the default mapping if none exists, because onKeyboardPress indexes MappedKeys
		// directly.
		if(KeyMapper.MappedKeys == null)
			KeyMapper.setupDefaultKeys();
	}

    public void onLeftSensorPressed()
    {
        if (playerTurn != null)
        {
            playerTurn.turnLeft(true);
        }
    }

    public void onRightSensorPressed()
    {
        if (playerTurn != null)
        {
            playerTurn.turnRight(true);
        }
    }

    void OnGUI()
    {
        doKeyboard();

        if (Event.current.type == EventType.MouseDown)
        {
            // GUI mouse positions start at the top-left with y pointing down, so y is flipped with
            // Screen.height to get Unity screen space, which starts at the bottom-left.
            Vector3 mousePos = new Vector3(Event.current.mousePosition.x, Screen.height - Event.current.mousePosition.y, 0);
            // Only the first target in this chain that equals UICamera.hoveredObject acts, and a
            // click on any other object does nothing.
            if (UICamera.Raycast(mousePos, out UICamera.lastHit))
            {
                if (UICamera.hoveredObject == hitBoxleft)
                {
                    if (playerTurn != null)
                    {
                        playerTurn.turnLeft(true);
                    }
                }
                else if (UICamera.hoveredObject == hitBoxright)
                {
                    if (playerTurn != null)
                    {
                        playerTurn.turnRight(true);
                    }
                }
                else if (UICamera.hoveredObject == tech1.gameObject)
                {
                    tech1.onBtnClick();
                }
                else if (UICamera.hoveredObject == tech2.gameObject)
                {
                    tech2.onBtnClick();
                }
                else if (UICamera.hoveredObject == tech3.gameObject)
                {
                    tech3.onBtnClick();
                }
                else if (UICamera.hoveredObject == repair.gameObject)
                {
                    repair.onBtnClick();
                }
                else if (UICamera.hoveredObject == nitro.gameObject)
                {
                    nitro.onNitrogenButton();
                }
                else if (UICamera.hoveredObject == chargeWeapon.gameObject)
                {
                    chargeWeapon.deployWeapon();
                }
            }
        }
    }

    public void doMouse()
    {
        
    }

    public void doKeyboard()
    {
        Event e = Event.current;

        //when have a input keypress and the input isn't the same as the last one
        if (e.type == EventType.KeyDown && e.keyCode != KeyCode.None && lastKeyPress != e.keyCode)
        {
            lastKeyPress = e.keyCode;
            onKeyboardPress(lastKeyPress);
        }
        else if (e.type == EventType.KeyUp)
        {
            lastKeyPress = KeyCode.None;
        }
    }

    public void onKeyboardPress(KeyCode key)
    {
        if (PlayerCar.instance != null)
        {
            // If playerTurn was not assigned, it is taken from the current PlayerCar instance.
            // When no PlayerCar exists, every key is ignored.
            if (playerTurn == null)
            {
                playerTurn = PlayerCar.instance.GetComponent<PlayerTurnV2>();
            }

            // Mapped keys are checked in a fixed order, so a key bound to two actions triggers
            // only the earlier one.
            if (KeyMapper.MappedKeys[KeyMapper.KEY_ARROWLEFT] == key)
            {
                playerTurn.turnLeft(true);
            }
            else if (KeyMapper.MappedKeys[KeyMapper.KEY_ARROWRIGHT] == key)
            {
                playerTurn.turnRight(true);
            }
            else if (KeyMapper.MappedKeys[KeyMapper.KEY_NITRO] == key)
            {
                nitro.onNitrogenButton();
            }
            else if (KeyMapper.MappedKeys[KeyMapper.KEY_REPAIR] == key)
            {
                repair.onBtnClick();
            }
            else if (KeyMapper.MappedKeys[KeyMapper.KEY_CHARGE] == key)
            {
                chargeWeapon.deployWeapon();
            }
            else if (KeyMapper.MappedKeys[KeyMapper.KEY_WEAPON1] == key)
            {
                tech1.onBtnClick();
            }
            else if (KeyMapper.MappedKeys[KeyMapper.KEY_WEAPON2] == key)
            {
                tech2.onBtnClick();
            }
            else if (KeyMapper.MappedKeys[KeyMapper.KEY_WEAPON3] == key)
            {
                tech3.onBtnClick();
            }
        }
    }
}
