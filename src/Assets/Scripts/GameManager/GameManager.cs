/*
 * Runs one battle level. Start reads the shared level number (1 to 5), activates that level's
 * mission, and places the small ship (levels 1–2) or the big ship (3–5) at its spawn transform. It
 * also sets the enemy count and time limit and starts the briefing coroutines. Each frame, Update
 * turns the camera pivot from the arrow flags, drains the two reload gauges, maps the slider to
 * field of view and records whether the pointer is over an NGUI collider. It then checks for
 * victory, health loss or timeout and refreshes the health bar and clock. Button handlers set
 * GlobalInfo flags read by other scripts, and the end-of-level handlers return to MainMenu with
 * LevelPanduan set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GlobalScripts;

public class GameManager : MonoBehaviour {
    //UI面板游戏物体
    public GameObject Lisenter;
    //两个按钮
    public UISprite firebutton;
    public UISprite multifirebutton;
    //两个船的物体
    public GameObject smallMyship;
    public GameObject bigMyship;

    //暂停菜单页面
    public GameObject ingame;
    public GameObject missionCom;
    public GameObject complete;
    public GameObject missionFail;
    public GameObject pauseMenu;

    /// <summary>
    /// Both start false, so both guns begin by reloading. Update sets them true when the button
    /// fill drains to zero, and the shoot methods clear them again.
    /// </summary>
    private bool isshell;
    private bool isMultishellLoaded;
    //大船电磁炮显示
    public GameObject slight;
    //电磁炮显示曲线度
    public UISlider slider;
    public UnityEngine.Camera NGUIcamera;
    //血量条
    public UISprite myHealth;
    //五个关卡分别的任务关卡
    public GameObject[] Mission; //存储多个任务数组
    /// <summary>
    /// Indexed by level number minus one, like Mission, MissionNumber and briefingLabel. Each needs
    /// at least five entries for levels 1 to 5.
    /// </summary>
    public Transform[] myshippos; //保存每一个船的初始世界坐标数值
    public int[] MissionNumber;   //存储每个关卡的敌方单位数量

    /// <summary>
    /// Remaining enemy count for the current level, seeded from MissionNumber in Start; Update
    /// treats zero as victory. Being static, it is shared by every GameManager and readable without
    /// a reference.
    /// </summary>
    public static int childcount; //每关总的子敌方单位数量
    /// <summary>
    /// Set each frame by Update to whether the NGUI ray hit any collider.
    /// </summary>
    public static bool isslider = false; //判断点是否为打击按钮
    /// <summary>
    /// The child named CameraParent on the active ship. Arrow input rotates it, and in overhead
    /// view the camera is parented to it.
    /// </summary>
    private Transform CameraTransParent;

    private int levelnumber;
    //屏幕控制器--方向按钮
    private GameObject Tcontroller;
    //船的初始位置转换
    private Transform shippos;
    /// <summary>
    /// Seconds left on the level clock. It counts down only while isstart is true and is clamped at
    /// 0, so the exact equality test in Update can fire.
    /// </summary>
    private float secTime;

    public UILabel timelabel;

    public GameObject mainNGUIcamera;
    private bool isnextlevel;

    public GameObject[] briefingLabel;
    public GameObject briefingcamera;


    //大船和小船摄像机位置和旋转
    public Vector3 smallShipCamerapos = new Vector3 (0, 0.15f, -0.35f);
    public Vector3 bigShipCamerapos = new Vector3 (0, 0.2f, -0.4f);

    /// <summary>
    /// Makes the victory or failure branch show its panel, call the ad and save progress only once
    /// per level.
    /// </summary>
    private bool admobflag = true;
    public static GameManager instance;
    /// <summary>
    /// Delay in seconds between the enemy count reaching zero and the victory screen; Update counts
    /// it down.
    /// </summary>
    private float completeTime = 3;
    // Use this for initialization
    void Start () {
        if (GlobalScripts.GlobalInfo.isSound) {
            // When sound is on, the Lisenter object is moved to an offset from the NGUI camera.
            // Later steps move it to the main camera when play starts or resumes, and back to the
            // NGUI camera on pause or end.
            Lisenter.transform.position = mainNGUIcamera.transform.position + new Vector3 (1, 1, 1);
        }
        //解锁下一关每关胜利之后显示广告条
        Debug.Log ("简介");
        ADController.instance.ShowChaPing ();
        // These static flags keep their values across scene loads, so they are reset here so the
        // previous level's camera, pause, fire and start state does not carry into this one.
        GlobalScripts.GlobalInfo.cameraFlag = false;  //控制摄像头
        GlobalScripts.GlobalInfo.cameraTrans = false;
        //是否暂停
        GlobalScripts.GlobalInfo.isPause = false;
        //按钮控制产生炮弹--发射预制体 
        GlobalScripts.GlobalInfo.isStartlauch = false;
        //舰船开始播放状态
        GlobalScripts.GlobalInfo.isstart = false;
        //获取关卡类型1--6
        levelnumber = GlobalScripts.GlobalInfo.levelnumber;
        //获取左右箭头控制器 -- 方向按钮
        Tcontroller = GameObject.Find ("Controller");
        //任务提示文字开始场景播放渐入
        briefingLabel [levelnumber - 1].SetActive (true);

        // Each branch follows one pattern with the level's index. It activates the mission, picks
        // the ship, copies the spawn pose to the ship and its rotation to the camera, and finds
        // CameraParent and CameraPosition under the ship. It then sets the time limit (90 s for
        // levels 1–2, 120 s for 3–4, 150 s for 5), hides the arrow controller and starts the
        // briefing coroutines.
        if (levelnumber == 1) {
            Mission [0].SetActive (true); //激活第一个关卡任务
            shippos = myshippos [0];
            childcount = MissionNumber [0];
            smallMyship.SetActive (true);

            //解决第一关船运行左下老是偏移
            smallMyship.transform.position = shippos.position;
            smallMyship.transform.rotation = shippos.rotation;
            Camera.main.transform.rotation = smallMyship.transform.rotation;

            // Find with a path depends on the ship's child names; if a child is renamed, Find
            // returns null and .transform throws.
            CameraTransParent = GameObject.Find (smallMyship.name + "/CameraParent").transform;
            Camera.main.transform.GetComponent<SmoothFollow> ().target = GameObject.Find (smallMyship.name + "/CameraPosition").transform;
            secTime = 90;
            Tcontroller.SetActive (false);
            StartCoroutine (ActionCamera ());
            StartCoroutine (actionlabel ());
        } else if (levelnumber == 2) {
            Mission [1].SetActive (true);//激活第二个关卡任务
            shippos = myshippos [1];
            childcount = MissionNumber [1];
            smallMyship.SetActive (true);

            smallMyship.transform.position = shippos.position;
            smallMyship.transform.rotation = shippos.rotation;
            Camera.main.transform.rotation = smallMyship.transform.rotation;

            CameraTransParent = GameObject.Find (smallMyship.name + "/CameraParent").transform;
            Camera.main.transform.GetComponent<SmoothFollow> ().target = GameObject.Find (smallMyship.name + "/CameraPosition").transform;
            secTime = 90;
            Tcontroller.SetActive (false);
            StartCoroutine (ActionCamera ());
            StartCoroutine (actionlabel ());
        } else if (levelnumber == 3) {
            Mission [2].SetActive (true);//激活第三个关卡任务
            bigMyship.SetActive (true);
            shippos = myshippos [2];
            childcount = MissionNumber [2];
            bigMyship.transform.position = shippos.position;
            bigMyship.transform.rotation = shippos.rotation;
            Camera.main.transform.rotation = bigMyship.transform.rotation;

            CameraTransParent = GameObject.Find (bigMyship.name + "/CameraParent").transform;

            Camera.main.transform.GetComponent<SmoothFollow> ().target = GameObject.Find (bigMyship.name + "/CameraPosition").transform;

            secTime = 120;
            Tcontroller.SetActive (false);
            StartCoroutine (ActionCamera ());
            StartCoroutine (actionlabel ());
        } else if (levelnumber == 4) {
            Mission [3].SetActive (true);
            bigMyship.SetActive (true);
            // The coroutines start before the ship is placed here. Both begin with a wait, so the
            // placement below still finishes within this Start call.
            Tcontroller.SetActive (false);
            StartCoroutine (ActionCamera ());
            StartCoroutine (actionlabel ());

            shippos = myshippos [3];
            childcount = MissionNumber [3];
            bigMyship.transform.position = shippos.position;
            bigMyship.transform.rotation = shippos.rotation;
            Camera.main.transform.rotation = bigMyship.transform.rotation;

            CameraTransParent = GameObject.Find (bigMyship.name + "/CameraParent").transform;

            Camera.main.transform.GetComponent<SmoothFollow> ().target = GameObject.Find (bigMyship.name + "/CameraPosition").transform;
            secTime = 120;
        } else if (levelnumber == 5) {
            Mission [4].SetActive (true);
            bigMyship.SetActive (true);
            Tcontroller.SetActive (false);
            StartCoroutine (ActionCamera ());
            StartCoroutine (actionlabel ());

            shippos = myshippos [4];
            childcount = MissionNumber [4];
            bigMyship.transform.position = shippos.position;
            bigMyship.transform.rotation = shippos.rotation;
            Camera.main.transform.rotation = bigMyship.transform.rotation;

            CameraTransParent = GameObject.Find (bigMyship.name + "/CameraParent").transform;
            Camera.main.transform.GetComponent<SmoothFollow> ().target = GameObject.Find (bigMyship.name + "/CameraPosition").transform;
            secTime = 150;
        }
    }

    void Update() {
        //主摄像机的移动
        if (GlobalScripts.GlobalInfo.isLeftArrow) {
            // Left turns the pivot +10° per second around Y and right turns it −10°; holding both
            // cancels out.
            CameraTransParent.transform.Rotate(0, 10 * Time.deltaTime, 0);
        }
        if (GlobalScripts.GlobalInfo.isRightArrow) {
            CameraTransParent.transform.Rotate(0, -10 * Time.deltaTime, 0);
        }
        //两种炮弹重新装弹
        if (!isshell) {
            //装弹时间
            firebutton.fillAmount = firebutton.fillAmount - 0.014f;
            if (firebutton.fillAmount <= 0) {
                firebutton.fillAmount = 0;
                isshell = true;
            }
        }
        if (!isMultishellLoaded) {
            //装弹时间
            multifirebutton.fillAmount = multifirebutton.fillAmount - 0.006f;
            if (multifirebutton.fillAmount <= 0) {
                multifirebutton.fillAmount = 0;
                isMultishellLoaded = true;
            }
        }

        //摄像机 射击按钮拉伸控制电磁曲线
        Camera.main.fieldOfView = 60 - (1 - slider.value) * 50;

        //检测点击事件
        RaycastHit hit;
        Ray ray = NGUIcamera.ScreenPointToRay(Input.mousePosition);
        // Only the collider of the hit is used. A miss leaves hit at its default with a null
        // collider, which clears isslider.
        Physics.Raycast(ray, out hit, Mathf.Infinity);

        //判断点击是否为滑动条
        if (hit.collider == null) {
            isslider = false;
        } else {
            isslider = true;
        }

        //敌方单位数量是否为0
        if (childcount == 0) {
            ingame.SetActive(false);
            Tcontroller.SetActive(false);
            if (GlobalScripts.GlobalInfo.levelnumber == 1 | GlobalScripts.GlobalInfo.levelnumber == 2)
            {
                smallMyship.transform.GetComponent<RadarSystem>().enabled = false;
            }
            else
            {
                bigMyship.transform.GetComponent<RadarSystem>().enabled = false;
            }
            GlobalScripts.GlobalInfo.cameraFlag = false;
            GlobalScripts.GlobalInfo.istankshell = false;
            GlobalScripts.GlobalInfo.isPause = true;

            // While completeTime is positive, each frame falls through and subtracts deltaTime.
            // Once it runs out, Update returns here every frame, so the health bar and clock below
            // stop updating.
            if(completeTime < 0)
            {
                if(admobflag == true)
                {
                    if (GlobalScripts.GlobalInfo.isSound)
                    {
                        Lisenter.transform.position = mainNGUIcamera.transform.position;
                    }
                    // The level number is advanced before the check. Finishing level 5 gives 6,
                    // which is clamped back to 5 and shows the all-complete panel instead of the
                    // mission-complete one.
                    GlobalScripts.GlobalInfo.levelnumber++;
                    if (GlobalScripts.GlobalInfo.levelnumber <= 5)
                    {
                        missionCom.SetActive(true);
                        Debug.Log("胜利");
                        ADController.instance.ShowChaPing();
                    }
                    else
                    {
                        //最后一关第五关--不加载下一关
                        GlobalScripts.GlobalInfo.levelnumber = 5;
                        complete.SetActive(true);
                        Debug.Log("通关所有关卡");
                        ADController.instance.ShowChaPing();
                    }
                    

                    // Saves the just-finished level only if it beats the stored one. Finishing
                    // level 2 with 1 stored makes levelnumber 3; since 3 > 1, 2 is saved and the
                    // menu unlocks level 3.
                    if (GlobalScripts.GlobalInfo.levelnumber > PlayerPrefs.GetInt("WarShipMissile"))
                    {
                        PlayerPrefs.SetInt("WarShipMissile", GlobalScripts.GlobalInfo.levelnumber - 1);
                    }
                    // Records that levelnumber was advanced, so Replay can step it back.
                    isnextlevel = true;
                    admobflag = false;   
                }
                return;
            }
            completeTime -= Time.deltaTime;
        }
        //船体血条小于0
        else if (myHealth.fillAmount == 0) {
            ingame.SetActive(false);
            Tcontroller.SetActive(false);
            GlobalScripts.GlobalInfo.istankshell = false;
            GlobalScripts.GlobalInfo.cameraFlag = false;
            GlobalScripts.GlobalInfo.isPause = true;
            if (GlobalScripts.GlobalInfo.levelnumber == 1 | GlobalScripts.GlobalInfo.levelnumber == 2)
            {
                smallMyship.transform.GetComponent<RadarSystem>().enabled = false;
                // DestroyShip is enabled only on health loss, not on timeout.
                smallMyship.transform.GetComponent<DestroyShip>().enabled = true;
            }
            else {
                bigMyship.transform.GetComponent<RadarSystem>().enabled = false;
                bigMyship.transform.GetComponent<DestroyShip>().enabled = true;
            }
            // Time slows each frame by deltaTime, and since deltaTime is scaled by timeScale, the
            // steps shrink as time slows. Once timeScale drops below 0.1, it is frozen at 0 and
            // the failure panel is shown once.
            if (Time.timeScale < 0.1f && admobflag)
            {
                Time.timeScale = 0;
                missionFail.SetActive(true);
                ADController.instance.ShowChaPing();
                Debug.Log("失败");
                admobflag = false;
                if (GlobalScripts.GlobalInfo.isSound) {
                    Lisenter.transform.position = mainNGUIcamera.transform.position;
                }
            }
            else
            {
                Time.timeScale = Time.timeScale - Time.deltaTime;
            }
        }
        //时间小于0--失败激活
        else if (secTime == 0) {
            ingame.SetActive(false);
            Tcontroller.SetActive(false);
            GlobalScripts.GlobalInfo.istankshell = false;
            GlobalScripts.GlobalInfo.cameraFlag = false;
            GlobalScripts.GlobalInfo.isPause = true;
            if (GlobalScripts.GlobalInfo.levelnumber == 1 | GlobalScripts.GlobalInfo.levelnumber == 2)
            {
                smallMyship.transform.GetComponent<RadarSystem>().enabled = false;
            }
            else
            {
                bigMyship.transform.GetComponent<RadarSystem>().enabled = false;
            }
            if (Time.timeScale < 0.1f && admobflag)
            {
                Time.timeScale = 0;
                missionFail.SetActive(true);
                ADController.instance.ShowChaPing();
                Debug.Log("失败");
                admobflag = false;
                if (GlobalScripts.GlobalInfo.isSound)
                {
                    Lisenter.transform.position = mainNGUIcamera.transform.position;
                }
            }
            else
            {
                Time.timeScale = Time.timeScale - Time.deltaTime;
            }
        }

        //进度条的控制
        if (GlobalScripts.GlobalInfo.levelnumber == 1 || GlobalScripts.GlobalInfo.levelnumber == 2)
        {
            myHealth.fillAmount = smallMyship.transform.GetComponent<ShipController>().myhealthbar;
        }
        else
        {
            myHealth.fillAmount = bigMyship.transform.GetComponent<ShipController>().myhealthbar;
        }
        if (GlobalScripts.GlobalInfo.isstart) {
            secTime = secTime - Time.deltaTime;
        }
        if (secTime <= 0)
        {
            secTime = 0;
        }

        //时间转换
        int time = Mathf.FloorToInt(secTime);
        int tempMin = time / 60;
        time = time % 60;
        if (tempMin < 10)
        {
            if (time >= 10)
            {
                timelabel.text = "0" + tempMin.ToString() + ":" + time.ToString();
            }
            else
            {
                timelabel.text = "0" + tempMin.ToString() + ":0" + time.ToString();
            }
        }
        else
        {
            if (time >= 10)
            {
                timelabel.text = tempMin.ToString() + ":" + time.ToString();
            }
            else
            {
                timelabel.text = tempMin.ToString() + ":0" + time.ToString();
            }
        }
    }

    //-----------游戏对象-----------
    //小炮弹发射
    public void TankShoot() {
        // Fires only when reloaded. The shared flags pass the shot to the scripts that read them,
        // and refilling the gauge to 1 restarts the reload drain in Update.
        if (isshell)
        {
            GlobalScripts.GlobalInfo.istankshell = true;
            GlobalScripts.GlobalInfo.isStartlauch = true;
            isshell = false;
            firebutton.fillAmount = 1;
        }
    }

    //多管炮火力发射
    public void MultiTankShoot()
    {
        if (isMultishellLoaded) {
            GlobalScripts.GlobalInfo.isMultishell = true;
            GlobalScripts.GlobalInfo.isStartlauch = true;
            isMultishellLoaded = false;
            multifirebutton.fillAmount = 1;
        }
    }

    //下一关
    public void NextLevel() {
        GlobalScripts.GlobalInfo.istankshell = false;
        // Time is reset because a failure or pause leaves timeScale at 0, and that value carries
        // across scene loads.
        Time.timeScale = 1;
        // levelnumber was already advanced on victory. LevelPanduan makes the menu open on the
        // briefing panel, and from there level select.
        PlayerPrefs.SetInt("LevelPanduan", 1);
        Application.LoadLevel("MainMenu");

    }
    //重玩
    public void Replay() {
        // After a victory levelnumber was incremented, so it is stepped back here unless it equals
        // 10.
        if (isnextlevel & GlobalScripts.GlobalInfo.levelnumber != 10)
        {
            GlobalScripts.GlobalInfo.levelnumber--;
        }
        GlobalScripts.GlobalInfo.istankshell = false;
        Time.timeScale = 1;
        PlayerPrefs.SetInt("LevelPanduan", 1);
        Application.LoadLevel("MainMenu");
    }

    //继续
    public void Resume() {
        // Reverses Pause step by step: clears the flag, restores time, re-enables the radar on the
        // active ship and swaps the pause panel for the in-game UI.
        GlobalScripts.GlobalInfo.isPause = false;
        if (GlobalScripts.GlobalInfo.isSound) {
            Lisenter.transform.position = Camera.main.transform.position;
        }
        Time.timeScale = 1;
        if (GlobalScripts.GlobalInfo.levelnumber == 1 | GlobalScripts.GlobalInfo.levelnumber == 2)
        {
            smallMyship.transform.GetComponent<RadarSystem>().enabled = true;
        }
        else
        {
            bigMyship.transform.GetComponent<RadarSystem>().enabled = true;
        }
        pauseMenu.SetActive(false);
        ingame.SetActive(true);
        Tcontroller.SetActive(true);
    }

    //暂停
    public void Pause() {
        GlobalScripts.GlobalInfo.isPause = true;
        if (GlobalScripts.GlobalInfo.isSound) {
            Lisenter.transform.position = mainNGUIcamera.transform.position;
        }
        // With timeScale at 0, deltaTime is 0, so the clock stops counting down and scaled waits
        // stall, while Update still runs each frame.
        Time.timeScale = 0;
        GlobalScripts.GlobalInfo.istankshell = false;
        if (GlobalScripts.GlobalInfo.levelnumber == 1 | GlobalScripts.GlobalInfo.levelnumber == 2)
        {
            smallMyship.transform.GetComponent<RadarSystem>().enabled = false;
        }
        else
        {
            bigMyship.transform.GetComponent<RadarSystem>().enabled = false;
        }
        ingame.SetActive(false);
        Tcontroller.SetActive(false);
        pauseMenu.SetActive(true);
        Debug.Log("暂停");
        ADController.instance.ShowChaPing();
    }

    //返回主菜单
    public void returnHome() {
        Time.timeScale = 1;
        PlayerPrefs.SetInt("LevelPanduan", 1);
        Application.LoadLevel("MainMenu");
    }

    //切换摄像机的上方视角
    public void CameraTrans() {
        // Toggles overhead view. When on, follow is disabled and the camera is parented to the
        // ship's pivot with a fixed local offset and a 20° downward pitch. When off, the camera is
        // unparented and follow resumes.
        GlobalScripts.GlobalInfo.cameraTrans = !GlobalScripts.GlobalInfo.cameraTrans;
        if (GlobalScripts.GlobalInfo.cameraTrans)
        {
            Camera.main.transform.GetComponent<SmoothFollow>().enabled = false;
            Camera.main.transform.parent = CameraTransParent; 
            if (GlobalScripts.GlobalInfo.levelnumber == 1 || GlobalScripts.GlobalInfo.levelnumber == 2)
            {
                Camera.main.transform.localPosition = smallShipCamerapos;
                
            }
            else {
                Camera.main.transform.localPosition = bigShipCamerapos;
            }
            Camera.main.transform.localRotation = Quaternion.Euler(20, 0, 0);
        }
        else {
            Camera.main.transform.parent = null;
            Camera.main.transform.GetComponent<SmoothFollow>().enabled = true;
        }
    }
    //---------供转身按钮调用-------
    //点击skip直接跳过开始播放
    public void Skip() {
        // Runs the same steps as the end of ActionCamera, but at once instead of after the
        // 15-second briefing.
        GlobalScripts.GlobalInfo.isstart = true;
        briefingcamera.SetActive(false);
        mainNGUIcamera.SetActive(true);
        Tcontroller.SetActive(true);
        if (GlobalScripts.GlobalInfo.isSound) {
            Lisenter.transform.position = Camera.main.transform.position;
        }
        if (GlobalScripts.GlobalInfo.levelnumber == 1 | GlobalScripts.GlobalInfo.levelnumber == 2)
        {
            smallMyship.transform.GetComponent<RadarSystem>().enabled = true;
        }
        else
        {
            bigMyship.transform.GetComponent<RadarSystem>().enabled = true;
        }
    }

    //左方向
    public void OnPressLeftArrow() {
        // The press and release pairs hold the shared arrow flags that Update reads to rotate the
        // camera pivot.
        GlobalScripts.GlobalInfo.isLeftArrow = true;
    }
    public void OnReleaseLeftArrow() {
        GlobalScripts.GlobalInfo.isLeftArrow = false;
    }
    //右方向
    public void OnPressRightArrow() {
        GlobalScripts.GlobalInfo.isRightArrow = true;
    }
    public void OnReleaseRightArrow() {
        GlobalScripts.GlobalInfo.isRightArrow = false;
    }
    public void disableSound() {
        // Uses the same level-minus-one index as Start to silence the current briefing label.
        briefingLabel[levelnumber - 1].transform.GetComponent<AudioSource>().enabled = false;
    }

    //任务提示文字开始场景播放渐入--两个协同程序
    IEnumerator actionlabel()
    {
        // Waits 0.3 s of scaled time before enabling the briefing label's audio.
        yield return new WaitForSeconds(0.3f);
        briefingLabel[levelnumber - 1].transform.GetComponent<AudioSource>().enabled = true;
    }

    //任务简介播放15秒后开始游戏
    IEnumerator ActionCamera()
    {
        // The wait uses scaled time, so a pause during the briefing delays the start.
        yield return new WaitForSeconds(15);
        GlobalScripts.GlobalInfo.isstart = true;
        briefingcamera.SetActive(false);
        mainNGUIcamera.SetActive(true);
        Tcontroller.SetActive(true);
        if (GlobalScripts.GlobalInfo.isSound) {
            Lisenter.transform.position = Camera.main.transform.position;
        }
        if (GlobalScripts.GlobalInfo.levelnumber == 1 | GlobalScripts.GlobalInfo.levelnumber == 2)
        {
            smallMyship.transform.GetComponent<RadarSystem>().enabled = true;
        }
        else
        {
            bigMyship.transform.GetComponent<RadarSystem>().enabled = true;
        }
    }

    
}
