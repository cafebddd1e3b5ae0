/*
 * Integration tests that drive one Game1 through its state machine by setting inputs and fields
 * directly. GameFixture starts the game, runs three frames and records the state and the number of
 * active enemy sprites. xUnit shares that single fixture across every class in the "Game"
 * collection, and the classes run one at a time against it. Each Frame helper clears the inputs,
 * applies the input it is given, then runs Update_GameState followed by the player and enemy
 * sprite updates, without drawing. Because the game is shared, tests jump straight to a state by
 * assigning GameState and counters, and they reset flags such as cheat mode and music.
 */
using System;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Retro1;
using Xunit;

// One Game1 for all tests that need it, started under Xvfb as the program starts it
public class GameFixture : IDisposable
{
    internal Game1 Game = new Game1();
    public int StateAtStart;
    public int StarsAtStart;

    public GameFixture()
    {
        // Three frames are enough for the game to reach the menu and fill the star sprites, which
        // StartReachesMenuWithStars checks.
        for (int counter = 0; counter < 3; counter++) Game.RunOneFrame();
        // Captured here, before any test changes the shared game.
        StateAtStart = Game.gameData.GameState;
        StarsAtStart = Game.SpriteFactory_Enemies.TotalActive;
    }

    public void Dispose()
    {
        Game.Dispose();
    }
}

/// <summary>
/// Binds the name "Game" to GameFixture, so one instance serves EngineTests, GameTests and
/// PlayTests.
/// </summary>
[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}

[Collection("Game")]
public class GameTests
{
    Game1 game;
    GameData data;
    GameFixture fixture;

    /// <summary>
    /// xUnit builds a new instance for each test. Clearing the controller wait, the input delay and
    /// cheat mode makes the first input of every test act at once.
    /// </summary>
    public GameTests(GameFixture fixture)
    {
        this.fixture = fixture;
        game = fixture.Game;
        data = game.gameData;
        data.MODE_360_WAITING_CONTROLLER = false;
        data.InputDelayCountDown = 0;
        data.CheatModeOn = false;
    }

    // One frame of the game's logic with only the given input held
    void Frame(Action input = null)
    {
        // Inputs persist in the shared data, so both players' inputs are zeroed each frame before
        // the new input is applied.
        data.InputLRUD[0] = data.InputLRUD[1] = data.InputButtons[0] = data.InputButtons[1] = Vector2.Zero;
        game.Input_Start = game.Input_Back = false;
        game.Input_NewKeys = new Keys[0];
        input?.Invoke();
        game.Update_GameState();
        game.SpriteFactory_Players.Update();
        game.SpriteFactory_Enemies.Update();
    }

    /// <summary>
    /// The menus ignore moves while InputDelayCountDown is positive, so empty frames are run until
    /// it reaches 0.
    /// </summary>
    void Wait()
    {
        while (data.InputDelayCountDown > 0) Frame();
    }

    [Fact]
    public void StartReachesMenuWithStars()
    {
        Assert.Equal(GameData.GAMESTATE_MENU, fixture.StateAtStart);
        Assert.Equal(GameData.MAX_STARS, fixture.StarsAtStart);
    }

