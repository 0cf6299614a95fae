/*
 * Runs one gameplay scene. On load it reads the chosen level, vehicle and mode from PlayerPrefs,
 * keeps only the selected level object and vehicle, places the vehicle, and shows that level's
 * targets and cargo. Awake first hides all three target kinds. Start then sets up either free mode
 * at a random spawn point or a level taken from the LevelInfoRickShaw entry at LevelNo, and passes
 * the vehicle's transform to the camera selector. During play, UI buttons forward input to the
 * vehicle by SendMessage, ResetTarget counts down the cargo, and the end-of-level methods award
 * stars and coins, unlock levels and slow time through Time.timeScale.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class TruckGamePlay : MonoBehaviour
{
    public GameObject[] TLevels;

    /// <summary>
    /// Index into both TLevels and Levels, read from the SelectedTask pref. NextClick caps it at
    /// 19.
    /// </summary>
    public int LevelNo;

    /// <summary>
    /// Local copy of the lockFrom pref, the unlock progress that FinalGameComplete raises.
    /// </summary>
    int lockFrom;

    public GameObject[] RickShaws;

    public GameObject SelectedRickShaw;

    public  LevelInfoRickShaw[] Levels;

    public LevelInfoRickShaw SelectedLevelInfo;

    public GameObject GameCompleteController;

    public  GameObject GameOverController;

    public Text ObjectiveText;

    public Text MainObjectiveText;

    public GameObject PausedController;

    public GameObject OutOfFuelController;

    public GameObject TimesUpController;

    public bool isRickShawDriveModeEnabled;

    public GameObject BlackOut;

    public AudioListener aListener;

    public SoundController GameSounds;

    public GameObject loading;

    public bool isArrowControll;

    public GameObject ArrowIcon;
    public GameObject SteeringIcon;

    public GameObject Arrow;
    public GameObject Steering;

    /// <summary>
    /// Cargo counters. maxtarget is the child count of the active cargo set. currenttarget starts
    /// at the same value and drops in ResetTarget, and the ratio of the two sets the star rating.
    /// </summary>
    public int maxtarget;
    public int currenttarget;

    public Text TargetText;

    public int earnedCoinCount;

    public Text EarnedCoinText;

    GameObject SelectedAssets;

    public GameObject targetController;

    public GameObject[] assetsIcon;

    public GameObject fLevelTCollider;

    public GameObject gameCompleteStars;

    public GameObject TimeObj;

    public GameObject GameDriveControlls;

    public GameObject cameraSelection;

    public GameObject AutoPassenger;
    public bool isCargoAuto;

    public bool isFreeMode;

    public GameObject timerControler;

    public GameObject pakingController;

    public GameObject HelpTextController;

    public GameObject ObjectTarget;

    public GameObject PhotoTarget;

    public GameObject CheckPointTarget;

    public GameObject flash;

    /// <summary>
    /// Free-mode spawn points. InitFreeModeRickShaw picks index 0 to 3, so this array needs at
    /// least four entries.
    /// </summary>
    public GameObject[] FreePositions;

    public GameObject help;

    public GameObject OffroadTrack;
    public GameObject HillyEnv;

    /// <summary>
    /// Star count worked out in MangingStars and read later by FinalGameComplete to light the star
    /// icons.
    /// </summary>
    public int newStar;

    public TruckGamePlay() {}

    public virtual void Start()
    {
        this.flash.SetActive(false);

        this.help.SetActive(false);

        // PlayerPrefs.GetInt returns 0 for a missing key, so with no saved choices this starts
        // level 0 with vehicle 0.
        this.LevelNo = PlayerPrefs.GetInt("SelectedTask");

        int colour = PlayerPrefs.GetInt("JeepColour");

        Debug.Log("colour selected is " + colour);

        if(PlayerPrefs.GetInt("FreeMode")==1)
            isFreeMode =true;
        else
            isFreeMode =false;

        earnedCoinCount =0;

        loading.SetActive(false);

        // This value is a first guess only. InitRickShaw sets isCargoAuto again from the vehicle
        // index.
        if( PlayerPrefs.GetInt("SelectedVehicle")==1)
            isCargoAuto =true;
        else
            isCargoAuto =false;

        // The control flag starts true while both control sets are hidden. The first
        // ControllSwitch call therefore takes its else branch and shows Steering.
        isArrowControll =true;
        Arrow.SetActive(false);
        Steering.SetActive(false);
        ArrowIcon.SetActive(true);
        SteeringIcon.SetActive(false);

        if(this.targetController)
            this.targetController.SetActive(false);

        if(this.fLevelTCollider)
            {
            this.fLevelTCollider.SetActive(false);        
            // The level-0 collider is shown only on the first level.
            if(LevelNo==0)
                this.fLevelTCollider.SetActive(true);
        }

        InitValues();
        HelpTextController.SetActive(true);

        // The calls in this branch must stay in order. InitLevels sets SelectedLevelInfo, which
        // InitRickShaw needs to place the vehicle. initRickShawAssets then reads SelectedRickShaw,
        // which InitRickShaw assigns.
        if(isFreeMode)
            {
            // Free mode calls InitRickShaw first so that the non-selected vehicles are removed and
            // isCargoAuto is set. InitFreeModeRickShaw then moves the kept vehicle to a random
            // spawn point.
            InitRickShaw();
            this.InitFreeModeRickShaw();
            timerControler.SetActive(false);
            pakingController.SetActive(false);

        } else {
            InitLevels();        
            intEnvironment();
            InitRickShaw();
            initRickShawAssets();
            timerControler.SetActive(false);
            pakingController.SetActive(false);
        }

        // The help popup appears 10 seconds after load, but only until CameraSwitch has recorded
        // that the player has seen it.
        if(PlayerPrefs.GetInt("firsttimeHelp")==0)
            Invoke("inithelp",10);


        // This must run after a vehicle has been selected, because it sends SelectedRickShaw's
        // transform to the camera selector.
        InitCameraSel();
    }

    /// <summary>
    /// Shows either the offroad track or the hilly environment, based on the current level's
    /// IsOffroadTrack flag.
    /// </summary>
    public virtual void intEnvironment()
    {

        SelectedLevelInfo = Levels[LevelNo]; 
        if (SelectedLevelInfo.IsOffroadTrack)
        {
            OffroadTrack.SetActive(true);
            HillyEnv.SetActive(false);
        }
        else
        {
            OffroadTrack.SetActive(false);
            HillyEnv.SetActive(true);
        }
    }

    public virtual void inithelp()
    {
        // The flag is checked again because CameraSwitch may have set it during the 10-second
        // wait.
        if(PlayerPrefs.GetInt("firsttimeHelp")==0)
            help.SetActive(true);
    }

    /// <summary>
    /// Awake runs before Start, so all targets begin hidden. InitLevels then shows only those the
    /// level needs.
    /// </summary>
    public virtual void Awake()
    {
        InitJeep();
    }

    public virtual void InitJeep()
    {
        this.ObjectTarget.SetActive(false);

        this.PhotoTarget.SetActive(false);

        this.CheckPointTarget.SetActive(false);
    }

    public virtual void InitFreeModeRickShaw()
    {
        for (int i = 0; i < this.RickShaws.Length; i++)
        {
            int selectedCarIndex = PlayerPrefs.GetInt("SelectedVehicle");

            if (i == selectedCarIndex)
                {
                this.RickShaws[i].SetActive(true);

              
                this.SelectedRickShaw = this.RickShaws[i];

                // The integer Range excludes its upper bound, so this yields 0, 1, 2 or 3.
                int randomInt = UnityEngine.Random.Range(0,4);

                this.SelectedRickShaw.transform.position = this.FreePositions[randomInt].transform.position;
                this.SelectedRickShaw.transform.rotation = this.FreePositions[randomInt].transform.rotation;



            } else {

                UnityEngine.Object.Destroy(this.RickShaws[i]);

                this.RickShaws[i] = null;
            }
        }

    }

    public virtual void InitCameraSel()
    {
        this.cameraSelection.SendMessage("SelectedCamera", this.SelectedRickShaw.transform);
    }

    /// <summary>
    /// This method and the two below forward button input to the selected vehicle by message name.
    /// </summary>
    public virtual void TgleGear()
    {
        this.SelectedRickShaw.SendMessage("ToggleGear");
    }

    public virtual void RacePressed()
    {
        this.SelectedRickShaw.SendMessage("RaceDidPressed");
    }

    public virtual void RaceUnPressed()
    {
        this.SelectedRickShaw.SendMessage("RaceDidUnPressed");
    }

    public virtual void CameraSwitch()
    {


        // The first press hides the help popup and stores a non-zero value, so later loads skip
        // it.
        if(PlayerPrefs.GetInt("firsttimeHelp")==0){
            help.SetActive(false);
            PlayerPrefs.SetInt ("firsttimeHelp",11);
        }
        Debug.Log("Camera Click");
    }

    public virtual void ControllSwitch()
    {
        if(!isArrowControll)
            {
            Arrow.SetActive(true);
            Steering.SetActive(false);
            ArrowIcon.SetActive(false);
            SteeringIcon.SetActive(true);
            isArrowControll =true;

        } else {
            Arrow.SetActive(false);
            Steering.SetActive(true);
            ArrowIcon.SetActive(true);
            SteeringIcon.SetActive(false);
            isArrowControll =false;
        }

    }

    /// <summary>
    /// The vehicle's first child holds one cargo set per child. Only the set at the level's
    /// selectedAssetsIndex stays active, together with its matching icon, so assetsIcon needs at
    /// least as many entries as there are cargo sets.
    /// </summary>
    public virtual void initRickShawAssets()
    {
        GameObject cargoSets = SelectedRickShaw.transform.GetChild(0).gameObject;
        for(int i=0;i<cargoSets.transform.GetChildCount();i++){

            if(i==this.SelectedLevelInfo.selectedAssetsIndex){

                cargoSets.transform.GetChild(i).gameObject.SetActive(true);
                this.SelectedAssets = cargoSets.transform.GetChild(i).gameObject;

                this.assetsIcon[i].SetActive(true);
            }
            else
            {
                cargoSets.transform.GetChild(i).gameObject.SetActive(false);
                this.assetsIcon[i].SetActive(false);
            }
        }

        // If no child matched the index, SelectedAssets stays null and the counters keep their
        // defaults.
        if(this.SelectedAssets){
            maxtarget = this.SelectedAssets.transform.GetChildCount();
            currenttarget = maxtarget;
            TargetText.text = currenttarget+" / "+maxtarget;
        }

        if(!isCargoAuto)
            targetController.SetActive(false);
    }

    public virtual void ResetTarget()
    {
        // The label updates on every call. When the count reaches 0 the level ends as lost. For
        // example, with maxtarget 5, the fifth call shows "0 / 5" and calls GameOver.
        this.currenttarget--;

        if(this.currenttarget>0){
            TargetText.text = currenttarget+" / "+maxtarget;            
        } else {
            TargetText.text = currenttarget+" / "+maxtarget; 
            GameOver();
        }

    }

    public virtual void SelectingVehicle( int index )
    {

    }

    public virtual void InitRickShaw()
    {
        for (int i = 0; i < this.RickShaws.Length; i++)
        {
            int selectedCarIndex = PlayerPrefs.GetInt("SelectedVehicle");

            if (i == selectedCarIndex)
                {
                // Vehicle 0 is the only one treated as not carrying cargo. Every other index sets
                // isCargoAuto to true.
                if(i==0){
                    isCargoAuto = false;
                } else {
                    isCargoAuto = true;
                }

                this.RickShaws[i].SetActive(true);

                this.SelectedRickShaw = this.RickShaws[i];

                // In free mode SelectedLevelInfo is not assigned here, so placement is left to
                // InitFreeModeRickShaw.
                if(!this.isFreeMode)
                    {
                    this.SelectedRickShaw.transform.position = this.SelectedLevelInfo.RickShawPosition.transform.position;
                    this.SelectedRickShaw.transform.rotation = this.SelectedLevelInfo.RickShawPosition.transform.rotation;
                }

            } else {

                UnityEngine.Object.Destroy(this.RickShaws[i]);

                this.RickShaws[i] = null;
            }
        }


    }

    public virtual void DisSelectingVehicle()
    {
        this.InvokeRepeating("Stoppingehicle",0.1f,0.1f);
    }

    public virtual void Stoppingehicle()
    {

    }


    public virtual void InitValues()
    {
        TimesUpController.SetActive(false);
        OutOfFuelController.SetActive(false);
        GameOverController.SetActive(false);
        GameCompleteController.SetActive(false);
        PausedController.SetActive(false);

        this.isRickShawDriveModeEnabled = false;

    }

    /// <summary>
    /// Keeps only the level object at LevelNo. It destroys every other entry and sets its slot to
    /// null.
    /// </summary>
    public virtual void ManageLevels()
    {
        for (int i = 0; i < this.TLevels.Length; i++)
        {
            if (i == this.LevelNo)
                {
                    this.TLevels[i].SetActive(true);
                  
                } else {

                    UnityEngine.Object.Destroy(this.TLevels[i]);

                    this.TLevels[i] = null;
                }
        }

    }

    public virtual void InitLevels()
    {
        this.ManageLevels();

        if (!this.isFreeMode)
            {
            this.SelectedLevelInfo = this.Levels[this.LevelNo];

            this.ObjectiveText.text = this.SelectedLevelInfo.LevelHelpText;

            this.MainObjectiveText.text = this.SelectedLevelInfo.ObjectiveText;

            if (this.SelectedLevelInfo.isObjectCollection)
                {
                    this.ObjectTarget.SetActive(true);

                    // The target's timer starts 2 seconds later with the level's LTime value.
                    this.Invoke("StartObjectTargetTimer", 2.0f);

                    Debug.Log("StartTimer");
            }

            if (this.SelectedLevelInfo.isPhotoCaptured)

                this.PhotoTarget.SetActive(true);

            if (this.SelectedLevelInfo.isCheckpoint)
                {
                    this.CheckPointTarget.SetActive(true);

                    this.Invoke("StartCheckPointTargetTimer", 2.0f);
            }
        }

    }

    /// <summary>
    /// Sends the level's LTime to the first child of the checkpoint target. This call and the
    /// object-target version below are each triggered by Invoke in InitLevels.
    /// </summary>
    public virtual void StartCheckPointTargetTimer()
    {
        this.CheckPointTarget.transform.GetChild(0).gameObject.SendMessage("StartTimer",this.SelectedLevelInfo.LTime);

    }

    public virtual void StartObjectTargetTimer()
    {
        this.ObjectTarget.transform.GetChild(0).gameObject.SendMessage("StartTimer", this.SelectedLevelInfo.LTime);
    }

    public virtual void initPlayerPosition(GameObject player)
    {
        if(this.SelectedLevelInfo!=null)
        if(player){
        }
    }

    /// <summary>
    /// Completion runs in stages. After 0.5 s MangingStars scores the run, and 1 s later
    /// FinalGameComplete shows the results using the newStar value that scoring set.
    /// </summary>
    public virtual void JeepGameCompleted()
    {
        Invoke("ShowGameComplete",0.5f);

    }

    public virtual void ShowGameComplete()
    {
        Invoke("FinalGameComplete",1.0f);
        MangingStars();

    }

    public virtual void MangingStars()
    {       
        string prefStr = "Star" + LevelNo;
        // This is the percentage of cargo kept. For example, 3 of 4 gives 75, which earns 2 stars.
        float percent = ((float)currenttarget / maxtarget) * 100;

        Debug.Log("percent" + percent);
        int prefStar = PlayerPrefs.GetInt(prefStr);     
        // A run with a non-cargo vehicle always earns 3 stars. With cargo, a percent of 0 matches
        // no branch, so newStar and earnedCoinCount keep their current values.
        if (!isCargoAuto)
        {
            newStar = 3;
            earnedCoinCount = 500;
        }
        else if (percent == 100)
        {
            newStar = 3;
            earnedCoinCount = 500;
        }
        else  if (percent >= 50 && percent < 100)
        {
            newStar = 2;          
            earnedCoinCount = 500;
        }
        else if (percent > 0 && percent < 50)
        {
            newStar = 1;
            earnedCoinCount = 500;
        }
        EarnedCoinText.text = earnedCoinCount.ToString();
        // Coins are added to the saved total, while the per-level star record only ever rises.
        PlayerPrefs.SetInt("TotalCoins", earnedCoinCount + PlayerPrefs.GetInt("TotalCoins"));

        if (prefStar < newStar)
            PlayerPrefs.SetInt(prefStr, newStar);
    }

    public virtual void TuKhichMeriPhoto()
    {
        this.GameSounds.photoAudioSource.Play();
    }

    public virtual void FinalGameComplete()
    {
        AdInitializerJS.ShowGameCompleteScreenAdd();

        lockFrom = PlayerPrefs.GetInt("lockFrom");

        Debug.Log("LevelNo " + LevelNo);

        // Unlocking advances only when this level is at or past the current unlock point and below
        // 9. For example, with lockFrom 3, finishing level 3 sets it to 4, while finishing level 2
        // leaves it at 3.
        if (lockFrom <= LevelNo && LevelNo < 9)
        {
            lockFrom += 1;
            PlayerPrefs.SetInt("lockFrom", lockFrom);
            Debug.Log("lockFrom ++ ");
        }
        Debug.Log("lockFrom " + PlayerPrefs.GetInt("lockFrom"));
        this.GameCompleteController.SetActive(true);

        // Turns off all three star icons, then lights the first newStar of them, so
        // gameCompleteStars needs three children.
        for(int i=0;i<3;i++)
        {
            this.gameCompleteStars.transform.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < newStar; i++)
        {
            this.gameCompleteStars.transform.GetChild(i).gameObject.SetActive(true);
        }


        // Time.timeScale is global and carries across scene loads. Every button that leaves this
        // screen therefore sets it back to 1 first.
        Time.timeScale = 0.01f;
    }

    public virtual void GameOver()
    {
        this.GameOverController.SetActive(true);
        AdInitializerJS.ShowGameFaillScreenAdd();
        Time.timeScale = 0.000001f;
    }

    public virtual void OutOfFuel()
    {
        this.OutOfFuelController.SetActive(true);
        AdInitializerJS.ShowGameFaillScreenAdd();
        Time.timeScale = 0.000001f;
    }

    public virtual void TimesUp()
    {
        this.TimesUpController.SetActive(true);
        AdInitializerJS.ShowGameFaillScreenAdd();
        Time.timeScale = 0.000001f;
    }

    public virtual void PausedClick()
    {
        this.GameSounds.ButtonAudioSource.Play();
        if (isFreeMode)
            AdInitializerJS.ShowGameFaillScreenAdd();
        else
            AdInitializerJS.ShowGamePausedAdd();

        // Game time is slowed almost to a stop while paused. ResumedClick sets it back to 1.
        Time.timeScale = 0.0001f;

        this.PausedController.SetActive(true);
    }

    public virtual void ResumedClick()
    {
        this.GameSounds.ButtonAudioSource.Play();

        Time.timeScale = 1;

        this.PausedController.SetActive(false);
    }

    public virtual void RestartClick()
    {
        loading.SetActive(true);
        this.GameSounds.ButtonAudioSource.Play();

        Time.timeScale = 1;

        SceneManager.LoadScene("GamePlay");
    }

    public virtual void NextClick()
    {
        loading.SetActive(true);
        this.GameSounds.ButtonAudioSource.Play();
        Time.timeScale = 1;
        // Moves to the next level, capped at 19. The value is saved as SelectedTask so that Start
        // reads it after the reload.
        this.LevelNo++;
        if (this.LevelNo > 19)
        {

            this.LevelNo = 19;

        }


        PlayerPrefs.SetInt("SelectedTask", this.LevelNo);

        SceneManager.LoadScene("GamePlay");
    }

    public virtual void HomeClick()
    {

        Time.timeScale = 1;
        AdInitializerJS.ShowBackToMainMenuScreenAdd();
        loading.SetActive(true);
        this.GameSounds.ButtonAudioSource.Play();
        
        SceneManager.LoadScene("MainMenu");
    }
}
