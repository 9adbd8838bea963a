/*
 * Runs the in-game HUD. Awake loads the level prefab for offline play, and Start sets up the
 * joystick side, the item slots and either the item dialog or the countdown; the other methods
 * update score, hearts and dialogs. Item slots 1 to 3 share slotSelecting: picking a slot swaps
 * the player tank's cannon, picking it again restores the default, and a shield item is spent when
 * picked. Other scripts reach the HUD through the static instance, and CheckIsWin shows the win
 * dialog once every enemy is gone.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HUDController : MonoBehaviour
{
    /// <summary>
    /// Set in each Awake, so it is null until a HUD wakes, and a later HUD replaces it.
    /// </summary>
    public static HUDController _instance = null;

    public Text heart;
    public Text score;
    public Image slot1;
    public Image slot2;
    public Image slot3;
    public Image speedSlot;
    public Image shieldSlot;

    public GameObject optionDialog;
    public GameObject countDown;
    public GameObject selectItemDialog;
    public GameObject saveLifeDialog;
    public GameObject winDialog;
    public GameObject lostDialog;
    public GameObject pauseButtonLeft;
    public GameObject pauseButtonRight;
    public GameObject rankingGameOnlineDialog;

    /// <summary>
    /// Running total that the counting coroutines add to; the score text shows it as it climbs.
    /// </summary>
    private int scoreInt = 0;

    /// <summary>
    /// 0 means no slot is picked and 1 to 3 is the picked slot; shield use and RemoveExpiredSlot
    /// read it to know which slot to clear.
    /// </summary>
    private byte slotSelecting = 0;

    public int ScoreAll { get; set; }
    public int NumberOfOppTank { get; set; }
    public int HeartAll { get; set; }

    public bool isWin = false;

    public const int SCORE_STEP = 4;

    public static HUDController instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        this.isWin = false;
        // Runs offline only, and only when SceneManager.instance exists; a mission named M at
        // level 3 loads the prefab at "Prefabs/aLevels/M/3".
        if (SceneManager.instance != null && !Tank3D.isOnlinePlaying)
        {
            string mission = UserData.instance.PlayingMission;
            int level = UserData.instance.PlayingLevel;
            string path = "Prefabs/aLevels/" + mission + "/" + level.ToString();

            GameObject actLevel = Instantiate(Resources.Load(path)) as GameObject;
            actLevel.transform.position = Vector3.zero;
            actLevel.transform.localScale = Vector3.one;


            AnalysticManager.instance.SendScreenHit("game");
            AnalysticManager.instance.SendEventHit(AnalysticCategory.Play, mission + " " + level, "play");
        }
    }

    void Start()
    {
        this.score.text = "0";

        this.pauseButtonLeft.SetActive(false);
        this.pauseButtonRight.SetActive(false);

        if (!UserData.instance.IsHighSpeed)
        {
            speedSlot.gameObject.SetActive(false);
        }

        if (UserData.instance.JoystickLeft == false)
        {
            JoystickController.instance.SetRightJoystick();
        }
        else
        {
            JoystickController.instance.SetLeftJoystick();
        }

        this.slot1.gameObject.SetActive(false);
        this.slot2.gameObject.SetActive(false);
        this.slot3.gameObject.SetActive(false);

        // With items the selection dialog opens; without them the game is paused and the countdown
        // starts at once.
        if (UserData.instance.IsHaveItem())
        {
            selectItemDialog.SetActive(true);
        }else
        {
            Tank3D.isPause = true;
            countDown.SetActive(true);
        }

        // The desktop help is shown once on the macOS player: the "isHelp" preference defaults to
        // 1 and is set to 0 after a successful load.
        if(Application.platform == RuntimePlatform.OSXPlayer && PlayerPrefs.GetInt("isHelp", 1) == 1)
        {
            GameObject helpDesktop = Instantiate(Resources.Load("Prefabs/UI/HelpDesktopDialog")) as GameObject;
            if(helpDesktop != null)
            {
                helpDesktop.transform.parent = this.transform;
                helpDesktop.transform.localScale = Vector3.one;
                helpDesktop.transform.localPosition = Vector3.zero;

                PlayerPrefs.SetInt("isHelp", 0);
            }
        }
    }

    public void UpdateHeart(byte h)
    {
        this.heart.text = h.ToString();
    }

    public void AddScore(int score)
    {
        // Each call starts its own coroutine, so overlapping gains count up in parallel into the
        // same total.
        StartCoroutine(_ScoreEffect(score));
    }

    IEnumerator _ScoreEffect(int addScore)
    {
        while (true)
        {
            // Counts up 4 per step: adding 10 shows +4, +4, then the final 2; an amount of 4 or
            // less, including zero or negative, is added in one step.
            if (addScore - SCORE_STEP <= 0)
            {
                this.scoreInt += addScore;
                addScore = 0;
            }
            else
            {
                this.scoreInt += SCORE_STEP;
                addScore -= SCORE_STEP;
            }

            this.score.text = this.scoreInt.ToString();

            if (addScore <= 0)
            {
                break;
            }

            // The tiny wait resumes on a later frame, so the count advances about one step per
            // frame.
            yield return new WaitForSeconds(0.001f);
        }
    }

    public int GetScore()
    {
        // Reads the displayed text, so during counting it returns the partial value, and 0 if the
        // text is not a number.
        int tempScore = 0;
        int.TryParse(this.score.text, out tempScore);

        return tempScore;
    }

    public void OnSlot1()
    {
        if(Tank3D.myTank == null)
        {
            return;
        }

        string itemName = UserData.instance.Slot1;
        // A shield slot is ignored while a shield is already showing.
        if (itemName == ItemId.SHIELD.ToString() && this.shieldSlot.gameObject.activeSelf == true) return;

        // Pressing the picked slot again unpicks it and goes back to the tank's default cannon.
        if (this.slotSelecting == 1)
        {
            this.slotSelecting = 0;

            this.NormalAllSlot();

            MyTank myTank = (MyTank)Tank3D.myTank;
			myTank.UseCannon(myTank.tankDataModel.cannon);
        }
        else
        {
            // slotSelecting is set before SetUseCannonByString because shield use reads it to
            // clear this slot.
            this.slotSelecting = 1;

            this.NormalAllSlot();

            SetUseCannonByString(itemName);
            this.slot1.color = Color.yellow;
        }
    }

    public void OnSlot2()
    {
        if (Tank3D.myTank == null)
        {
            return;
        }

        string itemName = UserData.instance.Slot2;
        if (itemName == ItemId.SHIELD.ToString() && this.shieldSlot.gameObject.activeSelf == true) return;

        if (this.slotSelecting == 2)
        {
            this.slotSelecting = 0;

            this.NormalAllSlot();

			MyTank myTank = (MyTank)Tank3D.myTank;
			myTank.UseCannon(myTank.tankDataModel.cannon);
        }
        else
        {
            this.slotSelecting = 2;

            this.NormalAllSlot();

            SetUseCannonByString(itemName);
            this.slot2.color = Color.yellow;
        }        
    }

    public void OnSlot3()
    {
        if (Tank3D.myTank == null)
        {
            return;
        }

        string itemName = UserData.instance.Slot3;
        if (itemName == ItemId.SHIELD.ToString() && this.shieldSlot.gameObject.activeSelf == true) return;

        if (this.slotSelecting == 3)
        {
            this.slotSelecting = 0;

            this.NormalAllSlot();

			MyTank myTank = (MyTank)Tank3D.myTank;
			myTank.UseCannon(myTank.tankDataModel.cannon);
        }
        else
        {
            this.slotSelecting = 3;

            this.NormalAllSlot();

            SetUseCannonByString(itemName);
            this.slot3.color = Color.yellow;
        }
    }

    /// <summary>
    /// Maps an item id string to a cannon; a name that matches nothing leaves the cannon unchanged.
    /// A shield is spent on use: ShowShield gets the stored EnergyShieldSecond, which is then
    /// zeroed, and the picked slot is emptied and hidden.
    /// </summary>
    private void SetUseCannonByString(string str)
    {
        if (Tank3D.myTank == null)
        {
            return;
        }

        MyTank myTank = (MyTank)Tank3D.myTank;
        if (str == ItemId.SHIELD.ToString() && this.shieldSlot.gameObject.activeSelf == false)
        {
            myTank.ShowShield(UserData.instance.EnergyShieldSecond);
            UserData.instance.EnergyShieldSecond = 0;

            if(slotSelecting == 1)
            {
                UserData.instance.Slot1 = string.Empty;
                slot1.gameObject.SetActive(false);
            }else if(slotSelecting == 2)
            {
                UserData.instance.Slot2 = string.Empty;
                slot2.gameObject.SetActive(false);
            }
            else if (slotSelecting == 3)
            {
                UserData.instance.Slot3 = string.Empty;
                slot3.gameObject.SetActive(false);
            }
        }
        else if (str == ItemId.REFLECTX2.ToString())
        {

            myTank.UseCannon(CannonType.Reflect_Level2);
        }
        else if (str == ItemId.DOUBLE.ToString())
        {
            myTank.UseCannon(CannonType.Double_Cannon);
        }
        else if (str == ItemId.MULTI.ToString())
        {
            myTank.UseCannon(CannonType.Multiple_Cannon);
        }
        else if (str == ItemId.SNIPER.ToString())
        {
            myTank.UseCannon(CannonType.Follow_Cannon);
        }
        else if (str == ItemId.HEAVEN.ToString())
        {
            myTank.UseCannon(CannonType.Fly_Cannon);
        }
        else if (str == ItemId.TRAP.ToString())
        {
            myTank.UseCannon(CannonType.Trap_Cannon);
        }
        else if (str == ItemId.LASER.ToString())
        {
            myTank.UseCannon(CannonType.Laser_Cannon);
        }
    }

    private void NormalAllSlot()
    {
        this.slot1.color = Color.white;
        this.slot2.color = Color.white;
        this.slot3.color = Color.white;
    }

    /// <summary>
    /// Clears whichever slot is picked, both in UserData and on screen; nothing happens when no
    /// slot is picked.
    /// </summary>
    public void RemoveExpiredSlot()
    {
        if(this.slotSelecting == 1)
        {
            this.slot1.gameObject.SetActive(false);
            UserData.instance.Slot1 = string.Empty;
        }
        else if (this.slotSelecting == 2)
        {
            this.slot2.gameObject.SetActive(false);
            UserData.instance.Slot2 = string.Empty;
        }
        else if (this.slotSelecting == 3)
        {
            this.slot3.gameObject.SetActive(false);
            UserData.instance.Slot3 = string.Empty;
        }
    }

    public void OnPauseButtonClick()
    {
        // Time is frozen only in the scene named "game"; the option dialog opens in any scene.
        if (Application.loadedLevelName == "game")
        {
            Time.timeScale = 0;
            Tank3D.isPause = true;
        }

        optionDialog.SetActive(true);
    }

    public void ShowLeftPauseButton()
    {
        pauseButtonLeft.SetActive(true);
        pauseButtonRight.SetActive(false);
    }

    public void ShowRighPauseButton()
    {
        pauseButtonLeft.SetActive(false);
        pauseButtonRight.SetActive(true);
    }

    public void ShowSaveLifeDialog()
    {
        StartCoroutine(_WaitToShowSaveLife());
    }

    IEnumerator _WaitToShowSaveLife()
    {
        // The save-life dialog appears two seconds after the call.
        yield return new WaitForSeconds(2);
        saveLifeDialog.SetActive(true);
    }

    public void ShowWinDialog()
    {
        winDialog.SetActive(true);
    }

    public void CheckIsWin()
    {
        // isWin makes the win sequence start only once, even if this is called again while enemies
        // stay at zero.
        if(isWin)
        {
            return;
        }

        if(Tank3D.oppTank.Count == 0)
        {
            isWin = true;
            StartCoroutine(_WaitToShowWinDialog());
        }
    }

    IEnumerator _WaitToShowWinDialog()
    {
        yield return new WaitForSeconds(2.5f);

        // The win dialog is skipped if the player tank is gone when the 2.5-second wait ends.
        if (Tank3D.myTank != null)
        {
            Tank3D.myTank.StopMove();
            ShowWinDialog();
        }
    }

    public void ShowLostDialog()
    {
        lostDialog.SetActive(true);
    }

    public void OnShowRankingGame()
    {
        rankingGameOnlineDialog.SetActive(true);
    }
}
