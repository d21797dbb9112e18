/*
 * Plays endless-mode rounds through GameRun scripts that start at level select, then checks the
 * screens the run prints and the values it saved. Each test seeds a player who has had the TNT
 * tutorial, appends its own steps to the shared endless opening, and plays them. Later Play calls
 * on the same GameRun see the state that earlier calls saved. The assertions read the saved best
 * score, distance, health, wave and resume flag.
 */
using System.Linq;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// These are the opening steps shared by every test: they go from level select into endless
    /// mode and wait one second. Tests add their own steps to them through Run.
    /// </summary>
    static readonly string[] Endless = GameRun.FromLevelSelect("click BtnEndless", "click EndlessStart", "wait 1");

    /// <summary>A player who has had the TNT tutorial already, so it does not stop the round.</summary>
    static GameRun Player()
    {
        return new GameRun().Seed("{\"tntAllOut\":1}");
    }

    /// <summary>
    /// Concat builds a new array, so the shared Endless array is left unchanged between tests.
    /// </summary>
    static string[] Run(string[] start, params string[] more) { return start.Concat(more).ToArray(); }

    [Fact]
    public void AnEndlessRoundKeepsItsBestScoreAndBackLeavesTheNextRoundRunning()
    {
        using (var game = Player())
        {
            string output = game.Play(Run(Endless, "click Play", "wait 4", "swipe 320 100 320 500", "wait 40", "show", "click EndlessBack", "wait 1", "click BtnEndless", "click EndlessStart", "wait 1", "click Play", "wait 3", "show"));
            int best = game.Saved("bestScore").GetInt32();
            Assert.True(best > 0);
            Assert.Contains("BestScore: " + best, output);
            Assert.Equal(best, game.Saved("scoreBestEverPoints").GetInt32());
            // After backing out and starting again, the final screen must show the running round,
            // not the prompt to play.
            Assert.DoesNotContain("PlayText", LastScreen(output));
        }
    }

    /// <summary>
    /// Cuts the output at the last "scene " marker so that only the final printed screen is
    /// searched. If no screen was shown, LastIndexOf gives -1 and Substring throws.
    /// </summary>
    static string LastScreen(string output) { return output.Substring(output.LastIndexOf("scene ")); }

    [Fact]
    public void PauseIsOnlyInTheRoundFreezesItSettingsOpenContinueResumesAndExitLeaves()
    {
        using (var game = Player())
        {
            string paused = game.Play(Run(Endless, "click PauseButton", "show", "click Play", "wait 2", "click PauseButton", "wait 1", "show", "click Settings", "wait 0.5", "show", "click SettingClose", "wait 5"));
            // The screen printed before Play must not show the pause title, because pausing works
            // only inside a round.
            Assert.DoesNotContain("PauseTitle", GameRun.Screens(paused)[0]);
            Assert.Contains("PauseTitle: 暂停", paused);
            Assert.Contains("EndlessContinueText: 继续", paused);
            Assert.Contains("SettingCloseText: 关闭", paused);
            int frozen = game.Saved("svDist").GetInt32();
            // This distance was saved while paused. The five seconds after closing settings must
            // not carry it past 100.
            Assert.InRange(frozen, 1, 100);

            string resumed = game.Play(Run(Endless, "click Play", "wait 1", "click PauseButton", "wait 1", "click EndlessContinue", "wait 5", "show"));
            Assert.DoesNotContain("PauseTitle", LastScreen(resumed));
            // In a fresh run, the five seconds after Continue must add more than 100 to the
            // distance.
            Assert.True(game.Saved("svDist").GetInt32() > frozen + 100);

            string left = game.Play(Run(Endless, "click Play", "wait 1", "click PauseButton", "wait 1", "click Exit", "wait 1", "show"));
            Assert.StartsWith("scene LevelSelect", LastScreen(left));
        }
    }

    [Fact]
    public void QuittingSavesTheRunAndTheNextGameAloneResumesIt()
    {
        using (var game = Player())
        {
            game.Play(Run(Endless, "click Play", "wait 11"));
            // Eleven seconds into the round, svUse is 1, which marks a round that can be resumed.
            Assert.Equal(1, game.Saved("svUse").GetInt32());
            int dist = game.Saved("svDist").GetInt32(), health = game.Saved("svHlth").GetInt32(), wave = game.Saved("svWave").GetInt32();
            Assert.InRange(health, 1, 8);

            game.Play(Run(Endless, "click Play", "wait 0.5"));
            // The next game, given only half a second, goes on from the saved distance and keeps
            // the saved health.
            Assert.True(game.Saved("svDist").GetInt32() > dist);
            Assert.Equal(health, game.Saved("svHlth").GetInt32());
            Assert.True(game.Saved("svWave").GetInt32() >= wave);

            game.Play(Run(Endless, "click Play", "wait 40", "click EndlessBack", "wait 1", "click BtnEndless", "click EndlessStart", "wait 1", "click Play", "wait 0.5"));
            // After a 40-second round and a fresh start from the endless menu, health is above the
            // value saved earlier.
            Assert.True(game.Saved("svHlth").GetInt32() > health);

            game.Play(Run(Endless, "wait 1"));
            // Opening endless mode again without pressing Play must find svUse at 0.
            Assert.Equal(0, game.Saved("svUse").GetInt32());
        }
    }
}
