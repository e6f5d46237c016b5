/*
 * Plays the launch intro by fading the IntroBG image's alpha to show and then cover two panels in
 * turn before loading the main menu. The states run in order: a delay, the gamma panel, the
 * production panel, a closing pause, then the menu. One elapsedTime timer is reset at each change
 * of phase. Any key press makes the background opaque and jumps to the menu.
 */
using UnityEngine;
using UnityEngine.UI;

// Description: This class will handle the intro animation part which will play
// once the game is lunched
public class Intro : MonoBehaviour {
	
	public GameObject IntroBG; // Intro Background sprite
	public GameObject GammaPanel, ProductionPanel;
	private enum INTRO_STATE {DELAY, GAMMA, PRODUCTION, END, STOP};
	/// <summary>
	/// This flag is static, so it outlives scene loads. Only the first Intro to wake runs the
	/// sequence.
	/// </summary>
	private static bool dirty = false;
	
	// Time this class will wait before it plays the fade in
	public float initialDelay;
	
	//Time will be waited before fading the picture out
	public float interval;
	// Time remains at a stall after the picture is opaque
	public float displayTime;
	
	//Time for fade out
	public float fadeTime;
	
	// Indicate whether the intro sequence is still running
	private static bool inAnimation = true;
	private bool fading;
	private bool forceEnd;
	
	private INTRO_STATE state;
	private enum FADE_STATE {IN, OUT};
	private FADE_STATE fadeState;
	/// <summary>
	/// Measures only the current phase, because each change of state sets it back to zero.
	/// </summary>
	private float elapsedTime;
	
	void Awake ()
	{
		if (dirty == false)
		{
			dirty = true;
			inAnimation = true;
			state = INTRO_STATE.DELAY;
			fadeState = FADE_STATE.OUT;
			elapsedTime = 0f;
			fading = false;
		}
		else
		{
			// With inAnimation false, Update never enters the sequence for this instance.
			inAnimation = false;
			state = INTRO_STATE.STOP;
		}
		
		forceEnd = false;
	}
	
	void Update ()
	{
		if (forceEnd)
		{
			// Runs one frame after the key press, so the opaque background set below is drawn
			// first.
			Application.LoadLevel("Main Menu");
			return;
		}
		
		if (dirty == true && inAnimation == true)
		{
			if (Input.anyKeyDown) {
				forceEnd = true;
				Color tempColor = IntroBG.GetComponent<Image>().color;
				tempColor.a = 1;
				IntroBG.GetComponent<Image>().color = tempColor;
				return;
			}
			
			elapsedTime += Time.deltaTime;
			
			if (state == INTRO_STATE.DELAY)
			{
				if (elapsedTime > initialDelay)
				{
					elapsedTime = 0f;
					state = INTRO_STATE.GAMMA;
					fading = true;
				}
			}
			else if (state == INTRO_STATE.GAMMA)
			{
				if (fading == true)
				{
					float fadeAmount = 0;
					if (fadeState == FADE_STATE.OUT)
					{
						// Alpha falls from 1 to 0 over fadeTime. For example, fadeTime 2 with 0.5
						// seconds elapsed gives 0.75.
						fadeAmount = 1 - elapsedTime / fadeTime;
						if (fadeAmount < 0)
						{
							fadeAmount = 0;
							fading = false;
							elapsedTime = 0f;
						}
					}
					else if (fadeState == FADE_STATE.IN)
					{
						fadeAmount = elapsedTime / fadeTime;
						if (fadeAmount > 1)
						{
							fadeAmount = 1;
							// fading stays true with fadeState OUT, so the production panel starts
							// fading out at once with no display wait.
							state = INTRO_STATE.PRODUCTION;
							fadeState = FADE_STATE.OUT;
							GammaPanel.SetActive(false);
							elapsedTime = 0f;
						}
					}
					
					Color tempColor = IntroBG.GetComponent<Image>().color;
					tempColor.a = fadeAmount;
					IntroBG.GetComponent<Image>().color = tempColor;
				}
				else
				{
					// Keeps the background clear for displayTime, then starts fading it back in.
					if (elapsedTime > displayTime)
					{
						elapsedTime = 0f;
						fading = true;
						fadeState = FADE_STATE.IN;
					}
				}
			}
			else if (state == INTRO_STATE.PRODUCTION)
			{
				if (fading == true)
				{
					float fadeAmount = 0;
					if (fadeState == FADE_STATE.OUT)
					{
						fadeAmount = 1 - elapsedTime / fadeTime;
						if (fadeAmount < 0)
						{
							fadeAmount = 0;
							fading = false;
							elapsedTime = 0f;
						}
					}
					else if (fadeState == FADE_STATE.IN)
					{
						fadeAmount = elapsedTime / fadeTime;
						if (fadeAmount > 1)
						{
							fadeAmount = 1;
							fading = false;
							state = INTRO_STATE.END;
							// The production panel is hidden only after the background is fully
							// opaque.
							ProductionPanel.SetActive(false);
							elapsedTime = 0f;
						}
					}
					
					Color tempColor = IntroBG.GetComponent<Image>().color;
					tempColor.a = fadeAmount;
					IntroBG.GetComponent<Image>().color = tempColor;
				}
				else
				{
					if (elapsedTime > displayTime)
					{
						elapsedTime = 0f;
						fading = true;
						fadeState = FADE_STATE.IN;
					}
				}
			}
			else if (state == INTRO_STATE.END)
			{
				// END reuses initialDelay as a final pause before STOP.
				if (elapsedTime > initialDelay)
				{
					state = INTRO_STATE.STOP;
				}
			}
			else if (state == INTRO_STATE.STOP)
			{
				Application.LoadLevel("Main Menu");
			}
		}
	}
}
