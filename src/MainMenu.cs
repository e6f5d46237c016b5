/*
 * Sets up the main menu by making sure one sound manager object survives scene loads, then starts
 * the menu music, turns tutorial mode off, reloads asset data and plays click sounds for buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    private GameObject soundManager;

    void Start()
    {
        soundManager = GameObject.Find("SoundManager");
        if (soundManager == null)
        {
            soundManager = Instantiate(Resources.Load<Transform>("Sound/SoundManagerPrefab")).gameObject;
            // The name is set to SoundManager so the Find above reuses this copy on later visits
            // instead of creating another.
            DontDestroyOnLoad(soundManager); soundManager.name = "SoundManager";
        }
        SoundManager.playBGM("NightClubBGM");
        GameLogic.tutorialMode = false;
        AssetManager.reloadData();
    }

    public void PlaySfxOnButtonClick()
    {
        SoundManager.playMiscSFX("ButtonClickSFX");
    }
    public GameObject mouse;
}
