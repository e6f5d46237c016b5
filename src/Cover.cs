using UnityEngine;

/// <summary>
/// Base of the cover kinds. Subclass constructors set coverType, hp, protection and coverAsset.
/// </summary>
public abstract class Cover {
	protected string coverType;
	protected int hp;
	protected int protection;
	protected GameObject coverAsset;

	// Protection taken away by an AP grenade; TileMap.resetLowCoverProtection gives it back at the
	// end of the turn.
	private int degradedProtection = 0;

	public string getCovertype() {
		return coverType;
	}

	public int getProtection() {
		return protection - degradedProtection;
	}

	public GameObject getCoverAsset() {
		return coverAsset;
	}

	public void modifyHp(int hp) {
		this.hp = hp;
	}

	/// <summary>
	/// The cover gives no protection until resetProtection; a second grenade in the same turn
	/// changes nothing.
	/// </summary>
	public void degreadeCover() {
		degradedProtection = protection;
	}

	public void resetProtection() {
		degradedProtection = 0;
	}
}
