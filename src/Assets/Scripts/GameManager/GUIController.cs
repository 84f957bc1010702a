/*
 * Drives the main-menu scene. On start it mirrors the shared sound and music flags onto their
 * on/off icons and the global volume. If the PlayerPrefs flag LevelPanduan is 1, it jumps straight
 * to the briefing panel and clears the flag. Button handlers switch between the menu, briefing and
 * level-select panels, toggle the shared flags, and load the Loading scene for an unlocked level.
 * Progress is read from the PlayerPrefs value WarShipMissile, the highest cleared level number.
 */
using System;
using UnityEngine;
using GlobalScripts;

public class GUIController : MonoBehaviour {
    //主菜单，退出，选择关卡，任务，基础页面
    public GameObject MainMenu;
    public GameObject ExitMenu;
    public GameObject LevelSelect;
    public GameObject briefingMenu;

    //锁的背景
    public GameObject[] lockImage;


    public GameObject soundf;
    public GameObject soundt;
    public GameObject musicf;
    public GameObject musict;

    // Use this for initialization
    void Start () {
        // The sound flag acts through AudioListener.volume, which is global, so muting here
        // silences every audio source.
        if (GlobalScripts.GlobalInfo.isSound) {
            soundt.SetActive(true);
            soundf.SetActive(false);
            AudioListener.volume = 1;
        }
        else
        {
            soundt.SetActive(false);
            soundf.SetActive(true);
            AudioListener.volume = 0;
        }
        // The music flag only swaps icons here; nothing in this class changes any audio for it.
        if (GlobalScripts.GlobalInfo.isMusic)
        {
            musict.SetActive(true);
            musicf.SetActive(false);
        }
        else
        {
            musict.SetActive(false);
            musicf.SetActive(true);
        }

        //下一关
        if (PlayerPrefs.GetInt("LevelPanduan") == 1)
        {
            ClickPlay();
            PlayerPrefs.SetInt("LevelPanduan", 0);
        }
    }
    
    // Update is called once per frame
    void Update () {
        //隐藏已解锁关卡的锁
        for (int i = 0; i < PlayerPrefs.GetInt("WarShipMissile") + 1; i++)
        {
            lockImage[i].SetActive(false);
        }

    }

    //开始
    public void ClickPlay() {
        MainMenu.SetActive(false);
        briefingMenu.SetActive(true);
        Debug.Log("开始");
        ADController.instance.ShowChaPing();
    }
    //下一步
    public void ClickNext() {
        briefingMenu.SetActive(false);
        LevelSelect.SetActive(true);
        Debug.Log("下一步");
        ADController.instance.ShowChaPing();
    }
    //退出
    public void ClickExit() {
        Debug.Log("退出");
        ADController.instance.Quit();
    }
    //返回菜单
    public void ClickBack() {
        LevelSelect.SetActive(false);
        MainMenu.SetActive(true);
    }
    //退出游戏
    public void ClickYes() {
        Application.Quit();
    }
    //留在游戏
    public void ClickNo() {
        ExitMenu.SetActive(false);
        MainMenu.SetActive(true);
    }

    //滑动--声音控制
    public void ClickSound() {
        // The new value lives only in the static field and is not written to PlayerPrefs here.
        GlobalScripts.GlobalInfo.isSound = !GlobalScripts.GlobalInfo.isSound;
        if (GlobalScripts.GlobalInfo.isSound) {
            AudioListener.volume = 1;
            soundt.SetActive(true);
            soundf.SetActive(false);
        }
        else
        {
            AudioListener.volume = 0;
            soundt.SetActive(false);
            soundf.SetActive(true);
        }
    }

    //点击图标传递参数--关卡界面
    public void ClickLevel(UIButton uibutton) {
        // The button's GameObject name must be the level number as digits for Convert.ToInt32. The
        // number is stored before the lock check. With WarShipMissile at 2, level 3 loads (3 >= 3)
        // and level 4 does nothing.
        GlobalScripts.GlobalInfo.levelnumber = Convert.ToInt32(uibutton.name);
        if (PlayerPrefs.GetInt("WarShipMissile") + 1 >= GlobalScripts.GlobalInfo.levelnumber)
        {
            Application.LoadLevel("Loading");
        }
    }

    //滑动--背景音乐控制
    public void ClickMusic() {
        GlobalScripts.GlobalInfo.isMusic = !GlobalScripts.GlobalInfo.isMusic;
        if (GlobalScripts.GlobalInfo.isMusic)
        {
            musict.SetActive(true);
            musicf.SetActive(false);
        }
        else
        {
            musict.SetActive(false);
            musicf.SetActive(true);
        }
    }
    //客服
    public void ClickMore() {
        ADController.instance.KeFu();
    }
    //隐私
    public void ClickRate() {
        ADController.instance.YinSi();
    }
}
