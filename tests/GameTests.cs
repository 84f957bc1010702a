/*
 * Plays the example scenes through Program as a player would. Boot resets PlayerPrefs, the
 * GlobalInfo flags and timeScale, then starts from the first scene, and Battle also unlocks every
 * level and clicks through the menus into one battle. Assertions read the scene through
 * GameObject.Find, which sees only shown objects, and read console output captured in log. Engine,
 * GlobalInfo, PlayerPrefs and Time are static and shared, so the assembly attribute runs tests one
 * at a time.
 */
using GlobalScripts;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// 每个测试设定自己的静态状态，从第一个场景启动，像玩家一样逐行操作示例里的场景
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with an empty log.
    /// </summary>
    StringWriter log = new StringWriter();

    void Boot(int unlocked = 0, bool sound = true, bool music = true) {
        Console.SetOut(log);
        PlayerPrefs.DeleteAll();
        // A saved value k unlocks levels 1 to k + 1: Boot(1) lets level 2 load but not 3, Boot(2)
        // hides locks 1 to 3, and Battle's 4 opens all five.
        PlayerPrefs.SetInt("WarShipMissile", unlocked);
        GlobalInfo.isSound = sound;
        GlobalInfo.isMusic = music;
        GlobalInfo.isLeftArrow = GlobalInfo.isRightArrow = false;
        // An earlier test can leave the game paused or slowed, which would stop or slow game time
        // here.
        Time.timeScale = 1;
        Program.Start();
    }

    void Battle(int level, params string[] lines) {
        Boot(4);
        Play("ClickPlay", "ClickNext", "ClickLevel " + level);
        Play(lines);
    }

    static void Play(params string[] lines) {
        foreach (var line in lines) Program.Play(line);
    }

    static bool Shown(string name) => GameObject.Find(name) != null;
    /// <summary>
    /// Throws when the object is hidden, since Find then returns null.
    /// </summary>
    static T Get<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();
    static GameManager Gm => Get<GameManager>("GameManager");
    static GUIController Gui => Get<GUIController>("UI Root");

    [Fact]
    public void BootLoadsMainMenu() {
        Boot();
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(Shown("MainMenu"));
        Assert.False(Shown("briefingMenu"));
    }

    [Fact]
    public void LoadingLoadsBattleField() {
        Boot();
        GlobalInfo.levelnumber = 1;
        // Loads the Loading scene directly; its one frame switches to BattleField, and Run adds
        // the frame that starts it.
        Engine.Load("Loading");
        Program.Run(1);
        Assert.Equal("BattleField", Application.loadedLevelName);
    }

    [Fact]
    public void MenuShowsSavedSoundAndMusic() {
        // Volume is set to 1 first, so the 0 below can only come from the menu applying the saved
        // sound setting.
        AudioListener.volume = 1;
        Boot(sound: false, music: false);
        Assert.True(Shown("soundf") && Shown("musicf"));
        Assert.False(Shown("soundt") || Shown("musict"));
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void LocksHideForUnlockedLevels() {
        Boot(2);
        Assert.Equal(new[] { false, false, false, true, true }, Gui.lockImage.Select(l => l.activeSelf));
    }

    [Fact]
    public void MenusMoveBetweenPanels() {
        Boot();
        Play("ClickPlay");
        Assert.True(Shown("briefingMenu"));
        Assert.False(Shown("MainMenu"));
        Play("ClickNext");
        Assert.True(Shown("LevelSelect"));
        Assert.False(Shown("briefingMenu"));
        Play("ClickBack");
        Assert.True(Shown("MainMenu"));
        Assert.False(Shown("LevelSelect"));
        // Splitting gives one more piece than occurrences, so 2 means two interstitial requests
        // across the three clicks.
        Assert.Equal(2, log.ToString().Split("ShowChaPing").Length - 1);
    }

    [Fact]
    public void ExitQuitsAndNoStays() {
        Boot();
        Gui.ExitMenu.SetActive(true);
        Play("ClickNo");
        Assert.False(Shown("ExitMenu"));
        Assert.True(Shown("MainMenu"));
        Assert.False(Engine.quit);
        Play("ClickYes");
        Assert.True(Engine.quit);
        // Program.Start clears Engine.quit, so the game can run again after ClickYes.
        Boot();
        Play("ClickExit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SoundAndMusicToggle() {
        Boot();
        Play("ClickSound", "ClickMusic");
        Assert.False(GlobalInfo.isSound || GlobalInfo.isMusic);
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Shown("soundf") && Shown("musicf"));
        Play("ClickSound");
        Assert.Equal(1, AudioListener.volume);
        Assert.True(Shown("soundt"));
    }

    [Fact]
    public void OnlyUnlockedLevelLoads() {
        Boot(1);
        Play("ClickPlay", "ClickNext", "ClickLevel 3");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Play("ClickLevel 2");
        Assert.Equal("BattleField", Application.loadedLevelName);
        Assert.Equal(2, GlobalInfo.levelnumber);
    }

    [Fact]
    public void MoreAndRateGoToPlatform() {
        Boot();
        Play("ClickMore", "ClickRate");
        Assert.Contains("KeFu", log.ToString());
        Assert.Contains("YinSi", log.ToString());
    }

    [Theory]
    [InlineData(1, "smallMyship", "01:30")]
    [InlineData(2, "smallMyship", "01:30")]
    [InlineData(3, "bigMyship", "02:00")]
    [InlineData(4, "bigMyship", "02:00")]
    [InlineData(5, "bigMyship", "02:30")]
    public void SetUpPlacesTheLevelsShip(int level, string ship, string clock) {
        Battle(level);
        var gm = Gm;
        Assert.True(Shown(ship));
        Assert.False(Shown(ship == "bigMyship" ? "smallMyship" : "bigMyship"));
        Assert.Equal(gm.myshippos[level - 1].position, Get<Transform>(ship).position);
        Assert.True(Shown("Mission" + level) && Shown("briefingLabel" + level));
        // childcount is static on GameManager and expected to equal MissionNumber[level - 1]; for
        // level 5 that is 8 enemies.
        Assert.Equal(gm.MissionNumber[level - 1], GameManager.childcount);
        Assert.Equal(Get<Transform>(ship + "/CameraPosition"), Camera.main.GetComponent<SmoothFollow>().target);
        Assert.Equal(clock, gm.timelabel.text);
    }

    [Fact]
    public void BriefingPlaysThenBattleStarts() {
        // wait 0.2 is 12 frames: the voice is still off about 0.2 s after the level loads and on
        // by about 0.4 s.
        Battle(3, "wait 0.2");
        var voice = Get<AudioSource>("briefingLabel3");
        Assert.False(voice.enabled);
        Play("wait 0.2");
        Assert.True(voice.enabled);
        Play("disableSound", "wait 14");
        Assert.False(voice.enabled);
        // After about 14.4 s the battle has not begun; by about 15.4 s it has.
        Assert.False(GlobalInfo.isstart || Shown("Controller") || Shown("mainNGUIcamera"));
        Play("wait 1");
        Assert.True(GlobalInfo.isstart && Shown("Controller") && Shown("mainNGUIcamera"));
        Assert.False(Shown("briefingcamera"));
        Assert.True(Get<RadarSystem>("bigMyship").enabled);
    }

    [Fact]
    public void SkipStartsBattleAtOnce() {
        Battle(1, "Skip");
        Assert.True(GlobalInfo.isstart && Shown("Controller") && Shown("mainNGUIcamera"));
        Assert.True(Get<RadarSystem>("smallMyship").enabled);
    }

    [Fact]
    public void ClockRunsOnlyInBattle() {
        Battle(1, "wait 5");
        Assert.Equal("01:30", Gm.timelabel.text);
        // Skip and wait 10.5 run 631 frames, about 10.52 s, so roughly 79.5 s remain, shown as
        // 01:19.
        Play("Skip", "wait 10.5");
        Assert.Equal("01:19", Gm.timelabel.text);
    }

    [Fact]
    public void GunsFireOnlyWhenLoaded() {
        Battle(1, "Skip");
        // Both flags are cleared, so the assertions show that the shots below set them.
        GlobalInfo.istankshell = GlobalInfo.isMultishell = false;
        Play("TankShoot");
        Assert.True(GlobalInfo.istankshell);
        Assert.Equal(1, Gm.firebutton.fillAmount);
        Play("MultiTankShoot");
        Assert.True(GlobalInfo.isMultishell);
        Assert.Equal(1, Gm.multifirebutton.fillAmount);
        Play("TankShoot");
        // A tolerance of 0.0001 covers float rounding around 1 - 2 * 0.014 = 0.972.
        Assert.Equal(1 - 2 * 0.014f, Gm.firebutton.fillAmount, 0.0001);
        Play("wait 1.2", "TankShoot", "MultiTankShoot");
        Assert.Equal(1 - 0.014f, Gm.firebutton.fillAmount, 0.0001);
        Assert.True(Gm.multifirebutton.fillAmount < 1);
    }

    [Fact]
    public void SliderZoomsAndTouchFindsUI() {
        Battle(1, "Skip", "slide 0.5");
        Assert.Equal(35, Camera.main.fieldOfView);
        Play("touch 900 300");
        Assert.True(GameManager.isslider);
        Play("touch 10 10");
        Assert.False(GameManager.isslider);
    }

    [Fact]
    public void ArrowsTurnAndTopViewSwitches() {
        Battle(3, "Skip", "OnPressLeftArrow", "wait 1", "OnReleaseLeftArrow", "wait 1");
        var parent = Get<Transform>("bigMyship/CameraParent");
        // A tolerance of 0.2 degrees covers the frame rounding of a turn; the two seconds right,
        // starting from +10, are expected to end at -10.
        Assert.Equal(10, parent.localRotation.eulerAngles.y, 0.2);
        Play("OnPressRightArrow", "wait 2", "OnReleaseRightArrow");
        Assert.Equal(-10, parent.localRotation.eulerAngles.y, 0.2);
        var cam = Camera.main.transform;
        // CameraTrans toggles: first it hangs the main camera under CameraParent with a 20 degree
        // pitch and SmoothFollow off, then it restores both.
        Play("CameraTrans");
        Assert.Same(parent, cam.parent);
        Assert.Equal(Gm.bigShipCamerapos, cam.localPosition);
        Assert.Equal(Quaternion.Euler(20, 0, 0), cam.localRotation);
        Assert.False(cam.GetComponent<SmoothFollow>().enabled);
        Play("CameraTrans");
        Assert.Null(cam.parent);
        Assert.True(cam.GetComponent<SmoothFollow>().enabled);
    }

    [Theory]
    [InlineData(1, "missionCom", 1, "胜利")]
    [InlineData(5, "complete", 4, "通关所有关卡")]
    public void WinShowsPanelAndUnlocks(int level, string panel, int unlocked, string message) {
        Battle(level, "Skip");
        // Cleared after the battle starts, so the value checked below is written by the win.
        PlayerPrefs.SetInt("WarShipMissile", 0);
        // Sinking the current count leaves zero enemies; the panel is still hidden at 2.5 s and
        // shown by 3.5 s.
        Play("sink " + GameManager.childcount, "wait 2.5");
        Assert.False(Shown("ingame") || Shown("Controller") || Shown(panel));
        Assert.False(Get<RadarSystem>(level < 3 ? "smallMyship" : "bigMyship").enabled);
        Play("wait 1");
        Assert.True(Shown(panel));
        Assert.False(Shown(panel == "complete" ? "missionCom" : "complete"));
        Assert.Equal(unlocked, PlayerPrefs.GetInt("WarShipMissile"));
        Assert.Contains(message + Environment.NewLine + "ADController: ShowChaPing", log.ToString());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LoseOnDamageOrTime(bool damage) {
        // CameraTrans first puts the main camera under the ship; then either health drops to 0 or
        // the 90 s clock runs out.
        Battle(1, "Skip", "CameraTrans", damage ? "hit 1" : "wait 90", "wait 1");
        Assert.False(Shown("missionFail"));
        // wait counts unscaled frames, so under slow motion the game clock advances less than the
        // seconds given.
        Assert.True(Time.timeScale < 1);
        Play("wait 2");
        Assert.True(Shown("missionFail"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, log.ToString().Split("失败").Length - 1);
        // Only the damage path enables DestroyShip, whose Start hides the ship; running out of
        // time leaves it active.
        Assert.Equal(damage, Gm.smallMyship.GetComponent<DestroyShip>().enabled);
        Assert.Equal(!damage, Gm.smallMyship.activeSelf);
    }

    [Fact]
    public void PauseAndResume() {
        Battle(1, "Skip", "Pause", "wait 2");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("pauseMenu"));
        Assert.False(Shown("ingame") || Shown("Controller") || Get<RadarSystem>("smallMyship").enabled);
        // Under a second of play after Skip leaves 01:29; at timeScale 0 deltaTime is 0, so the
        // two-second wait adds no game time.
        Assert.Equal("01:29", Gm.timelabel.text);
        Play("Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("pauseMenu"));
        Assert.True(Shown("ingame") && Shown("Controller") && Get<RadarSystem>("smallMyship").enabled);
    }

    [Theory]
    [InlineData("NextLevel")]
    [InlineData("Replay")]
    [InlineData("returnHome")]
    public void AfterBattleBackToBriefing(string handler) {
        Battle(2, "Skip", "Pause", handler);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("briefingMenu"));
        Assert.False(Shown("MainMenu"));
        // Each handler is expected to return to the MainMenu scene with the briefing panel open
        // and level 2 still selected.
        Assert.Equal(0, PlayerPrefs.GetInt("LevelPanduan"));
        Assert.Equal(2, GlobalInfo.levelnumber);
    }

    [Fact]
    public void ReplayAfterWinStepsBack() {
        Battle(2, "Skip", "sink 4", "wait 4");
        // A win advances levelnumber, and Replay steps it back to the level just played.
        Assert.Equal(3, GlobalInfo.levelnumber);
        Play("Replay");
        Assert.Equal(2, GlobalInfo.levelnumber);
    }
}
