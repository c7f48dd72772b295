/*
 * Pins the exact numbers behind the player tasks: upgrade prices and affordability, ability energy
 * drain, regeneration and cooldown, star thresholds, zombie spawn timing by difficulty, record
 * keeping, explosion reach, buff stacking and maze shape. Every check starts from Play.Begin, so
 * no state carries over between tests. Small helpers read a button's price, count zombies spawned
 * while an invincible player idles, collect burning cells as a set and lay a bomb before stepping
 * away. The bomb helper assumes the fuse ends within its 2.05 s wait.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules the jobs rest on, related cases grouped.
public class RuleTests
{
    static string Price(string button) { return Play.Child(button, "Price").GetComponent<Text>().text; }

    [Fact]
    public void UpgradePricesAndButtonsAtTheEdges()
    {
        Play.Begin();
        // Buying TB takes 130 to 80, so TB costs 50. X-ray costs 100, as the job test buys it with
        // exactly 100, so after TB it is out of reach.
        Play.Run("pref coinsGained 130", "load 1");
        Assert.True(Play.Get<Button>("BuyTB").interactable);
        Assert.True(Play.Get<Button>("BuyXRay").interactable);
        Assert.Equal(new[] { "30", "35" }, new[] { Price("UpgradeCapacity"), Price("UpgradeRegeneration") });
        Play.Run("press BuyTB");
        Assert.Equal("80", Play.Text("Coins"));
        Assert.False(Play.Get<Button>("BuyXRay").interactable);
        // At TB level 1 the next energy level costs 50 and the first cooldown upgrade is free.
        Assert.Equal(new[] { "50", "0" }, new[] { Price("UpgradeTBEnergy"), Price("UpgradeTBCooldown") });
        Assert.Equal("48", Play.Child("TBBar", "EnergyUseNextNum").GetComponent<Text>().text);
        // The free cooldown upgrade and then the 50 energy upgrade leave 30 coins. Prices rise to
        // 100 and 45.
        Play.Run("press UpgradeTBCooldown", "press UpgradeTBEnergy");
        Assert.Equal("30", Play.Text("Coins"));
        Assert.Equal(new[] { "100", "45" }, new[] { Price("UpgradeTBEnergy"), Price("UpgradeTBCooldown") });
        Assert.Equal("4.8s", Play.Child("TBBar", "CooldownNextNum").GetComponent<Text>().text);
        Assert.True(Play.Get<Button>("UpgradeCapacity").interactable);
        // The 30-coin capacity upgrade spends the last coin. Capacity becomes 110 and the next
        // level costs 60, which cannot be afforded.
        Play.Run("press UpgradeCapacity");
        Assert.Equal("0", Play.Text("Coins"));
        Assert.Equal(new[] { "110", "60" }, new[] { Play.Text("CapacityCurrentNum"), Price("UpgradeCapacity") });
        Assert.False(Play.Get<Button>("UpgradeCapacity").interactable);
    }

    [Fact]
    public void AbilityValuesFollowUpgradeLevelsAndXRayDrainForcesCooldown()
    {
        Play.Begin();
        Play.Run("pref Abilities.XRay.EnergyLevel 5", "pref Abilities.TB.EnergyLevel 4", "pref Abilities.Energy.CapacityLevel 3",
            "pref Abilities.Energy.RegenerationLevel 3", "load 2");
        Play.Calm();
        Scrollbar energy = Play.Get<Scrollbar>("Energy");
        Play.Run("press ThrowBomb");
        // Capacity level 3 gives 130 energy and a TB throw at level 4 costs 44, leaving 86 of 130.
        Assert.Equal((130 - 44) / 130f, energy.size, 2);
        Play.Run("wait 1");
        // Regeneration level 3 adds 2.2 per second. The expected values count 31/30 s of effect
        // for each 1 s wait.
        Assert.Equal((86 + 2.2f * 31 / 30) / 130, energy.size, 3);
        Play.Run("press XRay", "wait 1");
        // X-ray at level 5 drains 16 per second on top of regeneration.
        Assert.Equal((86 + 2.2f * 31 / 30 - 16f * 31 / 30) / 130, energy.size, 3);
        Renderer wall = LevelGenerator.GetGOMaze()[0, 0].GetComponent<Renderer>();
        Assert.Equal(0.15f, wall.material.color.a);
        // By 4.6 s later the energy has run out, so the walls are opaque. The forced cooldown then
        // makes the next press do nothing.
        Play.Run("wait 4.6");
        Assert.Equal(1, wall.material.color.a);
        Play.Run("press XRay");
        Assert.Equal(1, wall.material.color.a);
    }

    [Fact]
    public void StarsAgainstTheThreeThresholds()
    {
        Play.Begin();
        Play.Run("pref maxReachedLevel 3");
        // Times 30, 60, 90 and 90.5 against thresholds 30, 60 and 90 give 3, 2, 1 and 0 full
        // stars. A time equal to a threshold still earns that star.
        float[] times = { 30, 60, 90, 90.5f };
        for (int i = 0; i < 4; i++)
        {
            PlayerPrefs.SetFloat("Level " + i, times[i]);
            PlayerPrefsX.SetFloatArray("Timings Level " + i, new float[] { 30, 60, 90 });
        }
        Play.Run("press Levels");
        IEnumerable<int> full = Program.Find("Container").transform.Cast<Transform>()
            .Select(b => b.FindChild("Stars").Cast<Transform>().Count(s => s.name == "FullStar"));
        Assert.Equal(new[] { 3, 2, 1, 0 }, full);
    }

    /// <summary>
    /// Returns the figure after the slash, the zombies spawned so far. Calm has removed the first
    /// ones and the buff keeps the player alive.
    /// </summary>
    static int ZombiesAfter(int difficulty, float seconds)
    {
        Play.Begin();
        Play.Run("pref Difficulty " + difficulty, "load 2");
        Play.Calm();
        Play.Get<PlayerBehaviour>("Player").ApplyBuff(Buff.AvailableBuff.Invincible, 1000);
        Play.Advance(seconds);
        return int.Parse(Play.Text("ZombiesSlain").Split('/')[1]);
    }

    [Fact]
    public void SpawnBarrierAndIntervalByDifficulty()
    {
        // At difficulty 0 the count is still 3 at 99.75 s, then 5 by 160.25 s and 6 by 215.25 s.
        // At difficulty 2 it stays 3 at 299.75 s and is 5 by 338.75 s.
        Assert.Equal(3, ZombiesAfter(0, 99.75f));
        Assert.Equal(5, ZombiesAfter(0, 160.25f));
        Assert.Equal(6, ZombiesAfter(0, 215.25f));
        Assert.Equal(3, ZombiesAfter(2, 299.75f));
        Assert.Equal(5, ZombiesAfter(2, 338.75f));
    }

    [Fact]
    public void CompleteLevelKeepsOnlyABetterTime()
    {
        Play.Begin();
        // After a 1 s wait the stored 0.5 s best cannot be beaten. CompleteLevel keeps D0BT and
        // Level 0 at 0.5, shows no NewRecord and leaves maxReachedLevel at 4.
        Play.Run("pref D0BT 0.5", "pref Level 0 0.5", "pref maxReachedLevel 4", "load 2", "wait 1", "click LevelManager.CompleteLevel");
        Assert.False(Play.Shown("NewRecord"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("D0BT"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Level 0"));
        Assert.Equal(4, PlayerPrefs.GetInt("maxReachedLevel"));
    }

    static HashSet<Vector2> Fire()
    {
        // Trap-tagged objects mark burning cells, collected as (x, z) pairs.
        return new HashSet<Vector2>(EngineHost.Objects.Where(go => go.tag == "Trap").Select(go => new Vector2(go.transform.position.x, go.transform.position.z)));
    }

    static void Bomb(Vector2 cell)
    {
        // Waits 1 s on the cell, lays the bomb, then moves to (13,13) out of reach. The 2.05 s
        // wait covers the fuse.
        Play.Player.position = new Vector3(cell.x, 1, cell.y);
        Play.Run("wait 1", "action");
        Play.Player.position = new Vector3(13, 1, 13);
        Play.Run("wait 2.05");
    }

    [Fact]
    public void ExplosionReachStopsAtWallsAndSuperBlastBeamsToABlock()
    {
        Play.Begin(2);
        Play.Run("load 2");
        Play.Calm();
        int[,] map = LevelGenerator.levelMap;
        // A free cell with two more free cells east of it, then a block.
        Vector2 cell = Enumerable.Range(1, 10).SelectMany(x => Enumerable.Range(1, 13).Select(z => new Vector2(x, z)))
            .First(c => Enumerable.Range(0, 3).All(k => map[(int)c.x + k, (int)c.y] == 0) && map[(int)c.x + 3, (int)c.y] == 2);
        BombeeController controller = Play.Get<BombeeController>("Player");
        controller.SetBlowUp(true);
        Bomb(cell);
        HashSet<Vector2> expected = new HashSet<Vector2>();
        // Blow-up radius 2 reaches up to two cells each way, stopping before a wall (1). The set
        // leaves out the bomb cell itself and must match the fire exactly.
        foreach (Vector2 way in new[] { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) })
            for (int k = 1; k <= 2 && map[(int)(cell.x + way.x * k), (int)(cell.y + way.y * k)] != 1; k++)
                expected.Add(new Vector2(cell.x + way.x * k, cell.y + way.y * k));
        Assert.True(expected.SetEquals(Fire()));
        // The block three cells east lies beyond radius 2 and survives.
        Assert.Equal(2, map[(int)cell.x + 3, (int)cell.y]);

        controller.SetBlowUp(false);
        // The super bomb reaches the block at x + 3 along the free row and destroys it. The wall
        // count is taken first; it must be unchanged in the map and equal to the Maze children
        // without BlowWall.
        controller.SetSuperBomb(true);
        Transform block = LevelGenerator.GetGOMaze()[(int)cell.x + 3, (int)cell.y];
        int walls = map.Cast<int>().Count(v => v == 1);
        Bomb(cell);
        Play.Run("wait 0.1");
        Assert.Contains(new Vector2(cell.x + 3, cell.y), Fire());
        Assert.True(block == null);
        Assert.Equal(0, map[(int)cell.x + 3, (int)cell.y]);
        Assert.Equal(walls, map.Cast<int>().Count(v => v == 1));
        Assert.Equal(walls, Program.Find("Maze").transform.Cast<Transform>().Count(t => t.GetComponent<BlowWall>() == null));

        controller.SetSuperBomb(false);
        // An ordinary bomb with the player one cell east when the fuse ends brings up the
        // game-over screen.
        Play.Player.position = new Vector3(cell.x, 1, cell.y);
        Play.Run("wait 1", "action");
        Play.Player.position = new Vector3(cell.x + 1, 1, cell.y);
        Play.Run("wait 2.1");
        Assert.True(Play.Shown("GameOver"));
    }

    [Fact]
    public void RepeatedBuffAddsTimeAndExpiryRestoresSpeed()
    {
        Play.Begin();
        Play.Run("load 2");
        Play.Calm();
        BombeeController controller = Play.Get<BombeeController>("Player");
        Play.Player.position = Program.Find("speedUp").transform.position;
        Play.Run("wait 0.1");
        // The pickup gives 10 s, and a further 10 s buff extends it rather than resetting it. At
        // about 15.1 s the speed is still 5.1, and by 20.2 s it is back to 3 with the icon hidden.
        Play.Get<PlayerBehaviour>("Player").ApplyBuff(Buff.AvailableBuff.speedUp, 10);
        Assert.Equal(3 * 1.7f, controller.moveSpeed, 3);
        Play.Run("wait 15");
        Assert.Equal(3 * 1.7f, controller.moveSpeed, 3);
        Play.Run("wait 5.1");
        Assert.Equal(3, controller.moveSpeed, 3);
        Assert.False(Play.Shown("SpeedUpIcon"));
    }

    [Fact]
    public void MazeHasBorderFreeReachableOddCellsAndOneObjectPerWallOrBlock()
    {
        foreach (int seed in new[] { 1, 2, 3 })
        {
            Play.Begin(seed);
            Play.Run("load 2");
            int[,] map = LevelGenerator.levelMap;
            Transform[,] objects = LevelGenerator.GetGOMaze();
            // For each seed, every border cell of the 15 by 15 map is a wall.
            for (int i = 0; i < 15; i++)
                Assert.True(map[i, 0] == 1 && map[i, 14] == 1 && map[0, i] == 1 && map[14, i] == 1);
            // Breadth-first search from (1,1) through every cell that is not a wall, treating
            // blocks as passable.
            HashSet<Vector2> reached = new HashSet<Vector2> { new Vector2(1, 1) };
            Queue<Vector2> open = new Queue<Vector2>(reached);
            while (open.Count > 0)
            {
                Vector2 c = open.Dequeue();
                foreach (Vector2 n in new[] { new Vector2(c.x + 1, c.y), new Vector2(c.x - 1, c.y), new Vector2(c.x, c.y + 1), new Vector2(c.x, c.y - 1) })
                    if (map[(int)n.x, (int)n.y] != 1 && reached.Add(n))
                        open.Enqueue(n);
            }
            for (int x = 0; x < 15; x++)
                for (int z = 0; z < 15; z++)
                {
                    // Every cell with odd x and odd z is free and was reached.
                    if (x % 2 == 1 && z % 2 == 1)
                        Assert.True(map[x, z] == 0 && reached.Contains(new Vector2(x, z)));
                    // Each non-free cell has exactly one object at (x, 1, z), carrying BlowWall
                    // only for a block. Free cells have none, and the Maze children number the
                    // non-free cells.
                    Assert.Equal(map[x, z] != 0, objects[x, z] != null);
                    if (map[x, z] != 0)
                        Assert.True(objects[x, z].position == new Vector3(x, 1, z) && (map[x, z] == 2) == (objects[x, z].GetComponent<BlowWall>() != null));
                }
            Assert.Equal(map.Cast<int>().Count(v => v != 0), Program.Find("Maze").transform.Cast<Transform>().Count());
        }
    }
}