    [Fact]
    public void MenuReachesEachScreenAfterTheInputDelay()
    {
        data.GameState = GameData.GAMESTATE_MENU;
        data.MODE_360_WAITING_CONTROLLER = true;
        Frame(() => game.Input_Start = true);
        Assert.False(data.MODE_360_WAITING_CONTROLLER);
        data.Menu_Option = 1;
        // An input delay is still counting down, so both down presses are ignored and the option
        // stays 1.
        Frame(() => data.InputLRUD[0].Y = 1);
        Frame(() => data.InputLRUD[0].Y = 1);
        Assert.Equal(1, data.Menu_Option);
        Wait();
        // After the wait, the first press moves the option to 2 and the second falls inside the
        // new delay.
        Frame(() => data.InputLRUD[0].Y = 1);
        Frame(() => data.InputLRUD[0].Y = 1);
        Assert.Equal(2, data.Menu_Option);
        Wait();
        Frame(() => data.InputLRUD[0].Y = -1);
        Wait();
        // Moving up from 2 gives 1, and moving up again wraps around to 8.
        Frame(() => data.InputLRUD[0].Y = -1);
        Assert.Equal(8, data.Menu_Option);

        // Indexed by menu option. Slots 0 to 2 are never read.
        int[] screens = { 0, 0, 0, GameData.GAMESTATE_MENU_HOWHARD, GameData.GAMESTATE_POWERUPS, GameData.GAMESTATE_HIGHSCORES, GameData.GAMESTATE_CREDITS };
        for (int option = 3; option <= 6; option++)
        {
            Wait();
            data.Menu_Option = option;
            Frame(() => data.InputButtons[0].X = 1);
            Assert.Equal(screens[option], data.GameState);
            // A second select on the new screen keeps it there, and Back returns to the menu.
            Frame(() => data.InputButtons[0].X = 1);
            Assert.Equal(screens[option], data.GameState);
            Frame(() => game.Input_Back = true);
            Assert.Equal(GameData.GAMESTATE_MENU, data.GameState);
        }
        Wait();
        data.Menu_Option = 7;
        Frame(() => data.InputButtons[0].X = 1);
        // Option 7 turns the music off and mutes MediaPlayer.
        Assert.False(data.Menu_MusicOn);
        Assert.True(MediaPlayer.IsMuted);
        // Turns the music flag back on for later tests. Back on the main menu is expected to lead
        // to the quit state.
        data.Menu_MusicOn = true;
        Frame(() => game.Input_Back = true);
        Assert.Equal(GameData.GAMESTATE_QUITTODESKTOP, data.GameState);
        // Puts the shared game back on the menu so it does not stay in the quit state.
        data.GameState = GameData.GAMESTATE_MENU;
    }

    [Fact]
    public void HowHardSetsBothPlayers()
    {
        data.GameState = GameData.GAMESTATE_MENU_HOWHARD;
        // Three downs, each separated by the input delay, then a select. The chosen difficulty is
        // expected to apply to both players.
        Frame(() => data.InputLRUD[0].Y = 1);
        Wait();
        Frame(() => data.InputLRUD[0].Y = 1);
        Wait();
        Frame(() => data.InputLRUD[0].Y = 1);
        Wait();
        Frame(() => data.InputButtons[0].X = 1);
        Assert.Equal(GameData.GAMESTATE_MENU, data.GameState);
        Assert.Equal(GameData.HOWHARD_VERYHARD, data.PlayerIndex[0].Players_HowHard);
        Assert.Equal(GameData.HOWHARD_VERYHARD, data.PlayerIndex[1].Players_HowHard);
    }

    [Fact]
    public void CheatNeedsThreeOfEachKey()
    {
        data.GameState = GameData.GAMESTATE_MENU;
        data.CheatModeOn = false;
        data.CHEAT_KEYS_Counter1 = data.CHEAT_KEYS_Counter2 = data.CHEAT_KEYS_Counter3 = 0;
        // In one frame three Cs, three Hs and only two Ts are not enough to turn the cheat on.
        Frame(() => game.Input_NewKeys = new[] { Keys.C, Keys.C, Keys.C, Keys.H, Keys.H, Keys.H, Keys.T, Keys.T });
        Assert.False(data.CheatModeOn);
        // The key counters carry over between frames, so one more T completes the sequence.
        Frame(() => game.Input_NewKeys = new[] { Keys.T });
        Assert.True(data.CheatModeOn);
        data.CheatModeOn = false;
    }

    // The ships that appeared this frame, each closed by ";"
    String Spawned()
    {
        // CountUp == 1 picks ships on their first frame. Each entry records the image, position
        // and acceleration.
        return String.Concat(game.SpriteFactory_Enemies.Data.Where(sprite => sprite.IsActive && sprite.Type == Game1.TYPE_SHIP && sprite.CountUp == 1).Select(sprite => sprite.Image + " " + sprite.Coords + " " + sprite.Acceleration + ";"));
    }

