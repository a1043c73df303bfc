/*
 * Holds only an opponent number and a private checked flag, and defines no behaviour.
 */
using UnityEngine;

public class OpponentCarActivator : MonoBehaviour 
{
	bool haveChecked = false;
	public int opponentNumber;
}
