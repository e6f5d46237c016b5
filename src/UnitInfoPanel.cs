/*
 * Component whose constructor, Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitInfoPanel : MonoBehaviour {
	public UnitInfoPanel(){
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	
}
