using System;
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

    public GameTests(GameFixture fixture)
    {
        game = fixture.Game;
    }

    [Fact]
    public void StartReachesMenuWithStars()
    {
        Assert.Equal(GameData.GAMESTATE_MENU, game.gameData.GameState);
        Assert.Equal(GameData.MAX_STARS, game.SpriteFactory_Enemies.TotalActive);
    }
}
