using UnityEngine;

/// <summary>
/// Script of the Sound/SoundManagerPrefab object, which the scenes create once and keep across
/// loads. Every call is static and goes through the instance set in Awake. Clips are loaded from
/// Resources/Sound by name; each random kind has VARIANT_COUNT clips numbered from 1, e.g.
/// "Sound/SFX/Voice/MaleHurtSFX1".."3".
/// </summary>
public class SoundManager : MonoBehaviour {
	public AudioSource bgmSource;
	public AudioSource sfxSource;

	private const int VARIANT_COUNT = 3;

	private static SoundManager instance;
	// Kept apart from GameLogic.rand, which networked players share through one seed, so that
	// sounds never shift the game's random sequence.
	private static System.Random rng = new System.Random();

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Replaces the music; e.g. "NightClubBGM" plays Sound/BGM/NightClubBGM.
	/// </summary>
	public static void playBGM(string name) {
		instance.bgmSource.clip = Resources.Load<AudioClip>("Sound/BGM/" + name);
		instance.bgmSource.Play();
	}

	/// <summary>
	/// Nothing resumes the music afterwards; the next playBGM starts it again from the beginning.
	/// </summary>
	public static void pauseBGM() {
		instance.bgmSource.Stop();
	}

	public static void playMiscSFX(string name) {
		playSFX("Sound/SFX/Misc/" + name);
	}

	/// <summary>
	/// kind is "Hurt" or "Death" and gender "Male" or "Female", e.g. Sound/SFX/Voice/FemaleHurtSFX2.
	/// </summary>
	public static void playRandomGenderSFX(string kind, string gender) {
		playSFX("Sound/SFX/Voice/" + gender + kind + "SFX" + randomVariant());
	}

	/// <summary>
	/// unitType is "Gunner", "Hitter" or "Bomber", e.g. Sound/SFX/Attack/BomberAttackSFX1.
	/// </summary>
	public static void playRandomAttackSFX(string unitType) {
		playSFX("Sound/SFX/Attack/" + unitType + "AttackSFX" + randomVariant());
	}

	/// <summary>
	/// Played when a breakable cover is destroyed.
	/// </summary>
	public static void playRandomEnviornmentSFX() {
		playSFX("Sound/SFX/Environment/EnvironmentSFX" + randomVariant());
	}

	/// <summary>
	/// Returned to the walking unit, which plays it through its own AudioSource.
	/// </summary>
	public static AudioClip getRandomWalkingSFX(string gender) {
		return Resources.Load<AudioClip>("Sound/SFX/Walking/" + gender + "WalkingSFX" + randomVariant());
	}

	public static AudioClip getRelicPickUpSfx() {
		return Resources.Load<AudioClip>("Sound/SFX/Misc/RelicPickUpSFX");
	}

	private static void playSFX(string path) {
		instance.sfxSource.PlayOneShot(Resources.Load<AudioClip>(path));
	}

	private static int randomVariant() {
		return rng.Next(1, VARIANT_COUNT + 1);
	}
}
