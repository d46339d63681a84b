/*
 * Drives the in-game menu. Start sets the button sprites from SoundManager's current state: music
 * counts as on if its source is playing, and effects count as on if their source is not muted.
 * Each toggle switches the sound through SoundManager, swaps the sprite, and saves "on" or "off"
 * in PlayerPrefs. Reset needs a GameManager on the same object, and Quit loads the MainMenu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IGMenu : MonoBehaviour {

	public GameObject igmenu;
	public GameObject buttonSFX;
	public GameObject buttonMusic;
	public GameObject textReset;

	public Sprite spr_musicON;
	public Sprite spr_musicOFF;
	public Sprite spr_sfxON;
	public Sprite spr_sfxOFF;

	private bool music;
	private bool sfx;

	// Use this for initialization
	void Start () {
		if(SoundManager.instance.musicSource.isPlaying)
		{
			music = true;
		}
		else
		{
			music = false;
			MusicOff();
		}

		if(!SoundManager.instance.sfxSource.mute)
		{
			sfx = true;
		}
		else
		{
			sfx = false;
			SfxOff();
		}
	}

	/// <summary>
	/// The menu panel and the reset text are always shown or hidden together.
	/// </summary>
	public void ClicOnIGMenu()
	{
		if(igmenu.activeInHierarchy)
		{
			igmenu.SetActive(false);
			textReset.SetActive(false);
		}
		else
		{
			igmenu.SetActive(true);
			textReset.SetActive(true);
		}
	}

	/// <summary>
	/// Each state change is saved to PlayerPrefs under "sfx" in the same call.
	/// </summary>
	public void ClicOnSFXButton()
	{
		if(sfx)
		{
			SoundManager.instance.SwitchSFX(false);
			sfx = false;
			SfxOff();
			PlayerPrefs.SetString("sfx", "off");
		}
		else
		{
			SoundManager.instance.SwitchSFX(true);
			sfx = true;
			buttonSFX.GetComponent<Image>().sprite = spr_sfxON;
			PlayerPrefs.SetString("sfx", "on");
		}
	}

	void SfxOff()
	{
		buttonSFX.GetComponent<Image>().sprite = spr_sfxOFF;
	}

	void MusicOff()
	{
		buttonMusic.GetComponent<Image>().sprite = spr_musicOFF;
	}

	public void ClicOnMusicButton()
	{
		if(music)
		{
			SoundManager.instance.SwitchMusic(false);
			music = false;
			MusicOff();
			PlayerPrefs.SetString("music", "off");
		}
		else
		{
			SoundManager.instance.SwitchMusic(true);
			music = true;
			buttonMusic.GetComponent<Image>().sprite = spr_musicON;
			PlayerPrefs.SetString("music", "on");
		}
	}

	public void ClicOnResetButton()
	{
		GetComponent<GameManager>().ResetLevel();
	}

	public void ClicOnQuitButton()
	{
		SceneManager.LoadScene("MainMenu");
	}
}
