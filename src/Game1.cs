using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Retro1
{
    /// <summary>
    /// The program's start: holds the graphics, content, game data and the two sprite factories,
    /// reads the input and runs the current game state each frame.
    /// </summary>
    class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont Font1;
        Song Music1;
        public Texture2D[] Textures;
        public GameData gameData;
        public LoadSaveData loadSaveData;
        public Sounds sounds;
        public MySprites SpriteFactory_Players;
        public MySprites SpriteFactory_Enemies;

        // Start (Enter or a pad's Start) and Back (Escape or a pad's Back), true only on the frame
        // they are pressed
        public Boolean Input_Start;
        public Boolean Input_Back;
        // Keys pressed this frame, for the cheat, name entry and the editor
        public Keys[] Input_NewKeys = new Keys[0];
        KeyboardState OldKeys;
        GamePadState OldPad1;
        PlayerIndex Controller1 = PlayerIndex.One;
        Boolean Pad1_Used = false;
        // Frames a held up or down waits before the menu moves again
        const int MENU_MOVE_DELAY = 10;
        System.Random generator = new System.Random();

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = GameData.Screen_Width;
            graphics.PreferredBackBufferHeight = GameData.Screen_Height;
            Content.RootDirectory = "Content";

            gameData = new GameData();
            graphics.IsFullScreen = gameData.FullScreen;
            gameData.PlayerIndex[0] = new PlayerData();
            gameData.PlayerIndex[1] = new PlayerData();
            loadSaveData = new LoadSaveData();
            sounds = new Sounds();
            SpriteFactory_Players = new MySprites(GameData.MAX_SPRITES);
            SpriteFactory_Enemies = new MySprites(GameData.MAX_SPRITES);
        } // End of Game1 constructor

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // MySprites.Draw uses texture slots 0, 2, 3 and 7
            Textures = new Texture2D[GameData.MAX_TEXTURES];
            foreach (int slot in new int[] { 0, 2, 3, 7 })
            {
                Textures[slot] = Content.Load<Texture2D>("Textures\\Texture" + slot);
            }
            sounds.Load_SoundFX(Content);
            Font1 = Content.Load<SpriteFont>("Fonts\\Font1");
            Music1 = Content.Load<Song>("Audio\\Music\\Song1");
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(Music1);
            loadSaveData.Clear_HighScoreTable();
            loadSaveData.Load_HighScore();

            // Backdrop stars drift left and wrap, with no timeout
            for (int counter = 0; counter < GameData.MAX_STARS; counter++)
            {
                SpriteFactory_Enemies.Add_Above_Place2(2, 0, new Vector2(generator.Next(0, GameData.Screen_Width), generator.Next(0, GameData.Screen_Height)), new Vector2(0f, 0f), new Vector2(-1f - generator.Next(0, 4), 0f), 1f, 0, 0);
            }
        } // End of LoadContent

        protected override void Update(GameTime gameTime)
        {
            this.Read_Input();
            this.Update_GameState();
            // Sprites stand still while paused
            if (gameData.GameState != GameData.GAMESTATE_PAUSED)
            {
                this.SpriteFactory_Players.Update();
                this.SpriteFactory_Enemies.Update();
            }
            base.Update(gameTime);
        } // End of Update

        // Reads keys and pads into InputLRUD, InputButtons, Input_Start and Input_Back
        void Read_Input()
        {
            KeyboardState keys = Keyboard.GetState();
            GamePadState pad1 = GamePad.GetState(Controller1);
            GamePadState pad2 = GamePad.GetState((PlayerIndex)(((int)Controller1 + 1) % 4));

            gameData.InputLRUD[0] = this.Read_Direction(keys, pad1, Keys.Left, Keys.Right, Keys.Up, Keys.Down);
            gameData.InputLRUD[1] = this.Read_Direction(keys, pad2, Keys.A, Keys.D, Keys.W, Keys.S);
            gameData.InputButtons[0] = new Vector2((keys.IsKeyDown(Keys.Z) || pad1.IsButtonDown(Buttons.A)) ? 1f : 0f, (keys.IsKeyDown(Keys.X) || pad1.IsButtonDown(Buttons.B)) ? 1f : 0f);
            gameData.InputButtons[1] = new Vector2((keys.IsKeyDown(Keys.G) || pad2.IsButtonDown(Buttons.A)) ? 1f : 0f, (keys.IsKeyDown(Keys.H) || pad2.IsButtonDown(Buttons.B)) ? 1f : 0f);

            Input_Start = (keys.IsKeyDown(Keys.Enter) && OldKeys.IsKeyUp(Keys.Enter)) || (pad1.IsButtonDown(Buttons.Start) && OldPad1.IsButtonUp(Buttons.Start));
            Input_Back = (keys.IsKeyDown(Keys.Escape) && OldKeys.IsKeyUp(Keys.Escape)) || (pad1.IsButtonDown(Buttons.Back) && OldPad1.IsButtonUp(Buttons.Back));
            Input_NewKeys = keys.GetPressedKeys().Where(key => OldKeys.IsKeyUp(key)).ToArray();
            // While waiting for a controller, Start on any pad makes it player 1's
            for (PlayerIndex pad = PlayerIndex.One; gameData.MODE_360_WAITING_CONTROLLER && pad <= PlayerIndex.Four; pad++)
            {
                if (GamePad.GetState(pad).IsButtonDown(Buttons.Start))
                {
                    Controller1 = pad;
                    Pad1_Used = true;
                    Input_Start = true;
                }
            }
            if (keys.IsKeyDown(Keys.F1) && OldKeys.IsKeyUp(Keys.F1))
            {
                gameData.DebugMode = !gameData.DebugMode;
            }
            // Keyboard play never loses its controller
            if (Pad1_Used)
            {
                gameData.MODE_360_FOUND_CONTROLLER = pad1.IsConnected;
            }
            OldKeys = keys;
            OldPad1 = pad1;
        } // End of Read_Input

        Vector2 Read_Direction(KeyboardState keys, GamePadState pad, Keys left, Keys right, Keys up, Keys down)
        {
            // Stick or DPad, x and y each in -1..1, y down the screen
            Vector2 direction = pad.ThumbSticks.Left * new Vector2(1f, -1f);
            if (keys.IsKeyDown(left) || pad.DPad.Left == ButtonState.Pressed) direction.X = -1f;
            if (keys.IsKeyDown(right) || pad.DPad.Right == ButtonState.Pressed) direction.X = 1f;
            if (keys.IsKeyDown(up) || pad.DPad.Up == ButtonState.Pressed) direction.Y = -1f;
            if (keys.IsKeyDown(down) || pad.DPad.Down == ButtonState.Pressed) direction.Y = 1f;
            return direction;
        } // End of Read_Direction

        // Runs the current game state's logic from the input arrays; the loop calls it once a frame
        public void Update_GameState()
        {
            if (gameData.InputDelayCountDown > 0)
            {
                gameData.InputDelayCountDown--;
            }
            switch (gameData.GameState)
            {
                case GameData.GAMESTATE_INIT:
                    gameData.GameState = GameData.GAMESTATE_MENU;
                    break;
                case GameData.GAMESTATE_MENU:
                    this.Update_Menu();
                    break;
                case GameData.GAMESTATE_MENU_HOWHARD:
                    this.Update_HowHard();
                    break;
                case GameData.GAMESTATE_POWERUPS:
                case GameData.GAMESTATE_CREDITS:
                case GameData.GAMESTATE_HIGHSCORES:
                    if (Input_Back || (gameData.InputDelayCountDown == 0 && (gameData.InputButtons[0].X > 0 || Input_Start)))
                    {
                        this.Enter_Screen(GameData.GAMESTATE_MENU);
                    }
                    break;
                case GameData.GAMESTATE_PAUSED:
                    if (Input_Back)
                    {
                        this.Enter_Screen(GameData.GAMESTATE_MENU);
                    }
                    else if (Input_Start && gameData.MODE_360_FOUND_CONTROLLER)
                    {
                        gameData.GameState = GameData.GAMESTATE_PLAYING;
                    }
                    break;
                case GameData.GAMESTATE_QUITTODESKTOP:
                    this.Exit();
                    break;
            }
            MediaPlayer.IsMuted = !gameData.Menu_MusicOn;
            MediaPlayer.Volume = (gameData.GameState == GameData.GAMESTATE_PLAYING) ? gameData.Music_Volume_Ingame : gameData.Music_Volume_Menu;
        } // End of Update_GameState

        // Goes to a screen; its choices wait for InputDelayCountDown to reach 0
        void Enter_Screen(int set_GameState)
        {
            gameData.GameState = set_GameState;
            gameData.InputDelayCountDown = GameData.MAX_INPUT_DELAY;
        } // End of Enter_Screen

        void Update_Menu()
        {
            gameData.CHEAT_KEYS_Counter1 += Input_NewKeys.Count(key => key == Keys.C);
            gameData.CHEAT_KEYS_Counter2 += Input_NewKeys.Count(key => key == Keys.H);
            gameData.CHEAT_KEYS_Counter3 += Input_NewKeys.Count(key => key == Keys.T);
            if (!gameData.CheatModeOn && gameData.CHEAT_KEYS_Counter1 >= 3 && gameData.CHEAT_KEYS_Counter2 >= 3 && gameData.CHEAT_KEYS_Counter3 >= 3)
            {
                gameData.CheatModeOn = true;
                sounds.Play(Sounds.FX_UI_MENU_POS);
            }

            if (Input_Back)
            {
                gameData.GameState = GameData.GAMESTATE_QUITTODESKTOP;
            }
            else if (gameData.MODE_360_WAITING_CONTROLLER)
            {
                if (Input_Start)
                {
                    gameData.MODE_360_WAITING_CONTROLLER = false;
                    gameData.InputDelayCountDown = GameData.MAX_INPUT_DELAY;
                }
            }
            else if (gameData.InputDelayCountDown == 0 && gameData.InputLRUD[0].Y != 0)
            {
                // Up and down wrap round the eight options
                gameData.Menu_Option = (gameData.Menu_Option + 7 + Math.Sign(gameData.InputLRUD[0].Y)) % 8 + 1;
                sounds.Play(gameData.InputLRUD[0].Y < 0 ? Sounds.FX_UI_MENU_HI : Sounds.FX_UI_MENU_LOW);
                gameData.InputDelayCountDown = MENU_MOVE_DELAY;
            }
            else if (gameData.InputDelayCountDown == 0 && (gameData.InputButtons[0].X > 0 || Input_Start))
            {
                sounds.Play(Sounds.FX_UI_MENU_POS);
                int[] screens = { 0, GameData.GAMESTATE_MENU, GameData.GAMESTATE_MENU, GameData.GAMESTATE_MENU_HOWHARD, GameData.GAMESTATE_POWERUPS, GameData.GAMESTATE_HIGHSCORES, GameData.GAMESTATE_CREDITS, GameData.GAMESTATE_MENU, GameData.GAMESTATE_QUITTODESKTOP };
                if (gameData.Menu_Option == 7)
                {
                    gameData.Menu_MusicOn = !gameData.Menu_MusicOn;
                }
                this.Enter_Screen(screens[gameData.Menu_Option]);
            }
        } // End of Update_Menu

        void Update_HowHard()
        {
            int howHard = gameData.PlayerIndex[0].Players_HowHard;
            if (Input_Back)
            {
                this.Enter_Screen(GameData.GAMESTATE_MENU);
            }
            else if (gameData.InputDelayCountDown == 0 && gameData.InputLRUD[0].Y != 0)
            {
                howHard = Math.Clamp(howHard + Math.Sign(gameData.InputLRUD[0].Y), GameData.HOWHARD_EASY, GameData.HOWHARD_VERYHARD);
                sounds.Play(gameData.InputLRUD[0].Y < 0 ? Sounds.FX_UI_MENU_HI : Sounds.FX_UI_MENU_LOW);
                gameData.InputDelayCountDown = MENU_MOVE_DELAY;
            }
            else if (gameData.InputDelayCountDown == 0 && (gameData.InputButtons[0].X > 0 || Input_Start))
            {
                sounds.Play(Sounds.FX_UI_MENU_POS);
                this.Enter_Screen(GameData.GAMESTATE_MENU);
            }
            gameData.PlayerIndex[0].Players_HowHard = howHard;
            gameData.PlayerIndex[1].Players_HowHard = howHard;
        } // End of Update_HowHard

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            SpriteFactory_Enemies.Draw(spriteBatch, Textures);
            SpriteFactory_Players.Draw(spriteBatch, Textures);

            spriteBatch.Begin();
            String[] lines = this.Screen_Text();
            for (int counter = 0; counter < lines.Length; counter++)
            {
                Vector2 size = Font1.MeasureString(lines[counter]);
                spriteBatch.DrawString(Font1, lines[counter], new Vector2((GameData.Screen_Width - size.X) / 2f, 60f + counter * 30f), Color.White);
            }
            if (gameData.DebugMode)
            {
                spriteBatch.DrawString(Font1, "Frame " + gameData.FrameCounter + "  Players " + SpriteFactory_Players.TotalActive + "  Enemies " + SpriteFactory_Enemies.TotalActive + "  State " + gameData.GameState + "  Line " + gameData.Level_NextLineToCheck + "  Next event " + gameData.Level_NextEventAt, new Vector2(10f, GameData.Screen_Height - 40f), Color.Yellow);
            }
            spriteBatch.End();
            base.Draw(gameTime);
        } // End of Draw

        // The text of the current screen, one line each, drawn centred
        public String[] Screen_Text()
        {
            String[] howHardNames = { "", "EASY", "MEDIUM", "HARD", "VERY HARD" };
            switch (gameData.GameState)
            {
                case GameData.GAMESTATE_MENU:
                    if (gameData.MODE_360_WAITING_CONTROLLER)
                    {
                        return new String[] { "", "", "", "", "RETRO1", "", "", "PRESS START" };
                    }
                    String[] options = { "1 PLAYER", "2 PLAYERS", "HOW HARD: " + howHardNames[gameData.PlayerIndex[0].Players_HowHard], "POWERUPS", "HIGH SCORES", "CREDITS", "MUSIC: " + (gameData.Menu_MusicOn ? "ON" : "OFF"), "QUIT" };
                    return new String[] { "", "", "RETRO1", gameData.CheatModeOn ? "CHEAT MODE ON" : "" }.Concat(this.Mark_Option(options, gameData.Menu_Option)).ToArray();
                case GameData.GAMESTATE_MENU_HOWHARD:
                    return new String[] { "", "", "HOW HARD", "" }.Concat(this.Mark_Option(howHardNames.Skip(1).ToArray(), gameData.PlayerIndex[0].Players_HowHard)).ToArray();
                case GameData.GAMESTATE_POWERUPS:
                    return new String[] { "", "", "POWERUPS", "", "1  SPEED: the ship moves faster for a while", "2  WEAPON: two shots, then three power shots", "3  RAPID FIRE: the weapon fires faster", "4  NUKE: one more nuke", "5  EXTRA LIFE: one more life" };
                case GameData.GAMESTATE_CREDITS:
                    return new String[] { "", "", "CREDITS", "", "Written in C# for the XNA framework", "Built with MonoGame and .NET", "Text set in DejaVu Sans" };
                case GameData.GAMESTATE_HIGHSCORES:
                    return new String[] { "HIGH SCORES", "" }.Concat(Enumerable.Range(0, LoadSaveData.MAX_HIGHSCORE_LIST).Select(counter => (counter + 1) + ".  " + loadSaveData.HighScore_Names[counter] + "  " + loadSaveData.HighScore_Scores[counter])).ToArray();
                case GameData.GAMESTATE_PAUSED:
                    return new String[] { "", "", "", "", gameData.MODE_360_FOUND_CONTROLLER ? "PAUSED" : "CONNECT CONTROLLER", "", "START TO PLAY ON, BACK FOR THE MENU" };
            }
            return new String[0];
        } // End of Screen_Text

        // Marks option number 'selected' (from 1) of a list
        String[] Mark_Option(String[] options, int selected)
        {
            return options.Select((option, counter) => (counter + 1 == selected) ? "> " + option + " <" : option).ToArray();
        } // End of Mark_Option
    } // End of Game1 class
} // End of namespace
