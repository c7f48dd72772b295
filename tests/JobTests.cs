/*
 * Plays the game end to end, one fact for each player task. Each test resets the host through
 * Play.Begin, which seeds Random, switches music and sound on, zeroes the stick and captures
 * console output in Play.Log. It then sends command lines such as pref, press, key, load, stick,
 * action and wait through Play.Run. Checks read what is shown, what PlayerPrefs holds and what was
 * logged. The engine state is static and shared between tests, so they depend on the assembly-wide
 * attribute in Play that turns off parallel runs. Most level tests call Play.Calm or give the
 * player an invincible buff, so that a zombie cannot end the run by chance.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of ../shared/JOBS.md, driven as a player would through the example host.
public class JobTests
{
    [Fact]
    public void DifficultyPanelShowsBestTimesAndStartsTheUpgradeMenu()
    {
        Play.Begin();
        // D1BT is read back under NormalTime, so it is the best time for difficulty 1. Unset Easy
        // and Hard times show as 0.00.
        Play.Run("pref D1BT 12.5", "press Play");
        Assert.True(Play.Shown("DifficultyPanel"));
        Assert.False(Play.Shown("MainCanvas"));
        Assert.Equal(new[] { "0.00", "12.50", "0.00" }, new[] { Play.Text("EasyTime"), Play.Text("NormalTime"), Play.Text("HardTime") });
        // Escape on the difficulty panel goes back to the main canvas. A second press of Play is
        // then needed to reach the Hard choice.
        Play.Run("key Escape");
        Assert.True(Play.Shown("MainCanvas"));
        Assert.False(Play.Shown("DifficultyPanel"));
        Play.Run("press Play", "press Hard");
        // Hard is saved as Difficulty 2, Normal being 1, before scene 1 loads.
        Assert.Equal(2, PlayerPrefs.GetInt("Difficulty"));
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void SoundAndMusicSwitchesReachMenuLevelAndSounds()
    {
        Play.Begin();
        // Music is switched off on the main canvas and Sound after Play has opened the difficulty
        // panel. Every MusicIcon and SoundIcon in the scene must then show its off texture.
        Play.Run("press Music", "press Play", "press Sound");
        Assert.False(GameManager.IsMusicOn());
        Assert.False(GameManager.IsSoundOn());
        Assert.All(Play.All<RawImage>().Where(i => i.name == "MusicIcon"), i => Assert.Equal("music off", i.texture.name));
        Assert.All(Play.All<RawImage>().Where(i => i.name == "SoundIcon"), i => Assert.Equal("sound off", i.texture.name));
        // The switches carry over into scene 2: the level music does not play and the icon there
        // starts off.
        Play.Run("load 2");
        Play.Calm();
        LevelBackgroundAudio audio = Play.All<LevelBackgroundAudio>().Single();
        Assert.False(audio.music.isPlaying);
        Assert.Equal("music off", Play.Get<RawImage>("MusicIcon").texture.name);
        // A wait of 2.5 s outlasts the bomb fuse, so an explosion happens. With sound off it must
        // not be logged.
        Play.Run("action", "wait 2.5");
        Assert.DoesNotContain("[sound] play explosion", Play.Log.ToString());
        // Turning both switches back on inside the level restarts the level music, and the next
        // explosion logs its sound.
        Play.Run("press Music", "press Sound", "action", "wait 2.5");
        Assert.True(audio.music.isPlaying);
        Assert.Equal("sound on", Play.Get<RawImage>("SoundIcon").texture.name);
        Assert.Contains("[sound] play explosion", Play.Log.ToString());
    }

    [Fact]
    public void LevelSelectorPagesRecordsAndStartsALevel()
    {
        Play.Begin();
        // maxReachedLevel 1 unlocks the first two buttons. Level 0 has the record 70.5 against
        // thresholds 60, 120 and 180. Since 70.5 is within 120 and 180 but not 60, two stars are
        // full.
        Play.Run("pref maxReachedLevel 1", "pref Level 0 70.5", "pref Timings Level 0 60;120;180", "press Levels");
        Transform[] buttons = Program.Find("Container").transform.Cast<Transform>().ToArray();
        Assert.Equal(new[] { "Level", "Level", "Locked", "Locked" }, buttons.Select(b => b.name));
        Assert.Equal("1", buttons[0].FindChild("LevelNum").GetComponent<Text>().text);
        Assert.Equal("70.50", buttons[0].FindChild("TimeNum").GetComponent<Text>().text);
        Assert.Equal(new[] { "full star", "full star", "empty star" }, buttons[0].FindChild("Stars").Cast<Transform>().Select(s => s.GetComponent<RawImage>().texture.name));
        // An unlocked level with no record shows a bare 0, not 0.00.
        Assert.Equal("0", buttons[1].FindChild("TimeNum").GetComponent<Text>().text);
        // Prev is disabled on the first page. After Next, the page holds two locked buttons and
        // Next is disabled, so that page is the last.
        Assert.False(Play.Get<Button>("Prev").interactable);
        Play.Run("press Next");
        Assert.Equal(2, Program.Find("Container").transform.Cast<Transform>().Count(b => b.name == "Locked"));
        Assert.False(Play.Get<Button>("Next").interactable);
        Play.Run("press Back");
        Assert.True(Play.Shown("MainCanvas"));
        // currentLevel holds a scene index, as Start in the upgrade menu loads the saved number.
        // The button labelled 2 is the second level, index 1, which is scene 3.
        Play.Run("press Levels", "press Prev", "press Level 2");
        Assert.Equal(3, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void UpgradeMenuBuysXRayAndStartsTheChosenLevel()
    {
        Play.Begin();
        // With 100 coins X-ray costs exactly the purse, leaving 0. Throw Bomb and the capacity
        // upgrade then cannot be afforded.
        Play.Run("pref coinsGained 100", "load 1");
        Assert.True(Play.Get<Button>("BuyXRay").interactable);
        Assert.False(Play.Shown("XRayBar"));
        Play.Run("press BuyXRay");
        Assert.Equal("0", Play.Text("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Abilities.XRay.EnergyLevel"));
        Assert.Equal("20/s", Play.Child("XRayBar", "EnergyUseCurrentNum").GetComponent<Text>().text);
        Assert.False(Play.Get<Button>("BuyTB").interactable);
        Assert.False(Play.Get<Button>("UpgradeCapacity").interactable);
        // Start loads the scene saved as currentLevel, here 4. Back from the upgrade menu returns
        // to scene 0.
        Play.Run("pref currentLevel 4", "press Start");
        Assert.Equal(4, Application.loadedLevel);
        Play.Run("load 1", "press Back");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void LevelStartBuildsMazeEnemiesCoinsAndSpawnsMoreLater()
    {
        // Seed 3 fixes the maze. It must hold at least one breakable block (map value 2), three
        // zombies, one ghost and five coins.
        Play.Begin(3);
        Play.Run("load 2");
        int[,] map = LevelGenerator.levelMap;
        Assert.Contains(2, map.Cast<int>());
        Assert.Equal(3, Play.All<EnemyAI>().Length);
        Assert.Single(Play.All<Ghost>());
        Assert.Equal(5, EngineHost.Objects.Count(go => go.tag == "Coin"));
        Assert.Contains("[analytics] screen Game_Scene", Play.Log.ToString());
        // The counter reads slain / spawned with a leading space.
        Assert.Equal(" 0 / 3", Play.Text("ZombiesSlain"));
        Assert.False(Play.Shown("XRay"));
        Play.Calm();
        // After 100.25 s run in quarter-second frames, a fourth zombie has spawned although Calm
        // removed the first three. This shows that the denominator counts spawns, not live
        // enemies.
        Play.Advance(100.25f);
        Assert.Equal(" 0 / 4", Play.Text("ZombiesSlain"));
        Assert.StartsWith("100.3", Play.Text("Timer"));
    }

    [Fact]
    public void StickMovesThePlayerAlongOneAxisUntilAWall()
    {
        Play.Begin();
        Play.Run("load 2");
        Play.Calm();
        // levelMap is indexed [x, z] and the player starts at cell (1,1). The test walks north
        // when cell (1,2) is free and east otherwise.
        bool north = LevelGenerator.levelMap[1, 2] == 0;
        Vector3 way = north ? Vector3.forward : Vector3.right;
        // The push is mostly along one axis with a 0.3 part across it. The cross coordinate must
        // still stay at 1, so movement keeps to one axis.
        Play.Run(north ? "stick 0.3 1" : "stick 1 0.3", "wait 0.5");
        Transform cocoon = Play.Player.FindChild("Cocoon");
        Assert.True((north ? Play.Player.position.z : Play.Player.position.x) > 2);
        Assert.Equal(1, north ? Play.Player.position.x : Play.Player.position.z, 3);
        Assert.True(cocoon.GetComponent<Animation>().IsPlaying("Walk"));
        Assert.True((cocoon.forward - way).sqrMagnitude < 0.2f);
        Transform view = Program.Find("Camera").transform;
        // The camera follows the player's z. When walking north its pitch must stay under 89
        // degrees.
        Assert.Equal(Play.Player.position.z, view.position.z, 3);
        if (north)
            Assert.True(view.eulerAngles.x < 89);
        // Walking back toward the border wall at coordinate 0, the player is stopped above 0.85,
        // short of the wall.
        Play.Run(north ? "stick -1 0" : "stick 0 -1", "wait 0.5");
        Assert.True((north ? Play.Player.position.x : Play.Player.position.z) > 0.85f);
        Play.Run("stick 0 0", "wait 0.1");
        Assert.True(cocoon.GetComponent<Animation>().IsPlaying("Idle"));
    }

    [Fact]
    public void BombLaidOnACellBlowsTheBlockBesideIt()
    {
        Play.Begin();
        Play.Run("load 2");
        Play.Calm();
        int[,] map = LevelGenerator.levelMap;
        // Finds a free cell with a breakable block (2) directly east. x stops at 12 so that x + 1
        // stays on the inner part of the 15-wide map.
        Vector2 cell = Enumerable.Range(1, 12).SelectMany(x => Enumerable.Range(1, 13).Select(z => new Vector2(x, z)))
            .First(c => map[(int)c.x, (int)c.y] == 0 && map[(int)c.x + 1, (int)c.y] == 2);
        Transform block = LevelGenerator.GetGOMaze()[(int)cell.x + 1, (int)cell.y];
        // Standing 0.1 off the cell centre checks that the bomb is placed on the cell centre. Two
        // actions still leave a single bomb.
        Play.Player.position = new Vector3(cell.x, 1, cell.y + 0.1f);
        Play.Run("action", "action");
        Assert.Equal(new Vector3(cell.x, 1, cell.y), Play.All<LifeCycleScript>().Single().transform.position);
        // 2.3 s covers the fuse. The destroyed block compares equal to null, as Unity objects do
        // once destroyed, and its map cell becomes free.
        Play.Run("wait 2.3");
        Assert.True(block == null);
        Assert.Equal(0, map[(int)cell.x + 1, (int)cell.y]);
        Assert.Contains("[sound] play explosion", Play.Log.ToString());
        Assert.Empty(Play.All<LifeCycleScript>());
        // The player still stands on the bomb's own cell. The blast does not cover that cell (the
        // fire set in RuleTests leaves it out), so there is no game over.
        Assert.False(Play.Shown("GameOver"));
    }

    [Fact]
    public void EnemiesKeepOffWallsAndTheLastKillOpensTheExit()
    {
        Play.Begin();
        Play.Run("load 2");
        // An invincible buff for 100 s keeps zombie contact from ending the run while enemies
        // roam.
        Play.Get<PlayerBehaviour>("Player").ApplyBuff(Buff.AvailableBuff.Invincible, 100);
        Vector3 start = Play.All<EnemyAI>()[0].transform.position;
        // Over ten half-second steps, no zombie's or ghost's rounded cell may be a wall (1). Cells
        // holding blocks (2) are not checked.
        for (int i = 0; i < 10; i++)
        {
            Play.Run("wait 0.5");
            foreach (Component enemy in Play.All<EnemyAI>().Cast<Component>().Concat(Play.All<Ghost>()))
                Assert.NotEqual(1, LevelGenerator.levelMap[Mathf.RoundToInt(enemy.transform.position.x), Mathf.RoundToInt(enemy.transform.position.z)]);
        }
        Assert.NotEqual(start, Play.All<EnemyAI>()[0].transform.position);
        // Blow, sent to each zombie, kills it without a bomb. After a second the counter shows 3
        // of 3 and both FindExit and the exit appear.
        foreach (EnemyAI zombie in Play.All<EnemyAI>())
            zombie.SendMessage("Blow", SendMessageOptions.DontRequireReceiver);
        Play.Run("wait 1");
        Assert.Empty(Play.All<EnemyAI>());
        Assert.Equal(" 3 / 3", Play.Text("ZombiesSlain"));
        Assert.True(Play.Shown("FindExit"));
        Assert.True(Play.Shown("Exit"));
        // Ghosts facing north with the left and the way ahead free but the right blocked: most go on.
        int[,] map = LevelGenerator.levelMap;
        // The identity rotation faces +z. With (7,8) ahead and (6,7) to the west free and (8,7) to
        // the east walled, at least one of twenty ghosts at (7,7) must move straight on within 0.3
        // s.
        map[7, 8] = map[6, 7] = 0;
        map[8, 7] = 1;
        Transform ghost = Play.Get<LevelGenerator>("LevelManager").ghostPrefab;
        for (int i = 0; i < 20; i++)
            Object.Instantiate(ghost, new Vector3(7, 1, 7), Quaternion.identity);
        // A ghost facing south into a dead end by the west border turns back north.
        map[1, 10] = 0;
        // Rotated 180 degrees, the ghost at (1,9) faces the walled (1,8). (2,9) is walled and
        // (0,9) is border, so it can only end up above z 9.1.
        map[1, 8] = map[2, 9] = 1;
        Transform trapped = ((Component)Object.Instantiate(ghost, new Vector3(1, 1, 9), Quaternion.Euler(new Vector3(0, -180, 0)))).transform;
        Play.Run("wait 0.3");
        Assert.Contains(Play.All<Ghost>(), g => Mathf.Abs(g.transform.position.x - 7) < 0.01f && g.transform.position.z > 7.1f);
        Assert.True(trapped.position.z > 9.1f);
    }

    [Fact]
    public void BuffsShowTheirIconsShieldAndWearOff()
    {
        Play.Begin();
        Play.Run("load 2");
        BombeeController controller = Play.Get<BombeeController>("Player");
        // Stepping onto the Invincible pickup shields the player. A zombie put on the player and a
        // Blow sent to it then do not end the run.
        Play.Player.position = Program.Find("Invincible").transform.position;
        Play.Run("wait 0.1");
        Play.All<EnemyAI>()[0].transform.position = Play.Player.position;
        Play.Player.SendMessage("Blow", SendMessageOptions.DontRequireReceiver);
        Play.Run("wait 0.1");
        Assert.False(Play.Shown("GameOver"));
        Play.Calm();
        // speedUp multiplies the base move speed 3 by 1.7, giving 5.1. Its icon counts down from
        // about 9.9 after the 0.1 s wait, so the buff lasts ten seconds.
        Play.Player.position = Program.Find("speedUp").transform.position;
        Play.Run("wait 0.1");
        Assert.Equal(3 * 1.7f, controller.moveSpeed, 3);
        Assert.True(Play.Shown("SpeedUpIcon"));
        Assert.StartsWith("9.9", Play.Child("SpeedUpIcon", "Text").GetComponent<Text>().text);
        Assert.Contains("[sound] buff", Play.Log.ToString());
        // blowUp makes the next bomb's radius 2 instead of 1.
        Play.Player.position = Program.Find("blowUp").transform.position;
        Play.Run("wait 0.1", "action");
        Assert.Equal(2, Play.All<LifeCycleScript>().Single().radius);
        // After 10.2 s the speed and icon are back to normal, and a bomb laid then has radius 1
        // again.
        Play.Run("wait 10.2");
        Assert.Equal(3, controller.moveSpeed, 3);
        Assert.False(Play.Shown("SpeedUpIcon"));
        Play.Run("action");
        Assert.Equal(1, Play.All<LifeCycleScript>().Single().radius);
    }

    [Fact]
    public void WalkingOntoACoinTakesAndSavesIt()
    {
        // Taking a coin updates the counter and saves coinsGained at once, not only at the end of
        // the level.
        Play.Begin();
        Play.Run("load 2");
        Play.Calm();
        GameObject coin = EngineHost.Objects.First(go => go.tag == "Coin");
        Play.Player.position = coin.transform.position;
        Play.Run("wait 0.1");
        Assert.True(coin == null);
        Assert.Equal("1", Play.Text("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("coinsGained"));
    }

    [Fact]
    public void AbilitiesThrowABombAndXRayTheMazeUntilEnergyRunsOut()
    {
        Play.Begin();
        // Energy level 1 of both abilities is enough for the XRay and ThrowBomb buttons to show in
        // the level.
        Play.Run("pref Abilities.XRay.EnergyLevel 1", "pref Abilities.TB.EnergyLevel 1", "load 2");
        Play.Calm();
        Assert.True(Play.Shown("XRay") && Play.Shown("ThrowBomb"));
        bool north = LevelGenerator.levelMap[1, 2] == 0;
        Play.Run("action");
        // The player is put one cell off the start and pushed briefly back toward it so that it
        // faces the border. The thrown bomb must land below 0.8 on that axis, past the start cell.
        Play.Player.position = north ? new Vector3(1, 1, 2) : new Vector3(2, 1, 1);
        Play.Run(north ? "stick 0 -1" : "stick -1 0", "wait 0.3", "stick 0 0", "press ThrowBomb", "wait 0.3");
        Vector3 bomb = Play.All<LifeCycleScript>().Single().transform.position;
        Assert.True((north ? bomb.z : bomb.x) < 0.8f);
        // Moving to the far corner (13,13) keeps the player clear of the thrown bomb.
        Play.Player.position = new Vector3(13, 1, 13);
        Renderer wall = LevelGenerator.GetGOMaze()[0, 0].GetComponent<Renderer>();
        // X-ray makes wall materials 0.15 opaque but leaves coins at full alpha. At energy level 1
        // the energy is spent within 2.6 s, the walls turn opaque again, and a further press does
        // nothing while the bar is near empty.
        Play.Run("press XRay");
        Assert.Equal(0.15f, wall.material.color.a);
        Assert.Equal(1, EngineHost.Objects.First(go => go.tag == "Coin").GetComponent<Renderer>().material.color.a);
        Play.Run("wait 2.6");
        Assert.Equal(1, wall.material.color.a);
        Play.Run("press XRay");
        Assert.Equal(1, wall.material.color.a);
        Assert.True(Play.Get<Scrollbar>("Energy").size < 0.01f);
    }

    [Fact]
    public void PauseGameOverReplayAndQuit()
    {
        Play.Begin();
        // Escape in a level pauses with timeScale 0, and Continue sets it back to 1.
        Play.Run("load 2", "key Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Play.Shown("PauseMenu"));
        Play.Run("press Continue");
        Assert.Equal(1, Time.timeScale);
        // A zombie on the player ends the run. The music is stopped and a game-over sound is
        // logged.
        Play.All<EnemyAI>()[0].transform.position = Play.Player.position;
        Play.Run("wait 0.1");
        Assert.True(Play.Shown("GameOver"));
        Assert.False(GameManager.IsMusicOn());
        Assert.False(Play.All<LevelBackgroundAudio>().Single().music.isPlaying);
        Assert.Contains("[sound] game over", Play.Log.ToString());
        LevelManager first = Play.All<LevelManager>().Single();
        // Replay turns the music back on and logs an interstitial ad. After 1.3 s scene 2 is
        // reloaded with a new LevelManager.
        Play.Run("key Escape", "press Replay");
        Assert.True(GameManager.IsMusicOn());
        Assert.Contains("[ad] interstitial", Play.Log.ToString());
        Play.Run("wait 1.3");
        Assert.Equal(2, Application.loadedLevel);
        Assert.NotSame(first, Play.All<LevelManager>().Single());
        // Quit from the pause menu returns to scene 0 with music still on.
        Play.Run("key Escape", "press Quit", "wait 1.3");
        Assert.Equal(0, Application.loadedLevel);
        Assert.True(GameManager.IsMusicOn());
    }

    [Fact]
    public void OpenExitCompletesTheLevelAndNextGoesOn()
    {
        Play.Begin();
        // Scene 3 is the second level, whose record key is Level 1.
        Play.Run("pref Difficulty 1", "load 3");
        Play.Get<PlayerBehaviour>("Player").ApplyBuff(Buff.AvailableBuff.Invincible, 100);
        foreach (EnemyAI zombie in Play.All<EnemyAI>())
            zombie.SendMessage("Blow", SendMessageOptions.DontRequireReceiver);
        Play.Run("wait 1");
        Play.Player.position = Program.Find("Exit").transform.position;
        Play.Run("wait 0.1");
        Assert.True(Play.Shown("LevelComplete"));
        // With no earlier record the time is new. It is saved as D1BT and as Level 1, shown with
        // two decimals, and maxReachedLevel rises to 2.
        Assert.True(Play.Shown("NewRecord"));
        float time = PlayerPrefs.GetFloat("D1BT");
        Assert.Equal(string.Format("{0:0.00}", time), Play.Text("Time"));
        Assert.Equal(time, PlayerPrefs.GetFloat("Level 1"));
        Assert.Equal(2, PlayerPrefs.GetInt("maxReachedLevel"));
        // Next goes through the upgrade menu, scene 1, and saves the following level's scene, 4,
        // as currentLevel.
        Play.Run("press Next", "wait 1.3");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(4, PlayerPrefs.GetInt("currentLevel"));
    }
}