    [Fact]
    public void EditorPlacesShipsThatTheLevelPlaysBack()
    {
        game.Start_Editor();
        Frame();
        Frame();
        // The third editor frame places ship 81 at 640,360 with acceleration -2,0, and the level
        // records it after a "[3]" delay.
        Frame(() => game.Input_NewKeys = new[] { Keys.PageUp, Keys.D, Keys.Space });
        String placed = Spawned();
        Frame(() => data.InputLRUD[0].Y = 1);
        // After one frame holding down, the second ship is recorded at y 366 with acceleration Y
        // -1. F2 is expected to save the level as level-test1.
        Frame(() => game.Input_NewKeys = new[] { Keys.W, Keys.Space, Keys.F2 });
        placed += Spawned();
        Assert.Equal(new[] { "[3]", "81,640,360,-2,0", "[2]", "81,640,366,-2,-1", "[END]" }, game.loadSaveData.Level_Data[0..5]);

        // The saved level played as a game plays it
        game.loadSaveData.Clear_LevelData();
        Assert.True(game.loadSaveData.Load_Level("level-test1"));
        // A fresh one-life player and a zeroed level script, so playback starts from the first
        // line.
        game.SpriteFactory_Players.Reset();
        data.PlayerIndex[0].Lives = 1;
        data.GameState = GameData.GAMESTATE_PLAYING;
        data.FrameCounter = data.Level_NextEventAt = data.Level_NextLineToCheck = 0;
        String played = "";
        // The script sets Level_NextEventAt to -1 once it reaches "[END]".
        while (data.Level_NextEventAt != -1)
        {
            Frame();
            played += Spawned();
        }
        // Playback must spawn the same images, positions and accelerations, in the same order, as
        // the editor placed them.
        Assert.Equal(placed, played);
    }
}

[Collection("Game")]
public class PlayTests
{
    Game1 game;
    GameData data;
    PlayerData player;
    Vector2 shipCoords;

    /// <summary>
    /// Each test gets a new instance, so each one starts a fresh one-player game: option 1 is
    /// selected from the menu, then frames run until STARTING has passed.
    /// </summary>
    public PlayTests(GameFixture fixture)
    {
        game = fixture.Game;
        data = game.gameData;
        data.MODE_360_WAITING_CONTROLLER = false;
        data.CheatModeOn = false;
        // A one-player game from the menu, as far as PLAYING
        data.GameState = GameData.GAMESTATE_MENU;
        data.InputDelayCountDown = 0;
        data.Menu_Option = 1;
        Frame(() => data.InputButtons[0].X = 1);
        while (data.GameState == GameData.GAMESTATE_STARTING) Frame();
        player = data.PlayerIndex[0];
        // The player ship's starting position, used to place enemies on top of it or ahead of it.
        shipCoords = game.SpriteFactory_Players.Data[0].Coords;
    }

    void Frame(Action input = null)
    {
        // Only player one's inputs are cleared here.
        data.InputLRUD[0] = data.InputButtons[0] = Vector2.Zero;
        game.Input_Start = false;
        game.Input_NewKeys = new Keys[0];
        input?.Invoke();
        game.Update_GameState();
        game.SpriteFactory_Players.Update();
        game.SpriteFactory_Enemies.Update();
    }

    void AddEnemy(int type, int image, Vector2 coords)
    {
        // Enemies are added with no velocity, so they stay where they are placed.
        game.SpriteFactory_Enemies.Add_Above_Place2(type, image, coords, Vector2.Zero, Vector2.Zero, 1f, 0, 0);
    }

    int Ships()
    {
        return game.SpriteFactory_Enemies.Data.Count(sprite => sprite.IsActive && sprite.Type == Game1.TYPE_SHIP);
    }

