/*
 * Runs play across holes. currentLevel is an index into listLevels, and this class places the ball
 * at each hole's StartPoint, moves the camera, counts shots and strokes left, and opens the win or
 * fail panels. The ball scripts call HoleFinished, GotGem, BallInWater and CheckIfNoMoreStrokes.
 * Buttons call NextLevel, ResetButton and WatchAnAd. Best scores, medals and gems go into
 * PlayerPrefs under the hole object's name without "_Hole", and those keys drive the achievements
 * reported through Social. Ads come from Unity Monetization, and a fully watched rewarded ad
 * restores the hole's strokes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.Monetization;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Holes in play order. Each one needs a HoleScript component and a child named StartPoint.
    /// </summary>
    public List<GameObject> listLevels;
    public int currentLevel;
    public bool debugMode;
    [Space]
    private Transform cameraPos;
    
    private GameObject ball;
    public int nbShot;
    public int nbStrokeLeft;
    public TextMeshProUGUI textCurrentShot;
    public TextMeshProUGUI textStrokeLeft;
    private TextMeshProUGUI holeName;
    private TextMeshProUGUI parText;
    public GameObject textScore;
    public GameObject panelFailBox;
    public GameObject panelWinLevel;
    public GameObject confettiDroite;
    public GameObject confettiGauche;
    /// <summary>
    /// Set when a gem is picked up. The gem is saved only if the hole is then finished, and water
    /// or a reset clears this flag.
    /// </summary>
    private bool gemGetting;

    public GameObject splash;

    public bool testMode;
    /// <summary>
    /// Counts resets and hole changes toward the next interstitial ad.
    /// </summary>
    private int nbReset;
    private int nbResetAd = 5;
    string gameId = "YOUR_GAME_ID";
    string placementId = "video";
    string placementIdReward = "rewardedVideo";

    public float smoothTime = 3f;
    public float maxSpeed = 100f;
    /// <summary>
    /// SmoothDamp's velocity state, carried between frames of MoveCamera.
    /// </summary>
    Vector3 camVelocity;
    /// <summary>
    /// The camera move in progress, kept so a new move can stop it before starting.
    /// </summary>
    Coroutine cameraMovement;

    // Start is called before the first frame update
    void Start()
    {
        // Ads begin loading at launch, so the ad coroutines may still have to wait for content.
        Monetization.Initialize(gameId, testMode);

        SoundManager.instance.SelectMusic();

        ball = GameObject.Find("Ball");
        cameraPos = Camera.main.transform;
        holeName = GameObject.Find("HoleName").GetComponent<TextMeshProUGUI>();
        parText = GameObject.Find("Par").GetComponent<TextMeshProUGUI>();

        // A stored LevelPicked decides the starting hole and moves the ball and camera there.
        if (PlayerPrefs.HasKey("LevelPicked"))
        {
            SetStartLevel();
        }
        else
        {
            // In debug mode the currentLevel set in the inspector is kept, and the ball and camera
            // jump to it. Otherwise play starts at hole 0, and the ball and camera keep their
            // places in the scene.
            if (debugMode)
            {
                MoveBallToNextLevel();
                MoveCameraToLevel();

                SetMaxStroke();
                SetHoleName();
                SetParText();
            }
            else
            {
                currentLevel = 0;
                SetMaxStroke();
                SetHoleName();
                SetParText();
            }
        }
    }

    private void SetStartLevel()
    {
        int levelPicked = PlayerPrefs.GetInt("LevelPicked");
        // LevelPicked counts from 1, so 3 selects listLevels[2].
        currentLevel = levelPicked-1;

        MoveBallToNextLevel();
        MoveCameraToLevel();

        SetMaxStroke();
        SetHoleName();
        SetParText();

        // Removing the key means a later load of this scene takes the normal start path unless the
        // key is set again.
        PlayerPrefs.DeleteKey("LevelPicked");
    }

    public void ShowAd(string type_ad)
    {
        // "video" shows an interstitial and "rewardedVideo" a rewarded ad. Any other string does
        // nothing.
        switch (type_ad)
        {
            case "video":
                StartCoroutine(ShowAdWhenReady());
                break;
            case "rewardedVideo":
                StartCoroutine(WaitForAd());
                break;
            default:
                break;
        }
    }

    IEnumerator ShowAdWhenReady()
    {
        // Polls four times a second until the placement is ready. The coroutine keeps waiting as
        // long as it is not.
        while (!Monetization.IsReady(placementId))
        {
          yield return new WaitForSeconds(0.25f);
        }

        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

        if (ad != null)
        {
          ad.Show();
        }
    }

    IEnumerator WaitForAd()
    {
        while (!Monetization.IsReady(placementIdReward))
        {
            // Unlike the interstitial, this polls every frame.
            yield return null;
        }

        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementIdReward) as ShowAdPlacementContent;

        if (ad != null)
        {
            // The ad result is passed to AdFinished.
            ad.Show(AdFinished);
        }
    }

    void AdFinished(ShowResult result)
    {
        // Only a fully watched ad refills the strokes and closes the fail panel. A skipped or
        // failed ad changes nothing.
        if (result == ShowResult.Finished)
        {
            SetMaxStroke();
            panelFailBox.GetComponent<Animator>().SetBool("isOpen", false);
        }
    }

    public void HoleFinished()
    {
        Camera.main.GetComponent<CameraShake>().Shake(.075f, 5, 5f);

        SoundManager.instance.PlaySFX("inHole", .9f);
        // A deactivated ball gets no more trigger callbacks, so staying in the hole does not call
        // this method again.
        ball.SetActive(false);

        int par = listLevels[currentLevel].GetComponent<HoleScript>().par;
        SaveScore(nbShot, par);

        // A gem counts only when the hole is completed after picking it up.
        if(gemGetting)
        {
            GemGetto();
            gemGetting = false;
        }

        panelWinLevel.SetActive(true);

        string endText = GetStringScore(nbShot, par);
        panelWinLevel.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = endText;

        // Confetti shows for a hole in one or a score under par. The clones are parented to the
        // hole, so ResetLevel can find them under it.
        if (nbShot == 1 || nbShot < par)
        {
            Instantiate(confettiDroite, listLevels[currentLevel].transform);
            Instantiate(confettiGauche, listLevels[currentLevel].transform);
        }
    }

    public void NextLevel()
    {
        panelWinLevel.SetActive(false);

        currentLevel += 1;
        // Past the last hole, the main menu loads and nothing else here runs.
        if (currentLevel >= listLevels.Count)
        {
            SceneManager.LoadScene("MainMenu");
            return;
        }

        // The ball is active again before it is moved: GetComponentInChildren skips inactive objects.
        ball.SetActive(true);
        MoveBallToNextLevel();
        MoveCameraToNextLevel();

        SetMaxStroke();
        nbShot = 0;
        // A hole change counts toward the ad counter just like a reset.
        nbReset++;
        SetHoleName();
        SetParText();
    }

    private void SaveScore(int nbShot, int par)
    {
        // A hole object named "1.4_Hole" gives the key "1.4". The leading course number picks the
        // achievement checks below.
        string currentKey = listLevels[currentLevel].name.Replace("_Hole", string.Empty);

        // A missing best score counts as 99, so the first result is always stored. An equal score
        // also passes and rewrites the medal.
        if (nbShot <= PlayerPrefs.GetInt(currentKey, 99))
        {
            PlayerPrefs.SetInt(currentKey, nbShot);

            // A hole in one or a score under par earns gold, par earns silver, and over par earns
            // bronze. With par 3, two shots give gold and four give bronze.
            if (nbShot == 1)
            {
                PlayerPrefs.SetString(currentKey + "_Medal", "gold");
                CheckAchievement(1);
            }
            else if (nbShot < par)
            {
                PlayerPrefs.SetString(currentKey + "_Medal", "gold");
            }
            else if (nbShot == par)
            {
                PlayerPrefs.SetString(currentKey + "_Medal", "silver");
            }
            else if (nbShot > par)
            {
                PlayerPrefs.SetString(currentKey + "_Medal", "bronze");
            }

            // Only keys of courses 1 and 2 run the course-completion and all-gold checks.
            if (currentKey.StartsWith("1"))
            {
                CheckAchievement(3);
                CheckAchievement(4);
            }
            if (currentKey.StartsWith("2"))
            {
                CheckAchievement(6);
                CheckAchievement(7);
            }
        }
    }

    public void MoveBallToNextLevel()
    {
        // x and y come from the hole's StartPoint and z from the ball. BallScript sits on a child
        // of the ball found in Start.
        Vector3 startPos = new Vector3(listLevels[currentLevel].transform.Find("StartPoint").position.x, listLevels[currentLevel].transform.Find("StartPoint").position.y, ball.transform.position.z);
        ball.GetComponentInChildren<BallScript>().Replace(startPos);
    }

    private void MoveCameraToLevel()
    {
        cameraPos.position = new Vector3(listLevels[currentLevel].transform.position.x, listLevels[currentLevel].transform.position.y, cameraPos.position.z);
    }
    public void MoveCameraToNextLevel()
    {
        if(cameraMovement != null)
        {
            StopCoroutine(cameraMovement);
        }
        cameraMovement = StartCoroutine(MoveCamera(new Vector3(listLevels[currentLevel].transform.position.x, listLevels[currentLevel].transform.position.y, cameraPos.position.z)));
    }

    IEnumerator MoveCamera(Vector3 target)
    {
        // Vector3 equality in Unity is approximate, so the loop ends once SmoothDamp gets close
        // enough to the target.
        while(cameraPos.position != target)
        {
            cameraPos.position = Vector3.SmoothDamp(cameraPos.position, target, ref camVelocity, smoothTime, maxSpeed, Time.deltaTime);
            yield return null;
        }
    }

    public void SetMaxStroke()
    {
        // The stroke count restarts at the hole's maxStroke, both on a new hole and after a
        // rewarded ad.
        nbStrokeLeft = listLevels[currentLevel].GetComponent<HoleScript>().maxStroke;
        textStrokeLeft.text = nbStrokeLeft.ToString();
    }

    public void AddOneCurrentShot()
    {
        nbShot += 1;
    }

    public void RemoveOneStroke()
    {
        // The count can go below zero, and CheckIfNoMoreStrokes tests for ≤ 0.
        nbStrokeLeft -= 1;
        textStrokeLeft.text = nbStrokeLeft.ToString();
    }

    private void SetHoleName()
    {
        string key = listLevels[currentLevel].name.Replace("_Hole", string.Empty);
        holeName.text = key;
    }

    private void SetParText()
    {
        int par = listLevels[currentLevel].GetComponent<HoleScript>().par;
        parText.text = "Par " + par;
    }

    public string GetStringScore(int nbShot, int par)
    {
        // The checks run in order, and the last match wins. With par 4, one shot gives "HOLE IN
        // ONE" over Albatros, two give Eagle, four keep "PAR", and seven give Triple Bogey.
        string textEndGame = "PAR";

        if (nbShot <= par - 3)
        {
            textEndGame = "Albatros";
        }
        if (nbShot == par - 2)
        {
            textEndGame = "Eagle";
        }
        if (nbShot == par - 1)
        {
            textEndGame = "Birdie";
        }
        if (nbShot == par + 1)
        {
            textEndGame = "Bogey";
        }
        if (nbShot == par + 2)
        {
            textEndGame = "Double Bogey";
        }
        if (nbShot >= par + 3)
        {
            textEndGame = "Triple Bogey";
        }
        if (nbShot == 1)
        {
            textEndGame = "HOLE IN ONE";
        }

        return textEndGame;
    }

    public void ResetLevel()
    {
        nbReset++;

        // With nbResetAd 5, every fifth reset (hole changes included) shows an interstitial and
        // the counter starts over; a hole change that reached the count shows it at the next reset.
        if(nbReset >= nbResetAd)
        {
            ShowAd("video");
            nbReset = 0;
        }

        // This handles a reset made from the win panel. The ball is shown again and the confetti
        // removed. The clones are found by name, so the prefabs must be called confettisDroite and
        // confettisGauche.
        if (panelWinLevel.activeInHierarchy)
        {
            panelWinLevel.SetActive(false);
            ball.SetActive(true);

            if (listLevels[currentLevel].transform.Find("confettisDroite(Clone)") != null)
            {
                Destroy(listLevels[currentLevel].transform.Find("confettisDroite(Clone)").gameObject);
            }

            if (listLevels[currentLevel].transform.Find("confettisGauche(Clone)") != null)
            {
                Destroy(listLevels[currentLevel].transform.Find("confettisGauche(Clone)").gameObject);
            }
        }

        // timeScale stays 0 while the hole is rebuilt, and the same call sets it back to 1 at the
        // end.
        Time.timeScale = 0f;

        Vector3 startPos = new Vector3 (listLevels[currentLevel].transform.Find("StartPoint").position.x, listLevels[currentLevel].transform.Find("StartPoint").position.y, ball.transform.position.z);
        ball.GetComponentInChildren<BallScript>().Replace(startPos);

        nbShot = 0;
        SetMaxStroke();

        // If the hole has a gem, the gem is put back and any pickup not yet saved is dropped.
        if (listLevels[currentLevel].GetComponent<HoleScript>().gem != null)
        {
            listLevels[currentLevel].GetComponent<HoleScript>().gem.GetComponent<GemScript>().ResetItem();
            gemGetting = false;
        }

        // Only objects with IceCrack are restored. Other entries in the list stay as they are.
        if (listLevels[currentLevel].GetComponent<HoleScript>().objects.Count != 0)
        {
            foreach (GameObject gm in listLevels[currentLevel].GetComponent<HoleScript>().objects)
            {
                if (gm.GetComponent<IceCrack>() != null)
                {
                    gm.GetComponent<IceCrack>().ResetObject();
                }
            }
        }

        Time.timeScale = 1f;
    }

    public void BallInWater(Vector2 posInst)
    {
        // The splash appears at the position BallScript passes in.
        Instantiate(splash, posInst, Quaternion.identity);

        // A gem carried into the water is put back.
        if (gemGetting)
        {
            listLevels[currentLevel].GetComponent<HoleScript>().gem.GetComponent<GemScript>().ResetItem();
            gemGetting = false;
        }

        // Water on the first shot resets the whole hole, including the shot count and strokes.
        if(nbShot == 1)
        {
            ResetLevel();
        }

        // Water can use up the last stroke, which opens the fail panel.
        CheckIfNoMoreStrokes();
    }

    public void CheckIfNoMoreStrokes()
    {
        if (nbStrokeLeft <= 0)
        {
            NoMoreStrokes();
        }
    }

    private void NoMoreStrokes()
    {
        // The panel is activated first if hidden, so its Animator can play the opening.
        if (!panelFailBox.activeInHierarchy)
        {
            panelFailBox.SetActive(true);
        }
        panelFailBox.GetComponent<Animator>().SetBool("isOpen", true);
    }

    public void ResetButton()
    {
        // The fail panel closes before the hole restarts.
        panelFailBox.GetComponent<Animator>().SetBool("isOpen", false);
        ResetLevel();
    }

    public void GotGem(GemScript gem)
    {
        // Only the flag is set here. The gem is saved by HoleFinished.
        gemGetting = true;
        gem.Gotcha();
    }

    private void GemGetto()
    {
        string key = listLevels[currentLevel].name.Replace("_Hole", string.Empty);

        // Achievements 5 and 8 only test whether these "_gem" keys exist.
        PlayerPrefs.SetString(key + "_gem", "got");
        CheckAchievement(2);

        if (key.StartsWith("1"))
        {
            CheckAchievement(5);
        }
        if (key.StartsWith("2"))
        {
            CheckAchievement(8);
        }
    }

    public void WatchAnAd()
    {
        ShowAd("rewardedVideo");       
    }

    void CheckAchievement(int nbAchv)
    {
        // Each case reports only while its achv_N key is missing. That key is written only when
        // ReportProgress succeeds, so a failed report is tried again on the next call. 100 marks
        // the achievement as fully complete.
        switch (nbAchv)
        {
            case 1:
                if (!PlayerPrefs.HasKey("achv_1"))
                {
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_1", 100, (bool success) =>
                    {
                        if (success)
                        {
                            Debug.Log("yeay");
                            PlayerPrefs.SetInt("achv_1", 1);
                        }
                    });
                }
                break;
            case 2:
                if (!PlayerPrefs.HasKey("achv_2"))
                {
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_2", 100, (bool success) =>
                    {
                        if (success)
                        {
                            Debug.Log("yeay - first gem collected");
                            PlayerPrefs.SetInt("achv_2", 1);
                        }
                    });
                }
                break;
            case 3:
                if (!PlayerPrefs.HasKey("achv_3"))
                {
                    bool allLevelFirstCourse = true;
                    // The course counts as complete when holes 1.1 to 1.18 all have a medal key.
                    // The loop stops at the first one missing.
                    for (int i = 1; i <= 18; i++)
                    {
                        if (!PlayerPrefs.HasKey("1." + i + "_Medal"))
                        {
                            allLevelFirstCourse = false;
                            break;
                        }
                    }

                    if (allLevelFirstCourse)
                    {
                        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_3", 100, (bool success) =>
                        {
                            if (success)
                            {
                                Debug.Log("yeay - COURSE ONE FINISHED");
                                PlayerPrefs.SetInt("achv_3", 1);
                            }
                        });
                    }
                }
                break;
            case 4:
                if (!PlayerPrefs.HasKey("achv_4"))
                {
                    bool courseFirstAllGold = true;
                    for (int i = 1; i <= 18; i++)
                    {
                        // GetString returns an empty string for a missing key, so an unplayed hole
                        // fails the gold test.
                        if (PlayerPrefs.GetString("1." + i + "_Medal") != "gold")
                        {
                            courseFirstAllGold = false;
                            break;
                        }
                    }

                    if (courseFirstAllGold)
                    {
                        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_4", 100, (bool success) =>
                        {
                            if (success)
                            {
                                Debug.Log("yeay - COURSE ONE FINISHED WITH ALL GOLD");
                                PlayerPrefs.SetInt("achv_4", 1);
                            }
                        });
                    }
                }
                break;
            case 5:
                if (!PlayerPrefs.HasKey("achv_5"))
                {
                    // All six listed holes of course one must have their gem key.
                    if (PlayerPrefs.HasKey("1.8_gem") && PlayerPrefs.HasKey("1.12_gem") && PlayerPrefs.HasKey("1.14_gem") && PlayerPrefs.HasKey("1.15_gem") && PlayerPrefs.HasKey("1.17_gem") && PlayerPrefs.HasKey("1.18_gem")) 
                    {
                        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_5", 100, (bool success) =>
                        {
                            if (success)
                            {
                                Debug.Log("yeay - GOT ALL GEM IN COURSE ONE");
                                PlayerPrefs.SetInt("achv_5", 1);
                            }
                        });
                    }
                }
                break;
            case 6:
                if (!PlayerPrefs.HasKey("achv_6"))
                {
                    bool allLevelSecondCourse = true;
                    for (int i = 1; i <= 18; i++)
                    {
                        if (!PlayerPrefs.HasKey("2." + i + "_Medal"))
                        {
                            allLevelSecondCourse = false;
                            break;
                        }
                    }

                    if (allLevelSecondCourse)
                    {
                        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_6", 100, (bool success) =>
                        {
                            if (success)
                            {
                                Debug.Log("yeay - COURSE TWO FINISHED");
                                PlayerPrefs.SetInt("achv_6", 1);
                            }
                        });
                    }
                }
                break;
            case 7:
                if (!PlayerPrefs.HasKey("achv_7"))
                {
                    bool courseSecondAllGold = true;
                    for (int i = 1; i <= 18; i++)
                    {
                        if (PlayerPrefs.GetString("2." + i + "_Medal") != "gold")
                        {
                            courseSecondAllGold = false;
                            break;
                        }
                    }

                    if (courseSecondAllGold)
                    {
                        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_7", 100, (bool success) =>
                        {
                            if (success)
                            {
                                Debug.Log("yeay - COURSE TWO FINISHED WITH ALL GOLD");
                                PlayerPrefs.SetInt("achv_7", 1);
                            }
                        });
                    }
                }
                break;
            case 8:
                if (!PlayerPrefs.HasKey("achv_8"))
                {
                    // All six listed holes of course two must have their gem key.
                    if (PlayerPrefs.HasKey("2.9_gem") && PlayerPrefs.HasKey("2.10_gem") && PlayerPrefs.HasKey("2.11_gem") && PlayerPrefs.HasKey("2.15_gem") && PlayerPrefs.HasKey("2.17_gem") && PlayerPrefs.HasKey("2.18_gem"))
                    {
                        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_8", 100, (bool success) =>
                        {
                            if (success)
                            {
                                Debug.Log("yeay - GOT ALL GEM IN COURSE TWO");
                                PlayerPrefs.SetInt("achv_8", 1);
                            }
                        });
                    }
                }
                break;
            default:
                // Any other number is only logged.
                Debug.Log("Erreur check achievement switch : " + nbAchv);
                break;
        }
    }

}
