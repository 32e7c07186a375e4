using UnityEngine;

public class MusicController : MonoBehaviour {

	[SerializeField] private AudioClip _inGameMusic;
	[SerializeField] private AudioClip _menuMusic;

	public void setInGameMusic() {
		play(_inGameMusic);
	}

	public void setMenuMusic() {
		play(_menuMusic);
	}

	void play(AudioClip pClip) {
		audio.clip = pClip;
		audio.volume = Configuration.Instance.getMusic() ? 1f : 0f;
		audio.Play();
	}
}
