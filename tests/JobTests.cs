/*
 * Drives the game end to end, one xUnit fact per player-facing job: starting up, the main menu and
 * its music, credits, quitting, buying, trial limits, level select, playing, dying, finishing,
 * pausing, the bonus level, deleting and loading saves, window focus and dialogs. Every fact wraps
 * its body in Run, and most begin with Reset (optionally given screens to push) or StartLevel. The
 * statically imported helpers feed frames (Play, Hold, StepUntil), taps, back presses and typed
 * dialog replies (Answer). The facts read the resulting state through Screens, Top, RunningGame
 * and MediaPlayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using MiraBex;
using ProjectX;
using RetroWarfare.Utils;
using Xunit;
using static GameHarness;

/// <summary>One test for each job of the game.</summary>
public class JobTests
{
    [Fact]
    public void Start_LoadsEverythingThenShowsTheIntroAndTheMainMenuWithMusic() => Run(() =>
    {
        Reset();
        // The three start screens must appear in exactly this order: loader, then intro, then main
        // menu.
        Assert.Equal(new[] { typeof(MemoryLoader), typeof(IntroScreen), typeof(MainMenu) }, StartScreens);
        // Progress is only bounded from below, so the check does not pin the loader's final value.
        Assert.True(LoadingProgress > 80);
        // The intro length is allowed a small window of 118 to 124 frames rather than one exact
        // count.
        Assert.InRange(IntroFrames, 118, 124);
        // Texture keys are backslash-separated asset paths, so one achievement texture being
        // present shows the texture stage ran.
        Assert.True(MemoryContent.Textures.ContainsKey("Textures\\Achievements\\A_3"));
    });

    [Fact]
    public void MainMenu_ShowsTrialButtonsAndResetsAnOldSave() => Run(() =>
    {
        Reset();
        // An older save version 1.2 with progress at level 5 is planted before the menu gets its
        // first frame.
        Screens.SaveManager.Version = 1.2f;
        Screens.SaveManager.CurrentLevel = 5;
        MainMenu menu = new MainMenu();
        Screens.AddScreen(menu);
        // One frame is enough for the menu to reset CurrentLevel to 1 and stamp Version 1.3, as
        // asserted below.
        Play(menu, 1);

        Assert.Equal(1, Screens.SaveManager.CurrentLevel);
        Assert.Equal(1.3f, Screens.SaveManager.Version);
        // In trial the fullGame button is visible and deleteSave hidden;
        // DeleteSave_YesResetsProgressAndNoKeepsIt shows deleteSave appearing once FullVersion is
        // called and progress exceeds 1.
        Assert.True(menu.Controls["fullGame"].Visible);
        Assert.False(menu.Controls["deleteSave"].Visible);
        Assert.True(menu.Controls.ContainsKey("musicbox"));
        Assert.Equal(MediaState.Playing, MediaPlayer.State);
    });

    [Fact]
    public void MusicToggle_PausesAndResumesTheMusic() => Run(() =>
    {
        MainMenu menu = new MainMenu();
        Reset(menu);
        // Tapping musicbox twice is a round trip: the first tap pauses MediaPlayer and checks the
        // box, the second resumes playback.
        Tap(menu, "musicbox");
        Assert.Equal(MediaState.Paused, MediaPlayer.State);
        Assert.True(((CheckBox)menu.Controls["musicbox"]).isChecked());
        Tap(menu, "musicbox");
        Assert.Equal(MediaState.Playing, MediaPlayer.State);
    });

    [Fact]
    public void Credits_OpensAndBackReturnsToTheMainMenu() => Run(() =>
    {
        MainMenu menu = new MainMenu();
        Reset(menu);
        Tap(menu, "aboutButton");
        Credits credits = Assert.IsType<Credits>(Top);
        // Back on Credits must remove it without pushing anything, leaving the main menu as the
        // single screen.
        Back(credits);
        Assert.IsType<MainMenu>(Assert.Single(Screens.GetScreens()));
    });

    [Fact]
    public void Quit_AsksAndOnlyYesExits() => Run(() =>
    {
        MainMenu menu = new MainMenu();
        Reset(menu);
        // _shouldExit is a private field of the framework's Game class, read by reflection because
        // the quit path gives no other observable result inside the test.
        FieldInfo shouldExit = typeof(Microsoft.Xna.Framework.Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);

        // Answer supplies the typed line as the dialog reply and returns the text that was shown,
        // so this one call both declines and captures the question.
        string asked = Answer("No\n", () => Back(menu));
        Assert.Contains("Are you sure you want to quit the game ?", asked);
        Assert.False((bool)shouldExit.GetValue(RunningGame));

        Answer("Yes\n", () => Back(menu));
        Assert.True((bool)shouldExit.GetValue(RunningGame));
        // Both private flags are cleared after Yes, so later facts that share RunningGame do not
        // inherit the exit request or the suppressed drawing.
        shouldExit.SetValue(RunningGame, false);
        typeof(Microsoft.Xna.Framework.Game).GetField("_suppressDraw", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(RunningGame, false);
    });

    [Fact]
    public void PurchaseScreen_YesShowsTheBillingErrorAndNoClosesItInTrial() => Run(() =>
    {
        MainMenu menu = new MainMenu();
        Reset(menu);
        Tap(menu, "fullGame");
        PurchaseScreen popup = Assert.IsType<PurchaseScreen>(Top);

        // Yes leads to a billing error dialog, which is dismissed with Ok; the popup itself must
        // still be on top afterwards.
        string shown = Answer("Ok\n", () => Tap(popup, "yes"));
        Assert.Contains("An error occurred", shown);
        Assert.Same(popup, Top);

        // No closes the popup, returns to the menu and leaves the game in trial.
        Tap(popup, "no");
        Assert.Same(menu, Top);
        Assert.True(Screens.IsTrial);
    });

    [Fact]
    public void TrialCheck_GivesThreeLevelsUntilAPurchaseIsRecorded() => Run(() =>
    {
        Reset();
        Assert.True(Screens.IsTrial);
        // LevelSelect.levels follows the trial flag: 3 levels in trial, 17 once FullVersion has
        // been applied.
        Assert.Equal(3, LevelSelect.levels);
        FullVersion();
        Assert.False(Screens.IsTrial);
        Assert.Equal(17, LevelSelect.levels);
    });

    [Fact]
    public void LevelSelect_MovesPagesUpToTheProgressAndStartsTheLevelShown() => Run(() =>
    {
        LevelSelect select = new LevelSelect();
        Reset(select);
        // With default progress in trial, exactly three level buttons exist, and button2 is
        // disabled and drawn gray.
        Assert.Equal(3, select.Controls.Keys.Count(k => k.StartsWith("button")));
        Assert.False(select.Controls["button2"].Enabled);
        Assert.Equal(Color.Gray, select.Controls["button2"].Color);

        // Each right tap slides the strip over about a dozen frames; after the first, button1
        // rests at x 205.
        Tap(select, "rightbutton");
        Play(select, 12);
        Assert.Equal(205, select.Controls["button1"].Position.X);
        // A second right tap leaves button1 at 205, so paging does not go past the page the
        // progress allows.
        Tap(select, "rightbutton");
        Play(select, 12);
        Assert.Equal(205, select.Controls["button1"].Position.X);

        // Tapping button1 on the shown page starts level 02; StepUntil returns the Gameplay screen
        // once it is on top.
        Tap(select, "button1");
        Gameplay level = StepUntil<Gameplay>();
        Assert.Equal("02", level.LevelName);
    });

    [Fact]
    public void PlayLevel_PlayerStandsRunsShootsAndTheCameraFollows() => Run(() =>
    {
        Gameplay level = StartLevel(1);
        // The map exposes exactly three layers, with Objects between Layer_1 and Layer_2.
        Assert.Equal(new[] { "Layer_1", "Objects", "Layer_2" }, level.Map.Layers.Select(l => l.Name));
        Player player = (Player)level.EntityManager.Player;
        // Five frames let the player settle on the ground before jumping is tested.
        Play(level, 5);
        Assert.True(player.IsOnGround);

        // The keyboard's private static key list is edited by reflection, so C can be held down
        // without real input.
        List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        keys.Add(Keys.C);
        int jumps = 0;
        // Holding C for 90 frames and counting ground-to-air transitions yields exactly one, so a
        // held key jumps once and does not jump again on landing.
        for (int i = 0; i < 90; i++)
        {
            bool onGround = player.IsOnGround;
            Play(level, 1);
            if (onGround && !player.IsOnGround)
                jumps++;
        }
        keys.Remove(Keys.C);
        Assert.Equal(1, jumps);

        float x = player.Position.X;
        // Sixty frames on the right pad move the player more than 400 units, and the camera then
        // trails him by exactly 400 on X.
        Hold(level, PadRight, 60);
        Assert.True(player.Position.X > x + 400);
        Assert.Equal(player.Position.X - 400, level.Camera.Position.X);

        // One PadB press spawns one bullet; the final Draw renders a frame with that bullet alive.
        Play(level, 1, Touch(PadB, TouchLocationState.Pressed));
        Assert.Equal(1, level.EntityManager.CountEntityByType(EntityType.Bullet));
        level.Draw(Tick());
    });

    [Fact]
    public void DieAndRetry_FallingOutCountsADeathAndReloadsTheLevel() => Run(() =>
    {
        Gameplay level = StartLevel(1);
        BaseEntity player = level.EntityManager.Player;
        // At (825, 380) on level 1 the player falls out of the map, and frames run until
        // LevelState leaves Playing.
        player.Position = new Vector2(825, 380);
        while (level.LevelState == LevelState.Playing)
            Play(level, 1);
        // Back then 60 frames performs the retry: the same Gameplay stays on top, Killed is 1, a
        // new Player object stands at (50, 400) and the state is Playing again.
        Back(level);
        Play(level, 60);
        Assert.Same(level, Top);
        Assert.Equal(1, Screens.SaveManager.Killed);
        Assert.NotSame(player, level.EntityManager.Player);
        Assert.Equal(new Vector2(50, 400), level.EntityManager.Player.Position);
        Assert.Equal(LevelState.Playing, level.LevelState);
    });

    [Fact]
    public void FinishLevel_SavesProgressAndNextMissionLoadsTheNextLevel() => Run(() =>
    {
        Gameplay level = StartLevel(2);
        ((Player)level.EntityManager.Player).HasKey = true;
        Play(level, 1);
        Assert.Equal(2, Screens.SaveManager.CurrentLevel);
        InGameMenu finish = Assert.IsType<InGameMenu>(Top);

        Tap(finish, "nextMission");
        Assert.Equal("03", StepUntil<Gameplay>().LevelName);
    });

    [Fact]
    public void Pause_ContinueResumesAndMainMenuLeaves() => Run(() =>
    {
        Gameplay level = StartLevel(1);
        // Back during play pauses: an InGameMenu is pushed and LevelState becomes Pause; continue
        // restores Playing and removes the menu.
        Back(level);
        InGameMenu pause = Assert.IsType<InGameMenu>(Top);
        Assert.Equal(LevelState.Pause, level.LevelState);
        Tap(pause, "continue");
        Assert.Equal(LevelState.Playing, level.LevelState);
        Assert.Same(level, Top);

        // The second pause leaves through mainMenu, and the menu music must be playing once
        // MainMenu is reached.
        Back(level);
        Tap(Top, "mainMenu");
        StepUntil<MainMenu>();
        Assert.Equal(MediaState.Playing, MediaPlayer.State);
    });

    [Fact]
    public void BonusLevel_EarnsAchievementsAndReturnsToThem() => Run(() =>
    {
        MainMenu menu = new MainMenu();
        Reset(menu);
        FullVersion();
        // In the full version the bonus button, keyed destrcut, opens CaveOfDeath directly.
        Tap(menu, "destrcut");
        CaveOfDeath cave = Assert.IsType<CaveOfDeath>(Top);
        Tap(cave, "playlevel");
        Gameplay level = StepUntil<Gameplay>();
        Assert.True(level.HasAchievements);

        // ToList snapshots the enemies first, so DestroyEntity is not called while EntityList
        // itself is being enumerated.
        foreach (BaseEntity enemy in level.EntityManager.EntityList.Where(e => e.Type == EntityType.Enemy).ToList())
            level.EntityManager.DestroyEntity(enemy);
        ((Player)level.EntityManager.Player).HasKey = true;
        // With no enemies left, no damage taken and a quick finish, all three achievement flags
        // are set; Load reads them back from storage to prove they were written.
        Play(level, 1);
        StepUntil<CaveOfDeath>();
        SaveManager save = SaveManager.Load();
        Assert.True(save.TheKiller && save.Untouchable && save.SpeedofLight);
    });

    [Fact]
    public void DeleteSave_YesResetsProgressAndNoKeepsIt() => Run(() =>
    {
        MainMenu menu = new MainMenu();
        Reset(menu);
        FullVersion();
        // Progress beyond 1 in the full version makes deleteSave visible after a single menu
        // frame.
        Screens.SaveManager.CurrentLevel = 5;
        Screens.SaveManager.TheKiller = true;
        Play(menu, 1);
        Assert.True(menu.Controls["deleteSave"].Visible);

        // No leaves the in-memory progress at 5.
        Answer("No\n", () => Tap(menu, "deleteSave"));
        Assert.Equal(5, Screens.SaveManager.CurrentLevel);

        // Yes writes a fresh save with level 1 and no achievements, and a new MainMenu replaces
        // the old instance on top.
        Answer("Yes\n", () => Tap(menu, "deleteSave"));
        SaveManager save = SaveManager.Load();
        Assert.Equal(1, save.CurrentLevel);
        Assert.False(save.TheKiller);
        Assert.IsType<MainMenu>(StepUntil<MainMenu>());
        Assert.NotSame(menu, Top);
    });

    [Fact]
    public void Save_FirstLoadWritesDefaultsAndLaterLoadsReadThemBack() => Run(() =>
    {
        Reset();
        // Deleting save.dat from isolated storage forces the first-load path.
        using (var store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            store.DeleteFile("save.dat");
        // With no file, Load returns the defaults: level 1 and version 1.3.
        SaveManager first = SaveManager.Load();
        Assert.Equal(1, first.CurrentLevel);
        Assert.Equal(1.3f, first.Version);

        first.CurrentLevel = 4;
        first.Killed = 7;
        first.Untouchable = true;
        first.Save();
        SaveManager later = SaveManager.Load();
        Assert.Equal((4, 7, true), (later.CurrentLevel, later.Killed, later.Untouchable));

        // A truncated XML document in save.dat must not throw; Load falls back to level 1, and a
        // second Load gives level 1 as well.
        using (var store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
        using (var file = store.CreateFile("save.dat"))
            file.Write(System.Text.Encoding.UTF8.GetBytes("<SaveManager xmlns=\"http://schemas.datacontract.org/2004/07/MiraBex\"><CurrentLev"));
        Assert.Equal(1, SaveManager.Load().CurrentLevel);
        Assert.Equal(1, SaveManager.Load().CurrentLevel);
    });

    [Fact]
    public void Focus_LostStopsUpdatesAndMusicAndRegainedResumesThem() => Run(() =>
    {
        LevelSelect select = new LevelSelect();
        // LevelSelect is pushed over a MainMenu, so its transition is still running when focus is
        // lost.
        Reset(new MainMenu(), select);
        RunningGame.RunOneFrame();
        // While focus is lost, a whole frame leaves TransitionPosition unchanged and the music is
        // paused.
        Activity.OnWindowFocusChanged(false);
        float position = select.TransitionPosition;
        RunningGame.RunOneFrame();
        Assert.Equal(position, select.TransitionPosition);
        Assert.Equal(MediaState.Paused, MediaPlayer.State);

        // Regaining focus resumes both: the falling TransitionPosition shows the transition moved
        // on and the music plays again.
        Activity.OnWindowFocusChanged(true);
        RunningGame.RunOneFrame();
        Assert.True(select.TransitionPosition < position);
        Assert.Equal(MediaState.Playing, MediaPlayer.State);
    });

    [Fact]
    public void Dialogs_PositiveButtonsGiveTrueAndNegativeOnesFalse() => Run(() =>
    {
        // result is reset to null before each case, so a stale value cannot satisfy the next
        // assertion.
        bool? result = null;
        Action<bool> callback = b => result = b;
        (MessageBoxButton buttons, string answer, bool expected)[] cases =
        {
            (MessageBoxButton.OK, "Ok", true), (MessageBoxButton.OKCancel, "Ok", true), (MessageBoxButton.OKCancel, "Cancel", false),
            (MessageBoxButton.YesNo, "Yes", true), (MessageBoxButton.YesNo, "No", false)
        };
        // Each button set is answered by typing a button label: Ok and Yes report true, Cancel and
        // No report false.
        foreach (var c in cases)
        {
            result = null;
            Answer(c.answer + "\n", () => MessageBoxHelper.Show(null, callback, "text", "caption", c.buttons));
            Assert.Equal(c.expected, result);
        }
        result = null;
        // An empty answer leaves the callback uncalled, so result stays null.
        Answer("", () => MessageBoxHelper.Show(null, callback, "text", "caption", MessageBoxButton.YesNo));
        Assert.Null(result);

        // YesNoCancel lists its three options in the shown text. Because the callback takes a
        // plain bool, the null result after Cancel means it was not called at all.
        foreach (var (answer, expected) in new (string, bool?)[] { ("Yes", true), ("No", false), ("Cancel", null) })
        {
            result = null;
            string shown = Answer(answer + "\n", () => MessageBoxHelper.Show(null, callback, "text", "caption", MessageBoxButton.YesNoCancel));
            Assert.Contains("Yes / No / Cancel", shown);
            Assert.Equal(expected, result);
        }
    });
}
