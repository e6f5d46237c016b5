using UnityEngine;
using UnityEngine.UI;

/// Floating text for hero passive applied, deactivation is done by setting active to false

public class HeroPassiveTag : MonoBehaviour
{
	public Text PassiveNameText;
	public Image PassiveIcon;
	private bool displaying = false;
	
	// Movement speed of the floating text in Y axis
	public float speed;
	
	// Time passed
	private float totalElapsedTime;
	
	// Duration of display
	public float duration;
	
	void Update()
	{
		if (displaying)
		{
			// The tag rises by speed units per second and hides itself once duration seconds have
			// passed.
			totalElapsedTime += Time.deltaTime;
			float deltaTime = Time.deltaTime;
			
			Vector3 newPos = transform.position;
			newPos.y += deltaTime * speed;
			transform.position = newPos;
			
			if (totalElapsedTime > duration)
			{
				displaying = false;
				transform.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Method that will be called by the attacking unit to display what hero passive was applied
	/// </summary>
	public void DisplayPassive(Vector3 worldPos, string passiveName, string unitType, string heroName)
	{
		PassiveNameText.text = passiveName;
		// The icon path drops spaces from the passive name, e.g. hero "Ace" with "Quick Shot"
		// loads "Unit/HeroPassiveIcons/Ace/Ace_QuickShot".
		string passiveIconAddress = "Unit/HeroPassiveIcons/" + heroName + "/" + heroName + "_" + passiveName.Replace(" ", string.Empty);
		PassiveIcon.sprite = Resources.Load<Sprite>(passiveIconAddress);
		transform.position = worldPos;
		displaying = true;
		transform.gameObject.SetActive(true);
		// The timer is reset on each call, so showing the tag again restarts its full duration.
		totalElapsedTime = 0;
	}
}
