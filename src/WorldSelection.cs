/*
 * Drives the world-selection menu. Start reads the unlock and hint counts from PlayerPrefs,
 * removes lock overlays from reached worlds and slides the title, board and five world buttons in.
 * Choosing a world sets the static WorldCount offset, lifts that world's button and returns the
 * others to their recorded positions. After 0.6 seconds it scales in the level tiles, each locked
 * or numbered from CheckLock. The back button goes back through CloseLevels or loads the Menu
 * scene, depending on BackToWorld. AllModes needs five entries, since indices 0 to 4 are used
 * directly.
 */
using UnityEngine;

public class WorldSelection : MonoBehaviour {
    /// <summary>
    /// PlayerPrefs key for how many levels are unlocked, counted from level 1. A missing key reads
    /// as 0, so every level starts locked.
    /// </summary>
    public static string Levelunlocked = "LevelsUnlockData";
    public static string HintUnlocked = "HintData";
    bool onpress;
    /// <summary>
    /// Set to the instance in Awake.
    /// </summary>
    public static WorldSelection Obj;
    /// <summary>
    /// World-space positions of the five world buttons, captured in Start before the intro tween
    /// moves them, and used to put unselected buttons back.
    /// </summary>
    public Vector3[] Modesposi = new Vector3[5];
    public GameObject[] AllModes = new GameObject[5];
    public GameObject Title_SelectWorld;
    public GameObject[] AllLevels = new GameObject[20];
    public GameObject Board;
    public GameObject LevelsBoard;
    /// <summary>
    /// Local x of the title when moved away (TittleOldPosi) and when shown (TittleNewposi).
    /// </summary>
    float TittleOldPosi = -10.36f;
    float TittleNewposi = -0.085f;
    float xdiff;
    float inity;
    float offset;
    /// <summary>
    /// Unlock flag per level index 0 to 99. The last world reads up to index 80 + 19 = 99, so more
    /// than 20 tiles would run past it.
    /// </summary>
    bool[] CheckLock = new bool[100];
    /// <summary>
    /// True while the world list is shown. It decides whether the back button leaves the scene or
    /// only closes the level grid.
    /// </summary>
    bool BackToWorld = true;
    public TextMesh LevelText;
    /// <summary>
    /// Index of the chosen world's first level, set to 0, 20, 40, 60 or 80 by the matching tween
    /// method.
    /// </summary>
    public static int WorldCount;
    public Sprite LockImg;
    public static bool IsWorldClicked;
    /// <summary>
    /// Scales every level tile to zero with no delay, so the grid stays hidden until a world is
    /// chosen.
    /// </summary>
    void Awake() {
        Loading.SetActive(false);
        Obj = this;
        for (int i = 0; i < AllLevels.Length; i++) {
            iTween.ScaleTo(AllLevels[i], iTween.Hash("x", 0, "y", 0, "z", 0, "time", 0, "delay", 0));
        }
        BGSoundManager.Instance.StopPlaying();
    }

