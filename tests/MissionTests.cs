/*
 * End-to-end tests drive one Mission scene through its clock, scoring, kill counting, level
 * completion, pause, tutorial pop-ups, input, weapons and each enemy type. Each test calls
 * StartMission first. It then advances game time with Wait or with scripted Do steps (call, wait,
 * key, axis, move) and reads the results through Text, Find, Get, PlayerPrefs and the scene name.
 * Most waits sit just past the timing being checked, such as 2.1 seconds against a two-second
 * effect.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests : GameTest
{
    /// <summary>
    /// Looked up again on every read rather than cached, so tests that reload the scene still reach
    /// the current controller.
    /// </summary>
    static GamePlayController Play { get { return Object.FindObjectOfType<GamePlayController>(); } }

    static InputControl Player { get { return Get<InputControl>("Player"); } }

    [Fact]
    public void Clock_CountsDownAndTimeOutEndsInMainWithGameOver()
    {
        StartMission(time: 120f);
        Wait(1f);
        // The display reads one second under the remaining time. With 120 seconds and one second
        // elapsed it shows 1:58, not 1:59, and the 90-second case below shows the same offset.
        Assert.Equal("00:1:58", Text("Timer"));
        Assert.Equal(0, PlayerPrefs.GetInt("LevelBonus"));

        // Setting the clock to 1.5 seconds and waiting 2 runs it past zero without waiting out the
        // whole mission.
        Play.time = 1.5f;
        Wait(2f);
        Assert.Equal("Main", Host.SceneName);
        Assert.Equal("GameOver", PlayerPrefs.GetString("GameStatus"));
        Assert.NotNull(Find("GameUp Menu").GetComponent<GameOver>());
    }

    [Fact]
    public void Clock_NoStoredTimeFallsBackToTheFirstLevelAndNinetySeconds()
    {
        // A stored time of zero is treated as missing. The expected result is level 0 with a
        // 90-second clock, which reads 1:28 after one second.
        StartMission(3, time: 0f);
        Wait(1f);
        Assert.Equal(0, Play.level);
        Assert.Equal("00:1:28", Text("Timer"));
    }

    [Fact]
    public void Scoring_ScoreAndBonusAddUpAndAHeadShotShowsForTwoSeconds()
    {
        StartMission();
        // addBonus adds only to the bonus, while addScoreBonus adds to both: score 100 + 100 =
        // 200, bonus 5 + 10 + 10 = 25.
        Do("call Canvas addBonus 5", "call Canvas addScoreBonus 100 10", "call Canvas addScoreBonus 100 10");
        Assert.Equal("200", Text("Score"));
        Assert.Equal(200, PlayerPrefs.GetInt("PlayerGameScore"));
        Assert.Equal(25, PlayerPrefs.GetInt("LevelBonus"));
        // getHitScore replaces the shown score with 7 rather than adding to 200.
        Do("call Canvas getHitScore 7");
        Assert.Equal("7", Text("Score"));

        // The head hit lands at 0 s and the body hit at 1.5 s. The text is still up at 3.0 s and
        // gone by 3.6 s, so the two seconds count from the latest hit.
        Do("call Canvas getHitPoint Head", "wait 1.5", "call Canvas getHitPoint Body", "wait 1.5");
        Assert.NotNull(Find("HitText"));
        Wait(0.6f);
        Assert.Null(Find("HitText"));
    }

    [Fact]
    public void Kills_CountDownAndTheLastOneCompletesTheLevel()
    {
        StartMission();
        // Three targets are live here, so two kills leave one.
        Do("call Enemy damageHit 50", "call Car damageHit 50");
        Assert.Equal("1 Remaining", Text("Progress"));
        Do("call FireHeli ApplyDamage 100");
        Assert.Equal("0 Remaining", Text("Progress"));
        Wait(4.1f);
        Assert.Equal("Main", Host.SceneName);
        Assert.Equal(3, PlayerPrefs.GetInt("S1Primary_LevelComp"));
        Assert.NotNull(Find("GameUp Menu"));
    }

    /// <summary>
    /// Rows are series, level played, stored LevelComp and the expected stored value after winning.
    /// Daily and Support go one above the stored value, but back to 2 at Daily level 5 and Support
    /// level 10. Primary stops at 21, and a stored 6 after playing level 3 is left unchanged.
    /// </summary>
    [Theory]
    [InlineData("Daily", 3, 4, 5)]
    [InlineData("Daily", 5, 6, 2)]
    [InlineData("Support", 9, 10, 11)]
    [InlineData("Support", 10, 11, 2)]
    [InlineData("Primary", 20, 21, 21)]
    [InlineData("Primary", 3, 6, 6)]
    public void LevelComplete_SeriesProgressionAndCaps(string series, int level, int levelComp, int expected)
    {
        StartMission(level, 1, series, levelComp);
        Do("call Enemy damageHit 50");
        Wait(2.1f);
        Assert.Equal(expected, PlayerPrefs.GetInt("S1" + series + "_LevelComp"));
        // Only Daily marks DailyMission as Done, and only Support adds a contract.
        Assert.Equal(series == "Daily" ? "Done" : "", PlayerPrefs.GetString("DailyMission"));
        Assert.Equal(series == "Support" ? 1 : 0, PlayerPrefs.GetInt("GameContracts"));
    }

    [Fact]
    public void PlayerDead_EndsInMainWithGameOverAndADailyMissionNotDone()
    {
        StartMission(1, 3, "Daily");
        Do("call Canvas PlayerDead", "wait 1.1");
        Assert.Equal("Main", Host.SceneName);
        Assert.Equal("NotDone", PlayerPrefs.GetString("DailyMission"));
        Assert.NotNull(Find("GameUp Menu").GetComponent<GameOver>());
    }

    [Fact]
    public void Pause_StopsTheClockResumeRestartsIt()
    {
        StartMission();
        // While paused, timeScale is 0, so the second spent paused leaves the timer at 6:39. After
        // Resume, one second takes it to 6:38.
        Do("call Canvas Hud pause", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("00:6:39", Text("Timer"));
        Do("call PauseMenu Resume", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Find("PauseMenu"));
        Assert.Equal("00:6:38", Text("Timer"));
    }

    [Fact]
    public void Pause_ReplayReloadsTheMissionAndMainGoesHomeWithNoResult()
    {
        StartMission();
        Do("call Canvas Hud pause", "call Canvas pauseButtonsAction replay", "wait 0.1");
        Assert.Equal("Mission", Host.SceneName);
        Assert.Null(Find("PauseMenu"));
        // The replay leaves a positive Timer value stored.
        Assert.True(PlayerPrefs.GetFloat("Timer") > 0f);

        Do("call Canvas Hud pause", "call Canvas pauseButtonsAction main", "wait 0.1");
        Assert.Equal("Main", Host.SceneName);
        // Going to Main from the pause menu restores timeScale from 0 to 1, records NONE instead
        // of a result and opens no end-of-game menu.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("NONE", PlayerPrefs.GetString("GameStatus"));
        Assert.Null(Find("GameUp Menu"));
    }

    [Fact]
    public void Tutorial_ArrivalAfterAKillShowsTheMp5StepUntilTheSwitch()
    {
        StartMission();
        // Arriving at Point1 before any kill shows nothing. The MP5 step needs a kill and arrival
        // at Point2.
        Do("call Player SetPlayerDest Point1", "wait 4");
        Assert.Null(Find("IntroPopUp"));
        Do("call Enemy damageHit 50", "call Player SetPlayerDest Point2", "wait 4");
        Assert.Equal("MP5", Text("IntroTitle"));
        Assert.NotNull(Find("IntroHud1"));
        Assert.Equal(0f, Time.timeScale);

        Do("call Canvas Level1SwitchWeapon", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        // The switch acts as a short press of weapon two, set now and cleared within a second.
        Assert.True(Player.selectWeap2Press);
        Assert.Null(Find("IntroPopUp"));
        Wait(1f);
        Assert.False(Player.selectWeap2Press);
    }

    [Fact]
    public void Tutorial_TwoArgumentMessageClosesAfterTwoSeconds()
    {
        StartMission();
        // The quoted second argument becomes the message text. The pop-up is checked just before
        // and just after two seconds.
        Do("call Canvas ShowMessage Grenade \"Throw it\"", "wait 1.9");
        Assert.Equal("Throw it", Text("IntroMessage"));
        Do("wait 0.2");
        Assert.Null(Find("IntroPopUp"));
        Assert.NotNull(Find("HUD"));
    }

    [Fact]
    public void Input_OwnedGunsWalkingAxesFireZoomProneCrouchAndWeapons()
    {
        StartMission(1);
        // At level 1 five guns are owned in this order, and the next one after the starting gun is
        // MP5.
        Assert.Equal(new[] { "M1911", "MP5", "M4", "Shotgun", "Sniper" }, Player.Sniper.Select(g => g.name));
        Assert.Equal("MP5", Player.GetNextGunNumber());

        Do("call Player SetPlayerDest Point1", "wait 1");
        // Walking to a point drives the forward axis above 3 instead of moving the player
        // directly.
        Assert.True(Player.moveYButton > 3f);
        Do("wait 3");
        Assert.InRange(Find("Player").transform.position.z, 9f, 10f);

        Do("axis \"Mouse X\" 0.5", "wait 0.02");
        Assert.Equal(0.5f, Player.lookX);
        // Fire acts for a single frame: hold and press are true after 0.02 s, and hold is false
        // after another 0.02 s.
        Host.Press("Fire");
        Wait(0.02f);
        Assert.True(Player.fireHold && Player.firePress);
        Wait(0.02f);
        Assert.False(Player.fireHold);

        Do("call Player Zooming", "call Player Prone", "call Player CrouchAction", "call Player ChangeWeapon 3");
        Assert.True(Player.zoomHold && Player.proneHold && Player.crouchHold && Player.selectWeap3Press);
        // A second CrouchAction after 0.6 s clears both prone and crouch.
        Do("wait 0.6", "call Player CrouchAction");
        Assert.False(Player.proneHold || Player.crouchHold);
    }

    [Fact]
    public void Weapons_OnlyLevelsZeroOneThreeFourFiveDropTheRpgAndNextGunWraps()
    {
        StartMission(3);
        InputControl input = Player;
        for (int level = 0; level < 10; level++)
        {
            // Refilled from Guns on each pass, so each level is checked against the full set and
            // not the list a previous level left.
            input.Sniper = input.Guns.ToList();
            input.SetWeaponWithLevel(level);
            // For levels 0 to 9, RPG stays only at 2 and at 6 to 9.
            Assert.Equal(level == 2 || level > 5, input.Sniper.Any(g => g.name == "RPG"));
        }
        // From the last index the next gun wraps to index 0, which is M1911.
        input.activeGunIndex = input.Sniper.Count - 1;
        Assert.Equal("M1911", input.GetNextGunNumber());
        Assert.Equal(0, input.activeGunIndex);
    }

    [Fact]
    public void Enemy_WalksItsWaypointsTakesDamageDiesOnceAndGoes()
    {
        StartMission();
        EnemyAIController enemy = Get<EnemyAIController>("Enemy");
        // The enemy starts heading for waypoint 1 and has moved on to index 2 by 2.5 s.
        Assert.Equal(1, enemy.currentIndex);
        Wait(2.5f);
        Assert.Equal(2, enemy.currentIndex);
        Assert.True(Get<Animator>("Enemy").parameters["Walk"]);

        Do("call Enemy damageHit 20");
        // Fill is remaining health over the maximum: 20 damage leaving 0.6 means 1 - 20/50.
        Assert.Equal(0.6f, Get<Image>("EnemyHealth").fillAmount, 3);
        Assert.True(Get<Animator>("Enemy").parameters["HitTrg"]);
        // After 20 + 40 the enemy is dead, so the last 40 hits a dead enemy, yet Progress drops by
        // one only.
        Do("call Enemy damageHit 40", "call Enemy damageHit 40");
        Assert.Equal("2 Remaining", Text("Progress"));
        Assert.True(Get<Animator>("Enemy").parameters["Death"]);
        Vector3 fallen = Find("Enemy").transform.position;
        // The body holds its position and waypoint index for 2.9 s and is gone by 3.1 s.
        Wait(2.9f);
        Assert.Equal(fallen, Find("Enemy").transform.position);
        Assert.Equal(2, enemy.currentIndex);
        Wait(0.2f);
        Assert.Null(Find("Enemy"));
    }

    [Fact]
    public void Enemy_WrapsToTheFirstWaypointAfterTheLast()
    {
        StartMission();
        Wait(5.5f);
        // By 5.5 s the index has wrapped from the last waypoint back to 0.
        Assert.Equal(0, Get<EnemyAIController>("Enemy").currentIndex);
    }

    [Fact]
    public void Car_DrivesItsPathGrenadeHintAndDestroyedOnce()
    {
        StartMission();
        // MoveCar starts the drive. After 3 s the car is heading for point 1 and is beyond z 35.
        Do("call Car MoveCar", "wait 3");
        Assert.Equal(1, Get<CarMoveAndDestory>("Car").currentPoint);
        Assert.True(Find("Car").transform.position.z > 35f);

        // A hit that leaves the car alive shows the grenade hint.
        Do("call Car damageHit 10");
        Assert.Equal("Use Grenade and destroy Enemy car ", Text("IntroMessage"));
        Do("call Car damageHit 40", "call Car damageHit 40");
        Assert.Equal("2 Remaining", Text("Progress"));
        // When destroyed, the car's agent is switched off and its rigidbody moves at 5 on x. The
        // extra hit after that adds no second kill.
        Assert.False(Get<UnityEngine.AI.NavMeshAgent>("Car").enabled);
        Assert.Equal(5f, Get<Rigidbody>("Car").velocity.x);
        Assert.NotNull(Find("CarExplosion(Clone)"));
        Wait(2.1f);
        Assert.Null(Find("Car"));
    }

    [Fact]
    public void Car_RightControlBlowsItUpAsAKill()
    {
        StartMission();
        // RightControl destroys the car by key and counts it as a kill.
        Do("key RightControl", "wait 2.1");
        Assert.Null(Find("Car"));
        Assert.Equal("2 Remaining", Text("Progress"));
    }

    [Fact]
    public void Helicopters_FlyWaitFireDropDiversShowDamageAndFall()
    {
        StartMission();
        // Every stop time on the path lies between 1 and 5 seconds.
        Assert.True(Get<hoMove>("FireHeli").StopAtPoint.All(s => s >= 1f && s <= 5f));
        Wait(2f);
        Assert.NotNull(Find("FireHeliBullet(Clone)"));

        Wait(6f);
        // No diver is out at 8 s. By 11.5 s one is heading for (-20, 0, 20) while the Destroy Heli
        // step shows.
        Assert.Null(Find("Commando"));
        Wait(3.5f);
        Assert.Equal(new Vector3(-20, 0, 20), Get<UnityEngine.AI.NavMeshAgent>("Commando").destination);
        Assert.Equal("Destroy Heli", Text("IntroTitle"));

        Do("call FireHeli ApplyDamage 60");
        // 60 damage leaves 0.4 of the bar, that is 1 - 60/100. The frame is hidden again within
        // 5.1 s.
        Assert.Equal(0.4f, Get<Image>("FireHeliPowerBar").fillAmount, 3);
        Wait(5.1f);
        Assert.Null(Find("FireHeliPowerFrame"));

        Do("call FireHeli ApplyDamage 50", "call DropHeli ApplyDamage 100");
        Assert.Equal("1 Remaining", Text("Progress"));
        // The destroyed helicopter becomes non-kinematic and falls under physics, below y 20
        // within a second and gone after 3.1 s.
        Assert.False(Get<Rigidbody>("FireHeli").isKinematic);
        Wait(1f);
        Assert.True(Find("FireHeli").transform.position.y < 20f);
        Wait(2.1f);
        Assert.Null(Find("FireHeli"));
    }

    [Fact]
    public void Helicopters_NoneTypeIgnoresDamageAndNoDropPointsHoldTheDiver()
    {
        StartMission();
        HeliAIController heli = Get<HeliAIController>("DropHeli");
        // With type None, 100 damage leaves engine power at 100.
        heli.heliDestroyType = HeliAIController.HeliDestroyType.None;
        Do("call DropHeli ApplyDamage 100", "key PageDown");
        Assert.Equal(100f, heli.engine.currentPower);
        Assert.Null(Find("Commando"));

        GameObject spare = new GameObject("Spare"), group = new GameObject("Group");
        spare.SetActive(false);
        group.SetActive(false);
        // A spare diver with no blocked drop points is put first, and the original, now also
        // unblocked, second. One PageDown is expected to show Commando, keep Spare hidden and
        // leave currentSkyDiver at 1.
        heli.skyDivers = new[] { new HeliAIController.SkyDivers { CommandoEnmey = spare, LeveLEnemiesGroup = group, hoMoveNotDropPoint = new int[0] }, heli.skyDivers[0] };
        heli.skyDivers[1].hoMoveNotDropPoint = new int[0];
        heli.totalSkyDivers = 2;
        Do("key PageDown", "wait 0.1");
        Assert.NotNull(Find("Commando"));
        Assert.Null(Find("Spare"));
        Assert.Equal(1, heli.currentSkyDiver);
    }

    [Fact]
    public void Door_SwingsOpenWhenThePlayerEntersAndBackWhenItLeaves()
    {
        StartMission();
        Transform leaf = Find("DoorLeaf").transform;
        Quaternion start = leaf.localRotation;
        // Entering at z 15 swings the leaf to 90 degrees. Leaving at z 30 returns it to its exact
        // starting rotation.
        Do("move Player 0 0 15", "wait 1.2");
        Assert.Equal(90f, leaf.localEulerAngles.y, 1);
        Do("move Player 0 0 30", "wait 1.2");
        Assert.Equal(start, leaf.localRotation);

        // A pair of doors swings at the speed of one.
        GameObject pair = new GameObject("Pair");
        pair.transform.position = new Vector3(0, 0, 40);
        pair.AddComponent<BoxCollider>().isTrigger = true;
        AutomaticDoorSystem system = pair.AddComponent<AutomaticDoorSystem>();
        system.doors = new[] { "Left", "Right" }.Select(n => new AutomaticDoorSystem.Door { Name = n + "Hinge", rotation = AutomaticDoorSystem.Rotation.Y, door = new GameObject(n).transform }).ToArray();
        system.tags = new[] { "Player" };
        // The first wait lets the new door system start before the player steps into its trigger.
        Do("wait 0.1", "move Player 0 0 40", "wait 0.2");
        // After 0.2 s the left door is part way open, and both doors share one rotation.
        Assert.InRange(Find("Left").transform.localEulerAngles.y, 30f, 75f);
        Assert.Equal(Find("Left").transform.localRotation, Find("Right").transform.localRotation);
    }

    [Fact]
    public void BulletCam_SlowsOnATargetExplodesAndRestoresTime()
    {
        StartMission();
        Do("wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Do("move Target 100 1 6", "wait 0.1");
        // Moving Target to (100, 1, 6) drops timeScale to 0.05, and within 2 s it is back above
        // 0.5.
        Assert.Equal(0.05f, Time.timeScale);
        Wait(2f);
        Assert.True(Time.timeScale > 0.5f);
        Wait(2f);
        Assert.NotNull(Find("Explosion"));
        // By 4 s the explosion exists and the camera has no parent. 8 s later the bullet is gone
        // and timeScale is 1.
        Assert.Null(Find("BulletCam").transform.parent);
        Wait(8f);
        Assert.Null(Find("Bullet"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Ragdoll_LosesItsColliderAfterASecondAndGoesAfterFive()
    {
        StartMission();
        Wait(1.1f);
        // The BoxCollider is expected gone by 1.1 s and the whole ragdoll by 5.1 s.
        Assert.Null(Get<BoxCollider>("Ragdoll"));
        Wait(4f);
        Assert.Null(Find("Ragdoll"));
    }
}
