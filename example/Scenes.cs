/*
 * Builds each scene's objects by hand and registers one builder per scene name in Engine.scenes,
 * which Engine.Load calls after clearing the previous scene. The Start and Loading scenes hold one
 * loader script each. MainMenu and BattleField create the panels, ships, cameras and UI and wire
 * them into the GUIController and GameManager fields. Objects made inactive, with all their
 * children, stay out of Engine.Shown until activated.
 */
using UnityEngine;

// 各场景的物体，按 Unity 场景里的样子搭建，字段按检视面板连好
public static class Scenes
{
    public const string First = "Start";

    public static void Register() {
        Engine.scenes[First] = () => new GameObject("mainload").AddComponent<mainload>();
        Engine.scenes["Loading"] = () => new GameObject("levelload").AddComponent<levelload>();
        Engine.scenes["MainMenu"] = MainMenu;
        Engine.scenes["BattleField"] = BattleField;
    }

    static GameObject Go(string name, GameObject parent = null, bool active = true) {
        var go = new GameObject(name);
        // Setting the parent keeps the world position, so a child of a fresh object at the origin
        // starts with zero local position.
        go.transform.parent = parent?.transform;
        go.SetActive(active);
        return go;
    }

    static void MainMenu() {
        var gui = Go("UI Root").AddComponent<GUIController>();
        gui.MainMenu = Go("MainMenu");
        gui.ExitMenu = Go("ExitMenu", null, false);
        gui.LevelSelect = Go("LevelSelect", null, false);
        gui.briefingMenu = Go("briefingMenu", null, false);
        gui.lockImage = new GameObject[5];
        for (int i = 0; i < 5; i++) {
            //关卡按钮 "1".."5"，锁在按钮上
            var button = Go((i + 1).ToString(), gui.LevelSelect);
            button.AddComponent<UIButton>();
            gui.lockImage[i] = Go("lock" + (i + 1), button);
        }
        gui.soundt = Go("soundt", gui.MainMenu);
        gui.soundf = Go("soundf", gui.MainMenu);
        gui.musict = Go("musict", gui.MainMenu);
        gui.musicf = Go("musicf", gui.MainMenu);
    }

    static void BattleField() {
        var gm = Go("GameManager").AddComponent<GameManager>();
        gm.Lisenter = Go("Lisenter");
        gm.smallMyship = Ship("smallMyship");
        gm.bigMyship = Ship("bigMyship");

        //briefing 摄像机和五个任务简介（带语音）
        gm.briefingcamera = Go("briefingcamera");
        gm.briefingLabel = new GameObject[5];
        for (int i = 0; i < 5; i++) {
            gm.briefingLabel[i] = Go("briefingLabel" + (i + 1), gm.briefingcamera, false);
            // The label and voice for level n sit at index n - 1, and every voice starts disabled.
            gm.briefingLabel[i].AddComponent<AudioSource>().enabled = false;
        }

        //战斗中的 NGUI 摄像机和界面
        gm.mainNGUIcamera = Go("mainNGUIcamera", null, false);
        // The whole ingame panel is a child of mainNGUIcamera and stays hidden until that object
        // is activated.
        gm.NGUIcamera = gm.mainNGUIcamera.AddComponent<Camera>();
        gm.ingame = Go("ingame", gm.mainNGUIcamera);
        gm.firebutton = Go("firebutton", gm.ingame).AddComponent<UISprite>();
        gm.multifirebutton = Go("multifirebutton", gm.ingame).AddComponent<UISprite>();
        gm.firebutton.fillAmount = gm.multifirebutton.fillAmount = 0;
        gm.slider = Go("slider", gm.ingame).AddComponent<UISlider>();
        gm.slider.value = 1;
        var box = gm.slider.gameObject.AddComponent<BoxCollider>();
        // With the slider object at the origin, the box covers x 870 to 930 and y 100 to 500, so
        // touch 900 300 hits it and touch 10 10 misses.
        box.center = new Vector3(900, 300, 0);
        box.size = new Vector3(60, 400, 0);
        gm.myHealth = Go("myHealth", gm.ingame).AddComponent<UISprite>();
        gm.timelabel = Go("timelabel", gm.ingame).AddComponent<UILabel>();
        gm.slight = Go("slight", gm.ingame, false);
        gm.missionCom = Go("missionCom", null, false);
        gm.complete = Go("complete", null, false);
        gm.missionFail = Go("missionFail", null, false);
        gm.pauseMenu = Go("pauseMenu", null, false);
        var controller = Go("Controller");
        Go("LeftArrow", controller);
        Go("RightArrow", controller);

        //五个关卡：任务、船的初始位置、敌方单位数量
        gm.Mission = new GameObject[5];
        gm.myshippos = new Transform[5];
        gm.MissionNumber = new[] { 3, 4, 5, 6, 8 };
        for (int i = 0; i < 5; i++) {
            gm.Mission[i] = Go("Mission" + (i + 1), null, false);
            gm.myshippos[i] = Go("shippos" + (i + 1)).transform;
            // Level 3 uses index 2: its ship starts at (200, 0, 100), turned 60 degrees about y.
            gm.myshippos[i].position = new Vector3(100 * i, 0, 50 * i);
            gm.myshippos[i].rotation = Quaternion.Euler(0, 30 * i, 0);
        }

        var main = Go("Main Camera");
        // Camera.main looks for a shown, enabled Camera on an object with this tag.
        main.tag = "MainCamera";
        main.AddComponent<Camera>();
        main.AddComponent<SmoothFollow>();
    }

    static GameObject Ship(string name) {
        var ship = Go(name, null, false);
        ship.AddComponent<ShipController>();
        // Engine skips Start and Update of disabled scripts, so these run only once GameManager
        // enables them.
        ship.AddComponent<RadarSystem>().enabled = false;
        ship.AddComponent<DestroyShip>().enabled = false;
        Go("CameraParent", ship);
        // The camera anchor sits 2 up and 6 behind the ship; its world position adds the ship's
        // position.
        Go("CameraPosition", ship).transform.localPosition = new Vector3(0, 2, -6);
        return ship;
    }
}