    /// <summary>
    /// Cancelling the pending ShowallLevels matters when back is pressed within 0.6 seconds of
    /// choosing a world; otherwise the tiles would grow back after closing. Tiles then shrink 0.03
    /// seconds apart.
    /// </summary>
    void CloseLevels() {
        CancelInvoke("ShowallLevels");
        for (int i = 0; i < AllLevels.Length; i++) {
            iTween.ScaleTo(AllLevels[i], iTween.Hash("x", 0, "y", 0, "z",0, "time", 0.5, "delay", 0.03f * i));
        }
        for (int c = 0; c < AllModes.Length; c++) {
           AllModes[c].GetComponent<BoxCollider>().enabled =true;
        }
        InitialTween();
        BackToWorld = true;
    }
    public GameObject BackBtn;
    public GameObject Loading;
    void Start() {
        // When more than 24 hours have passed since the saved time, the clock resets and 3 hints
        // are added. On the first run only the time is saved.
        if (PlayerPrefs.HasKey(CountTimer.DateTimeString)) {
            if (CountTimer.TimeDifferenceInHours() > 24) {
                CountTimer.SaveCurrentTime();
                PlayerPrefs.SetInt(HintUnlocked, PlayerPrefs.GetInt(HintUnlocked) + 3);
            }
        } else {
            CountTimer.SaveCurrentTime();
        }

        IsWorldClicked = false;
        // Grants the starting 3 hints when no hint count exists yet.
        if (!PlayerPrefs.HasKey(HintUnlocked)) {
            PlayerPrefs.SetInt(HintUnlocked, 3);
       }
        // World n loses its lock child once more than 20 * n levels are unlocked. For example, 45
        // unlocked removes the locks on worlds 1 and 2.
        if (PlayerPrefs.GetInt(Levelunlocked) > 20) {
            Destroy(AllModes[1].transform.FindChild("lock").gameObject);
        }
        if (PlayerPrefs.GetInt(Levelunlocked) > 40) {
            Destroy(AllModes[2].transform.FindChild("lock").gameObject);
        }
        if (PlayerPrefs.GetInt(Levelunlocked) > 60) {
            Destroy(AllModes[3].transform.FindChild("lock").gameObject);
        }
        if (PlayerPrefs.GetInt(Levelunlocked) > 80) {
            Destroy(AllModes[4].transform.FindChild("lock").gameObject);
        }

        for (int i = 0; i < Modesposi.Length; i++) {
            Modesposi[i] = AllModes[i].transform.position;
        }

        // Checking lock
        for (int i = 0; i < CheckLock.Length; i++) {
            if (i < PlayerPrefs.GetInt(Levelunlocked)) {
                CheckLock[i] = true;
            }
            else {
                CheckLock[i] = false;
            }
        }
        BackToWorld = true;
        InitialTween();
        // The back button slides in to x 2.265 after one second.
        iTween.MoveTo(BackBtn, iTween.Hash("x", 2.265, "time", 1, "delay", 1.0f));

    }
    public void ShowBackBtn() {
        iTween.MoveTo(BackBtn, iTween.Hash("x", 2.265, "time", 1, "delay", 0.5f));
    }
    /// <summary>
    /// Moves the back button out to x 8.2 with no delay, the reverse of ShowBackBtn.
    /// </summary>
    public void HideButton() {
        iTween.MoveTo(BackBtn, iTween.Hash("x", 8.2, "time", 1, "delay", 0f));
    }
    /// <summary>
    /// Tile i stands for level i + 1 + WorldCount, and the tiles grow 0.06 seconds apart. With
    /// WorldCount 20 and 23 unlocked, tiles 0 to 2 show levels 21 to 23 and the rest are locked.
    /// </summary>
    void ShowallLevels() {
        IsWorldClicked = false;
        for (int i = 0; i < AllLevels.Length; i++) {
            iTween.ScaleTo(AllLevels[i], iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.5, "delay", 0.06f * i));  
            if (CheckLock[i+WorldCount]) {
                AllLevels[i].GetComponent<LevelLock>().SetLevel(i + 1 +WorldCount);
                AllLevels[i].GetComponent<LevelLock>().SetLock(false);
            }
            else {
                AllLevels[i].GetComponent<LevelLock>().SetLock(true);
            }
            ShowBackBtn();
        }
    }
    /// <summary>
    /// Slides the title to its shown x and the board and buttons to fixed local heights. Each
    /// button starts 0.2 seconds after the one above, from y 3.8 down to -1.2 in steps of 1.3.
    /// </summary>
    public void InitialTween() {
        SoundManager.Instance.PlayAudioClip(AllSounds.Instance.OtherSounds[1]);
        iTween.MoveTo(Title_SelectWorld.gameObject, iTween.Hash("x", TittleNewposi, "time", 0.8, "islocal", true, "delay", 0.08f));
        iTween.MoveTo(Board.gameObject, iTween.Hash("y", 0.0154, "time", 0.5, "islocal", true, "delay", 0.02f));
        iTween.MoveTo(AllModes[0].gameObject, iTween.Hash("y", 3.8, "time", 0.5, "islocal", true, "delay", 0.2f));
        iTween.MoveTo(AllModes[1].gameObject, iTween.Hash("y", 2.5, "time", 0.6, "islocal", true, "delay", 0.4f));
        iTween.MoveTo(AllModes[2].gameObject, iTween.Hash("y", 1.2, "time", 0.6, "islocal", true, "delay", 0.6f));
        iTween.MoveTo(AllModes[3].gameObject, iTween.Hash("y", 0, "time", 0.6, "islocal", true, "delay", 0.8f));
        iTween.MoveTo(AllModes[4].gameObject, iTween.Hash("y", -1.2, "time", 0.6, "islocal", true, "delay", 1.0f));

      
    }
    void TittleMoveBack() {
        iTween.MoveTo(Title_SelectWorld.gameObject, iTween.Hash("x", TittleOldPosi, "time", 0.3, "islocal", true, "delay", 0f));
    }

    /// <summary>
    /// Lifts button 0 to y 5.883 and returns buttons 4 down to 1 to their recorded positions.
    /// Button 4 goes first and each next one 0.15 seconds later, and the level grid follows after
    /// 0.6 seconds.
    /// </summary>
    public void BeginnerTween() {
        SoundManager.Instance.PlayAudioClip(AllSounds.Instance.OtherSounds[1]);
        WorldCount = 0;
        BackToWorld = false;
        TittleMoveBack();
        iTween.MoveTo(AllModes[0].gameObject, iTween.Hash("y", 5.883, "time", 0.5, "delay", 0.0f));
        for (int i = 4; i > 0; i--) {
            iTween.MoveTo(AllModes[i], iTween.Hash("x", Modesposi[i].x, "y", Modesposi[i].y, "z", Modesposi[i].z, "time", 0.5, "delay", 0.15f * (4 - i)));
        }
        Invoke("ShowallLevels", 0.6f);
    }

    public void IntermediateTween() {
        SoundManager.Instance.PlayAudioClip(AllSounds.Instance.OtherSounds[1]);
        WorldCount = 20;
        BackToWorld = false;
        TittleMoveBack();
        iTween.MoveTo(AllModes[1].gameObject, iTween.Hash("y", 5.883, "time", 1, "delay", 0.0f));
        // Jumping from 2 to 1 before the decrement skips index 1, the lifted button, so indices 4,
        // 3, 2 and 0 are restored.
        for (int i = 4; i >= 0; i--) {
            iTween.MoveTo(AllModes[i], iTween.Hash("x", Modesposi[i].x, "y", Modesposi[i].y, "z", Modesposi[i].z, "time", 0.5, "delay", 0.15f * (4 - i)));
            if (i == 2) {
                i = 1;
            }
        }
        Invoke("ShowallLevels", 0.6f);
    }

    public void AdvancedTween() {
        SoundManager.Instance.PlayAudioClip(AllSounds.Instance.OtherSounds[1]);
        WorldCount = 40;
        BackToWorld = false;
        TittleMoveBack();
        iTween.MoveTo(AllModes[2].gameObject, iTween.Hash("y", 5.883, "time", 1, "delay", 0.0f));
        // Setting i to 2 at 3 makes the next pass use 1, skipping the lifted button 2.
        for (int i = 4; i >= 0; i--) {
            iTween.MoveTo(AllModes[i], iTween.Hash("x", Modesposi[i].x, "y", Modesposi[i].y, "z", Modesposi[i].z, "time", 0.5, "delay", 0.15f * (4 - i)));
            if (i == 3) {
                i = 2;
            }
        }
        Invoke("ShowallLevels", 0.6f);
    }

    public void ExpertTween() {
        SoundManager.Instance.PlayAudioClip(AllSounds.Instance.OtherSounds[1]);
        WorldCount = 60;
        BackToWorld = false;
        TittleMoveBack();
        iTween.MoveTo(AllModes[3].gameObject, iTween.Hash("y", 5.883, "time", 1, "delay", 0.0f));
        // i goes from 4 straight to 2, skipping the lifted button 3.
        for (int i = 4; i >= 0; i--) {
            iTween.MoveTo(AllModes[i], iTween.Hash("x", Modesposi[i].x, "y", Modesposi[i].y, "z", Modesposi[i].z, "time", 0.5, "delay", 0.15f * (4 - i)));
            if (i > 3) {
                i = 3;
            }
        }
        Invoke("ShowallLevels", 0.6f);
    }

    public void MasterTween() {
        SoundManager.Instance.PlayAudioClip(AllSounds.Instance.OtherSounds[1]);
        WorldCount = 80;
        BackToWorld = false;
        TittleMoveBack();
        iTween.MoveTo(AllModes[4].gameObject, iTween.Hash("y", 5.883, "time", 1, "delay", 0.0f));
        // Starts at 3 because button 4 is the lifted one. The 0.15 * (4 - i) delay still holds, so
        // button 3 starts 0.15 seconds in.
        for (int i = 3; i >= 0; i--) {
            iTween.MoveTo(AllModes[i], iTween.Hash("x", Modesposi[i].x, "y", Modesposi[i].y, "z", Modesposi[i].z, "time", 0.5, "delay", 0.15f * (4-i)));
        }
        Invoke("ShowallLevels", 0.6f);
    }

    /// <summary>
    /// Back from the world list loads the Menu scene; back from the level grid returns to the world
    /// list.
    /// </summary>
    public void OnBackButtton() {
        if (BackToWorld) {
            Application.LoadLevel("Menu");
        }
        else {
            CloseLevels();
        }
    }
}
