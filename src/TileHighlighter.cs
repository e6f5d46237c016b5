/*
 * Pulses the colour of the child mesh while active. Update advances a timer, and emission follows
 * cos(t / duration) + 0.5. Whenever that value drops below zero, emission is held at 0 until
 * waitTime has passed, then the pulse restarts at 1.5. Each colour is rebuilt from the colour
 * captured in Start, so brightening never accumulates.
 */
using UnityEngine;

public class TileHighlighter : MonoBehaviour {
	private bool active;
	private float elapsedTime;
	public float duration;
	public GameObject child;
	private float emission;
	private Color originalColor;
	public float speed;
    public float waitTime;
    private float waitTimeElapsed;
	// Use this for initialization
	void Start () {
		active = false;
		elapsedTime = 0;
        emission = 1.5f;
        waitTimeElapsed = 0;
		originalColor = child.GetComponent<MeshRenderer>().material.color;
	}
	
	// Update is called once per frame
	void Update () {
		if (active){
			// The colour is applied before the new emission is computed, so it reflects the
			// previous frame's emission.
			updateColor();

			elapsedTime = elapsedTime + Time.deltaTime * speed;
			
			// Cosine spans -1..1, so emission spans -0.5..1.5; it turns negative once elapsedTime
			// / duration passes about 2.09, which is roughly 2.1 s with duration and speed both 1.
			float newEmission = Mathf.Cos (elapsedTime/duration) + 0.5f;
            if(newEmission < 0){
                waitTimeElapsed += Time.deltaTime;
                if (waitTimeElapsed > waitTime){
                    newEmission = 1.5f;
					elapsedTime = 0;
					waitTimeElapsed = 0;
                }
                else{
                    newEmission = 0;
                }
            }
			emission = newEmission;	
		}
	}

	public void Activate(){
		elapsedTime = 0;
        waitTimeElapsed = 0;
		active = true;
        emission = 1.5f;
		updateColor();
	}

	public void Deactivate(){
		active = false;
		elapsedTime = 0;
        waitTimeElapsed = 0;
        emission = 0f;
		updateColor();
	}
	
	private void updateColor() {
		Color diffuseColor = originalColor;
		// With emission 0 the result equals the original colour; higher emission adds a scaled
		// copy of that colour.
		Color emissionColor = originalColor * Mathf.LinearToGammaSpace(emission);
		Color color = diffuseColor + emissionColor;
		child.GetComponent<MeshRenderer>().material.color = color;
	}
	
	public bool isActivated(){
		return active;
	}
}
