/*
 * Empty component whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class Chat : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
