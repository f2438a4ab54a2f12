/*
 * Drives example scenes through a text command interface and checks the state strings and
 * component flags they report. Begin seeds the random generator, builds a scene, lets the caller
 * change private fields and runs one empty frame. Do then issues commands and fails on any that
 * the scene rejects, and RunUntil advances time in 0.1 second steps until a condition holds. The
 * tests cover the whack-a-mole, desk, runner and route scenes: help screens, pausing, spawn
 * timing, lives and end screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using example;
using com.valretia.games.tilematchgame;
using com.valretia.games.whackamole;

// The engine stand-in holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>The example's scene, changed by tweak before its first frame.</summary>
    static T Begin<T>(string game, Action<T> tweak = null) where T : Scene
    {
        // Seeding before Build keeps spawn choices repeatable, so the exact gaps and counts
        // asserted below come from a fixed random sequence.
        UnityEngine.Random.InitState(1);
        T scene = (T)Scene.Build(game);
        // The tweak runs before the first frame, so fields such as _helpScreen or _weight are
        // already changed when the scene first updates.
        tweak?.Invoke(scene);
        // A zero-length frame starts the scene without advancing any timer, which is why the help
        // test still reads time 20.0.
        Engine.Frame(0.0f);
        return scene;
    }

    static string Do(Scene scene, params string[] commands)
    {
        // Each command is split on spaces into a verb and its arguments, and the command text is
        // the assertion message, so a failure names the rejected command.
        foreach (string command in commands) { Assert.True(scene.Run(command.Split(' ')), command); }
        return scene.State();
    }

    static string RunUntil(Scene scene, Func<bool> done)
    {
        string state = scene.State();
        // The loop stops after 400 steps, which is 40 seconds of scene time, and the assertion
        // below then fails instead of spinning forever. If done already holds on entry, the state
        // is returned without advancing.
        for (int frame = 0; frame < 400 && done() == false; frame++) { state = Do(scene, "wait 0.1"); }
        Assert.True(done());
        return state;
    }

    static void OnlyZeroScoreMoles(WhackAMoleScene scene)
    {
        // Sets _weight to 0 on the first Mole under each slot; the spawn test then expects only
        // moles named "bad" to appear.
        foreach (MoleSlot slot in scene.Slots) { slot.GetComponentsInChildren<Mole>()[0].Set("_weight", 0); }
    }

    static bool IsUp(WhackAMoleScene scene) { return Enumerable.Range(0, 3).Any(i => scene.MolesUp(i).Length > 0); }

    [Fact]
    public void HelpScreenHoldsTheGameUntilClosed()
    {
        WhackAMoleScene moles = Begin<WhackAMoleScene>("whackamole");
        // With help open, 5 seconds pass and the countdown stays at 20.0 with every slot empty.
        Assert.Contains("time 20.0 lives 3 correct 00 incorrect 00 slots 0:- 1:- 2:- | screen help", Do(moles, "wait 5"));
        // Closing the help and waiting 2.1 seconds takes the timer from 20.0 to 17.9.
        Assert.Contains("time 17.9", Do(moles, "close", "wait 2.1"));
        Assert.False(moles.Help.gameObject.activeSelf);
        Assert.True(IsUp(moles));

        // With no help screen, play starts on the first frame, so a single second brings the timer
        // to 19.0.
        WhackAMoleScene noHelp = Begin<WhackAMoleScene>("whackamole", s => s.Controller.Set("_helpScreen", null));
        Assert.Contains("time 19.0", Do(noHelp, "wait 1"));

        DeskScene desk = Begin<DeskScene>("desk");
        Do(desk, "wait 5");
        Assert.DoesNotContain(desk.Requesters, r => r.pIsOccupied);
        // Requesters stay away while help is open, and one is seated 1.1 seconds after closing.
        Assert.Contains("screen game", Do(desk, "close", "wait 1.1"));
        Assert.Contains(desk.Requesters, r => r.pIsOccupied);
    }

    [Fact]
    public void MolesSpawnOneAnIntervalAndTheGapShrinksEachWaveToItsMinimum()
    {
        WhackAMoleScene scene = Begin<WhackAMoleScene>("whackamole", s =>
        {
            OnlyZeroScoreMoles(s);
            foreach (MoleSlot slot in s.Slots) { slot.Set("_hideTimer", 1.0f); }
        });
        Do(scene, "close");
        List<int> spawnFrames = new List<int>();
        bool[] wasUp = new bool[3];
        for (int frame = 1; frame <= 190; frame++)
        {
            Do(scene, "wait 0.1");
            for (int i = 0; i < 3; i++)
            {
                // Records the step on which a slot turns from empty to spawned. Each step is 0.1
                // seconds, so a gap of 20 is 2 seconds.
                if (scene.Slots[i].pIsMoleSpawned && wasUp[i] == false) { spawnFrames.Add(frame); }
                wasUp[i] = scene.Slots[i].pIsMoleSpawned;
                // A zero-weight mole is never picked.
                Assert.All(scene.MolesUp(i), m => Assert.Equal("bad", m.name));
            }
        }

        int[] gaps = spawnFrames.Zip(spawnFrames.Skip(1), (a, b) => b - a).ToArray();
        // Gaps in tenths: 2.0 seconds three times, then 1.5, then 1.0, then 0.5, which holds as
        // the minimum. A tolerance of one step allows for rounding to the step.
        int[] expected = { 20, 20, 20, 15, 15, 15, 10, 10, 10, 5, 5, 5, 5, 5 };
        Assert.True(gaps.Length >= expected.Length);
        Assert.All(expected.Zip(gaps), pair => Assert.InRange(pair.Second, pair.First - 1, pair.First + 1));
        // Zero-score moles escape at no cost.
        Assert.Equal(3, scene.Lives.pNumLivesLeft);

        // An escaped mole still in sight counts for nothing when clicked, and its delayed close
        // leaves alone a mole spawned in the slot meanwhile.
        WhackAMoleScene again = Begin<WhackAMoleScene>("whackamole", s => s.Controller.Set("_spawnIntervalMax", 100.0f));
        MoleSlot slot0 = again.Slots[0];
        Do(again, "close");
        slot0.SpawnMole();
        RunUntil(again, () => slot0.pIsMoleSpawned == false);
        // The click lands on a mole whose slot already reports it as not spawned.
        Engine.Click(slot0.GetComponentsInChildren<Mole>().Single().gameObject);
        slot0.SpawnMole();
        // After 0.6 seconds both counters are still 00, and the mole spawned in between stays up
        // with its image named Open.
        Assert.Contains("correct 00 incorrect 00 slots 0:", Do(again, "wait 0.6"));
        Assert.True(slot0.pIsMoleSpawned);
        Assert.Equal("Open", slot0.GetComponentsInChildren<Image>().Single().name);
    }

    [Fact]
    public void ClicksCountOnTheHudAndWrongOnesCostLivesUntilGameOver()
    {
        WhackAMoleScene scene = Begin<WhackAMoleScene>("whackamole");
        Do(scene, "close");
        int correct = 0, incorrect = 0;
        // Stops after 40 half-second steps or once no life is left.
        for (int step = 0; step < 40 && scene.Lives.pIsLifeLeft; step++)
        {
            Do(scene, "wait 0.5");
            for (int i = 0; i < 3 && scene.Lives.pIsLifeLeft; i++)
            {
                Mole[] up = scene.MolesUp(i);
                if (up.Length == 0) { continue; }
                // A mole with a positive pClickScore counts as correct and any other as incorrect.
                // The test expects exactly three incorrect clicks before lives run out.
                if (up[0].pClickScore > 0) { correct++; } else { incorrect++; }
                Do(scene, "click " + i);
                // The mole stays in sight a moment, but a second click on it counts for nothing.
                Engine.Click(up[0].gameObject);
            }
        }

        Assert.True(correct > 0);
        Assert.Equal(3, incorrect);
        Assert.Contains("lives 0 correct " + correct.ToString("00") + " incorrect 03", scene.State());
        // After game over, every empty slot is refilled and clicked, and the counters must not
        // change.
        foreach (MoleSlot slot in scene.Slots) { if (slot.pIsMoleSpawned == false) { slot.SpawnMole(); } }
        Assert.Contains("lives 0 correct " + correct.ToString("00") + " incorrect 03", Do(scene, "click 0", "click 1", "click 2"));
    }

    [Fact]
    public void PauseStopsSpawnsHideTimersAndTheCountdown()
    {
        WhackAMoleScene scene = Begin<WhackAMoleScene>("whackamole");
        Do(scene, "close", "wait 2.1");
        string paused = Do(scene, "pause");
        // While paused, 10 seconds of waiting must leave the state string identical.
        Assert.Equal(paused, Do(scene, "wait 10"));
        // 17.9 at the pause, plus 1 second after resuming, gives 16.9, so the paused 10 seconds
        // did not count.
        Assert.Contains("time 16.9", Do(scene, "resume", "wait 1"));

        DeskScene desk = Begin<DeskScene>("desk");
        // Only 1.1 plus 5 seconds run unpaused, so the timer reads 13.9 with all lives kept, and
        // the 20 paused seconds count for nothing.
        Do(desk, "close", "wait 1.1", "pause", "wait 20", "resume", "wait 5");
        Assert.Contains("time 13.9 lives 3", desk.State());
        Assert.Contains(desk.Requesters, r => r.pIsOccupied);
    }

    [Fact]
    public void EscapedMolesLoseTheGameWithAFailureFade()
    {
        WhackAMoleScene scene = Begin<WhackAMoleScene>("whackamole");
        Do(scene, "close");
        // The state at the moment the last life goes still shows the game screen with the failure
        // sound. The lose screen follows 1.1 seconds later, faded to opaque black.
        string over = RunUntil(scene, () => scene.Lives.pIsLifeLeft == false);
        Assert.Contains("screen game", over);
        Assert.Contains("failure]", over);
        Assert.Contains("screen lose fade 0,0,0,1", Do(scene, "wait 1.1"));
    }

    [Fact]
    public void WithoutAFaderTheEndScreenShowsAtOnce()
    {
        WhackAMoleScene scene = Begin<WhackAMoleScene>("whackamole", s => { OnlyZeroScoreMoles(s); s.Controller.Set("_screenFader", null); });
        Do(scene, "close");
        RunUntil(scene, () => IsUp(scene));
        // Only zero-score moles spawn here, and clicking all three slots costs exactly one life.
        Do(scene, "click 0", "click 1", "click 2");
        Assert.Equal(2, scene.Lives.pNumLivesLeft);
        // Without a fader, the actions screen is already showing when the countdown hits 0, and
        // the fade stays fully transparent.
        Assert.Contains("screen actions 2 stars fade 0,0,0,0 sounds [success]", RunUntil(scene, () => scene.Timer.pTimeLeft == 0));

        DeskScene desk = Begin<DeskScene>("desk", s => s.Controller.Set("_screenFader", null));
        Do(desk, "close");
        Assert.Contains("screen lose", RunUntil(desk, () => desk.Lives.pIsLifeLeft == false));
    }

    [Fact]
    public void DeskWonWhenTheCountdownEndsWithLivesLeft()
    {
        // Raising every requester's _patience to 100 lets the countdown run out with all three
        // lives.
        DeskScene desk = Begin<DeskScene>("desk", s => { foreach (RequestingNPC r in s.Requesters) { r.Set("_patience", 100.0f); } });
        Do(desk, "close");
        string over = RunUntil(desk, () => desk.Timer.pTimeLeft == 0);
        Assert.Contains("screen game", over);
        Assert.Contains("[success]", over);
        // Three stars, and the fade ends at opaque white.
        Assert.Contains("screen actions 3 stars fade 1,1,1,1", Do(desk, "wait 1.1"));
    }

    static string[] Sprites(RequestingNPC npc)
    {
        // Sprite names of every Image under the requester, in child order.
        return npc.GetComponentsInChildren<Image>().Select(i => i.sprite.name).ToArray();
    }

    [Fact]
    public void RequestersArriveOnTheTimerEachRequestOnceBeforeThePoolRefills()
    {
        DeskScene desk = Begin<DeskScene>("desk", s => { foreach (RequestingNPC r in s.Requesters) { r.Set("_patience", 100.0f); } });
        // Nobody arrives 0.9 seconds after closing. The first requester comes at 1.5 seconds, then
        // one every 3 seconds until all three seats are taken.
        Do(desk, "close", "wait 0.9");
        Assert.Equal(0, desk.Requesters.Count(r => r.pIsOccupied));
        int[] counts = { 1, 2, 3, 3 };
        for (int i = 0; i < counts.Length; i++)
        {
            Do(desk, "wait " + (i == 0 ? 0.6 : 3));
            Assert.Equal(counts[i], desk.Requesters.Count(r => r.pIsOccupied));
        }

        // Maps each request text to the form button that serves it; licence and permit share
        // button 0.
        Dictionary<string, string> forms = new Dictionary<string, string> { { "licence", "0" }, { "address", "1" }, { "birth", "2" }, { "permit", "0" } };
        List<string> shown = new List<string>();
        while (desk.Timer.pTimeLeft > 0)
        {
            for (int i = 0; i < 3; i++)
            {
                if (desk.Requesters[i].pIsOccupied == false) { continue; }
                string request = desk.Requesters[i].GetComponentsInChildren<Text>()[0].text;
                string[] sprites = Sprites(desk.Requesters[i]);
                // Costume, face and hair come from one gender's group of three, and birth's is Female.
                int group = (sprites[0].Last() - '0') / 3;
                Assert.All(sprites, s => Assert.Equal(group, (s.Last() - '0') / 3));
                if (request == "birth") { Assert.Equal(1, group); }
                shown.Add(request);
                Do(desk, "form " + forms[request], "serve " + i);
            }
            Do(desk, "wait 0.1");
        }
        // The first four requests served are the four distinct kinds, each exactly once.
        Assert.Equal(forms.Keys.OrderBy(k => k), shown.Take(4).OrderBy(k => k));
        // Then the pool refills.
        Assert.True(shown.Count > 4);
    }

    [Fact]
    public void TheRightFormServesAndClearsTheSelectionAndImpatientRequestersCostLives()
    {
        DeskScene desk = Begin<DeskScene>("desk");
        Do(desk, "close", "wait 1.1");
        int slot = Array.FindIndex(desk.Requesters, r => r.pIsOccupied);
        // Serving before choosing a form, or after choosing the wrong one, leaves the requester
        // seated. The state shows the chosen FormB and its highlighted button.
        Assert.Contains("form FormB highlight [BtnFormB]", Do(desk, "serve " + slot, "form 0", "form 1"));
        Assert.Contains(":licence/", Do(desk, "serve " + slot));
        // The right form serves the licence request, frees the slot and clears both the form
        // choice and the highlight.
        Assert.Contains("form - highlight [] slots", Do(desk, "form 0", "serve " + slot));
        Assert.False(desk.Requesters[slot].pIsOccupied);

        // 3 more seconds cost no life, and waiting on from there, a requester's patience running
        // out drops lives to 2.
        Do(desk, "wait 3");
        Assert.Equal(3, desk.Lives.pNumLivesLeft);
        Assert.Contains("lives 2", RunUntil(desk, () => desk.Lives.pNumLivesLeft < 3));
    }

    [Fact]
    public void TheRunnerPicksCollectablesAndObstaclesCostLivesOnlyForThePlayer()
    {
        RunnerScene runner = Begin<RunnerScene>("runner");
        // Two collects count 2 and leave no collectable in the scene.
        Assert.Equal("collected 2 lives 3 collectables in scene 0", Do(runner, "collect", "collect"));
        // Collecting for another leaves one in the scene uncounted, and hitting another costs no
        // life.
        Assert.Equal("collected 2 lives 3 collectables in scene 1", Do(runner, "collect other", "hit other"));
        // Four hits from 3 lives end at 0, so lives do not go below zero.
        Assert.Equal("collected 2 lives 0 collectables in scene 1", Do(runner, "hit", "hit", "hit", "hit"));
    }

    [Fact]
    public void WalkersHoldOneNodeEachWaitBehindATakenOneAndStopAtTheLast()
    {
        RouteScene route = Begin<RouteScene>("route");
        // Walker2 starts on no node. Each second both walkers advance one node until Walker1 stops
        // on the last one, Node2.
        Assert.Equal("Walker1 Node0 Walker2 -", route.State());
        Assert.Equal("Walker1 Node1 Walker2 Node0", Do(route, "wait 1"));
        Assert.Equal("Walker1 Node2 Walker2 Node1", Do(route, "wait 1"));
        Assert.Equal("Walker1 Node2 Walker2 Node1", Do(route, "wait 5"));
        // Node0 ends free, while Node1 and Node2 stay held by the two walkers.
        Assert.Equal(new[] { true, false, false }, route.Nodes.Select(n => n.pIsNodeFree));
    }
}
