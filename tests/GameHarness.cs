using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using MiraBex;
using ProjectX;
using RetroWarfare;
using Xamarin.InAppBilling;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One real game for all tests, started as Activity1.OnCreate starts it, and driven on the one
/// thread that owns its window and GL context. Input goes to the screens through HandleInput.
/// </summary>
static class GameHarness
{
    public static readonly Vector2 PadLeft = new Vector2(72, 418), PadRight = new Vector2(226, 418),
                                   PadA = new Vector2(718, 418), PadB = new Vector2(584, 418);

    public static Activity1 Activity;
    public static Game1 RunningGame;
    public static readonly List<Type> StartScreens = new List<Type>();
    public static int IntroFrames;
    public static float LoadingProgress;

    static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
    static TimeSpan clock;

    static GameHarness()
    {
        // The save goes to isolated storage under XDG_DATA_HOME: keep the tests' save apart.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
        new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
    }

    public static ScreenManager Screens => (ScreenManager)RunningGame.Components[0];
    public static GameScreen Top => Screens.GetScreens().LastOrDefault();

    /// <summary>Runs a test body on the game's thread.</summary>
    public static void Run(Action body)
    {
        ExceptionDispatchInfo error = null;
        using ManualResetEventSlim done = new ManualResetEventSlim();
        work.Add(() =>
        {
            try { body(); }
            catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
            done.Set();
        });
        done.Wait();
        error?.Throw();
    }

    static void Start()
    {
        if (RunningGame != null)
            return;
        Activity = new Activity1();
        RunningGame = new Game1();
        // What OnCreate does before Game.Run, which would block here.
        typeof(Activity1).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Activity, RunningGame);
        Activity.SetContentView(null);
        for (int i = 0; i < 500 && !(Top is MainMenu); i++)
        {
            RunningGame.RunOneFrame();
            GameScreen top = Top;
            if (top != null && (StartScreens.Count == 0 || StartScreens[^1] != top.GetType()))
                StartScreens.Add(top.GetType());
            if (top is IntroScreen)
                IntroFrames++;
            if (top is MemoryLoader loader)
                LoadingProgress = Math.Max(LoadingProgress, ((ProgressBar)loader.Controls["progress"]).Progress);
        }
    }

    /// <summary>
    /// Starts the game once, then removes every screen, restores a fresh trial save and adds the
    /// screens given.
    /// </summary>
    public static void Reset(params GameScreen[] screens)
    {
        Start();
        Console.SetIn(new StringReader(""));
        foreach (GameScreen screen in Screens.GetScreens())
            Screens.RemoveScreen(screen);
        if (MemoryContent.Fonts.Count < 4)
        {
            MemoryContent content = new MemoryContent(RunningGame.Content);
            while (!content.LoadCompleted)
                content.LoadNext();
        }
        BillingHandler.RecordedPurchases.Clear();
        Screens.PurchaseCheck();
        SaveManager save = Screens.SaveManager;
        save.CurrentLevel = 1;
        save.Killed = 0;
        save.TheKiller = save.Untouchable = save.SpeedofLight = false;
        save.Version = 1.3f;
        save.Save();
        Screens.IsFocused = true;
        RunningGame.RunOneFrame();
        foreach (GameScreen screen in screens)
            Screens.AddScreen(screen);
    }

    public static void FullVersion()
    {
        BillingHandler.RecordedPurchases.Add(new Purchase());
        Screens.PurchaseCheck();
        RunningGame.RunOneFrame();
    }

    /// <summary>Steps the whole game until a screen of type T is on top.</summary>
    public static T StepUntil<T>(int frames = 300) where T : GameScreen
    {
        for (int i = 0; i < frames && !(Top is T); i++)
            RunningGame.RunOneFrame();
        return Assert.IsType<T>(Top);
    }

    public static GameTime Tick()
    {
        clock += RunningGame.TargetElapsedTime;
        return new GameTime(clock, RunningGame.TargetElapsedTime);
    }

    /// <summary>Updates one screen as the screen manager does, with the touches given.</summary>
    public static void Play(GameScreen screen, int frames, params TouchLocation[] touches)
    {
        for (int i = 0; i < frames; i++)
        {
            screen.Update(Tick(), false, false);
            screen.HandleInput(Input(touches));
        }
    }

    /// <summary>Presses a pad button and keeps it held for the frames given.</summary>
    public static void Hold(GameScreen screen, Vector2 button, int frames)
    {
        Play(screen, 1, Touch(button, TouchLocationState.Pressed));
        Play(screen, frames - 1, Touch(button, TouchLocationState.Moved));
    }

    public static TouchLocation Touch(Vector2 at, TouchLocationState state)
    {
        return new TouchLocation(1, state, at);
    }

    public static InputState Input(params TouchLocation[] touches)
    {
        return new InputState { ScreenManager = Screens, TouchState = new TouchCollection(touches) };
    }

    public static void Back(GameScreen screen)
    {
        InputState input = Input();
        input.CurrentKeyboardState = new KeyboardState(Keys.Escape);
        screen.HandleInput(input);
    }

    /// <summary>A finger down and up on the middle of a control.</summary>
    public static void Tap(GameScreen screen, control control)
    {
        Vector2 at = control.Position + new Vector2(control.BoundingBox.Width, control.BoundingBox.Height) * control.Scale / 2;
        screen.HandleInput(Input(Touch(at, TouchLocationState.Pressed)));
        screen.HandleInput(Input(Touch(at, TouchLocationState.Released)));
    }

    public static void Tap(GameScreen screen, string control)
    {
        Tap(screen, ((Form)screen).Controls[control]);
    }

    public static string Answer(string lines, Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetIn(new StringReader(lines));
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static Gameplay StartLevel(int level, bool achievements = false)
    {
        Gameplay gameplay = new Gameplay(level, achievements);
        Reset(gameplay);
        return gameplay;
    }
}