    [Fact]
    public void LevelScriptSpawnsShipsAndEndsWhenShipsAreGone()
    {
        Assert.Equal(GameData.GAMESTATE_PLAYING, data.GameState);
        game.loadSaveData.Clear_LevelData();
        // The bracketed numbers delay the events. With "[3]" the first ship appears on the fourth
        // frame, and after a further "[2]" the second appears on the sixth.
        new[] { "[3]", "80,1000,100,-1,0", "", "[2]", "81,1000,600,-1,0.5", "[END]" }.CopyTo(game.loadSaveData.Level_Data, 0);
        data.FrameCounter = 0;
        data.Level_NextEventAt = 0;
        data.Level_NextLineToCheck = 0;
        int[] expected = { 0, 0, 0, 1, 1, 2, 2 };
        foreach (int ships in expected)
        {
            Frame();
            Assert.Equal(ships, Ships());
        }
        A_Sprite ship = game.SpriteFactory_Enemies.Data.Last(sprite => sprite.IsActive && sprite.Type == Game1.TYPE_SHIP);
        Assert.Equal(81, ship.Image);
        Assert.Equal(new Vector2(-1f, 0.5f), ship.Acceleration);
        Assert.Equal(-1, data.Level_NextEventAt);
        Assert.Equal(GameData.GAMESTATE_PLAYING, data.GameState);
        // Once the script has ended and no ships are left, the next frame is expected to move on
        // to the stats screen.
        foreach (A_Sprite sprite in game.SpriteFactory_Enemies.Data.Where(sprite => sprite.Type == Game1.TYPE_SHIP)) sprite.IsActive = false;
        Frame();
        Assert.Equal(GameData.GAMESTATE_STATSRESULTS, data.GameState);
    }

