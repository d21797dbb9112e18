/*
 * Covers the title scene, the loading panel and the intro slideshow. The first test plays scripts
 * across two Play calls to show that a count survives between games. The other tests start the
 * engine in-process and drive it with Engine.RunSeconds and Engine.Step. They restore any
 * singleton or static state they changed in finally blocks, because tests in the Engine collection
 * share that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Build;

[Collection("Engine")]
public class TitleTests
{
    [Fact]
    public void TitleLeadsToLevelSelectAndCountsPersist()
    {
        using (var game = new GameRun())
        {
            string first = game.Play("wait 1.1", "show", "click TapToStart", "wait 0.5", "show", "key S", "show");
            Assert.Contains("TapToContinue: 点击开始游戏", first);
            Assert.Contains("scene LevelSelect", first);
            Assert.Contains("Tili: 20/20", first);
            Assert.Contains("Coins: 0", first);
            Assert.Contains("Diamonds: 0", first);
            // Pressing S lowers Tili from 20/20 to 19/20.
            Assert.Contains("Tili: 19/20", first);

            // A second game that starts at level select still shows 19/20, so the count was saved.
            string second = game.Play(GameRun.FromLevelSelect("show"));
            Assert.Contains("Tili: 19/20", second);
        }
    }

    /// <summary>
    /// This coroutine yields one frame at a time until done returns true. It stands for a load
    /// operation that the test ends by setting a flag.
    /// </summary>
    static IEnumerator Until(Func<bool> done)
    {
        while (!done()) yield return null;
    }

    /// <summary>A loading that outlasts its timeout is ended by a touch; when it finishes later, a loading begun since goes on.</summary>
    [Fact]
    public void ALoadingEndedByATouchLeavesTheNextLoadingRunningWhenItFinishesLate()
    {
        using var game = new GameRun().StartHere();
        LoadingScript loading = Singleton<LoadingScript>.GetInstance;
        LoadingPanel panel = loading.loadingPanel;
        bool continued = loading.continueLoading, firstDone = false, secondDone = false;
        int finished = 0;
        // The old continueLoading value is kept and restored in finally. OnLoadingFinish is
        // replaced with a counter.
        loading.continueLoading = false;
        panel.OnLoadingFinish = () => finished++;
        try
        {
            panel.ShowWithOperation(Until(() => firstDone));
            // Nine seconds pass with the first operation unfinished. The touch after them ends the
            // loading, so finished becomes 1.
            Engine.RunSeconds(9f);
            Input.QueueTouch(TouchPhase.Began, Vector2.zero);
            Input.QueueTouch(TouchPhase.Ended, Vector2.zero);
            Engine.RunSeconds(0.1f);
            Assert.Equal(1, finished);
            panel.ShowWithOperation(Until(() => secondDone));
            Engine.Step();
            // The first operation ends only after the second loading has begun. The count must
            // stay at 1, so the late finish does not close the new loading.
            firstDone = true;
            Engine.RunSeconds(0.5f);
            Assert.Equal(1, finished);
            secondDone = true;
            Engine.RunSeconds(0.5f);
            // Only the end of the second operation raises the count to 2.
            Assert.Equal(2, finished);
        }
        finally
        {
            // Lets both coroutines end and gives them a tenth of a second. Then the callback and
            // the flag are reset, so later tests find the panel idle.
            firstDone = secondDone = true;
            Engine.RunSeconds(0.1f);
            panel.OnLoadingFinish = () => { };
            loading.continueLoading = continued;
        }
    }

    /// <summary>The intro slideshow on a screen without the round's sound owners: it still ends, and time runs again.</summary>
    [Fact]
    public void TheIntroEndsAndTimeRunsAgainWhereTheRoundsSoundOwnersAreMissing()
    {
        using var game = new GameRun().StartHere();
        GameObject top = null;
        try
        {
            // Builds an intro with one slide and a start button but none of the round's sound
            // owners. Building it sets timeScale to 0, as the next line checks.
            Engine.Build(() =>
            {
                top = Obj("Intro");
                OpeningAnimationItem slide = Add<OpeningAnimationItem>(Sprite("Slide", top).gameObject);
                Add<OpeningAnimation>(top, o => { o.topParent = top; o.lstItem = new List<OpeningAnimationItem> { slide }; o.btnStart = Obj("IntroStart", top); });
            });
            Assert.Equal(0f, Time.timeScale);
            // After eight seconds the slideshow has ended on its own, time runs at 1 again and
            // sound is on.
            Engine.RunSeconds(8f);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(OpeningAnimation.showing);
            Assert.True(SoundManager.instance.SoundEnabled());
        }
        finally
        {
            // Resets the time scale, the showing flag and sound so that a failed assertion does
            // not carry into other tests.
            Time.timeScale = 1f;
            OpeningAnimation.showing = false;
            SoundManager.instance.SetSoundEnabled(true);
        }
    }
}
