/*
 * Plays the game's sounds, each through its own AudioSource assigned from outside. Turning sound
 * on or off sets the global AudioListener.volume, which mutes or restores every source at once
 * rather than stopping any of them.
 */
using UnityEngine;

public class SoundsManagerScript : MonoBehaviour {

	public AudioSource levelUp;
	public AudioSource bigExplosion;
	public AudioSource smallExplosion;
	public AudioSource buttonTouched;
	public AudioSource playBtnAppear;
	public AudioSource intro;
	public AudioSource backgroundMusic;

	public void PlayLevelUp ()
	{
		levelUp.Play();
	}

	public void PlayBigExplosion ()
	{
		bigExplosion.Play();
	}

	public void PlaySmallExplosion ()
	{
		smallExplosion.Play();
	}

	public void PlayButtonTouched ()
	{
		buttonTouched.Play();
	}

	public void PlayPlayBtnAppear ()
	{
		playBtnAppear.Play();
	}

	public void StopIntro ()
	{
		intro.Stop();
	}

	public void PlayBackgroundMusic ()
	{
		// The isPlaying check keeps a repeated call from restarting the music from its beginning,
		// since Play restarts a source that is already playing.
		if (!backgroundMusic.isPlaying) {
			backgroundMusic.Play();
		}
	}

	public void EnableSound ()
	{
		AudioListener.volume = 1;
	}

	public void DisableSound ()
	{
		AudioListener.volume = 0;
	}
}
