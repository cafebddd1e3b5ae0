/*
 * Unit tests for the engine pieces that work without a running game loop: movement, timeout and
 * culling in MySprites, where a sprite is drawn, the level and high-score files in LoadSaveData,
 * and bad slots in Sounds. Most tests build their own objects. Only the draw test uses the
 * injected fixture, and only for its GraphicsDevice.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Retro1;
using Xunit;

// In the game's collection, as both write files in the working folder
[Collection("Game")]
public class EngineTests
{
    /// <summary>
    /// The shared game, used here only for its GraphicsDevice.
    /// </summary>
    GameFixture fixture;

    public EngineTests(GameFixture fixture)
    {
        this.fixture = fixture;
    }

    [Fact]
    public void SpritesMoveTimeOutAndCull()
    {
        MySprites sprites = new MySprites(GameData.MAX_SPRITES);
        // The first sprite moves by its full velocity before that velocity is scaled by 0.9. After
        // one Update it is at 100 - 3 = 97, and its X velocity is -3 × 0.9 = -2.7.
        sprites.Add(5, 80, new Vector2(100f, 100f), new Vector2(-3f, 0f), new Vector2(0f, 0f), 0.9f, 0, 0);
        sprites.Add(5, 80, new Vector2(100f, 100f), new Vector2(0f, 0f), new Vector2(0f, 0f), 1f, 0, 3);
        // This sprite starts at x = -149 and is pushed further left, and the test expects it to be
        // culled on the first Update.
        sprites.Add(5, 80, new Vector2(-149f, 100f), new Vector2(0f, 0f), new Vector2(-2f, 0f), 1f, 0, 0);
        sprites.Update();
        Assert.Equal(new Vector2(97f, 100f), sprites.Data[0].Coords);
        Assert.Equal(-2.7f, sprites.Data[0].Velocity.X, 3);
        Assert.False(sprites.Data[2].IsActive);
        sprites.Update();
        Assert.True(sprites.Data[1].IsActive);
        sprites.Update();
        // CountDown 3 frees its sprite on the third update; CountDown 0 never times out
        Assert.False(sprites.Data[1].IsActive);
        Assert.True(sprites.Data[0].IsActive);
        // Only the first sprite, which has CountDown 0, is left active.
        Assert.Equal(1, sprites.TotalActive);
    }

    [Fact]
    public void SpritesDrawCentredOnTheirCoords()
    {
        // The texture is all white and large enough that any source cell reads white pixels. Ten
        // copies cover whichever texture index the sprite uses.
        GraphicsDevice device = fixture.Game.GraphicsDevice;
        using Texture2D white = new Texture2D(device, 1024, 1024);
        white.SetData(Enumerable.Repeat(Color.White, 1024 * 1024).ToArray());
        using RenderTarget2D target = new RenderTarget2D(device, 400, 200);
        MySprites sprites = new MySprites(GameData.MAX_SPRITES);
        // The light: a 126x126 source cell drawn 170 wide
        sprites.Add(0, 100, new Vector2(250f, 100f), new Vector2(0f, 0f), new Vector2(0f, 0f), 1f, 0, 0);
        device.SetRenderTarget(target);
        device.Clear(Color.Black);
        sprites.Draw(new SpriteBatch(device), Enumerable.Repeat(white, 10).ToArray());
        device.SetRenderTarget(null);
        Color[] pixels = new Color[400 * 200];
        target.GetData(pixels);
        // Takes the lit pixels along row 100, the row through the sprite's centre.
        int[] lit = Enumerable.Range(0, 400).Where(x => pixels[100 * 400 + x].R > 0).ToArray();
        Assert.Equal(170, lit.Length);
        // A 170-pixel span centred on x = 250 runs from 165 to 334, so (165 + 334 + 1) / 2 = 250.
        Assert.Equal(250f, (lit.First() + lit.Last() + 1) / 2f, 0);
    }

    [Fact]
    public void StarsWrapAndEnemiesLeavePlayerSlots()
    {
        MySprites sprites = new MySprites(GameData.MAX_SPRITES);
        // Add_Above_Place2 is expected to leave slots 0 and 1 free and fill slot 2 first.
        sprites.Add_Above_Place2(2, 0, new Vector2(1f, 50f), new Vector2(0f, 0f), new Vector2(-2f, 0f), 1f, 0, 0);
        Assert.False(sprites.Data[0].IsActive || sprites.Data[1].IsActive);
        sprites.Update();
        // Starting at x = 1 and pushed left, the sprite wraps to Screen_Width - 1 instead of being
        // culled.
        Assert.Equal(GameData.Screen_Width - 1f, sprites.Data[2].Coords.X);
    }

    [Fact]
    public void LevelFilesClearLoadAndSave()
    {
        LoadSaveData data = new LoadSaveData();
        data.Clear_LevelData();
        // A cleared level starts with two "[10]" lines, then two "[END]" lines, then empty lines.
        Assert.Equal(new[] { "[10]", "[10]", "[END]", "[END]", "" }, data.Level_Data[0..5]);
        Assert.False(data.Load_Level("no-such-level"));

        // Save_LevelData writes under Content/LevelData, which may not exist yet in the test's
        // working folder.
        Directory.CreateDirectory(Path.Combine("Content", "LevelData"));
        // Fills the first empty line after the header lines, so the round trip carries a spawn
        // line.
        data.Level_Data[4] = "80,1300,200,-3,0";
        data.Save_LevelData("level-unittest");
        LoadSaveData loaded = new LoadSaveData();
        Assert.True(loaded.Load_Level("level-unittest"));
        Assert.Equal(data.Level_Data[0..6], loaded.Level_Data[0..6]);
    }

    [Fact]
    public void HighScoresSaveAndLoad()
    {
        // With no file present, Load_Level is expected to keep the cleared placeholder names.
        File.Delete("highscores.txt");
        LoadSaveData data = new LoadSaveData();
        data.Clear_HighScoreTable();
        data.Load_HighScore();
        Assert.Equal(". . . . .", data.HighScore_Names[0]);
        data.HighScore_Names[0] = "ACE";
        data.HighScore_Scores[0] = 12300;
        // Slot 14 checks that the last entries of the table survive the round trip too.
        data.HighScore_Scores[14] = 5;
        data.Save_HighScore();
        LoadSaveData loaded = new LoadSaveData();
        loaded.Clear_HighScoreTable();
        loaded.Load_HighScore();
        Assert.Equal(data.HighScore_Names, loaded.HighScore_Names);
        Assert.Equal(data.HighScore_Scores, loaded.HighScore_Scores);
        // The file holds a name line followed by a score line. A score that does not parse is
        // expected to load as 0.
        File.WriteAllText("highscores.txt", "ACE\nnot a score\n");
        data.Clear_HighScoreTable();
        data.Load_HighScore();
        Assert.Equal(0, data.HighScore_Scores[0]);
        File.Delete("highscores.txt");
    }

    [Fact]
    public void SoundsIgnoreBadAndEmptySlots()
    {
        Sounds sounds = new Sounds();
        // Out-of-range indices at both ends, and a slot with no sound loaded, must return without
        // throwing.
        sounds.Play(-1);
        sounds.Play(Sounds.MAX_Sound_FX);
        sounds.Play(Sounds.FX_UI_MENU_HI);
    }
}
