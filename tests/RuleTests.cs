/*
 * Checks the smaller rules the jobs rest on: screen transitions, content loading order, progress
 * and trial gating, the purchase popup, achievements, player collisions and damage, enemies, items
 * and platforms, the touch gamepad, clickable controls, rectangle and circle geometry, text
 * alignment and map collisions. Most facts run inside Run with Reset or StartLevel and drive
 * frames through the shared helpers. The two geometry facts call the extension and Circle methods
 * directly, outside Run. Several facts build a Gameplay before Reset and add it to Screens only
 * after the save data has been set up.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using MiraBex;
using ProjectX;
using TiledLib;
using Xunit;
using static GameHarness;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void Screens_FadeInAndOutAndOnlyFullScreensHideTheOnesBelow() => Run(() =>
    {
        MainMenu menu = new MainMenu();
        LevelSelect select = new LevelSelect();
        // With LevelSelect pushed over MainMenu, the first frame starts the top screen's
        // TransitionOn and hides the full screen below it.
        Reset(menu, select);
        RunningGame.RunOneFrame();
        Assert.Equal(ScreenState.TransitionOn, select.ScreenState);
        Assert.Equal(ScreenState.Hidden, menu.ScreenState);
        // After StepUntil and 31 further frames, the fade-in has finished and the screen is
        // Active.
        StepUntil<LevelSelect>();
        for (int i = 0; i < 31; i++)
            RunningGame.RunOneFrame();
        Assert.Equal(ScreenState.Active, select.ScreenState);

        // ExitScreen starts TransitionOff; within four more frames LevelSelect is removed and the
        // menu is the only screen.
        select.ExitScreen();
        RunningGame.RunOneFrame();
        Assert.Equal(ScreenState.TransitionOff, select.ScreenState);
        for (int i = 0; i < 4; i++)
            RunningGame.RunOneFrame();
        Assert.Same(menu, Assert.Single(Screens.GetScreens()));

        // PurchaseScreen is a popup, so the menu beneath it stays Active instead of becoming
        // Hidden.
        Screens.AddScreen(new PurchaseScreen());
        RunningGame.RunOneFrame();
        Assert.Equal(ScreenState.Active, menu.ScreenState);
    });

    [Fact]
    public void MemoryContent_LoadsTexturesThenSoundsThenFontsOneACallAndCompletesAfter() => Run(() =>
    {
        Reset();
        MemoryContent content = new MemoryContent(RunningGame.Content);
        // Max counts all 93 assets: 82 textures, then 7 sound effects, then 4 fonts, so 82 + 7 + 4
        // = 93.
        Assert.Equal(93, content.Max);
        // Each LoadNext loads one asset; during the texture stage it returns the running index
        // from 0 to 81.
        for (int i = 0; i < 82; i++)
            Assert.Equal(i, content.LoadNext());
        // After 82 calls only textures are loaded; no sound has been touched yet, which shows the
        // stages run strictly in sequence.
        Assert.Equal((82, 0), (MemoryContent.Textures.Count, MemoryContent.SoundEffects.Count));
        for (int i = 82; i < 89; i++)
            content.LoadNext();
        Assert.Equal((7, 0), (MemoryContent.SoundEffects.Count, MemoryContent.Fonts.Count));
        for (int i = 89; i < 93; i++)
            content.LoadNext();
        Assert.Equal(4, MemoryContent.Fonts.Count);
        // Loading all 93 assets is not yet completion: the next call returns 0 and only then sets
        // LoadCompleted.
        Assert.False(content.LoadCompleted);
        Assert.Equal(0, content.LoadNext());
        Assert.True(content.LoadCompleted);
    });

    /// <summary>
    /// Rows read as (level played, saved progress, trial, progress after, next level). In row two,
    /// finishing level 2 from progress 1 raises progress to 2 and opens 03. In row four, replaying
    /// level 2 with progress 3 keeps 3, and the next level is still 03.
    /// </summary>
    [Theory]
    [InlineData(1, 1, true, 1, 2)]
    [InlineData(2, 1, true, 2, 3)]
    [InlineData(3, 2, false, 3, 4)]
    [InlineData(2, 3, true, 3, 3)]
    public void Progress_RisesOnlyFromTheFurthestLevelAndNextMissionFollowsIt(int levelNumber, int progress, bool trial, int progressAfter, int next) => Run(() =>
    {
        Gameplay level = new Gameplay(levelNumber, false);
        Reset();
        if (!trial)
            FullVersion();
        // Progress is planted before the level is pushed, so the finish on the next frame compares
        // against it.
        Screens.SaveManager.CurrentLevel = progress;
        Screens.AddScreen(level);
        ((Player)level.EntityManager.Player).HasKey = true;
        Play(level, 1);
        Assert.Equal(progressAfter, Screens.SaveManager.CurrentLevel);

        Tap(Top, "nextMission");
        // ToString("00") pads the number to match LevelName, so 3 becomes "03".
        Assert.Equal(next.ToString("00"), StepUntil<Gameplay>().LevelName);
    });

    [Fact]
    public void TrialEnd_NextMissionAndTheLevelStripOpenThePurchasePopup() => Run(() =>
    {
        // Finishing level 3 in trial and choosing nextMission leads to PurchaseScreen with
        // MainMenu at the bottom of the stack instead of level 04.
        Gameplay level = new Gameplay(3, false);
        Reset();
        Screens.SaveManager.CurrentLevel = 2;
        Screens.AddScreen(level);
        ((Player)level.EntityManager.Player).HasKey = true;
        Play(level, 1);
        Tap(Top, "nextMission");
        StepUntil<PurchaseScreen>();
        Assert.IsType<MainMenu>(Screens.GetScreens()[0]);

        // On LevelSelect in trial with progress 2, the first right tap still pages, leaving
        // LevelSelect on top; the next right tap opens PurchaseScreen instead of paging.
        LevelSelect select = new LevelSelect();
        Reset();
        Screens.SaveManager.CurrentLevel = 2;
        Screens.AddScreen(select);
        Play(select, 10);
        Assert.Equal(205, select.Controls["button1"].Position.X);
        Tap(select, "rightbutton");
        Play(select, 10);
        Assert.Same(select, Top);
        Tap(select, "rightbutton");
        Assert.IsType<PurchaseScreen>(Top);
    });

    [Fact]
    public void PurchasePopup_OpensFromBonusInTrialAndClosesOnBillingResults() => Run(() =>
    {
        MainMenu menu = new MainMenu();
        Reset(menu);
        // In trial the bonus button opens PurchaseScreen rather than CaveOfDeath.
        Tap(menu, "destrcut");
        Assert.IsType<PurchaseScreen>(Top);
        // Dispatching an Ok activity result with request code 1001 closes the popup.
        Activity.DispatchActivityResult(1001, Android.App.Result.Ok, new Android.Content.Intent());
        Assert.Same(menu, Top);

        Tap(menu, "fullGame");
        // Recording a purchase and calling RefreshPurchase closes the popup opened by fullGame and
        // clears the trial flag.
        Xamarin.InAppBilling.BillingHandler.RecordedPurchases.Add(new Xamarin.InAppBilling.Purchase());
        Screens.RefreshPurchase();
        Assert.Same(menu, Top);
        Assert.False(Screens.IsTrial);
    });

    [Fact]
    public void Achievements_AreNotEarnedWhenHurtSlowOrEnemiesAreLeft() => Run(() =>
    {
        // The level built with (99, true) finishes back into CaveOfDeath, like the bonus level
        // reached from the menu.
        Gameplay level = new Gameplay(99, true);
        Reset();
        FullVersion();
        Screens.AddScreen(level);
        // Health 2 marks the player as hurt, three minutes of Time makes the run slow, and the
        // enemies are left alive, so none of the three flags may be set.
        level.EntityManager.Player.Health = 2;
        Play(level, 1);
        level.Time = TimeSpan.FromMinutes(3);
        ((Player)level.EntityManager.Player).HasKey = true;
        Play(level, 1);
        StepUntil<CaveOfDeath>();
        SaveManager save = SaveManager.Load();
        Assert.False(save.TheKiller || save.Untouchable || save.SpeedofLight);
    });

    [Fact]
    public void Player_WallsStopAndSpikesKillWhileBrakesAndPitsLetHimThrough() => Run(() =>
    {
        Gameplay level = StartLevel(4);
        BaseEntity player = level.EntityManager.Player;
        // On level 4, holding right for 30 frames stops the player at x 140 against a wall.
        Hold(level, PadRight, 30);
        Assert.Equal(140, player.Position.X);

        level = StartLevel(3);
        // On level 3, standing at (325, 400) puts him on spikes, and he is dead within two frames.
        level.EntityManager.Player.Position = new Vector2(325, 400);
        Play(level, 2);
        Assert.False(level.EntityManager.Player.IsAlive);

        level = StartLevel(5);
        // On level 5, a player placed at (400, 400) sinks through to y 450 instead of resting on
        // the brakes tile.
        level.EntityManager.Player.Position = new Vector2(400, 400);
        Play(level, 10);
        Assert.Equal(450, level.EntityManager.Player.Position.Y);

        level = StartLevel(2);
        // On level 2, dropping from y 190 lands him on a platform at y 200, where it counts as
        // ground.
        level.EntityManager.Player.Position = new Vector2(500, 190);
        Play(level, 10);
        Assert.Equal(200, level.EntityManager.Player.Position.Y);
        Assert.True(((Player)level.EntityManager.Player).IsOnGround);
    });

    [Fact]
    public void Player_HitTakesHealthThenProtectsHimForAWhile() => Run(() =>
    {
        Gameplay level = StartLevel(1);
        Player player = (Player)level.EntityManager.Player;
        // Forty settling frames come first. A hit of 1 then takes health from 3 to 2 and starts
        // IsReviving; a second hit while reviving changes nothing.
        Play(level, 40);
        player.Hit(null, 1);
        Assert.Equal(2, player.Health);
        Assert.True(player.IsReviving);
        player.Hit(null, 1);
        Assert.Equal(2, player.Health);
        // Thirty-seven frames later the protection has ended, so a hit of 2 takes the remaining
        // health and kills him.
        Play(level, 37);
        Assert.False(player.IsReviving);
        player.Hit(null, 2);
        Assert.False(player.IsAlive);
    });

    [Fact]
    public void Enemies_ShootChargeAndExplode() => Run(() =>
    {
        Gameplay level = StartLevel(2);
        level.EntityManager.Player.Position = new Vector2(500, 400);
        // On level 2, seventy frames at (500, 400) are enough for an enemy to bring him below full
        // health 3.
        Play(level, 70);
        Assert.True(level.EntityManager.Player.Health < 3);

        level = StartLevel(3);
        // Level 3 has exactly one Zombie; with the player at x 520 it is dead within 30 frames.
        BaseEntity zombie = level.EntityManager.EntityList.OfType<Zombie>().Single();
        level.EntityManager.Player.Position = new Vector2(520, 400);
        Play(level, 30);
        Assert.False(zombie.IsAlive);

        level = StartLevel(3);
        // At x 440 the mine triggers at once: within two frames no Mine remains and exactly one
        // Explosion exists.
        level.EntityManager.Player.Position = new Vector2(440, 400);
        Play(level, 2);
        Assert.Equal(0, level.EntityManager.CountEntityByType(EntityType.Mine));
        Assert.Equal(1, level.EntityManager.CountEntityByType(EntityType.Explosion));

        level = StartLevel(5);
        level.EntityManager.Player.Position = new Vector2(500, 400);
        // On level 5 the single NinjaStar's X drops below 850 within five frames, and 40 frames
        // later no Robot is left.
        BaseEntity star = level.EntityManager.EntityList.OfType<NinjaStar>().Single();
        Play(level, 5);
        Assert.True(star.Position.X < 850);
        Play(level, 40);
        Assert.Empty(level.EntityManager.EntityList.OfType<Robot>());
    });

    [Fact]
    public void Items_AndPlatforms_ActOnThePlayer() => Run(() =>
    {
        Gameplay level = StartLevel(5);
        // The Robot is removed first, so it cannot interfere with the stealth pickup.
        level.EntityManager.DestroyEntity(level.EntityManager.EntityList.OfType<Robot>().Single());
        Player player = (Player)level.EntityManager.Player;
        player.Position = new Vector2(290, 400);
        // The loop stops as soon as Stealth turns on, capped at 90 frames; 215 frames later it has
        // worn off.
        for (int i = 0; i < 90 && !player.Stealth; i++)
            Play(level, 1);
        Assert.True(player.Stealth);
        Play(level, 215);
        Assert.False(player.Stealth);

        level = StartLevel(4);
        Hover hover = level.EntityManager.EntityList.OfType<Hover>().Single();
        // Placed above the Hover, the player lands on it and rides it: his Y stays 50 above the
        // hover's within 4, and his X is no longer 350.
        level.EntityManager.Player.Position = new Vector2(hover.Position.X, 280);
        Play(level, 20);
        Assert.Equal(hover.Position.Y - 50, level.EntityManager.Player.Position.Y, 4f);
        Assert.NotEqual(350, level.EntityManager.Player.Position.X);

        level = StartLevel(6);
        // On level 6, a player at (250, 330) makes a second Hover appear within 60 frames.
        level.EntityManager.Player.Position = new Vector2(250, 330);
        Play(level, 60);
        Assert.Equal(2, level.EntityManager.EntityList.OfType<Hover>().Count());
    });

    [Fact]
    public void GamePadButton_PressesOnTheFirstFrameAndIsDownFromTheThird() => Run(() =>
    {
        Reset();
        Gamepad pad = new Gamepad(RunningGame, Screens);
        // Pressed is true only on the frame a touch begins; Down needs the touch still held on the
        // third frame, so the second frame reports neither.
        pad.Update(Input(Touch(PadA, TouchLocationState.Pressed)));
        Assert.True(pad.A.IsPressed);
        Assert.False(pad.A.IsDown);
        pad.Update(Input(Touch(PadA, TouchLocationState.Moved)));
        Assert.False(pad.A.IsPressed);
        Assert.False(pad.A.IsDown);
        pad.Update(Input(Touch(PadA, TouchLocationState.Moved)));
        Assert.True(pad.A.IsDown);
        Assert.False(pad.B.IsDown);
        // Moving the touch to PadLeft releases A. A Left touch that arrived only as Moved is never
        // pressed, and a frame with no touches leaves Left neither pressed nor down.
        pad.Update(Input(Touch(PadLeft, TouchLocationState.Moved)));
        Assert.False(pad.A.IsDown);
        pad.Update(Input());
        Assert.False(pad.Left.IsPressed || pad.Left.IsDown);
    });

    [Fact]
    public void Controls_ClickWithinTheirScaledAreaAndKeepTheirScale() => Run(() =>
    {
        Reset();
        Texture2D texture = MemoryContent.Textures["Textures\\Interface\\B_1"];
        Form form = new Form();
        control plain = new control(new Vector2(100, 100), texture, Color.White, 1, 1);
        int clicks = 0;
        plain.Clicked += (sender, e) => clicks++;
        form.AddControl("plain", plain);
        // A tap on the control clicks it at scale 1 and again at scale 2, so the hit area follows
        // Scale.
        Tap(form, plain);
        Assert.Equal(1, clicks);
        plain.Scale = 2;
        Tap(form, plain);
        Assert.Equal(2, clicks);

        // The CheckBox is created at scale 0.5; a tap checks it and leaves that scale unchanged.
        CheckBox box = new CheckBox(new Vector2(300, 100), texture, texture, Color.White, 1, 0.5f);
        form.AddControl("box", box);
        Tap(form, box);
        Assert.True(box.isChecked());
        Assert.Equal(0.5f, box.Scale);
    });

    [Fact]
    public void RectangleExtensions_GiveTheWayOutAndTheBottomCenter()
    {
        // GetIntersectionDepth gives how far to move the first rectangle out of the second. The
        // centres are 8 apart on X against a 10 minimum, so X is -10 + 8 = -2. Equal Y centres
        // give the full -10.
        Assert.Equal(new Vector2(-2, -10), new Rectangle(0, 0, 10, 10).GetIntersectionDepth(new Rectangle(8, 0, 10, 10)));
        // With centres offset by (8, 7) and minimum distances of 10, the depths are 10 - 8 = 2 and
        // 10 - 7 = 3.
        Assert.Equal(new Vector2(2, 3), new Rectangle(8, 7, 10, 10).GetIntersectionDepth(new Rectangle(0, 0, 10, 10)));
        // Rectangles that only touch edges give zero depth.
        Assert.Equal(Vector2.Zero, new Rectangle(0, 0, 10, 10).GetIntersectionDepth(new Rectangle(10, 0, 10, 10)));
        // A 5x5 rectangle has its bottom centre at (2.5, 5).
        Assert.Equal(new Vector2(2.5f, 5), new Rectangle(0, 0, 5, 5).GetBottomCenter());
    }

    [Fact]
    public void Circle_IntersectsRectanglesWithinItsRadius()
    {
        Rectangle box = new Rectangle(10, 10, 20, 20);
        // The nearest box point to (5, 20) is (10, 20), 5 away, which is inside radius 6. From
        // (34, 34) the nearest corner (30, 30) is about 5.66 away.
        Assert.True(new Circle(new Vector2(5, 20), 6).Intersects(box));
        Assert.True(new Circle(new Vector2(34, 34), 6).Intersects(box));
        Assert.True(new Circle(new Vector2(20, 20), 6).Intersects(box));
        // At (4, 20) the distance is exactly 6, so a distance equal to the radius does not count.
        // At (40, 40) the distance is about 14.1, beyond 12.
        Assert.False(new Circle(new Vector2(4, 20), 6).Intersects(box));
        Assert.False(new Circle(new Vector2(40, 40), 12).Intersects(box));
    }

    [Fact]
    public void TextDrawer_PlacesTextByItsAlignments() => Run(() =>
    {
        Reset();
        SpriteFont font = MemoryContent.Fonts["Fonts\\Hud"];
        Rectangle dest = new Rectangle(20, 10, 200, 80);
        // Drawn renders the two-line text into an offscreen 240x100 target and returns the
        // bounding box of pixels with non-zero alpha; pixel index i maps to (i % 240, i / 240).
        Rectangle Drawn(TextHorizontalAlignment horizontal, TextVerticalAlignment vertical)
        {
            GraphicsDevice device = RunningGame.GraphicsDevice;
            using RenderTarget2D target = new RenderTarget2D(device, 240, 100);
            device.SetRenderTarget(target);
            device.Clear(Color.Transparent);
            Screens.SpriteBatch.Begin();
            TextDrawer.DrawText(Screens.SpriteBatch, font, "II\nII", dest, horizontal, vertical, Color.White);
            Screens.SpriteBatch.End();
            device.SetRenderTarget(null);
            Color[] pixels = new Color[240 * 100];
            target.GetData(pixels);
            var lit = Enumerable.Range(0, pixels.Length).Where(i => pixels[i].A > 0).Select(i => new Point(i % 240, i / 240)).ToList();
            int left = lit.Min(p => p.X), top = lit.Min(p => p.Y);
            return new Rectangle(left, top, lit.Max(p => p.X) + 1 - left, lit.Max(p => p.Y) + 1 - top);
        }

        Rectangle topLeft = Drawn(TextHorizontalAlignment.Left, TextVerticalAlignment.Top);
        Rectangle center = Drawn(TextHorizontalAlignment.Center, TextVerticalAlignment.Center);
        Rectangle bottomRight = Drawn(TextHorizontalAlignment.Right, TextVerticalAlignment.Bottom);
        // The checks allow a few pixels of slack between the destination edges and the lit pixels:
        // up to 4 horizontally, 8 vertically, and ±3 or ±5 around the centre.
        Assert.InRange(topLeft.Left - dest.Left, 0, 4);
        Assert.InRange(topLeft.Top - dest.Top, 0, 8);
        Assert.InRange(center.Center.X - dest.Center.X, -3, 3);
        Assert.InRange(center.Center.Y - dest.Center.Y, -5, 5);
        Assert.InRange(dest.Right - bottomRight.Right, 0, 4);
        Assert.InRange(dest.Bottom - bottomRight.Bottom, 0, 8);
    });

    [Fact]
    public void Map_CollisionsComeFromTheTilesetAndTheSidesAreWalls() => Run(() =>
    {
        Reset();
        Map map = RunningGame.Content.Load<Map>("Levels/Level_3");
        // Level_3 is 21 by 13 tiles of 50 px each.
        Assert.Equal((21, 13, 50, 50), (map.Width, map.Height, map.TileWidth, map.TileHeight));
        // The columns just outside the map, -1 and 21, are walls, while the rows above and below,
        // -1 and 13, are passable.
        Assert.Equal(TileCollision.Impassable, map.GetCollision(-1, 7));
        Assert.Equal(TileCollision.Impassable, map.GetCollision(21, 7));
        Assert.Equal(TileCollision.Passable, map.GetCollision(3, -1));
        Assert.Equal(TileCollision.Passable, map.GetCollision(3, 13));
        Assert.Equal(TileCollision.Passable, map.GetCollision(3, 7));
        Assert.Equal(TileCollision.Impassable, map.GetCollision(3, 8));
        Assert.Equal(TileCollision.Spikes, map.GetCollision(6, 8));
        Assert.Equal(TileCollision.Platform, RunningGame.Content.Load<Map>("Levels/Level_2").GetCollision(9, 4));
        Assert.Equal(TileCollision.Brakes, RunningGame.Content.Load<Map>("Levels/Level_5").GetCollision(7, 8));
        // GetBounds multiplies the tile coordinates by the tile size: (2 × 50, 3 × 50) gives (100,
        // 150), with a 50 by 50 size.
        Assert.Equal(new Rectangle(100, 150, 50, 50), map.GetBounds(2, 3));
        Assert.Null(map.Tiles[0]);
        // Layer data is row-major with 21 columns, so 19 + 7 × 21 addresses column 19, row 7.
        Assert.Equal(177, ((TileLayer)map.GetLayer("Objects")).Data[19 + 7 * 21]);
    });
}
