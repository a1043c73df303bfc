/*
 * Shows and hides a menu panel with its particles and UIPlayTween, and opens the quit dialogue on
 * Escape.
 */
using UnityEngine;

public class PanelEnter : MonoBehaviour 
{

	public GameObject singlePlayerPan;
	public ParticleSystem[] particles;
	public GameObject particleB;
	public ConfirmDialogue quitDialogue;
	
	void Update()
	{
		// The check on isActive keeps repeated Escape presses from opening the dialogue again
		// while it is already showing.
		if (Input.GetKeyDown(KeyCode.Escape) && !quitDialogue.isActive) 
		{
			quitDialogue.onEnterNoTitleChange();
		}
	}
	
	public void onEnter()
	{
		foreach(ParticleSystem ps in particles)
		{
			ps.gameObject.SetActive(true);
			ps.Play();
			
		}
		// Alpha is set to 0 before activation, so the forward tween fades the panel in from fully
		// transparent.
		this.GetComponent<UIPanel>().alpha = 0;
		this.gameObject.SetActive(true);
		UIPlayTween tween = this.GetComponent<UIPlayTween>();
		tween.playDirection = AnimationOrTween.Direction.Forward;
		tween.Play(true);
	}
	public void onExit()
	{
		foreach(ParticleSystem ps in particles)
		{
			ps.gameObject.SetActive(false);
			
		}
		UIPlayTween tween = this.GetComponent<UIPlayTween>();
		tween.playDirection = AnimationOrTween.Direction.Reverse;
		tween.Play(true);
		this.gameObject.SetActive(false);
	}
	
	public void onQuitGame()
	{
		Application.Quit();
	}
}
