/*
 * Keeps one audio player alive across scenes: the first instance becomes the shared one, and later
 * copies destroy their own object. It plays short effects by name on whichever of two sources is
 * free, turns music and effects on or off, and picks a music track from the active scene's name
 * and a stored preference.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Shared instance, set by the first object to run Awake.
    /// </summary>
    public static SoundManager instance = null;

    public AudioClip[] inHole;
    public AudioClip bump;
    public AudioClip[] swings;
    public AudioClip hitWall;
    public AudioClip waterSplash;
    public AudioClip gemCollect;
    public AudioClip song_world1;
    public AudioClip song_world2;

    public AudioSource sfxSource;
    public AudioSource sfx2Source;
    public AudioSource musicSource;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A duplicate removes its own object, so the one carried over from an earlier scene
            // stays in use.
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        SelectMusic();
    }

    /// <summary>
    /// "swing" and "inHole" pick a random entry, where Range(0, 3) yields 0, 1 or 2, so those
    /// arrays must not be empty. "bump" and "yeah" leave the clip null, and any unknown name falls
    /// back to hitWall.
    /// </summary>
    public void PlaySFX(string clip, float volume, bool pitchMod = false) // peux jouer 2 SFX en même temps
    {
        AudioClip audioPlayed = null;

        switch (clip)
        {
            case "swing":
                int randSwings = Random.Range(0, swings.Length);
                audioPlayed = swings[randSwings];
                break;
            case "hitWall":
                audioPlayed = hitWall;
                break;
            case "bump":
                break;
            case "inHole":
                int randInHole = Random.Range(0, inHole.Length);
                audioPlayed = inHole[randInHole];
                break;
            case "yeah":
                break;
            case "water":
                audioPlayed = waterSplash;
                break;
            case "gem":
                audioPlayed = gemCollect;
                break;
            default:
                audioPlayed = hitWall;
                break;
        }

        float randPitch = 1;

        if (pitchMod)
        {
            // With pitchMod the pitch is a random value from 0.5 to 1.5; otherwise it stays at 1.
            randPitch = Random.Range(0.5f, 1.5f);
        }

        // When the first source is busy the second one is used, cutting off whatever it was
        // playing, so at most two effects sound at once.
        if (sfxSource.isPlaying) // ceux ci ne sont pas les sons qui comptent, c'est les Audio Source qui les contiennent
        {
            sfx2Source.clip = audioPlayed;
            sfx2Source.volume = volume;
            sfx2Source.pitch = randPitch;
            sfx2Source.Play();
        }
        else
        {
            sfxSource.clip = audioPlayed;
            sfxSource.volume = volume;
            sfxSource.pitch = randPitch;
            sfxSource.Play();
        }
    }

    public void SwitchMusic(bool switched)
    {
        if (!switched)
        {
            // Stop rather than pause, so turning music back on restarts the clip from its
            // beginning.
            musicSource.Stop();
        }
        else
        {
            musicSource.Play();
        }
    }

    public void SwitchSFX(bool switched)
    {
        if (!switched)
        {
            // Both sources are muted, since either one may carry the next effect.
            sfxSource.mute = true;
            sfx2Source.mute = true;
        }
        else
        {
            sfxSource.mute = false;
            sfx2Source.mute = false;
        }
    }

    public void SelectMusic()
    {

        // A scene whose name ends in "2", such as "Level2", gets the second world's song, and any
        // other scene gets the first. Playback starts only if nothing is playing and the stored
        // "music" preference is "on", which is also its default.
        if (SceneManager.GetActiveScene().name.EndsWith("2"))
        {
            musicSource.clip = song_world2;
            if (!musicSource.isPlaying && PlayerPrefs.GetString("music", "on") == "on")
            {
                musicSource.Play();
            }
        }
        else
        {
            musicSource.clip = song_world1;
            if (!musicSource.isPlaying && PlayerPrefs.GetString("music", "on") == "on")
            {
                musicSource.Play();
            }
        }
    }
}
