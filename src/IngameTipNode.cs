/*
 * Holds a tip's cooldown time and whether it freezes the screen, defaulting to zero and false.
 */
using UnityEngine;

public class IngameTipNode : MonoBehaviour {
    public float cooldownTime = 0;
    public bool doFreezeScreen = false;
} 
