using System;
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

    public GameFixture()
    {
        for (int counter = 0; counter < 3; counter++) Game.RunOneFrame();
    }

    public void Dispose()
    {
        Game.Dispose();
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}

[Collection("Game")]
public class GameTests
{
    Game1 game;
    GameData data;

    public GameTests(GameFixture fixture)
    {
        game = fixture.Game;
        data = game.gameData;
        data.MODE_360_WAITING_CONTROLLER = false;
        data.InputDelayCountDown = 0;
    }

    // One frame of the game's logic with only the given input held
    void Frame(Action input = null)
    {
        data.InputLRUD[0] = data.InputLRUD[1] = data.InputButtons[0] = data.InputButtons[1] = Vector2.Zero;
        game.Input_Start = game.Input_Back = false;
        game.Input_NewKeys = new Keys[0];
        input?.Invoke();
        game.Update_GameState();
    }

    void Wait()
    {
        while (data.InputDelayCountDown > 0) Frame();
    }

    [Fact]
    public void StartReachesMenuWithStars()
    {
        Assert.Equal(GameData.GAMESTATE_MENU, data.GameState);
        Assert.Equal(GameData.MAX_STARS, game.SpriteFactory_Enemies.TotalActive);
    }

    [Fact]
    public void MenuReachesEachScreenAfterTheInputDelay()
    {
        data.GameState = GameData.GAMESTATE_MENU;
        data.MODE_360_WAITING_CONTROLLER = true;
        Frame(() => game.Input_Start = true);
        Assert.False(data.MODE_360_WAITING_CONTROLLER);
        data.Menu_Option = 1;
        Frame(() => data.InputLRUD[0].Y = 1);
        Frame(() => data.InputLRUD[0].Y = 1);
        Assert.Equal(1, data.Menu_Option);
        Wait();
        Frame(() => data.InputLRUD[0].Y = 1);
        Frame(() => data.InputLRUD[0].Y = 1);
        Assert.Equal(2, data.Menu_Option);
        Wait();
        Frame(() => data.InputLRUD[0].Y = -1);
        Wait();
        Frame(() => data.InputLRUD[0].Y = -1);
        Assert.Equal(8, data.Menu_Option);

        int[] screens = { 0, 0, 0, GameData.GAMESTATE_MENU_HOWHARD, GameData.GAMESTATE_POWERUPS, GameData.GAMESTATE_HIGHSCORES, GameData.GAMESTATE_CREDITS };
        for (int option = 3; option <= 6; option++)
        {
            Wait();
            data.Menu_Option = option;
            Frame(() => data.InputButtons[0].X = 1);
            Assert.Equal(screens[option], data.GameState);
            Frame(() => data.InputButtons[0].X = 1);
            Assert.Equal(screens[option], data.GameState);
            Frame(() => game.Input_Back = true);
            Assert.Equal(GameData.GAMESTATE_MENU, data.GameState);
        }
        Wait();
        data.Menu_Option = 7;
        Frame(() => data.InputButtons[0].X = 1);
        Assert.False(data.Menu_MusicOn);
        Assert.True(MediaPlayer.IsMuted);
        data.Menu_MusicOn = true;
        Frame(() => game.Input_Back = true);
        Assert.Equal(GameData.GAMESTATE_QUITTODESKTOP, data.GameState);
        data.GameState = GameData.GAMESTATE_MENU;
    }

    [Fact]
    public void HowHardSetsBothPlayers()
    {
        data.GameState = GameData.GAMESTATE_MENU_HOWHARD;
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
        Frame(() => game.Input_NewKeys = new[] { Keys.C, Keys.C, Keys.C, Keys.H, Keys.H, Keys.H, Keys.T, Keys.T });
        Assert.False(data.CheatModeOn);
        Frame(() => game.Input_NewKeys = new[] { Keys.T });
        Assert.True(data.CheatModeOn);
        data.CheatModeOn = false;
    }
}