    [Fact]
    public void ShotDestroysShip()
    {
        // The ship is placed 150 pixels to the right of the player. Ten frames pass before firing
        // and ten more after, so the shot has time to reach it.
        AddEnemy(Game1.TYPE_SHIP, 80, shipCoords + new Vector2(150f, 0f));
        for (int counter = 0; counter < 10; counter++) Frame();
        Frame(() => data.InputButtons[0].X = 1);
        for (int counter = 0; counter < 10; counter++) Frame();
        Assert.Equal(0, Ships());
        Assert.Equal(100, player.Score);
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { player.Stats_Level.Hits, player.Stats_Total.Hits, player.Stats_Level.ShotsFired, player.Stats_Total.ShotsFired });
    }

    [Fact]
    public void EnemyShotCostsALifeButNotWhileInvincibleOrCheating()
    {
        // A hit is expected to take one life, leaving 4, and to reset the weapon from type 2 to 0.
        player.PlayersWeaponType = 2;
        AddEnemy(Game1.TYPE_SHOT, GameData.GFX_Enemy_Bullet, shipCoords);
        Frame();
        Assert.Equal(4, player.Lives);
        Assert.Equal(1, player.Stats_Level.Lives_Used);
        Assert.Equal(0, player.PlayersWeaponType);
        // A second shot arrives straight after the first and costs nothing, because the player is
        // still invincible.
        AddEnemy(Game1.TYPE_SHOT, GameData.GFX_Enemy_Bullet, shipCoords);
        Frame();
        Assert.Equal(4, player.Lives);
        // With invincibility cleared but cheat mode on, the frame still costs no life.
        player.InvincibleCountDown = 0;
        data.CheatModeOn = true;
        Frame();
        Assert.Equal(4, player.Lives);
        data.CheatModeOn = false;
        // On the last life, touching a ship ends the game.
        player.Lives = 1;
        AddEnemy(Game1.TYPE_SHIP, 80, shipCoords);
        Frame();
        Assert.Equal(GameData.GAMESTATE_ENDGAME, data.GameState);
    }

    [Fact]
    public void NukeClearsTheScreenOnce()
    {
        AddEnemy(Game1.TYPE_SHIP, 80, new Vector2(600f, 100f));
        AddEnemy(Game1.TYPE_SHIP, 80, new Vector2(800f, 600f));
        AddEnemy(Game1.TYPE_SHIP, 80, new Vector2(1350f, 600f));
        // The nuke button is held for two frames, but only one nuke is used. The two ships at 600
        // and 800 are destroyed for 200 points, and the ship at x = 1350 remains.
        Frame(() => data.InputButtons[0].Y = 1);
        Frame(() => data.InputButtons[0].Y = 1);
        Assert.Equal(1, Ships());
        Assert.Equal(200, player.Score);
        Assert.Equal(3, player.Players_Nukes);
        Assert.Equal(1, player.Stats_Total.Nukes_Used);
    }

    [Fact]
    public void WeaponPickupsStopAtThreeShots()
    {
        for (int counter = 0; counter < 3; counter++)
        {
            // Three pickups of image 2 raise the weapon to type 2, which fires three shots per
            // press.
            AddEnemy(Game1.TYPE_PICKUP, 2, shipCoords);
            Frame();
        }
        Assert.Equal(2, player.PlayersWeaponType);
        int shots = player.Stats_Level.ShotsFired;
        Frame(() => data.InputButtons[0].X = 1);
        Assert.Equal(shots + 3, player.Stats_Level.ShotsFired);
    }

    [Fact]
    public void StatsBonusesAreAddedOnce()
    {
        data.GameState = GameData.GAMESTATE_STATSRESULTS;
        data.StatsResult_Counter = 0;
        player.Score = 0;
        player.Stats_Level.ShotsFired = 4;
        player.Stats_Level.Hits = 3;
        player.Stats_Level.Lives_Used = 1;
        // 3 hits from 4 shots give 75 percent. The score is expected to gain 7500 plus 5000, and
        // the second select must not add them again.
        Frame(() => data.InputButtons[0].X = 1);
        Frame(() => data.InputButtons[0].X = 1);
        Assert.Equal(75, player.Stats_Level.Percent_Hit);
        Assert.Equal(7500 + 5000, player.Score);
        Assert.Equal(GameData.GAMESTATE_STATSRESULTS, data.GameState);
        while (data.StatsResult_Counter <= GameData.MAX_INPUT_DELAY) Frame();
        Frame(() => data.InputButtons[0].X = 1);
        Frame();
        Assert.Equal(GameData.GAMESTATE_STARTING, data.GameState);
        Assert.Equal(2, player.Level);
        Assert.Equal(0, player.Stats_Level.Hits);
        Assert.Equal(12500, player.Score);
    }

    [Fact]
    public void LastLevelLeadsToGameComplete()
    {
        player.Level = GameData.MAX_Level_Total;
        data.GameState = GameData.GAMESTATE_NEXTLEVEL;
        Frame();
        Assert.Equal(GameData.GAMESTATE_GAMECOMPLETE, data.GameState);
    }

    [Fact]
    public void HighScoreNameIsPlacedInOrder()
    {
        // The table falls from 1500 in steps of 100, so a score of 1250 belongs at index 3.
        for (int counter = 0; counter < LoadSaveData.MAX_HIGHSCORE_LIST; counter++) game.loadSaveData.HighScore_Scores[counter] = 1500 - counter * 100;
        player.Score = 1250;
        player.Lives = 1;
        // The enemy shot takes the last life.
        AddEnemy(Game1.TYPE_SHOT, GameData.GFX_Enemy_Bullet, shipCoords);
        Frame();
        Frame(() => game.Input_NewKeys = new[] { Keys.Enter });
        Assert.Equal(GameData.GAMESTATE_ENDGAME, data.GameState);
        // The comma adds nothing and Back deletes the X, which leaves the name "ACE".
        Frame(() => game.Input_NewKeys = new[] { Keys.A, Keys.C, Keys.OemComma, Keys.X, Keys.Back, Keys.E, Keys.Enter });
        while (data.GameState == GameData.GAMESTATE_ENDGAME) Frame();
        Assert.Equal(GameData.GAMESTATE_HIGHSCORES, data.GameState);
        Assert.Equal(new[] { 1500, 1400, 1300, 1250, 1200 }, game.loadSaveData.HighScore_Scores[0..5]);
        Assert.Equal("ACE", game.loadSaveData.HighScore_Names[3]);
        Assert.Equal(new[] { "ACE", "1250" }, File.ReadAllLines("highscores.txt")[6..8]);
    }
}
