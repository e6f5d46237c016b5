/*
 * Fills the pause screen's unit reference panel with each player's faction headshots and the
 * shared base stats of the Bomber, Hitter and Gunner unit types. Init is the only public entry
 * point: it runs InitUnitData, which first sets headshot sprites from GameLogic.playerSlots and
 * then reads stats from AssetManager.unitData into the Text fields. Both steps read shared static
 * state, so Init must run after the player slots have faction names and the unit data has been
 * loaded. MechanicPanel, UnitInfoPanel and the per-type panel Images are only held as references;
 * no method here writes to them.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseScreen : MonoBehaviour {

    public Image UnitInfoPanel;

    /// <summary>
    /// Each unit type has a group: a panel, one headshot Image per player slot, and six Text fields
    /// filled by its Init...Info method. The Hitter and Gunner groups below use the same layout.
    /// </summary>
    public Image BomberPanel;
    public Image Player1Bomber;
    public Image Player2Bomber;
    public Text BomberHitPointVal;
    public Text BomberDamageVal;
    public Text BomberSplashDamageVal;
    public Text BomberAttackRangeVal;
    public Text BomberMovementRangeVal;
    public Text BomberArmorVal;

    public Image HitterPanel;
    public Image Player1Hitter;
    public Image Player2Hitter;
    public Text HitterHitPointVal;
    public Text HitterDamageVal;
    public Text HitterSplashDamageVal;
    public Text HitterAttackRangeVal;
    public Text HitterMovementRangeVal;
    public Text HitterArmorVal;

    public Image GunnerPanel;
    public Image Player1Gunner;
    public Image Player2Gunner;
    public Text GunnerHitPointVal;
    public Text GunnerDamageVal;
    public Text GunnerSplashDamageVal;
    public Text GunnerAttackRangeVal;
    public Text GunnerMovementRangeVal;
    public Text GunnerArmorVal;

    public Image MechanicPanel;

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Must be called explicitly, because Start and Update are empty and nothing fills the screen
    /// on its own. Calling it again reloads every sprite and re-reads every stat.
    /// </summary>
    public void Init()
    {
        InitUnitData();
    }

    private void InitUnitData()
    {
        // Headshots come first, then stats. The two steps share no state, so their order only
        // affects which lookup runs first.
        InitUnitImages();
        InitUnitInfo();
    }

    private void InitUnitImages()
    {
        // The player with ID 0 fills the Player1 images and every other ID writes to Player2. With
        // more than two slots, the last non-zero player in the list sets the Player2 sprites.
        foreach (Player player in GameLogic.playerSlots)
        {
            // The faction name is lowercased to build the resource name. For example, faction
            // "Manufactory" loads "Unit/Headshots/bomber_manufactory".
            string factionName = player.factionName.ToLower();
            if (player.getID() == 0)
            {
                string headShotImageName = "bomber_" + factionName;
                // Resources.Load returns null when no sprite exists at that path, which leaves the
                // Image with no sprite.
                Sprite bomberHeadShotImage = Resources.Load<Sprite>("Unit/Headshots/" + headShotImageName);
                Player1Bomber.sprite = bomberHeadShotImage;

                headShotImageName = "hitter_" + factionName;
                Sprite hitterHeadshotImage = Resources.Load<Sprite>("Unit/Headshots/" + headShotImageName);
                Player1Hitter.sprite = hitterHeadshotImage;

                headShotImageName = "gunner_" + factionName;
                Sprite gunnerHeadshotImage = Resources.Load<Sprite>("Unit/Headshots/" + headShotImageName);
                Player1Gunner.sprite = gunnerHeadshotImage;
            }
            else
            {
                // This branch mirrors the ID 0 branch, with the same three resource names, but
                // writes to the Player2 images.
                string headShotImageName = "bomber_" + factionName;
                Sprite bomberHeadShotImage = Resources.Load<Sprite>("Unit/Headshots/" + headShotImageName);
                Player2Bomber.sprite = bomberHeadShotImage;

                headShotImageName = "hitter_" + factionName;
                Sprite hitterHeadshotImage = Resources.Load<Sprite>("Unit/Headshots/" + headShotImageName);
                Player2Hitter.sprite = hitterHeadshotImage;

                headShotImageName = "gunner_" + factionName;
                Sprite gunnerHeadshotImage = Resources.Load<Sprite>("Unit/Headshots/" + headShotImageName);
                Player2Gunner.sprite = gunnerHeadshotImage;
            }
        }
    }

    private void InitUnitInfo()
    {
        InitBomberInfo();
        InitHitterInfo();
        InitGunnerInfo();
    }

    /// <summary>
    /// Reads six integer stats under keys that start with the unit type, such as "Bomber.hp" or
    /// "Bomber.damage.default", and shows each as plain text. Damage and splash damage come from
    /// the ".default" sub-key.
    /// </summary>
    private void InitBomberInfo()
    {
        string unitType = "Bomber";

        int hitPoint = AssetManager.unitData.getInt(unitType + ".hp");
        int damage = AssetManager.unitData.getInt(unitType + ".damage.default");
        int splashDmaage = AssetManager.unitData.getInt(unitType + ".splashDamage.default");
        int attackRange = AssetManager.unitData.getInt(unitType + ".attackRange");
        int movementRange = AssetManager.unitData.getInt(unitType + ".movementRange");
        int armor = AssetManager.unitData.getInt(unitType + ".armor");

        BomberHitPointVal.text = hitPoint.ToString();
        BomberDamageVal.text = damage.ToString();
        BomberSplashDamageVal.text = splashDmaage.ToString();
        BomberAttackRangeVal.text = attackRange.ToString();
        BomberMovementRangeVal.text = movementRange.ToString();
        BomberArmorVal.text = armor.ToString();
    }

    /// <summary>
    /// Same key layout and field order as InitBomberInfo, using the "Hitter" prefix.
    /// </summary>
    private void InitHitterInfo()
    {
        string unitType = "Hitter";

        int hitPoint = AssetManager.unitData.getInt(unitType + ".hp");
        int damage = AssetManager.unitData.getInt(unitType + ".damage.default");
        int splashDmaage = AssetManager.unitData.getInt(unitType + ".splashDamage.default");
        int attackRange = AssetManager.unitData.getInt(unitType + ".attackRange");
        int movementRange = AssetManager.unitData.getInt(unitType + ".movementRange");
        int armor = AssetManager.unitData.getInt(unitType + ".armor");

        HitterHitPointVal.text = hitPoint.ToString();
        HitterDamageVal.text = damage.ToString();
        HitterSplashDamageVal.text = splashDmaage.ToString();
        HitterAttackRangeVal.text = attackRange.ToString();
        HitterMovementRangeVal.text = movementRange.ToString();
        HitterArmorVal.text = armor.ToString();
    }

    /// <summary>
    /// Same key layout and field order as InitBomberInfo, using the "Gunner" prefix.
    /// </summary>
    private void InitGunnerInfo()
    {
        string unitType = "Gunner";

        int hitPoint = AssetManager.unitData.getInt(unitType + ".hp");
        int damage = AssetManager.unitData.getInt(unitType + ".damage.default");
        int splashDmaage = AssetManager.unitData.getInt(unitType + ".splashDamage.default");
        int attackRange = AssetManager.unitData.getInt(unitType + ".attackRange");
        int movementRange = AssetManager.unitData.getInt(unitType + ".movementRange");
        int armor = AssetManager.unitData.getInt(unitType + ".armor");

        GunnerHitPointVal.text = hitPoint.ToString();
        GunnerDamageVal.text = damage.ToString();
        GunnerSplashDamageVal.text = splashDmaage.ToString();
        GunnerAttackRangeVal.text = attackRange.ToString();
        GunnerMovementRangeVal.text = movementRange.ToString();
        GunnerArmorVal.text = armor.ToString();
    }
}
