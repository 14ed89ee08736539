/*
 * Checks the single-player rules: object hashes and the slot layout, layout generation, random
 * object weights, rotated groups, scoring, life, boosters, collisions, best score and game-over
 * rewards. StartRun switches the tutorial off, seeds a best score, boots the game and taps into a
 * run. Other tests call Start and then work on game.objects, game.heroes or the controller
 * singletons directly. Many checks count over 1000 random picks and so assert ranges instead of
 * exact values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SinglePlayerRuleTests : GameTest
{
    /// <summary>
    /// The tutorial is switched off so the run begins at once, and the seeded best score decides
    /// whether the defeat screen is the high-score one.
    /// </summary>
    void StartRun(int bestScore = 0)
    {
        PlayerPrefs.SetInt("enableTutorialKey", 0);
        PlayerPrefs.SetInt("bestScoreKey", bestScore);
        PlayerPrefs.Save();
        Start();
        Tap("SinglePlayerButton");
    }

    [Fact]
    public void ObjectItemHashRoundTripsAndTheLayoutStringKeepsEmptySlots()
    {
        // An item's hash is "letter-index/angleIndex". Here "d" stands for SpeedBoosterDown with
        // index 1 and angle 7.
        ObjectItem built = new ObjectItem("SpeedBoosterDown", 1, 7);
        Assert.Equal("d-1/7", built.Hash());
        Assert.Equal("SpeedBoosterDown 1", built.FullName());
        // Parsing each hash and building it again from type, index and angle must give back the
        // same string.
        foreach (string hash in new[] { "o-11/3", "s-2/0", "u-1/5", "d-1/7", "g-1/4" })
        {
            ObjectItem parsed = new ObjectItem(hash);
            Assert.Equal(hash, new ObjectItem(parsed.type, parsed.index, parsed.angleIndex).Hash());
        }
        Assert.Equal("Obstacle 11", new ObjectItem("o-11/3").FullName());

        Start();
        Objects objects = game.objects;
        // The layout string has one slot per ";"-separated field. Empty fields are kept as they
        // are and return null items.
        objects.hash = ";;o-2/5;;s-1/0;;";
        Assert.Equal(";;o-2/5;;s-1/0;;", objects.hash);
        Assert.Null(objects.GetObjectItem(3));
        Assert.Null(objects.GetObjectItem(6));
        Assert.Equal("Star 1", objects.GetObjectItem(4).FullName());
        // Slot 2 holds o-2/5 and is shown at z = 37, turned 5 × 45° = 225°.
        objects.ShowObject(2);
        Transform shown = objects.GetComponentsInChildren<ObstacleObject>().Single(o => o.name == "Obstacle 2").transform;
        Assert.Equal(37f, shown.position.z);
        Assert.Equal(225f, shown.eulerAngles.z, 3);

        // After Reset, a layout of 25 up-boosters must produce 25 booster objects.
        objects.Reset();
        objects.hash = string.Join(";", Enumerable.Repeat("u-1/0", 25));
        objects.ShowObjectsRange(0, 25);
        Assert.Equal(25, objects.GetComponentsInChildren<SpeedBoosterUpObject>().Length);
    }

    [Fact]
    public void LayoutStartsEmptyFollowsTheTutorialAndLeavesStarsOutOfRaces()
    {
        Start();
        Objects objects = game.objects;
        // A generated layout always begins with five empty slots.
        objects.GenerateHash();
        string[] single = objects.hash.Split(';');
        Assert.All(single.Take(5), Assert.Empty);
        Assert.NotEmpty(single[5]);

        // The tutorial layout begins with a fixed sequence, and slot 38 is filled.
        objects.GenerateHash(true);
        Assert.StartsWith(";;;;;o-6/1;;;;;o-6/0;;;;;;s-2/0;;;;;;u-1/0;;;;;;d-1/0;;;;;;;;;;", objects.hash);
        Assert.NotEmpty(objects.hash.Split(';')[38]);

        // A race layout leaves stars out but still contains obstacles.
        objects.GenerateHash(false, true);
        Assert.DoesNotContain("s-", objects.hash);
        Assert.Contains("o-", objects.hash);
    }

    [Fact]
    public void RuleWeightsAddUpWithDistanceAndRacesNeverPickStars()
    {
        Start();
        // Draws 1000 random picks at a given distance, optionally for a race.
        List<ObjectItem> Picks(int distance, bool race = false) =>
            Enumerable.Range(0, 1000).Select(_ => ObjectsRandomizer.RandomObstacleIn(distance, race)).ToList();
        int Count(List<ObjectItem> picks, string type) => picks.Count(p => p.type == type);

        // At distance 0 only obstacles and stars come up, about half each, and the stars use only
        // indices 1 and 2.
        List<ObjectItem> first = Picks(0);
        Assert.Equal(1000, Count(first, "Obstacle") + Count(first, "Star"));
        Assert.InRange(Count(first, "Obstacle"), 450, 550);
        Assert.Equal(new[] { 1, 2 }, first.Where(p => p.type == "Star").Select(p => p.index).Distinct().OrderBy(i => i));
        // By distance 11 obstacles have grown to about three quarters of the picks.
        Assert.InRange(Count(Picks(11), "Obstacle"), 700, 800);
        // At distance 300 groups and down-boosters appear, all 11 obstacle kinds are used, and all
        // 8 angles occur.
        List<ObjectItem> far = Picks(300);
        Assert.InRange(Count(far, "Group"), 370, 470);
        Assert.InRange(Count(far, "SpeedBoosterDown"), 10, 60);
        Assert.Equal(11, far.Where(p => p.type == "Obstacle").Select(p => p.index).Distinct().Count());
        Assert.Equal(8, far.Select(p => p.angleIndex).Distinct().Count());

        // Races never pick stars or groups.
        List<ObjectItem> race = Picks(0, true);
        Assert.Equal(0, Count(race, "Star") + Count(race, "Group"));
        Assert.InRange(Count(race, "Obstacle"), 664, 764);
    }

    [Fact]
    public void GroupsAreCopiedTurnedByThePicksAngle()
    {
        Start();
        game.objects.GenerateHash();
        // Wrapping the hash in ";" makes every match line up with whole slots, including at the
        // two ends.
        string hash = ";" + game.objects.hash + ";";
        int turned = 0;
        foreach (List<ObjectItem> group in ObjectsGroups.GetObjectsGroups())
        {
            for (int r = 1; r < 8; r++)
            {
                // Each group is turned by r steps of the eight angles, with the angle taken mod 8.
                // Null members become empty slots.
                IEnumerable<string> slots = group.Select(i => i == null ? "" : new ObjectItem(i.type, i.index, (i.angleIndex + r) % 8).Hash());
                if (hash.Contains(";" + string.Join(";", slots) + ";")) turned++;
            }
        }
        Assert.True(turned > 3, turned.ToString());
    }

    [Fact]
    public void ScoreCountsOnePerTwentyUnitsTravelledFromTheStartOfEachRun()
    {
        // After one physics step the score is 1, and a new run starts again from 1.
        StartRun();
        Engine.Step();
        Assert.Equal(1, game.heroes.score);
        Tap("PauseButton");
        Tap("ExitButton");
        Tap("SinglePlayerButton");
        Engine.Step();
        Assert.Equal(1, game.heroes.score);
        for (int i = 0; i < 10; i++)
        {
            player.Wait(0.5f);
            // Score is the distance past the camera offset divided by 20, and the score may run at
            // most one segment ahead.
            int segments = (int)((game.heroes.transform.position.z - game.mainCamera.offset.z) / 20);
            Assert.InRange(game.heroes.score, segments, segments + 1);
        }
        Assert.True(game.heroes.score > 10);
    }

    [Fact]
    public void LifeDrainsWhileAcceleratingIsCappedAndEndsInCrashOrExhaustion()
    {
        StartRun();
        Heroes heroes = game.heroes;
        int dead = 0, exhausted = 0;
        heroes.Dead += () => dead++;
        heroes.DeadExhausted += () => exhausted++;
        player.Wait(1);
        // Life drains while accelerating: 1 − 0.012 × score.
        Assert.Equal(1 - 0.012 * heroes.score, heroes.life, 3);

        // Once almost no life is left, the run ends by exhaustion, not by a crash, acceleration
        // stops, and with a best score of 0 the high-score screen follows.
        heroes.life = 0.01f;
        player.Wait(5);
        Assert.Equal((0, 1), (dead, exhausted));
        Assert.False(heroes.isAccelerating);
        Assert.Equal(AnimationState.DefeatSinglePlayerHighscore, player.AnimState);

        // Life is capped at 1.
        heroes.life = 3;
        Assert.Equal(1f, heroes.life);
        // Together these three writes raise one crash and two more exhaustion events.
        heroes.life = -1;
        heroes.life = 0;
        heroes.life = -0.5f;
        Assert.Equal((1, 3), (dead, exhausted));
    }

    [Fact]
    public void BoostersStackCancelEachOtherAreClampedAndEndOnce()
    {
        StartRun();
        Heroes heroes = game.heroes;
        // Colliders are switched off so nothing the heroes hit can change speed during the test.
        foreach (Hero hero in heroes.heroes) hero.GetComponent<BoxCollider>().enabled = false;
        int upEnded = 0, downEnded = 0;
        heroes.SpeedBosterUpEnded += () => upEnded++;
        heroes.SpeedBosterDownEnded += () => downEnded++;

        // Each up-booster adds 6, so two give 12 and a speed of 56. A third is capped at 15.
        heroes.speed = 50;
        heroes.ApplyBoosterUpSpeed();
        heroes.ApplyBoosterUpSpeed();
        Assert.Equal((56f, 12f), (heroes.speed, heroes.boosterSpeedUp));
        heroes.ApplyBoosterUpSpeed();
        Assert.Equal(15f, heroes.boosterSpeedUp);
        // A down-booster cancels the up-booster, which ends it once, and sets −9 while the speed
        // stays at 56. A second down-booster is capped at −15.
        heroes.ApplyBoosterDownSpeed();
        Assert.Equal((0f, -9f, 56f, 1), (heroes.boosterSpeedUp, heroes.boosterSpeedDown, heroes.speed, upEnded));
        heroes.ApplyBoosterDownSpeed();
        Assert.Equal(-15f, heroes.boosterSpeedDown);

        // The down-booster decays toward 0, from −15 to about −12 after one second, and raises its
        // end event once when it reaches 0.
        player.Wait(1);
        Assert.Equal(-12, heroes.boosterSpeedDown, 1);
        player.Wait(5);
        Assert.Equal((0f, 1), (heroes.boosterSpeedDown, downEnded));
        // A fresh up-booster of 6 falls to about 4 after one second and has ended after three
        // more.
        heroes.ApplyBoosterUpSpeed();
        player.Wait(1);
        Assert.Equal(4, heroes.boosterSpeedUp, 1);
        player.Wait(3);
        Assert.Equal((0f, 2, 1), (heroes.boosterSpeedUp, upEnded, downEnded));
    }

    [Fact]
    public void OnlyTheFirstCollisionOfAFrameCounts()
    {
        StartRun();
        Heroes heroes = game.heroes;
        var star = new CollideHeroesEventArgs<StarObject>(heroes, game.objects.stars[0].GetComponent<StarObject>());
        var obstacle = new CollideHeroesEventArgs<ObstacleObject>(heroes, game.objects.obstacles[0].GetComponent<ObstacleObject>());
        // Within one frame only the first collision counts: one spark is collected, and the
        // repeated star and the obstacle are ignored.
        heroes.OnCollided(star);
        heroes.OnCollided(star);
        heroes.OnCollided(obstacle);
        Assert.Equal(1, AppData.Instance.collectedSparkCount);
        Assert.True(heroes.life > 0);

        // In the next frame the obstacle counts and sets life to −1.
        Engine.Step();
        heroes.OnCollided(obstacle);
        Assert.Equal(-1f, heroes.life);
    }

    [Fact]
    public void BestScoreIsKeptOnlyWhenHigher()
    {
        // A seeded best score of 1000 stays shown after a shorter run.
        StartRun(1000);
        player.Wait(30);
        Assert.Equal(AnimationState.DefeatSinglePlayer, player.AnimState);
        Assert.Contains("SCORE | " + game.heroes.score + " | BEST SCORE | 1000 |", Look());

        // A changed best score that is only in memory is not saved, so the restart reads 1000
        // back.
        AppData.Instance.bestScore = 5;
        Start();
        Assert.Equal(1000, AppData.Instance.bestScore);
    }

    [Fact]
    public void GameOverRewardsOnlyOnce()
    {
        StartRun();
        // The run's collected sparks are added to the balance when the game ends.
        AppData.Instance.collectedSparkCount = 3;
        player.Wait(30);
        Assert.Equal(3, AppData.Instance.sparkCount);
        Assert.Equal(GameplayStatus.SinglePlayerOverHighScore, GameplayController.Instance.status);

        int changes = 0;
        GameplayController.Instance.GameplayStatusChanged += status => changes++;
        // A second GameOver adds no sparks and raises no status change.
        GameplayController.Instance.GameOver(false);
        Assert.Equal((3, 0), (AppData.Instance.sparkCount, changes));
    }
}
