// Stand-in for NGUI's UITable: only fetched with GetComponent by this game.
using UnityEngine;

public class UITable : MonoBehaviour { }
