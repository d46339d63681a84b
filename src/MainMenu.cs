/*
 * Drives the main menu canvas. On start it fills both worlds' level grids from saved progress,
 * reapplies the saved music, sound-effect and FPS-counter settings, and signs in to Google Play
 * Games. Button handlers fire Animator triggers to switch panels, toggle settings and load scenes.
 * Progress and settings are stored in PlayerPrefs as strings, and level keys are built from the
 * world number, a dot and the level number, plus a suffix such as "_Medal" or "_gem". The chosen
 * world is held in parcoursOpen from the world click until a level click, which loads scene "SP_"
 * plus that number.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class MainMenu : MonoBehaviour
{
    public GameObject panelMainMenu;
    public Sprite goldMedal;
    public Sprite silverMedal;
    public Sprite bronzeMedal;
    public Sprite noMedal;
    public GameObject gemOnButton;
    public GameObject fPSCounter;

    /// <summary>
    /// World number that ClicOnButtonLevel uses to pick the scene; it is set by the world buttons
    /// and also by every RefreshScoreParcours call.
    /// </summary>
    private int parcoursOpen;
    private Animator canvasAnim;

    // Start is called before the first frame update
    void Start()
    {
        // The level grid is child 0 of the passed transform, and the summary texts sit under its
        // child 1. Since the second call runs last, parcoursOpen is 2 until a world button is
        // clicked.
        RefreshScoreParcours(1, GameObject.Find("PanelFirstWorld").transform.GetChild(1).GetChild(0));
        RefreshScoreParcours(2, GameObject.Find("PanelSecondWorld").transform.GetChild(1).GetChild(0));

        canvasAnim = GameObject.Find("Canvas").GetComponent<Animator>();

        // Missing keys fall back to music and SFX on and the FPS counter off. FPSOff also writes
        // "disabled" back, while the music and SFX helpers only change the sound and the label.
        if (PlayerPrefs.GetString("music", "on") == "off")
        {
            MusicOFF();
        }
        if (PlayerPrefs.GetString("sfx", "on") == "off")
        {
            SFXOff();
        }
        if (PlayerPrefs.GetString("FPS", "disabled") == "disabled")
        {
            FPSOff();
        }

        // Google Play Game Servvice
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        // On a successful sign-in, child 1 of ButtonSignOut is shown; ClicOnLogButton hides it
        // again on sign-out.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("GPG Authenticate success !");
                GameObject.Find("ButtonSignOut").transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("GPG Authenticate ERROR !");
            }
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    // Methode for the first click on Play
    public void ClicOnPlayButton()
    {
        parcoursOpen = 1;
        canvasAnim.SetTrigger("FirstWorld");
    }

    // Methode for the click on the second world
    public void ClicOnSecondWorldButton()
    {
        parcoursOpen = 2;
        canvasAnim.SetTrigger("SecondWorld");
    }

    // Go back to the main menu
    public void ClicOnMainMenu()
    {
        canvasAnim.SetTrigger("MainMenu");
    }

    // Go to the setting menu
    public void ClicOnSettingsButton()
    {
        canvasAnim.SetTrigger("Settings");
    }

    public void ClicOnResetAllButton()
    {
        // Clears every saved key, so medals, gems, the picked level and the sound and FPS settings
        // all return to their defaults on the next read.
        PlayerPrefs.DeleteAll();
    }

    public void ClicOnEditorButton()
    {
        SceneManager.LoadScene("EditorScene");
    }

    public void ClicOnQuitButton()
    {
        Application.Quit();
    }

    /// <summary>
    /// Walks the level buttons in child order, numbering them from 1, so the third button of world
    /// 2 reads keys "2.3_Medal" and "2.3_gem".
    /// </summary>
    public void RefreshScoreParcours(int numberParcours, Transform panelDetailParcours)
    {
        parcoursOpen = numberParcours;

        int nbGem = 0;
        int nbMedals = 0;
        int nbLevel = 1;

        // Pour savoir si au moins le 1er niveau de ce parcours a déjà été fini
        bool isParcoursPlayable = true;
        // World 2 opens only once the key for level 18 of world 1 exists, whatever medal it holds.
        if (numberParcours == 2 && !PlayerPrefs.HasKey("1.18_Medal"))
        {
            isParcoursPlayable = false;
        }

        // isParcoursPlayable is checked before the switch updates it, so each button is locked
        // when the level before it has no medal. Buttons are only ever made non-interactable here,
        // never re-enabled.
        foreach (Transform level in panelDetailParcours.transform.GetChild(0))
        {
            string key = numberParcours + "." + nbLevel;

            // Pour les autres niveaux on les rends non cliquable 
            if (isParcoursPlayable == false)
            {
                level.GetComponent<Button>().interactable = false;
            }

            // Only gold medals add to the total, but silver and bronze still unlock the next
            // level. An empty or unknown value hides the medal image and locks the level that
            // follows.
            switch (PlayerPrefs.GetString(key + "_Medal", string.Empty))
            {
                case "gold":
                    level.GetChild(1).GetComponent<Image>().sprite = goldMedal;
                    isParcoursPlayable = true;
                    nbMedals++;
                    break;
                case "silver":
                    level.GetChild(1).GetComponent<Image>().sprite = silverMedal;
                    isParcoursPlayable = true;
                    break;
                case "bronze":
                    level.GetChild(1).GetComponent<Image>().sprite = bronzeMedal;
                    isParcoursPlayable = true;
                    break;
                default:
                    level.GetChild(1).GetComponent<Image>().enabled = false;
                    isParcoursPlayable = false;
                    break;
            }

            // Affichage du/des gems recuperer
            if (PlayerPrefs.GetString(key + "_gem") == "got")
            {
                nbGem++;
                Instantiate(gemOnButton, level);
            }

            nbLevel++;
        }

        // Calcul total en haut a droite
        panelDetailParcours.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = nbGem + "/6";
        // D2 pads to two digits, so 5 gold medals shows "05/18". Both totals are fixed values, not
        // counted from the buttons.
        panelDetailParcours.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = nbMedals.ToString("D2") + "/18";
    }

    public void ClicOnButtonLevel(int nbLevel)
    {
        // Saves the level number under "LevelPicked"; the scene name comes from parcoursOpen, for
        // example "SP_2".
        PlayerPrefs.SetInt("LevelPicked", nbLevel);

        string nomScene = "SP_" + parcoursOpen;
        SceneManager.LoadScene(nomScene);
    }

    #region Settings
    public void ClicOnMusicButton()
    {
        // The label text doubles as the toggle state, so it must match the strings written by
        // MusicOFF and by the else branch exactly.
        if (GameObject.Find("TextMusic").GetComponent<TextMeshProUGUI>().text == "Music ON")
        {
            MusicOFF();
            PlayerPrefs.SetString("music", "off");
        }
        else
        {
            SoundManager.instance.SwitchMusic(true);
            GameObject.Find("TextMusic").GetComponent<TextMeshProUGUI>().text = "Music ON";
            PlayerPrefs.SetString("music", "on");
        }
    }

    public void ClicOnSFXButton()
    {
        if (GameObject.Find("TextSFX").GetComponent<TextMeshProUGUI>().text == "SFX ON")
        {
            SFXOff();
            PlayerPrefs.SetString("sfx", "off");
        }
        else
        {
            SoundManager.instance.SwitchSFX(true);
            // Played after SwitchSFX(true), so the sample sounds with effects already enabled.
            SoundManager.instance.PlaySFX("swing", 1, true);
            GameObject.Find("TextSFX").GetComponent<TextMeshProUGUI>().text = "SFX ON";
            PlayerPrefs.SetString("sfx", "on");
        }
    }

    private void SFXOff()
    {
        SoundManager.instance.SwitchSFX(false);
        GameObject.Find("TextSFX").GetComponent<TextMeshProUGUI>().text = "SFX OFF";
    }

    private void MusicOFF()
    {
        SoundManager.instance.SwitchMusic(false);
        GameObject.Find("TextMusic").GetComponent<TextMeshProUGUI>().text = "Music OFF";
    }

    /// <summary>
    /// Unlike music and SFX, both FPS helpers save the choice themselves.
    /// </summary>
    public void ClicOnFPSButton()
    {
        if (GameObject.Find("TextFPS").GetComponent<TextMeshProUGUI>().text == "FPS Counter ON")
        {
            FPSOff();
        }
        else
        {
            FPSOn();
        }
    }

    private void FPSOn()
    {
        GameObject.Find("TextFPS").GetComponent<TextMeshProUGUI>().text = "FPS Counter ON";
        PlayerPrefs.SetString("FPS", "enabled");
        fPSCounter.SetActive(true);
    }

    private void FPSOff()
    {
        GameObject.Find("TextFPS").GetComponent<TextMeshProUGUI>().text = "FPS Counter OFF";
        PlayerPrefs.SetString("FPS", "disabled");
        fPSCounter.SetActive(false);
    }

    public void ClicOnAchievementsButton()
    {
        // Authenticates again on every click; the achievements UI opens only from the success
        // callback.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Social.ShowAchievementsUI();
            }
            else
            {
                Debug.Log("Erreur authenticate - Show Achiev");
            }
        });
    }

    public void ClicOnLogButton()
    {
        // Chooses between sign-out and sign-in from the platform's own state rather than from the
        // button.
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.SignOut();
            GameObject.Find("ButtonSignOut").transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("GPG Authenticate success !");
                    GameObject.Find("ButtonSignOut").transform.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    Debug.Log("GPG Authenticate ERROR !");
                }
            });
        }
    }

    #endregion

}
