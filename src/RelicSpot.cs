using UnityEngine;
using UnityEngine.UI;

public class RelicSpot : MonoBehaviour
{
    public GameObject relicSpotBg;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// relicSpotBg must carry an Image component.
    /// </summary>
    public void SetBgColor(Color color)
    {
        relicSpotBg.GetComponent<Image>().color = color;
    }
}
