/*
 * Plays the fight's sounds by name through the engine's audio; the footstep sound is a fixed one.
 */
using UnityEngine;

public class FightSoundManager : MonoBehaviour
{
	public static FightSoundManager Instance;

	private const string STATIC_SOUND = "footstep";

	private AudioSource mAudio;

	void Awake()
	{
		Instance = this;
		mAudio = gameObject.AddComponent<AudioSource>();
	}

	public void PlaySound(string name)
	{
		mAudio.PlayOneShot(Resources.Load<AudioClip>(name));
	}

	public void PlayStaticSound()
	{
		PlaySound(STATIC_SOUND);
	}
}
