/*
 * Tests Level1 with xUnit, driving it the way the console host does. Each test's constructor
 * resets the engine's shared statics, reloads the scene and runs 0.1 s of frames. Tests then tap
 * methods through SendMessage, fake triggers and collisions, set stick axes and keys, run frames,
 * and check fields, animator parameters and logged lines. Console output goes to a StringWriter so
 * Count can check how often a line was logged. Time scale, audio pause, input and the scene list
 * are static and shared, so parallel test runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of ../shared/JOBS.md, then the rules the jobs rest on, each on Level1 freshly loaded by the
/// start's builder and driven as the start drives it: frames, taps and animation events, contacts, stick and keys.
/// </summary>
public class Level1Tests
{
    /// <summary>
    /// Every Debug.Log line since this test's constructor ran lands here.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    readonly GameManager manager;
    readonly PlayerScript player;
    readonly Animator heroAnim;
    readonly EnemyScript enemy1, enemy2;

    public Level1Tests()
    {
        Console.SetOut(log);
        // LoadScene keeps timeScale and AudioListener.pause, so a win or slow-motion test would
        // otherwise leave them changed for the next test.
        Time.timeScale = 1f;
        AudioListener.pause = false;
        Input.held.Clear();
        ETCInput.axes.Clear();
        Level1.Register();
        SceneManager.LoadScene("Level1");
        // Five frames, so every behaviour has had its Start before a test begins and the test's
        // clock is already 0.1 s in.
        Run(0.1f);
        manager = Find("GameManager").GetComponent<GameManager>();
        player = Find("Player").GetComponent<PlayerScript>();
        heroAnim = player.GetComponent<Animator>();
        enemy1 = Find("Enemy1").GetComponent<EnemyScript>();
        enemy2 = Find("Enemy2").GetComponent<EnemyScript>();
    }

    static void Run(float seconds)
    {
        // The seconds are rounded to whole 0.02 s frames: 0.52f gives 26 frames and 1.22f gives
        // 61.
        for (int frames = (int)Math.Round(seconds / 0.02f); frames > 0; frames--) PlayerLoop.RunFrame(0.02f);
    }

    /// <summary>
    /// Returns null when there is no match, which lets tests assert that a destroyed clone is gone.
    /// </summary>
    static GameObject Find(string name) => PlayerLoop.objects.FirstOrDefault(o => o.name == name);
    static void Call(string name, string method, object value = null) => Find(name).SendMessage(method, value);
    static void Trigger(string name, string other) => Find(name).SendMessage("OnTriggerEnter", Find(other).GetComponent<Collider>());
    /// <summary>
    /// The Collision carries no collider, only the other object.
    /// </summary>
    static void Collide(string name, string other) => Find(name).SendMessage("OnCollisionEnter", new Collision { gameObject = Find(other) });
    /// <summary>
    /// Counts whole trimmed lines, so "Punch" does not match a longer line that contains it.
    /// </summary>
    int Count(string line) => log.ToString().Split('\n').Count(l => l.Trim() == line);
    static bool[] Active(params GameObject[] objects) => objects.Select(o => o.activeSelf).ToArray();

    static void AssertVelocity(float y, float z, Component body)
    {
        // Compared to three decimal places.
        Assert.Equal(y, body.GetComponent<Rigidbody>().velocity.y, 3);
        Assert.Equal(z, body.GetComponent<Rigidbody>().velocity.z, 3);
    }

    static void AssertKilled(EnemyScript enemy)
    {
        // A kill must show all four signs: the death flag, the Death parameter, the icon gone from
        // the minimap and Surrender hidden.
        Assert.True(enemy.death);
        Assert.True(enemy.anim.GetBool("Death"));
        Assert.False(enemy.GetComponent<bl_MiniMapItem>().onMap);
        Assert.False(enemy.Surrender.activeSelf);
    }

    [Fact]
    public void Countdown_ShowsLastFramesTimeThenFailsOnceTime2IsBelowZeroAndStops()
    {
        Run(1f);
        // 0.1 s in the constructor plus 1 s makes 1.1 s elapsed; 120 − 1.1 = 118.9 s left, shown
        // as 1:58.
        Assert.Equal("1:58", manager.timerLabel.text);
        Run(119f);
        // At 120.1 s elapsed the level has not failed yet; it must fail by 121.1 s.
        Assert.False(manager.islevelfailed);
        Assert.False(manager.youLose.activeSelf);
        Run(1f);
        Assert.True(manager.islevelfailed);
        Assert.Equal(new[] { true, false, false }, Active(manager.youLose, manager.Controls, manager.controls2));
        Assert.True(AudioListener.pause);
        Assert.Equal(0f, Time.timeScale);
        float stopped = manager.time;
        // timeScale 0 makes deltaTime 0, so the countdown must not move.
        Run(1f);
        Assert.Equal(stopped, manager.time);
    }

    [Fact]
    public void Win_ComesThreeSecondsAfterTheLastSurrenderGoes()
    {
        Trigger("Enemy1", "Iron_Man:RightHand");
        Run(4f);
        Assert.Equal(1, manager.enemyCount);
        Assert.False(manager.youWin.activeSelf);
        Trigger("Enemy2", "Iron_Man:RightFoot");
        // Enemy2 is kicked about 4.1 s in; no win may show 2.9 s later, but one must show by 3.1
        // s.
        Run(2.9f);
        Assert.Equal(0, manager.enemyCount);
        Assert.False(manager.youWin.activeSelf);
        Run(0.2f);
        Assert.True(manager.youWin.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void RestartGame_AfterADefeatLoadsLevel1AfreshAndRunning()
    {
        Trigger("Enemy1", "Iron_Man:RightHand");
        // Setting the time to zero forces the defeat on the next frames.
        manager.time = 0f;
        Run(1.1f);
        Assert.True(manager.islevelfailed);
        Call("GameManager", "RestartGame");
        GameManager restarted = Find("GameManager").GetComponent<GameManager>();
        // The reload must create new objects, not reuse the old ones.
        Assert.NotSame(manager, restarted);
        Assert.False(Find("Enemy1").GetComponent<EnemyScript>().death);
        Assert.True(Find("Enemy1.Surrender").activeSelf);
        Run(1.1f);
        Assert.Equal("1:58", restarted.timerLabel.text);
        // LoadScene keeps timeScale, so the restart itself has to set it back to running and
        // unpause the audio.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void RageFull_ShowsTheFetchedAdAndFillsTheSliderEvenWithNoAdLeft()
    {
        // The scene's start fetches exactly one ad.
        Assert.Equal(1, Count("Heyzap: incentivized ad fetched"));
        Call("GameManager", "rageFull");
        Assert.Equal(100f, manager.rageSlider.value);
        manager.rageSlider.value = 0f;
        Call("GameManager", "rageFull");
        Assert.Equal(100f, manager.rageSlider.value);
        // The second rageFull finds no ad left, so Show logs nothing, yet the slider must still
        // fill.
        Assert.Equal(1, Count("Heyzap: incentivized ad shown"));
    }

    [Fact]
    public void FlyFunction_SwitchesFlightOnAndOff()
    {
        GameObject[] buttons = { manager.MagicDetectButton1, manager.MagicDetectButton2, manager.MagicDetectButton3, manager.MagicDetectButton4,
            manager.WeaponChangeButton, manager.Jump, manager.Punch, manager.Kick, manager.spinnerButton, manager.flyUp, manager.flyDown };
        Call("GameManager", "flyFunction");
        // Flying hides every action button and shows only the up and down buttons.
        Assert.Equal(new[] { false, false, false, false, false, false, false, false, false, true, true }, Active(buttons));
        Assert.True(player.flying);
        Assert.True(heroAnim.GetBool("Fly"));
        Assert.True(manager.post.vignette.enabled);
        Call("GameManager", "flyFunction");
        // Landing brings back MagicDetectButton2, WeaponChangeButton, Jump, Punch and Kick, but
        // not the other three magic buttons or the spinner button.
        Assert.Equal(new[] { false, true, false, false, true, true, true, true, false, false, false }, Active(buttons));
        Assert.False(player.flying);
        Assert.False(heroAnim.GetBool("Fly"));
        Assert.False(manager.post.vignette.enabled);
    }

    [Fact]
    public void ChartboostAd_ShowsAnInterstitialAtDefaultWhenItStarts()
    {
        Assert.Equal(1, Count("Chartboost: interstitial shown at Default"));
    }

    [Fact]
    public void ScriptCheck_EnablesPlayerScriptOnTheNextFrame()
    {
        player.enabled = false;
        // Live skips the disabled PlayerScript, but ScriptCheck on the same object still gets its
        // Update.
        Run(0.02f);
        Assert.True(player.enabled);
    }

    [Fact]
    public void Idle_DancesPastSevenSecondsUntilStickInputOrAnActionState()
    {
        Assert.Equal("15", player.spinnerText.text);
        // 0.1 + 6.8 = 6.9 s idle is too early to dance; 7.1 s is past seven seconds.
        Run(6.8f);
        Assert.False(heroAnim.GetBool("Dance"));
        Run(0.2f);
        Assert.True(heroAnim.GetBool("Dance"));
        ETCInput.axes["Vertical"] = 1f;
        Run(0.04f);
        Assert.False(heroAnim.GetBool("Dance"));
        // Two frames of stick input must restart the idle timer, leaving at most about 0.04 s on
        // it.
        Assert.True(player.timer < 0.05f);
        foreach (HulkAnimationStates state in new[] { HulkAnimationStates.Punch, HulkAnimationStates.Kick, HulkAnimationStates.Jump, HulkAnimationStates.Gothit })
        {
            ETCInput.axes["Vertical"] = 0f;
            player.currentState = state;
            player.timer = 10f;
            heroAnim.SetBool("Dance", true);
            // One frame in any action state must zero the timer and stop the dance.
            Run(0.02f);
            Assert.Equal(0f, player.timer);
            Assert.False(heroAnim.GetBool("Dance"));
        }
    }

    [Fact]
    public void KeyX_PunchesOnEveryFrameItIsHeld()
    {
        Input.held.Add("x");
        // 0.06 s is three frames with x held, and each frame must log one "Punch"; the three
        // frames after release log none.
        Run(0.06f);
        Input.held.Remove("x");
        Run(0.06f);
        Assert.Equal(3, Count("Punch"));
        Assert.True(heroAnim.GetBool("Punch"));
    }

    [Fact]
    public void Stick_RunsAndTurnsOnTheGroundAndJumpsOffIt()
    {
        ETCInput.axes["Vertical"] = 1f;
        Run(0.02f);
        Assert.Equal(new[] { true, false, false }, new[] { heroAnim.GetBool("Run"), heroAnim.GetBool("TurnRight"), heroAnim.GetBool("TurnLeft") });
        ETCInput.axes["Vertical"] = 0f;
        ETCInput.axes["Horizontal"] = 1f;
        Run(0.02f);
        Assert.True(heroAnim.GetBool("TurnRight"));
        ETCInput.axes["Horizontal"] = -1f;
        Run(0.02f);
        Assert.True(heroAnim.GetBool("TurnLeft"));
        ETCInput.axes["Horizontal"] = 0f;
        Run(0.02f);
        Assert.Equal(new[] { false, false, false }, new[] { heroAnim.GetBool("Run"), heroAnim.GetBool("TurnRight"), heroAnim.GetBool("TurnLeft") });
        // Leaving the ground must start the jump and show the fly button; landing must undo both.
        player.cc.isGrounded = false;
        Run(0.02f);
        Assert.True(heroAnim.GetBool("Jump"));
        Assert.True(manager.flyButton.activeSelf);
        player.cc.isGrounded = true;
        Run(0.02f);
        Assert.False(heroAnim.GetBool("Jump"));
        Assert.False(manager.flyButton.activeSelf);
    }

    [Fact]
    public void PunchAndKick_PlayAndArmTheirBoneColliderForAWhile()
    {
        Collider hand = Find("Iron_Man:RightHand").GetComponent<SphereCollider>();
        Collider foot = Find("Iron_Man:RightFoot").GetComponent<SphereCollider>();
        Call("Player", "Punch");
        Assert.Equal("cross_punch", heroAnim.state);
        Run(1f);
        // The second tap comes 1 s after the first.
        Call("Player", "Punch");
        Assert.True(hand.enabled);
        Run(0.3f);
        // The hand collider must be armed on the tap and off again 0.3 s later.
        Assert.False(hand.enabled);
        Call("Player", "Kick");
        Assert.Equal("kicking", heroAnim.state);
        Run(1.3f);
        // The kick's foot collider must still be armed 1.3 s after the tap and off by 1.5 s.
        Assert.True(foot.enabled);
        Run(0.2f);
        Assert.False(foot.enabled);
    }

    [Fact]
    public void MagicEffectPanel_ShowsTheChosenButtonAndClosesForAnyValue()
    {
        GameObject[] buttons = { player.EffectBtn1, player.EffectBtn2, player.EffectBtn3, player.EffectBtn4 };
        Call("Player", "EffectPanelTurnOn");
        Assert.True(player.EffectPanel.activeSelf);
        Call("Player", "ChangeMagicEffect", 3);
        Assert.Equal(new[] { false, false, true, false }, Active(buttons));
        Assert.False(player.EffectPanel.activeSelf);
        Call("Player", "EffectPanelTurnOn");
        // 7 has no button of its own, so the buttons must stay as they were while the panel still
        // closes.
        Call("Player", "ChangeMagicEffect", 7);
        Assert.Equal(new[] { false, false, true, false }, Active(buttons));
        Assert.False(player.EffectPanel.activeSelf);
    }

    [Fact]
    public void MagicAttacks_PlayAndShowTheirEffectAtOnceOrAfterTheirDelay()
    {
        Call("Player", "MajicEffect1", 1);
        Assert.Equal("Attack1", heroAnim.state);
        Assert.False(player.Effect1.activeSelf);
        Run(0.52f);
        // 26 frames, 0.52 s, must be enough for Effect1 to appear.
        Assert.True(player.Effect1.activeSelf);
        Call("Player", "MajicEffect1", 4);
        Run(1.22f);
        // Effect10 must be shown 1.22 s after index 4 and hidden again within a further 1.6 s.
        Assert.True(player.Effect10.activeSelf);
        Run(1.6f);
        Assert.False(player.Effect10.activeSelf);
        Call("Player", "MajicEffect1", 16);
        Assert.Equal("Attack6", heroAnim.state);
        // Index 16 must play Attack6 and show Effect7 at once, with no delay.
        Assert.True(player.Effect7.activeSelf);
    }

    [Fact]
    public void MagicAttacks_DoNothingForAnIndexWithNoBranchOrWhileTheirEffectIsShown()
    {
        Call("Player", "MajicEffect1", 13);
        // Index 13 has no branch, so no state is played at all.
        Assert.Null(heroAnim.state);
        Call("Player", "MajicEffect1", 7);
        Assert.True(player.Effect13.activeSelf);
        heroAnim.state = null;
        // The state is cleared by hand, so a null state afterwards proves the second tap played
        // nothing while Effect13 was still shown.
        Call("Player", "MajicEffect1", 7);
        Assert.Null(heroAnim.state);
        Run(4.52f);
        Assert.False(player.Effect13.activeSelf);
    }

    [Fact]
    public void HeroHits_CostHealthAndKeepDefeatingBelowZero()
    {
        Trigger("Player", "Enemy1.Punch");
        Assert.Equal("Hitimpact", heroAnim.state);
        // An enemy punch costs 5 health: 100 becomes 95.
        Assert.Equal(95f, player.healthSlider.value);
        Collide("Player", "Enemy1.bullet");
        Assert.Equal(90, player.currentHealth);
        // The second argument is left at its default.
        player.takeDamage(90, default);
        Assert.Equal(0, player.currentHealth);
        Assert.True(heroAnim.GetBool("Death"));
        Assert.Equal(new[] { false, true }, Active(manager.Controls, manager.youLose));
        Trigger("Player", "Enemy1.Punch");
        // Hits keep costing health after death: 0 − 5 = −5.
        Assert.Equal(-5f, player.healthSlider.value);
    }

    [Fact]
    public void JumpButton_JumpsAndHidesPunchAndKick()
    {
        Call("Player", "Jump");
        Assert.True(heroAnim.GetBool("Jump"));
        Assert.Equal(new[] { false, false }, Active(player.punchButton, player.kickButton));
    }

    [Fact]
    public void Throw_LaunchesThreeSpinnersAndSlowsTimeOnATargetInReach()
    {
        Call("Player", "animate");
        Assert.True(heroAnim.GetBool("Throw"));
        Call("Player", "Throw");
        // Each throw uses one of the 15 spinners the player starts with.
        Assert.Equal(14f, player.spinnerNumber);
        foreach (string spinner in new[] { "spinner", "spinner2", "spinner3" })
            AssertVelocity(0f, 2f, Find("Player." + spinner + "(Clone)").transform);
        GameObject cameraX = Find("CameraX");
        Assert.True(cameraX.activeSelf && cameraX.GetComponent<Camera>().enabled);
        Assert.False(Find("MainCamera").activeSelf);
        // Enemy1 is in reach, so the throw must switch to CameraX and slow time to 0.2.
        Assert.Equal(0.2f, Time.timeScale);
    }

    [Fact]
    public void Throw_NeedsASpinnerLeftAndSwitchesNoCameraWithoutATargetInReach()
    {
        player.spinnerNumber = 0;
        Call("Player", "animate");
        Assert.False(heroAnim.GetBool("Throw"));
        // With Enemy1 hidden, Physics.Raycast skips it and Enemy2 is left; the test expects Enemy2
        // to be out of reach.
        enemy1.gameObject.SetActive(false);
        Call("Player", "Throw");
        Assert.False(Find("CameraX").GetComponent<Camera>().enabled);
        Assert.True(Find("MainCamera").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AnimationEvents_SwitchCollidersPlayParticlesBreakTheGroundAndPushDown()
    {
        Collider hand = player.punch.GetComponent<Collider>(), foot = player.kick.GetComponent<Collider>();
        Call("Player", "CollisionOn");
        Call("Player", "CollisionOnK");
        Assert.True(hand.enabled && foot.enabled);
        Call("Player", "CollisionOff");
        Call("Player", "CollisionOffK");
        Assert.False(hand.enabled || foot.enabled);
        Call("Player", "particlePlay");
        Assert.True(player.par1.isPlaying && player.par2.isPlaying && player.par3.isPlaying);
        player.par1.Stop();
        Call("Player", "particlePlay2");
        // particlePlay2 must restart par1 after it was stopped.
        Assert.True(player.par1.isPlaying);
        player.transform.position = new Vector3(1, 0, 2);
        Call("Player", "ground");
        Assert.Equal(player.transform.position, Find("Player.groundBreak(Clone)").transform.position);
        Run(4.9f);
        Assert.NotNull(Find("Player.groundBreak(Clone)"));
        Run(0.2f);
        // The ground-break clone must outlive 4.9 s and be gone by 5.1 s, when its delayed Destroy
        // comes due.
        Assert.Null(Find("Player.groundBreak(Clone)"));
        Call("Player", "waitG");
        Assert.False(player.groundBreak.activeSelf);
        Call("Player", "downForce");
        // downForce must leave a y velocity of −2.
        AssertVelocity(-2f, 0f, player);
    }

    [Fact]
    public void SpinnerKill_SwitchesToTheKillCameraOnceForTwoGameSecondsOfSlowMotion()
    {
        Call("Player", "Throw");
        Collide("Enemy1", "Player.spinner(Clone)");
        AssertKilled(enemy1);
        AssertVelocity(2f, 2f, enemy1);
        GameObject cameraX = Find("CameraX");
        Assert.False(cameraX.activeSelf || cameraX.GetComponent<Camera>().enabled);
        Assert.Equal(new[] { true, false }, Active(enemy1.Camerax, enemy1.Cube));
        // At timeScale 0.4 each 0.02 s frame adds 0.008 game seconds, so 2 game seconds take 250
        // frames, or 5 real seconds.
        Assert.Equal(0.4f, Time.timeScale);
        Collide("Enemy1", "Player.spinner2(Clone)");
        // A second spinner must not push the dead enemy again.
        AssertVelocity(2f, 2f, enemy1);
        Run(4.9f);
        // After 4.9 real seconds only 1.96 game seconds have passed, so time must still be slow;
        // after 5.1 s the main camera and normal speed must be back.
        Assert.Equal(0.4f, Time.timeScale);
        Run(0.2f);
        Assert.Equal(new[] { false, true }, Active(enemy1.Camerax, Find("MainCamera")));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Melee_PunchAndKickKillOutrightAndShowTheMainCamera2SecondsLater()
    {
        Find("MainCamera").SetActive(false);
        Trigger("Enemy1", "Iron_Man:RightHand");
        Trigger("Enemy2", "Iron_Man:RightFoot");
        AssertKilled(enemy1);
        AssertKilled(enemy2);
        AssertVelocity(2f, 2f, enemy1);
        // A punch must throw the enemy up and back (y 2, z 2), and a kick only back (z 2).
        AssertVelocity(0f, 2f, enemy2);
        Assert.True(Find("CameraX").activeSelf);
        Run(1.9f);
        // The main camera must stay hidden at 1.9 s and be back by 2.1 s.
        Assert.False(Find("MainCamera").activeSelf);
        Run(0.2f);
        Assert.True(Find("MainCamera").activeSelf);
    }

    [Fact]
    public void HeroHits_OnAnEnemyCost10AndTheTwentiethKills()
    {
        for (int hit = 1; hit < 20; hit++) Trigger("Enemy1", hit % 2 == 0 ? "HumanHand" : "HumanFoot");
        Assert.Equal("GotHit", enemy1.anim.state);
        // Each human hit costs 10, so 19 hits leave 10 and the twentieth kills; the enemy starts
        // with 200.
        Assert.Equal(10f, enemy1.EnemyHealth);
        Assert.False(enemy1.death);
        Trigger("Enemy1", "HumanHand");
        AssertKilled(enemy1);
        AssertVelocity(0f, 2f, enemy1);
        enemy1.anim.state = null;
        Trigger("Enemy1", "HumanFoot");
        Assert.Equal(0f, enemy1.EnemyHealth);
        // A hit after death must neither lower health below 0 nor play GotHit.
        Assert.Null(enemy1.anim.state);
    }

    [Fact]
    public void MagicDeath_KillsOnce()
    {
        Call("Enemy1", "MagicDeath");
        Call("Enemy1", "MagicDeath");
        AssertKilled(enemy1);
        AssertVelocity(2f, 2f, enemy1);
        // The second MagicDeath must log nothing, so "eFFECT" appears once.
        Assert.Equal(1, Count("eFFECT"));
    }

    [Fact]
    public void EnemyAttack_SwitchesItsPunchCollider()
    {
        Collider fist = enemy1.Punch.GetComponent<Collider>();
        Call("Enemy1", "EnemyAttack");
        Assert.True(fist.enabled);
        Call("Enemy1", "EnemyAttackOff");
        Assert.False(fist.enabled);
    }

    [Fact]
    public void EnemyGun_FiresABulletAndFlashesTheLightForItsTime()
    {
        Call("Enemy1", "Shoot");
        Assert.True(enemy1.gunParticles.isPlaying && enemy1.gunLight.enabled);
        GameObject bullet = Find("Enemy1.bullet(Clone)");
        Assert.Equal(enemy1.bulletShooter.transform.position, bullet.transform.position);
        // The bullet leaves at the shooter's position, heading along −z at 500 × 0.02 = 10.
        AssertVelocity(0f, -10f, bullet.transform);
        Run(0.46f);
        Assert.True(enemy1.gunLight.enabled);
        Run(0.06f);
        // The muzzle light must stay on through 0.46 s and be off by 0.52 s.
        Assert.False(enemy1.gunLight.enabled);
        Call("Enemy1", "FinalShoot");
        Run(0.22f);
        // After FinalShoot, the light must be off within 0.22 s.
        Assert.False(enemy1.gunLight.enabled);
    }
}
