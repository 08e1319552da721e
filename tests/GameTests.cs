/*
 * Runs the example game through its scenes and checks what it prints, with xUnit building a fresh
 * instance for each test. The constructor sends Console output and errors into two StringWriters.
 * Each test loads a scene with Scenes.Start and then advances it with Engine.Step frames or
 * Host.Do commands, each of which returns a screen line. Sounds are counted from the "sound
 * event:/" lines gathered in that output. Dispose puts the console back and fails the test if
 * anything written to the error stream mentions an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Lays out the example's scenes afresh for each test and drives them through the engine stand-in's
/// frames and the start's commands; sounds are read from what the game prints.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// output gathers everything the game prints (screen lines, sound and music events), while log
    /// gathers the error stream; both build up from the start of the test.
    /// </summary>
    readonly StringWriter output = new StringWriter(), log = new StringWriter();
    /// <summary>
    /// The writers that were in place before the test, kept so Dispose can put them back.
    /// </summary>
    readonly TextWriter console = Console.Out, errors = Console.Error;

    public GameTests()
    {
        Console.SetOut(output);
        Console.SetError(log);
    }

    /// <summary>
    /// The console is restored before the assertion, so a failing check cannot leave the next test
    /// writing into this instance's writers.
    /// </summary>
    public void Dispose()
    {
        Console.SetOut(console);
        Console.SetError(errors);
        // A test whose own asserts all pass still fails here if the game reported an exception on
        // the error stream.
        Assert.DoesNotContain("Exception", log.ToString());
    }

    /// <summary>
    /// Counts every play of a sound so far in the test, so counts only grow. The trailing space
    /// stops a name from also counting longer names that begin with it.
    /// </summary>
    int Heard(string sound) => Regex.Matches(output.ToString(), $"sound event:/{sound} ").Count;

    /// <summary>
    /// Takes the first number after the given word, so for "heat 0.90" and "heat" it returns 0.9;
    /// if the word is absent, float.Parse receives an empty string and throws.
    /// </summary>
    static float Number(string line, string name) => float.Parse(Regex.Match(line, name + @" (-?[\d.]+)").Groups[1].Value);

    /// <summary>
    /// Scene 1 is the playing scene, whose screen lines begin with "game"; one frame is stepped
    /// before the test continues.
    /// </summary>
    static void Game()
    {
        Scenes.Start(1);
        Engine.Step();
    }

    /// <summary>
    /// Looks the prefab up by key in Scenes.prefabs and steps one frame before handing back its
    /// Enemy component.
    /// </summary>
    static Enemy Spawn(string prefab, Vector3 position)
    {
        Enemy alien = Object.Instantiate(Scenes.prefabs[prefab], position, Quaternion.identity).GetComponent<Enemy>();
        Engine.Step();
        return alien;
    }

    /// <summary>
    /// Looked up by tag on each access and never cached.
    /// </summary>
    static GameObject Player => GameObject.FindGameObjectWithTag("Player");

    [Fact]
    public void MenuSwaysTheCameraAndFlipsTheTimeEveryFiveSeconds()
    {
        // Two one-second waits must give different yaws, both between 10 and 50, so the camera is
        // moving. Another 3.1 s brings the total to 5.1 s, just past the first five-second flip.
        // Five more seconds flips the view back to the past.
        Scenes.Start(0);
        string first = Host.Do("wait 1"), second = Host.Do("wait 1");
        Assert.StartsWith("menu | past", first);
        Assert.InRange(Number(first, "yaw"), 10, 50);
        Assert.NotEqual(Number(first, "yaw"), Number(second, "yaw"));
        Assert.EndsWith("view: Spaceport (0.0, 0.0, 10.0)", Host.Do("wait 3.1"));
        Assert.Equal(Camera.main.transform.position, Object.FindObjectsOfType<UnityEngine.VFX.VisualEffect>().Single().transform.position);
        Assert.StartsWith("menu | past", Host.Do("wait 5"));
    }

    [Fact]
    public void MenuButtonsPlayAndQuit()
    {
        Scenes.Start(0);
        Assert.StartsWith("game | past | score", Host.Do("play"));
        Assert.Equal(1, Heard("uiSelect"));
        // The scene is loaded again so that quit is pressed on a fresh menu rather than in the
        // game.
        Scenes.Start(0);
        Host.Do("quit");
        Assert.True(Application.quitRequested);
        Assert.Equal(1, Heard("uiOK"));
    }

    [Fact]
    public void WavesSpawnAliensWithEffectsSoundsAndFreshStats()
    {
        Game();
        // A second frame after Game(), so the first wave is out before its enemies are read.
        Engine.Step();
        Enemy[] aliens = WaveSpawner.instance.currentEnemies.Select(a => a.GetComponent<Enemy>()).ToArray();
        Assert.InRange(aliens.Count(a => a.enemytype == EnemyType.BigBoiWithTheFatAss), 0, 2);
        Assert.InRange(aliens.Count(a => a.enemytype == EnemyType.SmolFrensMedFren), 1, 3);
        // Each alien must have played exactly one spawn sound and left one SpawnShloop effect.
        Assert.Equal(aliens.Length, Heard("BigSpawn") + Heard("SmallSpawn"));
        Assert.Equal(aliens.Length, GameObject.FindObjectsOfType<UnityEngine.VFX.VisualEffect>().Count(e => e.gameObject.name == "SpawnShloop(Clone)"));
        Assert.All(aliens, a => Assert.Equal((100f, 100f), (a.stats.maxHealth, a.stats.currentHealth)));
        Assert.All(aliens, a => Assert.InRange(a.stats.enemyDamage, 5, 9));
        Host.Do("wait 5");
        // After five seconds more units must exist than the first wave held.
        Assert.True(WaveSpawner.instance.currentUnits > aliens.Length);
    }

    [Fact]
    public void WavesStopAtTheCapAndTheMusicFollowsTheThreat()
    {
        Game();
        Host.Do("wait 100");
        // A hundred seconds is long enough to reach the spawn cap of 35 units.
        Assert.Equal(35, WaveSpawner.instance.currentUnits);
        foreach (int units in new[] { 5, 6, 15, 16 })
        {
            WaveSpawner.instance.currentUnits = units;
            // The level is counted in one frame and pushed in the next.
            Engine.Step();
            Engine.Step();
            // The threat levels are worked from the unit counts: 5 gives 0, 6 and 15 give 1, and
            // 16 gives 2. The last match is used because output holds every earlier level too.
            Assert.Equal((units > 15 ? 2 : units > 5 ? 1 : 0).ToString(), Regex.Matches(output.ToString(), @"music Threat = (\d)").Last().Groups[1].Value);
        }
    }

    [Fact]
    public void AWalkerMarchesThePathAndDamagesTheBaseOnceOnArrival()
    {
        Game();
        Engine.Step();
        GameObject walker = WaveSpawner.instance.currentEnemies.First(a => a.GetComponent<Enemy>().enemytype == EnemyType.SmolFrensMedFren);
        int lastLayer = 0;
        // Runs up to 1200 frames, stopping once the walker is destroyed, since a destroyed Unity
        // object tests false.
        for (int frame = 0; walker && frame < 40 * 30; frame++)
        {
            // Read before the step, so after the loop it holds the walker's layer from its last
            // live frame.
            lastLayer = walker.layer;
            var marching = WaveSpawner.instance.currentEnemies.Select(a => a.GetComponent<Enemy>()).ToList();
            float before = GameController.instance.baseHealth.CurrentHealth;
            int explosions = Heard("SmallExplosion") + Heard("BigExplosion");
            Engine.Step();
            // Nothing fires at the aliens in this test, so any alien that disappears during the
            // step is treated as having reached the base.
            var arrived = marching.Where(a => !a).ToList();
            // Base health must fall by exactly the summed damage of the aliens that arrived in
            // that frame, to three decimal places, so no alien hurts the base twice.
            Assert.Equal(before - arrived.Sum(a => a.stats.enemyDamage), GameController.instance.baseHealth.CurrentHealth, 3);
            Assert.Equal(explosions + arrived.Count, Heard("SmallExplosion") + Heard("BigExplosion"));
        }
        Assert.False(walker);
        Assert.Equal(8, lastLayer);
        Assert.DoesNotContain(walker, WaveSpawner.instance.currentEnemies);
        Assert.Contains(Object.FindObjectsOfType<DissolveDestroy>(), d => d.gameObject.name == "BrokenAlien(Clone)");
        Assert.Contains(Object.FindObjectsOfType<UnityEngine.VFX.VisualEffect>(), e => e.gameObject.name == "Explosion(Clone)");
    }

    [Fact]
    public void ABigAlienChasesThePlayerInItsTimeAndBlowsUpOnHim()
    {
        Game();
        Enemy big = Spawn("BigAlien", new Vector3(0, 0, 5));
        Host.Do("wait 1");
        // In the past the big alien must not move along z during its first second.
        Assert.Equal(5, big.transform.position.z, 3);
        Host.Do("switch");
        Host.Do("wait 0.5");
        // After switching to the future it closes in toward lower z.
        Assert.True(big.transform.position.z < 5);
        Host.Do("wait 4");
        Assert.False(big);
        // The base starts at 200, so this expects an explosion costing between 1.5 and 3.5.
        Assert.InRange(200 - Scenes.baseHealth.value, 1.5f, 3.5f);
        Assert.Equal(1, Heard("BigCrumble"));
        Assert.Contains(Object.FindObjectsOfType<UnityEngine.VFX.VisualEffect>(), e => e.gameObject.name == "Explosion(Clone)");
    }

    [Fact]
    public void ThePastGunFiresAtTheCrosshairWithCooldownMagazineAndAutoReload()
    {
        Game();
        // One shot takes the six chambers down to five.
        Assert.Contains("chambers 5", Host.Do("shoot"));
        Rigidbody bullet = Object.FindObjectsOfType<Bullet>().Single().GetComponent<Rigidbody>();
        Assert.Equal(60, bullet.velocity.magnitude, 3);
        Assert.True(bullet.velocity.normalized.z > 0.99f);
        // Fired straight after the first, within the cooldown, so only one PastShot sound is
        // expected.
        Host.Do("shoot");
        Assert.Equal(1, Heard("PastShot"));
        // Five more shots half a second apart use the other five rounds, for six shots in all and
        // zero chambers left.
        for (int shot = 2; shot <= 6; shot++) { Host.Do("wait 0.5"); Host.Do("shoot"); }
        Assert.Contains("chambers 0", Host.ScreenLine());
        Host.Do("wait 0.5");
        Host.Do("shoot");
        // The extra trigger pull on an empty magazine plays no shot, so the count stays at six.
        Assert.Equal(6, Heard("PastShot"));
        // Within 1.5 s the gun has refilled itself to six chambers without a reload command.
        Assert.Contains("chambers 6", Host.Do("wait 1.5"));
        Assert.Equal(1, Heard("PastReload"));
    }

    [Fact]
    public void TheFutureGunHeatsUpStopsAtTheLimitAndCools()
    {
        Game();
        Host.Do("switch");
        for (int press = 0; press < 7; press++) Host.Do("shoot");
        // Eight presses in all yield a single FutureShot sound, and the heat sits at its limit of
        // 1.00.
        Assert.Contains("heat 1.00", Host.Do("wait 0.3"));
        Assert.Equal(Color.red, Scenes.heatBar.color);
        Host.Do("shoot");
        Assert.Equal(1, Heard("FutureShot"));
        float cooled = Number(Host.Do("wait 2"), "heat");
        // The range 0.88 to 0.92 after two seconds amounts to cooling of about 0.05 per second.
        Assert.InRange(cooled, 0.88f, 0.92f);
        Assert.True(Scenes.heatBar.color.r < 1);
        Host.Do("shoot");
        Assert.Equal(2, Heard("FutureShot"));
    }

    [Fact]
    public void BulletsHurtAliensOfTheirLayerStopAtItsBoxesAndPassTheRest()
    {
        Game();
        Enemy alien = Spawn("SmallAlien", new Vector3(0, 0, 10));
        Host.Do("shoot");
        Host.Do("wait 0.5");
        // The first straight past-gun shot must leave the small alien at full health.
        Assert.Equal(100, alien.stats.currentHealth);
        Host.Do("look 6 1 3");
        Host.Do("shoot");
        Host.Do("wait 0.5");
        // Aiming to one side leaves a second bullet alive, while the matching shot to the other
        // side ends with the count still at two.
        Assert.Equal(2, Object.FindObjectsOfType<Bullet>().Length);
        Host.Do("look -6 1 3");
        Host.Do("shoot");
        Host.Do("wait 0.5");
        Assert.Equal(2, Object.FindObjectsOfType<Bullet>().Length);

        Host.Do("switch");
        // Aims at the alien's current z at height 1.6 after switching to the future gun.
        Host.Do($"look 0 1.6 {alien.transform.position.z}");
        Host.Do("shoot");
        Host.Do("wait 0.3");
        // One future shot takes 30 health from the alien.
        Assert.Equal(70, alien.stats.currentHealth);
        GameObject blood = Object.FindObjectsOfType<DestoryAfterTime>().First(b => b.gameObject.name == "Blood(Clone)").gameObject;
        Host.Do("wait 3");
        // The blood effect is gone within three seconds.
        Assert.False(blood);
    }

    [Fact]
    public void AnAlienLosesHealthThenDiesCrumblesAndBreaksApart()
    {
        Game();
        Enemy alien = Spawn("SmallAlien", new Vector3(0, 0, 10));
        int units = WaveSpawner.instance.currentUnits;
        alien.TakeDamage(45);
        Engine.Step();
        // At 55 of 100 health, the first child is scaled to 0.55 along x.
        Assert.Equal(0.55f, alien.GetComponentsInChildren<Transform>()[1].localScale.x, 3);
        alien.transform.rotation = Quaternion.Euler(0, 90, 0);
        alien.TakeDamage(55);
        // The second lethal hit must not count the death twice: units drop by exactly one and one
        // crumble sound plays.
        alien.TakeDamage(55);
        Engine.Step();
        Assert.False(alien);
        Assert.Equal(units - 1, WaveSpawner.instance.currentUnits);
        Assert.Equal(1, Heard("SmallCrumble"));
        // The alien faced a yaw of 90, and its broken copy is expected at 270, half a turn away.
        Assert.Equal(270, Object.FindObjectsOfType<DissolveDestroy>().Single(d => d.gameObject.name == "BrokenAlien(Clone)").transform.eulerAngles.y, 2);
    }

    [Fact]
    public void ADropTakesTheLayerOfTheAlienThatDropsIt()
    {
        Game();
        // Up to 60 aliens on layer 8 are killed until one of them drops a pickup.
        for (int tries = 0; tries < 60 && Object.FindObjectsOfType<Pickup>().Length == 0; tries++)
        {
            Enemy alien = Spawn("SmallAlien", new Vector3(0, 0, 20));
            alien.gameObject.layer = 8;
            alien.TakeDamage(100);
            Engine.Step();
        }
        Assert.Equal(8, Object.FindObjectsOfType<Pickup>().Single().gameObject.layer);
    }

    [Fact]
    public void SwitchingFlipsTheViewTheGunTheUIAndPlaysTheMachine()
    {
        Game();
        string line = Host.Do("switch");
        Assert.StartsWith("game | future", line);
        Assert.Contains("heat 0.00", line);
        Assert.Contains("FutureGun", line);
        Assert.Contains("Hovercar", line);
        Assert.DoesNotContain("Wagon", line);
        // The second Volume found is expected to be the one that switching enables.
        Assert.True(Object.FindObjectsOfType<UnityEngine.Rendering.Volume>()[1].enabled);
        Assert.Equal(Camera.main.cullingMask, Object.FindObjectsOfType<ReflectionProbe>().Single().cullingMask);
        Assert.Equal("PoofPoint", Object.FindObjectsOfType<UnityEngine.VFX.VisualEffect>().Single(e => e.gameObject.name == "TimeWarp(Clone)").transform.parent.gameObject.name);
        // Two MachineEnter sounds are expected from this single switch.
        Assert.Equal(2, Heard("MachineEnter"));
        Assert.StartsWith("game | past", Host.Do("switch"));
    }

    [Fact]
    public void CollisionsFollowTheTimeAndAnObjectOfTheOtherTimeBlocksSwitching()
    {
        Game();
        // Within the player's box but out of the check sphere's reach.
        Object.Instantiate(Scenes.prefabs["AmmoPickup"], new Vector3(0, 1.5f, 0), Quaternion.identity).layer = 7;
        Host.Do("move 6 3");
        Assert.StartsWith("game | past", Host.Do("switch"));
        // Walking back into the pickup makes the game log "Im Inside an Object".
        Host.Do("move -12 0");
        Assert.Contains("Im Inside an Object", log.ToString());
        // Nothing is picked up here, so the reserve stays at 14.
        Assert.Contains("ammo 14", Host.Do("move 6 -3"));
        Host.Do("switch");
        // The reserve rises by 3, to 17, only after switching times, which matches what an ammo
        // pickup gives elsewhere.
        Assert.Contains("ammo 17", Host.Do("switch"));
    }

    [Fact]
    public void ReloadRefillsTheCurrentGunAfterItsReloadTime()
    {
        Game();
        Host.Do("shoot");
        Host.Do("wait 0.5");
        Host.Do("shoot");
        // Two rounds were fired from six chambers, so reloading takes two from a reserve of 14,
        // giving 12 in reserve and six chambers.
        Assert.Contains("ammo 12, chambers 6", Host.Do("reload"));
        Host.Do("wait 1.5");
        Assert.Equal(1, Heard("PastReload"));
        Assert.Contains("chambers 5", Host.Do("shoot"));
    }

    [Fact]
    public void PickupsGiveAmmoHealthOrACrazyGunForAWhile()
    {
        Game();
        // The base starts at 200, so this leaves 150.
        GameController.instance.BaseDamage(50);
        foreach (string pickup in new[] { "AmmoPickup", "HealthPickup", "CrazyGunPickup" })
            Object.Instantiate(Scenes.prefabs[pickup], Vector3.zero, Quaternion.identity);
        string line = Host.Do("wait 0.1");
        Assert.Contains("ammo 17", line);
        // Reading 160 to 164 means the health pickup restores about 10 to 14.
        Assert.InRange(Number(line, "base"), 160, 164);
        Assert.Equal((1, 1), (Heard("AmmoPickup"), Heard("HealthPickup")));
        ProjectileGun gun = Player.GetComponent<ProjectileGun>();
        Assert.InRange(gun.bulletsPerTap, 1, 5);
        Assert.InRange(gun.spread, 0, 9);
        Host.Do("shoot");
        Host.Do("wait 1");
        // A single trigger pull with the crazy gun plays one PastShot for each bullet it fires per
        // tap.
        Assert.Equal(gun.bulletsPerTap, Heard("PastShot"));
        Host.Do("wait 4");
        // About five seconds on, the crazy gun's effect has worn off and the defaults return.
        Assert.Equal((1, 0.1f), (gun.bulletsPerTap, gun.spread));
    }

    [Fact]
    public void BaseFiresLightBelowTheirPercentageAndHealingRaisesTheBar()
    {
        Game();
        GameController.instance.BaseDamage(50);
        Engine.Step();
        // At 150 of 200 (75%), neither fire is lit.
        Assert.Contains("fires 0/2", Host.ScreenLine());
        GameController.instance.BaseDamage(1);
        Engine.Step();
        // One more point, down to 149, lights the first fire.
        Assert.True(Scenes.fires[0].activeSelf);
        GameController.instance.BaseDamage(69);
        // At 80 (40%), one of the two fires is lit.
        Assert.Contains("base 80.0 | fires 1/2", Host.Do("wait 0.1"));
        GameController.instance.BaseDamage(1);
        GameController.instance.BaseHeal(20);
        // At 79 the second fire lights, and healing to 99 raises the bar without putting either
        // fire out.
        Assert.Contains("base 99.0 | fires 2/2", Host.Do("wait 0.1"));
    }

    [Fact]
    public void TheScoreCountsUntilTheBaseFallsThenFreezesOnTheGameOverScreen()
    {
        Game();
        float score = Number(Host.ScreenLine(), "score");
        // The score climbs by 5 per second while playing.
        Assert.Equal(score + 5, Number(Host.Do("wait 1"), "score"));
        GameController.instance.BaseDamage(200);
        string over = Host.Do("wait 0.5");
        // Losing all 200 base health ends the game, and the game-over text shows the score from
        // the screen line.
        Assert.EndsWith($"The Root Beer Was Pilfered  Score: {Number(over, "score")}", over);
        // After game over, the score stays the same.
        Assert.Equal(Number(over, "score"), Number(Host.Do("wait 1"), "score"));
    }

    [Fact]
    public void MusicStartsAndFollowsTheTimeline()
    {
        Game();
        Host.Do("switch");
        Host.Do("switch");
        // The pattern allows any lines in between, but the music must start and the Time parameter
        // must then go 0, 1, 0 in that order.
        Assert.Matches("music event:/Music/Music started\r?\n(.*\r?\n)*music Time = 0\r?\n(.*\r?\n)*music Time = 1\r?\n(.*\r?\n)*music Time = 0", output.ToString());
    }

    [Fact]
    public void TheGunAimsAtANearAlienAndThePlayerGetsHisOwnCameraLayer()
    {
        Game();
        Enemy alien = Spawn("SmallAlien", new Vector3(0, 0, 10));
        Transform gun = Player.GetComponentsInChildren<Transform>().Single(t => t.gameObject.name == "PastGun");
        // With an alien nearby, the past gun turns toward negative x.
        Assert.True(gun.forward.x < 0);
        Assert.Equal(10, Camera.main.gameObject.layer);
        Assert.Equal(10, Player.GetComponentsInChildren<Transform>().Single(t => t.gameObject.name == "PlayerFollowCamera").gameObject.layer);
    }

    [Fact]
    public void ThePlayerPushesLooseBodiesSidewaysOnly()
    {
        Game();
        Rigidbody crate = Object.FindObjectsOfType<Rigidbody>().Single(b => b.gameObject.name == "Crate");
        Host.Do("move 0 -2.5");
        // Walking toward negative z pushes the crate along z without lifting it.
        Assert.True(crate.velocity.z < 0 && crate.velocity.y == 0);
        crate.velocity = Vector3.zero;
        crate.transform.position = Player.transform.position;
        // A move that is mostly downward must not push a body the player stands over.
        Player.GetComponent<CharacterController>().Move(new Vector3(0.05f, -0.1f, 0));
        Engine.Step();
        Assert.Equal(Vector3.zero, crate.velocity);
        crate.isKinematic = true;
        // Kinematic bodies are never pushed.
        Host.Do("move 0 -1");
        Assert.Equal(Vector3.zero, crate.velocity);
    }

    [Fact]
    public void BrokenThingsExplodeDissolveAndClearUp()
    {
        Game();
        // The rabbit is turned to 90 so the test can check that the broken copy keeps that yaw.
        Object.FindObjectsOfType<BreakRabbit>().Single().transform.rotation = Quaternion.Euler(0, 90, 0);
        Host.Do("move -3 10");
        Assert.DoesNotContain(Object.FindObjectsOfType<BreakRabbit>(), r => true);
        DissolveDestroy broken = Object.FindObjectsOfType<DissolveDestroy>().Single();
        Assert.Equal(90, broken.transform.eulerAngles.y, 2);
        Vector3 bit = broken.GetComponentsInChildren<Transform>()[1].localPosition;
        Host.Do("wait 1");
        // The broken pieces must have moved apart within a second.
        Assert.NotEqual(bit, broken.GetComponentsInChildren<Transform>()[1].localPosition);
        // One second in, the dissolve amount sits between 0.3 and 0.5, and the broken copy is gone
        // by three seconds.
        Assert.InRange(broken.skinnedMaterials[0].GetFloat("_Dissolve_Amount"), 0.3f, 0.5f);
        Host.Do("wait 2");
        Assert.False(broken);
        // Both ambience objects must carry an FMOD StudioEventEmitter.
        Assert.All(new[] { Object.FindObjectsOfType<AmbiencePast>()[0].gameObject, Object.FindObjectsOfType<AmbienceFuture>()[0].gameObject },
            a => Assert.NotNull(a.GetComponent<FMODUnity.StudioEventEmitter>()));
    }
}
