/*
 * Runs a horizontal shooter for one or two players on XNA. Each Update reads the keyboard and pads
 * into shared input arrays in GameData, then Update_GameState switches on GameData.GameState to
 * run the menu, a level, its results, name entry or the level editor, and both sprite factories
 * then move their sprites unless the game is paused. Player ships and player shots live in
 * SpriteFactory_Players, whose first two slots hold the ships; enemy ships, their shots, pickups,
 * effects and backdrop stars live in SpriteFactory_Enemies. Levels come from text scripts read
 * through LoadSaveData, and the editor writes scripts in the same form. Draw paints both
 * factories, then the centred text lines that Screen_Text builds for the current state.
 */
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
        /// <summary>
        /// Indexed by the slot numbers MySprites.Draw uses; LoadContent fills only the slots it
        /// loads and every other entry stays null.
        /// </summary>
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
        /// <summary>
        /// The previous frame's keyboard and pad 1 states, kept so a held key can be told from a
        /// new press.
        /// </summary>
        KeyboardState OldKeys;
        GamePadState OldPad1;
        /// <summary>
        /// The pad read as player 1; player 2 reads the PlayerIndex after it, wrapping from Four
        /// back to One.
        /// </summary>
        PlayerIndex Controller1 = PlayerIndex.One;
        /// <summary>
        /// Becomes true once a pad's Start has claimed player 1 and is never set back to false
        /// here.
        /// </summary>
        Boolean Pad1_Used = false;
        // Frames a held up or down waits before the menu moves again
        const int MENU_MOVE_DELAY = 10;

        // Sprite types beside those that MySprites.Draw knows (1 shots, 2 backdrop, 3 smoke and
        // explosions, 4 nuke effects)
        public const int TYPE_SHOT = 1;
        public const int TYPE_SHIP = 5;
        public const int TYPE_PICKUP = 6;
        /// <summary>
        /// Passed as the float argument of every enemy ship made from a script line.
        /// </summary>
        const float SHIP_INERTIA = 0.5f;
        /// <summary>
        /// Pixels a player ship moves per frame at full stick before the speed bonus; with the 1.5
        /// speed pickup that is 9.
        /// </summary>
        const float PLAYER_SPEED = 6f;
        // Distance at which two sprites touch
        const float REACH = 40f;
        /// <summary>
        /// Frames between player shots, divided by the rapid-fire bonus before use.
        /// </summary>
        const int FIRE_DELAY = 10;
        /// <summary>
        /// Held fire fills the light from 0 to 1 in 90 frames.
        /// </summary>
        const float CHARGE_STEP = 1f / 90f;
        /// <summary>
        /// Frames after a hit in which enemy ships and enemy shots pass through the ship.
        /// </summary>
        const int INVINCIBLE_TIME = 120;
        /// <summary>
        /// Frames the speed pickup lasts, ten seconds at XNA's default of 60 updates a second.
        /// </summary>
        const int SPEEDBONUS_TIME = 600;
        // Each frame a ship fires with a chance of Players_HowHard in this many
        const int ENEMY_FIRE_CHANCE = 400;
        /// <summary>
        /// Frames left per player before the next shot may fire.
        /// </summary>
        int[] Fire_CountDown = new int[2];
        /// <summary>
        /// Whether each player's second button was down last frame, so one press sets off only one
        /// nuke.
        /// </summary>
        Boolean[] Nuke_Held = new Boolean[2];
        // The name typed for a high score, and the player typing it
        public String Entry_Name = "";
        /// <summary>
        /// Index into gameData.PlayerIndex of the player typing; reaching Players_NumberOf means
        /// every entry is done.
        /// </summary>
        int Entry_Player = 0;
        /// <summary>
        /// One generator shared by the stars, enemy fire, pickup drops and pickup kinds.
        /// </summary>
        System.Random generator = new System.Random();

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = GameData.Screen_Width;
            graphics.PreferredBackBufferHeight = GameData.Screen_Height;
            Content.RootDirectory = "Content";

            // gameData has to exist before the next line reads FullScreen from it.
            gameData = new GameData();
            graphics.IsFullScreen = gameData.FullScreen;
            // Both player slots get data at once so the menus and Screen_Text can read
            // Players_HowHard before any game starts; New_Game replaces them.
            gameData.PlayerIndex[0] = new PlayerData();
            gameData.PlayerIndex[1] = new PlayerData();
            loadSaveData = new LoadSaveData();
            sounds = new Sounds();
            // Both factories get MAX_SPRITES slots; the players' factory keeps slots 0 and 1 for
            // the two ships.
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
                // Slot 3, for example, loads "Textures\Texture3".
                Textures[slot] = Content.Load<Texture2D>("Textures\\Texture" + slot);
            }
            sounds.Load_SoundFX(Content);
            Font1 = Content.Load<SpriteFont>("Fonts\\Font1");
            Music1 = Content.Load<Song>("Audio\\Music\\Song1");
            // One looping song serves menus and play; Update_GameState sets its mute and volume
            // every frame.
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(Music1);
            // The table is cleared first and the saved table is then loaded over it.
            loadSaveData.Clear_HighScoreTable();
            loadSaveData.Load_HighScore();

            // Backdrop stars drift left and wrap, with no timeout
            for (int counter = 0; counter < GameData.MAX_STARS; counter++)
            {
                // Here the last vector is the velocity, 1 to 4 pixels left per frame since
                // generator.Next(0, 4) gives 0 to 3. Type 2 marks them as backdrop, which
                // Clear_PlaySprites leaves running.
                SpriteFactory_Enemies.Add_Above_Place2(2, 0, new Vector2(generator.Next(0, GameData.Screen_Width), generator.Next(0, GameData.Screen_Height)), new Vector2(0f, 0f), new Vector2(-1f - generator.Next(0, 4), 0f), 1f, 0, 0);
            }
        } // End of LoadContent

        protected override void Update(GameTime gameTime)
        {
            // Input comes first so the state logic acts on this frame's presses, and sprites move
            // only after the state logic has added or removed them.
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
            // With Controller1 set to Three, player 2 reads Four; from Four it wraps to One.
            GamePadState pad2 = GamePad.GetState((PlayerIndex)(((int)Controller1 + 1) % 4));

            // Player 1 steers with the arrows and player 2 with W A S D, each also with their
            // pad's stick and DPad.
            gameData.InputLRUD[0] = this.Read_Direction(keys, pad1, Keys.Left, Keys.Right, Keys.Up, Keys.Down);
            gameData.InputLRUD[1] = this.Read_Direction(keys, pad2, Keys.A, Keys.D, Keys.W, Keys.S);
            // X is the fire button (Z, G or pad A) and Y the second button (X, H or pad B), each 1
            // while held and 0 otherwise; these are held states, not presses.
            gameData.InputButtons[0] = new Vector2((keys.IsKeyDown(Keys.Z) || pad1.IsButtonDown(Buttons.A)) ? 1f : 0f, (keys.IsKeyDown(Keys.X) || pad1.IsButtonDown(Buttons.B)) ? 1f : 0f);
            gameData.InputButtons[1] = new Vector2((keys.IsKeyDown(Keys.G) || pad2.IsButtonDown(Buttons.A)) ? 1f : 0f, (keys.IsKeyDown(Keys.H) || pad2.IsButtonDown(Buttons.B)) ? 1f : 0f);

            Input_Start = (keys.IsKeyDown(Keys.Enter) && OldKeys.IsKeyUp(Keys.Enter)) || (pad1.IsButtonDown(Buttons.Start) && OldPad1.IsButtonUp(Buttons.Start));
            Input_Back = (keys.IsKeyDown(Keys.Escape) && OldKeys.IsKeyUp(Keys.Escape)) || (pad1.IsButtonDown(Buttons.Back) && OldPad1.IsButtonUp(Buttons.Back));
            // Every key down now that was up last frame; several can arrive in one frame and later
            // code handles them in the order returned.
            Input_NewKeys = keys.GetPressedKeys().Where(key => OldKeys.IsKeyUp(key)).ToArray();
            // While waiting for a controller, Start on any pad makes it player 1's
            for (PlayerIndex pad = PlayerIndex.One; gameData.MODE_360_WAITING_CONTROLLER && pad <= PlayerIndex.Four; pad++)
            {
                // This tests a held Start, not a new press, so Input_Start stays true on each
                // frame Start is held while waiting; if several pads hold Start, the last one
                // checked becomes Controller1.
                if (GamePad.GetState(pad).IsButtonDown(Buttons.Start))
                {
                    Controller1 = pad;
                    Pad1_Used = true;
                    Input_Start = true;
                }
            }
            // F1 toggles the debug line that Draw shows at the bottom of the screen.
            if (keys.IsKeyDown(Keys.F1) && OldKeys.IsKeyUp(Keys.F1))
            {
                gameData.DebugMode = !gameData.DebugMode;
            }
            // Keyboard play never loses its controller
            if (Pad1_Used)
            {
                gameData.MODE_360_FOUND_CONTROLLER = pad1.IsConnected;
            }
            // Saved last so next frame's press checks compare against this frame.
            OldKeys = keys;
            OldPad1 = pad1;
        } // End of Read_Input

        Vector2 Read_Direction(KeyboardState keys, GamePadState pad, Keys left, Keys right, Keys up, Keys down)
        {
            // Stick or DPad, x and y each in -1..1, y down the screen
            Vector2 direction = pad.ThumbSticks.Left * new Vector2(1f, -1f);
            // Keys and DPad replace the stick value with a full -1 or 1; with both opposite
            // directions held, right or down wins because they are set last.
            if (keys.IsKeyDown(left) || pad.DPad.Left == ButtonState.Pressed) direction.X = -1f;
            if (keys.IsKeyDown(right) || pad.DPad.Right == ButtonState.Pressed) direction.X = 1f;
            if (keys.IsKeyDown(up) || pad.DPad.Up == ButtonState.Pressed) direction.Y = -1f;
            if (keys.IsKeyDown(down) || pad.DPad.Down == ButtonState.Pressed) direction.Y = 1f;
            return direction;
        } // End of Read_Direction

        // Runs the current game state's logic from the input arrays; the loop calls it once a frame
        public void Update_GameState()
        {
            // Counting down before the switch means a screen entered through Enter_Screen ignores
            // its choices for MAX_INPUT_DELAY frames.
            if (gameData.InputDelayCountDown > 0)
            {
                gameData.InputDelayCountDown--;
            }
            switch (gameData.GameState)
            {
                case GameData.GAMESTATE_INIT:
                    // EditorMode is a static GameData switch; when set, the game opens in the
                    // editor and never reaches the menu.
                    if (GameData.EditorMode)
                    {
                        this.Start_Editor();
                    }
                    else
                    {
                        gameData.GameState = GameData.GAMESTATE_MENU;
                    }
                    break;
                case GameData.GAMESTATE_EDITORMODE:
                    this.Update_Editor();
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
                    // Back leaves at once, but fire or Start must wait for the input delay, so the
                    // held fire that opened the screen does not close it again.
                    if (Input_Back || (gameData.InputDelayCountDown == 0 && (gameData.InputButtons[0].X > 0 || Input_Start)))
                    {
                        this.Enter_Screen(GameData.GAMESTATE_MENU);
                    }
                    break;
                case GameData.GAMESTATE_PAUSED:
                    if (Input_Back)
                    {
                        // Leaving a paused game drops its ships and shots but keeps the stars.
                        this.Clear_PlaySprites();
                        this.Enter_Screen(GameData.GAMESTATE_MENU);
                    }
                    else if (Input_Start && gameData.MODE_360_FOUND_CONTROLLER)
                    {
                        // Resuming needs the controller to be found as well as a Start press.
                        gameData.GameState = GameData.GAMESTATE_PLAYING;
                    }
                    break;
                case GameData.GAMESTATE_STARTING:
                    this.Update_Starting();
                    break;
                case GameData.GAMESTATE_PLAYING:
                    this.Update_Playing();
                    break;
                case GameData.GAMESTATE_STATSRESULTS:
                    this.Update_StatsResults();
                    break;
                case GameData.GAMESTATE_NEXTLEVEL:
                    // Both player entries advance even in a one-player game, so their levels stay
                    // equal; only player 1's level is checked against the total below.
                    foreach (PlayerData player in gameData.PlayerIndex)
                    {
                        player.Level++;
                        player.Stats_Level.Reset();
                        player.Bonus_Added_Yet_Flag = false;
                    }
                    // Passing MAX_Level_Total ends with the game-complete screen and name entry
                    // instead of loading another script.
                    if (gameData.PlayerIndex[0].Level > GameData.MAX_Level_Total)
                    {
                        this.End_Game(GameData.GAMESTATE_GAMECOMPLETE);
                    }
                    else
                    {
                        this.Start_Level();
                    }
                    break;
                case GameData.GAMESTATE_ENDGAME:
                case GameData.GAMESTATE_GAMECOMPLETE:
                    this.Update_NameEntry();
                    break;
                case GameData.GAMESTATE_QUITTODESKTOP:
                    // Exit ends the game loop; Back on the main menu and in the editor leads here
                    // on the following frame.
                    this.Exit();
                    break;
            }
            // The song keeps playing, muted or not, and uses the in-game volume only while a level
            // is being played.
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
            // Every C, H and T pressed on the menu is counted, across frames and in any order;
            // after three of each the cheat turns on once, and Player_Hit then ignores hits.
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
                    // Start ends the wait and sets the input delay, so the press that claimed a
                    // pad does not also pick an option.
                    gameData.MODE_360_WAITING_CONTROLLER = false;
                    gameData.InputDelayCountDown = GameData.MAX_INPUT_DELAY;
                }
            }
            else if (gameData.InputDelayCountDown == 0 && gameData.InputLRUD[0].Y != 0)
            {
                // Up and down wrap round the eight options
                gameData.Menu_Option = (gameData.Menu_Option + 7 + Math.Sign(gameData.InputLRUD[0].Y)) % 8 + 1;
                // Up gives a negative Y: from option 1, (1 + 7 - 1) % 8 + 1 = 8, and down from 8,
                // (8 + 7 + 1) % 8 + 1 = 1; up plays the high sound and down the low one.
                sounds.Play(gameData.InputLRUD[0].Y < 0 ? Sounds.FX_UI_MENU_HI : Sounds.FX_UI_MENU_LOW);
                // Holding a direction repeats the move every MENU_MOVE_DELAY frames.
                gameData.InputDelayCountDown = MENU_MOVE_DELAY;
            }
            else if (gameData.InputDelayCountDown == 0 && (gameData.InputButtons[0].X > 0 || Input_Start))
            {
                sounds.Play(Sounds.FX_UI_MENU_POS);
                // Indexed by option number from 1; options 1 and 2 start a game, so the first
                // three slots are not read. Option 7 toggles the music and then re-enters the
                // menu, which only resets the input delay.
                int[] screens = { 0, 0, 0, GameData.GAMESTATE_MENU_HOWHARD, GameData.GAMESTATE_POWERUPS, GameData.GAMESTATE_HIGHSCORES, GameData.GAMESTATE_CREDITS, GameData.GAMESTATE_MENU, GameData.GAMESTATE_QUITTODESKTOP };
                if (gameData.Menu_Option == 7)
                {
                    gameData.Menu_MusicOn = !gameData.Menu_MusicOn;
                }
                if (gameData.Menu_Option <= 2)
                {
                    // Option 1 or 2 is the number of players.
                    gameData.Players_NumberOf = gameData.Menu_Option;
                    this.New_Game();
                }
                else
                {
                    this.Enter_Screen(screens[gameData.Menu_Option]);
                }
            }
        } // End of Update_Menu

        void Update_HowHard()
        {
            // The setting lives on player 1's data; both players get the same value at the end of
            // every call.
            int howHard = gameData.PlayerIndex[0].Players_HowHard;
            if (Input_Back)
            {
                this.Enter_Screen(GameData.GAMESTATE_MENU);
            }
            else if (gameData.InputDelayCountDown == 0 && gameData.InputLRUD[0].Y != 0)
            {
                // Up lowers and down raises the setting, held between HOWHARD_EASY and
                // HOWHARD_VERYHARD.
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

        // A new game from the menu: new players, keeping the chosen HowHard
        void New_Game()
        {
            // The chosen setting is carried over the fresh PlayerData, which otherwise start from
            // their own defaults.
            int howHard = gameData.PlayerIndex[0].Players_HowHard;
            for (int p = 0; p < 2; p++)
            {
                gameData.PlayerIndex[p] = new PlayerData();
                gameData.PlayerIndex[p].Players_HowHard = howHard;
                // Lives come from the new data's Players_Starting_Lives.
                gameData.PlayerIndex[p].Lives = gameData.PlayerIndex[p].Players_Starting_Lives;
            }
            this.Start_Level();
        } // End of New_Game

        // Loads the players' level and shows GET READY
        void Start_Level()
        {
            this.Clear_PlaySprites();
            loadSaveData.Clear_LevelData();
            // Player 1's level names the script, so level 3 loads "level3".
            loadSaveData.Load_Level("level" + gameData.PlayerIndex[0].Level);
            gameData.FrameCounter = 0;
            // A next event at frame 0 makes the first script lines run on the first playing frame,
            // when FrameCounter becomes 1.
            gameData.Level_NextEventAt = 0;
            gameData.Level_NextLineToCheck = 0;
            // The input delay keeps GET READY on screen before any ship appears.
            this.Enter_Screen(GameData.GAMESTATE_STARTING);
        } // End of Start_Level

        // Frees every sprite but the backdrop
        void Clear_PlaySprites()
        {
            // Every player ship and shot goes; in the enemies' factory everything but the type 2
            // stars is switched off.
            SpriteFactory_Players.Reset();
            foreach (A_Sprite sprite in SpriteFactory_Enemies.Data.Where(sprite => sprite.Type != 2))
            {
                sprite.IsActive = false;
            }
        } // End of Clear_PlaySprites

        void Update_Starting()
        {
            // In a two-player game player 2 joins with fire
            if (gameData.Players_NumberOf == 2 && gameData.MODE_360_WAITING_CONTROLLER2)
            {
                // Waits until player 2's fire reads nonzero; the input delay keeps counting
                // meanwhile.
                gameData.MODE_360_WAITING_CONTROLLER2 = (gameData.InputButtons[1].X == 0);
            }
            else if (gameData.InputDelayCountDown == 0)
            {
                // Only players with lives get a ship: ship p takes slot p and image 96 + p, at x
                // 150 and y 250 for player 1 or 450 for player 2.
                for (int p = 0; p < gameData.Players_NumberOf; p++)
                {
                    if (gameData.PlayerIndex[p].Lives > 0)
                    {
                        SpriteFactory_Players.Data[p].Init(true, TYPE_SHIP, 96 + p, new Vector2(150f, 250f + p * 200f), new Vector2(0f, 0f), new Vector2(0f, 0f), 1f, 0, 0);
                    }
                }
                gameData.GameState = GameData.GAMESTATE_PLAYING;
            }
        } // End of Update_Starting

        void Update_Playing()
        {
            // Pausing happens before the frame counter moves, so the level script's timing stops
            // along with the sprites.
            if (Input_Start || !gameData.MODE_360_FOUND_CONTROLLER)
            {
                gameData.GameState = GameData.GAMESTATE_PAUSED;
                return;
            }
            gameData.FrameCounter++;
            // The script adds this frame's ships before players and enemies are checked.
            this.Update_LevelScript();
            for (int p = 0; p < gameData.Players_NumberOf; p++)
            {
                // A player whose ship was switched off at zero lives is skipped.
                if (SpriteFactory_Players.Data[p].IsActive)
                {
                    this.Update_Player(p);
                }
            }
            this.Update_Enemies();

            // Game over comes only when every player in this game has no lives left.
            if (Enumerable.Range(0, gameData.Players_NumberOf).All(p => gameData.PlayerIndex[p].Lives <= 0))
            {
                sounds.Play(Sounds.FX_MISC5_GAMEOVER);
                this.End_Game(GameData.GAMESTATE_ENDGAME);
            }
            else if (gameData.Level_NextEventAt == -1 && !SpriteFactory_Enemies.Data.Any(sprite => sprite.IsActive && sprite.Type == TYPE_SHIP))
            {
                // The level ends once the script has reached [END] and no enemy ship is active;
                // shots, effects and pickups still on screen do not hold it up.
                sounds.Play(Sounds.FX_MISC4_ENDOFLEVEL);
                gameData.StatsResult_Counter = 0;
                gameData.GameState = GameData.GAMESTATE_STATSRESULTS;
            }
        } // End of Update_Playing

        // Reads the level script up to this frame: [N] waits N frames, [END] ends the script and a
        // line Image,X,Y,AccelerationX,AccelerationY adds a ship
        void Update_LevelScript()
        {
            // Several lines can run in one frame: reading goes on until a [N] puts the next event
            // in the future or [END] stops the script. For example, "[30]" read at frame 1 sets
            // the next event to frame 31, so ship lines after it appear then, while "[0]" lets the
            // following lines run in the same frame.
            while (gameData.Level_NextEventAt != -1 && gameData.FrameCounter >= gameData.Level_NextEventAt)
            {
                // Lines are trimmed, and lines left blank are passed over.
                String line = loadSaveData.Level_Data[gameData.Level_NextLineToCheck++].Trim();
                if (line == "[END]")
                {
                    gameData.Level_NextEventAt = -1;
                }
                else if (line.StartsWith("["))
                {
                    gameData.Level_NextEventAt = gameData.FrameCounter + int.Parse(line.Trim('[', ']'));
                }
                else if (line != "")
                {
                    this.Add_Ship(line);
                }
            }
        } // End of Update_LevelScript

        // Adds the enemy ship of a level script line Image,X,Y,AccelerationX,AccelerationY
        void Add_Ship(String line)
        {
            // Every field is parsed as a float and the image number is cast to int;
            // "5,900,300,-0.5,0" gives image 5 at (900, 300) with (-0.5, 0) in the vector after
            // the position.
            float[] values = line.Split(',').Select(value => float.Parse(value)).ToArray();
            // Unlike the stars, a ship's last vector is zero, and SHIP_INERTIA fills the float
            // argument.
            SpriteFactory_Enemies.Add_Above_Place2(TYPE_SHIP, (int)values[0], new Vector2(values[1], values[2]), new Vector2(values[3], values[4]), new Vector2(0f, 0f), SHIP_INERTIA, 0, 0);
        } // End of Add_Ship

        // The editor starts from a cleared level, with player 1's ship as its cursor
        public void Start_Editor()
        {
            loadSaveData.Clear_LevelData();
            gameData.FrameCounter = 0;
            // In the editor Level_NextEventAt holds the frame the last ship was placed at
            gameData.Level_NextEventAt = 0;
            gameData.Level_NextLineToCheck = 0;
            // Only slot 0 is used; the editor has no second ship.
            SpriteFactory_Players.Data[0].Init(true, TYPE_SHIP, 96, new Vector2(GameData.Screen_Width / 2f, GameData.Screen_Height / 2f), new Vector2(0f, 0f), new Vector2(0f, 0f), 1f, 0, 0);
            gameData.GameState = GameData.GAMESTATE_EDITORMODE;
        } // End of Start_Editor

        void Update_Editor()
        {
            // The frame counter runs on here so Space can record the frames between placements.
            gameData.FrameCounter++;
            A_Sprite cursor = SpriteFactory_Players.Data[0];
            // The cursor moves with the arrows like a player ship and is kept on screen the same
            // way.
            this.Move_Ship(cursor, gameData.InputLRUD[0] * PLAYER_SPEED);
            foreach (Keys key in Input_NewKeys)
            {
                Vector2 change = new Vector2(0f, 0f);
                switch (key)
                {
                    case Keys.PageUp:
                    case Keys.PageDown:
                        // Each press changes the image number by one and shows the new number.
                        gameData.Editor_Current_Ship_Image += (key == Keys.PageUp) ? 1 : -1;
                        gameData.Editor_LastEventText = "Ship image " + gameData.Editor_Current_Ship_Image;
                        break;
                    case Keys.W:
                        change.Y = -1f;
                        break;
                    case Keys.S:
                        change.Y = 1f;
                        break;
                    case Keys.A:
                        change.X = -1f;
                        break;
                    case Keys.D:
                        change.X = 1f;
                        break;
                    case Keys.Space:
                        // [frames since the last ship], the ship line, then [END] after them
                        String shipLine = gameData.Editor_Current_Ship_Image + "," + cursor.Coords.X + "," + cursor.Coords.Y + "," + gameData.Editor_Current_Ship_Acceleration.X + "," + gameData.Editor_Current_Ship_Acceleration.Y;
                        // Example: a first ship placed at frame 120 writes "[120]", its line and
                        // "[END]"; a second at frame 200 writes "[80]" over that [END], then its
                        // line and a new "[END]". The [END] index is not advanced, so after each
                        // placement the script ends with one [END].
                        loadSaveData.Level_Data[gameData.Level_NextLineToCheck++] = "[" + (gameData.FrameCounter - gameData.Level_NextEventAt) + "]";
                        loadSaveData.Level_Data[gameData.Level_NextLineToCheck++] = shipLine;
                        loadSaveData.Level_Data[gameData.Level_NextLineToCheck] = "[END]";
                        // Remembers this frame so the next placement can write the gap since it.
                        gameData.Level_NextEventAt = gameData.FrameCounter;
                        // The ship also joins play at once, moving as the level would run it.
                        this.Add_Ship(shipLine);
                        gameData.Editor_LastEventText = "Ship placed: " + shipLine;
                        break;
                    case Keys.F2:
                        // Save_LevelData's result picks the message; the editor saves under
                        // level-test1 each time.
                        gameData.Editor_LastEventText = loadSaveData.Save_LevelData("level-test1") ? "Saved level-test1" : "Could not save level-test1";
                        break;
                }
                if (change != Vector2.Zero)
                {
                    // Each W, S, A or D press adds Editor_Acceleration_Change_Amount in its
                    // direction; presses in one frame add up.
                    gameData.Editor_Current_Ship_Acceleration += change * gameData.Editor_Acceleration_Change_Amount;
                    gameData.Editor_LastEventText = "Ship acceleration " + gameData.Editor_Current_Ship_Acceleration.X + "," + gameData.Editor_Current_Ship_Acceleration.Y;
                }
            }
            if (Input_Back)
            {
                // Escape leaves the editor straight for the desktop without saving.
                gameData.GameState = GameData.GAMESTATE_QUITTODESKTOP;
            }
        } // End of Update_Editor

        // Moves a ship, kept on screen
        void Move_Ship(A_Sprite ship, Vector2 move)
        {
            // Keeps the centre at least 32 pixels inside every edge of the screen.
            ship.Coords = Vector2.Clamp(ship.Coords + move, new Vector2(32f, 32f), new Vector2(GameData.Screen_Width - 32f, GameData.Screen_Height - 32f));
        } // End of Move_Ship

        // Moves a player's ship, fires, charges the light and sets off nukes
        void Update_Player(int p)
        {
            PlayerData player = gameData.PlayerIndex[p];
            A_Sprite ship = SpriteFactory_Players.Data[p];
            this.Move_Ship(ship, gameData.InputLRUD[p] * PLAYER_SPEED * player.Players_SpeedBonus);
            // The bonus resets on the frame its countdown reaches 0; a countdown already at 0
            // leaves the bonus as it is.
            if (player.Players_SpeedBonus_CountDown > 0 && --player.Players_SpeedBonus_CountDown == 0)
            {
                player.Players_SpeedBonus = 1f;
            }
            if (player.InvincibleCountDown > 0)
            {
                player.InvincibleCountDown--;
            }
            // Counting down before the fire check lets held fire shoot every 10 frames when the
            // delay is 10.
            if (Fire_CountDown[p] > 0)
            {
                Fire_CountDown[p]--;
            }

            Boolean fire = gameData.InputButtons[p].X > 0;
            if (fire && Fire_CountDown[p] == 0)
            {
                // Weapon 0 fires one shot, 1 two and 2 three power shots
                Fire_CountDown[p] = (int)(FIRE_DELAY / player.Players_WeaponSpeedBonus);
                // Weapon 2 uses the power images, and player 2 has images of their own, which
                // Update_Enemies uses to credit hits.
                int image = (player.PlayersWeaponType == 2) ? (p == 0 ? GameData.GFX_Player_Bullet_Power : GameData.GFX_Player_Bullet_Power2) : (p == 0 ? GameData.GFX_Player_Bullet : GameData.GFX_Player_Bullet2);
                for (int shot = 0; shot <= player.PlayersWeaponType; shot++)
                {
                    // spread centres the shots on the ship: weapon 2 gives -1, 0 and 1, so shots
                    // start 16 pixels apart and fan out by 2 pixels a frame; weapon 1 gives -0.5
                    // and 0.5, 8 pixels either side. Each starts 30 pixels ahead and flies 16
                    // pixels a frame right.
                    float spread = shot - player.PlayersWeaponType / 2f;
                    this.Add_PlayerShot(player, image, ship.Coords + new Vector2(30f, spread * 16f), new Vector2(16f, spread * 2f));
                }
                // The sound is the weapon type's offset from FX_WEAP_WEAPON1.
                sounds.Play(Sounds.FX_WEAP_WEAPON1 + player.PlayersWeaponType);
            }
            // Holding fire charges the light; letting go when full fires it
            if (fire)
            {
                // The charging sound plays on the first frame fire is held.
                if (player.Players_Charge_Weapon == 0f)
                {
                    sounds.Play(Sounds.FX_WEAP5_CHARGING);
                }
                // The full-power sound plays once, on the frame the charge crosses 1.
                if (player.Players_Charge_Weapon < 1f && player.Players_Charge_Weapon + CHARGE_STEP >= 1f)
                {
                    sounds.Play(Sounds.FX_WEAP4_FULLPOWER);
                }
                player.Players_Charge_Weapon = Math.Min(1f, player.Players_Charge_Weapon + CHARGE_STEP);
            }
            else
            {
                if (player.Players_Charge_Weapon >= 1f)
                {
                    // The light uses image 100 + p and flies 10 pixels a frame right; any release
                    // clears the charge, full or not.
                    this.Add_PlayerShot(player, 100 + p, ship.Coords, new Vector2(10f, 0f));
                }
                player.Players_Charge_Weapon = 0f;
            }

            // A nuke fires only on the press, since Nuke_Held blocks repeats while the button
            // stays down, and it needs a nuke in stock.
            if (gameData.InputButtons[p].Y > 0 && !Nuke_Held[p] && player.Players_Nukes > 0)
            {
                player.Players_Nukes--;
                player.Stats_Level.Nukes_Used++;
                player.Stats_Total.Nukes_Used++;
                foreach (A_Sprite enemy in SpriteFactory_Enemies.Data)
                {
                    // Only active enemies whose position lies on the screen are removed; ships
                    // among them are scored through Destroy_Ship, while enemy shots just vanish.
                    if (enemy.IsActive && this.Is_Enemy(enemy) && new Rectangle(0, 0, GameData.Screen_Width, GameData.Screen_Height).Contains(enemy.Coords))
                    {
                        enemy.IsActive = false;
                        if (enemy.Type == TYPE_SHIP)
                        {
                            this.Destroy_Ship(player, enemy);
                        }
                    }
                }
                // Both effects start at the player's ship and stand still.
                SpriteFactory_Enemies.Add_Above_Place2(4, 0, ship.Coords, new Vector2(0f, 0f), new Vector2(0f, 0f), 1f, 0, 31);
                SpriteFactory_Enemies.Add_Above_Place2(4, 1, ship.Coords, new Vector2(0f, 0f), new Vector2(0f, 0f), 1f, 0, 31);
                // Images 1 to 4 fly out left, up, right and down
                for (int image = 1; image <= 4; image++)
                {
                    // (image - 2) * 8 gives -8 for image 1 and 8 for image 3 along x; (image - 3)
                    // * 8 gives -8 for image 2 and 8 for image 4 along y.
                    SpriteFactory_Enemies.Add_Above_Place2(TYPE_SHOT, image, ship.Coords, new Vector2(0f, 0f), (image % 2 == 1) ? new Vector2((image - 2) * 8f, 0f) : new Vector2(0f, (image - 3) * 8f), 1f, 0, 31);
                }
                sounds.Play(Sounds.FX_MISC_EXPLODE3);
            }
            // Stored after the check so the next frame can tell a new press from a held one.
            Nuke_Held[p] = gameData.InputButtons[p].Y > 0;
        } // End of Update_Player

        void Add_PlayerShot(PlayerData player, int image, Vector2 coords, Vector2 velocity)
        {
            // Every player shot, the light included, counts as fired in the level and in total.
            SpriteFactory_Players.Add_Above_Place2(TYPE_SHOT, image, coords, new Vector2(0f, 0f), velocity, 1f, 0, 0);
            player.Stats_Level.ShotsFired++;
            player.Stats_Total.ShotsFired++;
        } // End of Add_PlayerShot

        // Enemy ships and enemy shots
        Boolean Is_Enemy(A_Sprite sprite)
        {
            // Other shots in the enemies' factory, such as the nuke's rays, count as enemies only
            // if their image is GFX_Enemy_Bullet.
            return sprite.Type == TYPE_SHIP || (sprite.Type == TYPE_SHOT && sprite.Image == GameData.GFX_Enemy_Bullet);
        } // End of Is_Enemy

        void Destroy_Ship(PlayerData player, A_Sprite ship)
        {
            // Two type 3 effects are added, one standing still and one drifting left a pixel a
            // frame.
            ship.IsActive = false;
            SpriteFactory_Enemies.Add_Above_Place2(3, 32, ship.Coords, new Vector2(0f, 0f), new Vector2(0f, 0f), 1f, 0, 30);
            SpriteFactory_Enemies.Add_Above_Place2(3, 0, ship.Coords, new Vector2(0f, 0f), new Vector2(-1f, 0f), 1f, 0, 32);
            sounds.Play(Sounds.FX_MISC_EXPLODE1);
            // Every ship is worth 100 points to the player who destroyed it.
            player.Score += 100;
            // generator.Next(100) gives 0 to 99, so a Players_Percent_Items of 25 drops a pickup
            // 25 times in 100; its kind is 1 to 5 and it drifts left 2 pixels a frame.
            if (generator.Next(100) < player.Players_Percent_Items)
            {
                SpriteFactory_Enemies.Add_Above_Place2(TYPE_PICKUP, generator.Next(1, 6), ship.Coords, new Vector2(0f, 0f), new Vector2(-2f, 0f), 1f, 0, 0);
            }
        } // End of Destroy_Ship

        // Enemy fire, player shots hitting ships, and ships, enemy shots and pickups reaching players
        void Update_Enemies()
        {
            foreach (A_Sprite enemy in SpriteFactory_Enemies.Data)
            {
                if (enemy.IsActive && enemy.Type == TYPE_SHIP)
                {
                    // Each active ship fires with chance Players_HowHard in 400 each frame, so a
                    // setting of 2 fires on average once in 200 frames per ship, leftward at 8
                    // pixels a frame.
                    if (generator.Next(ENEMY_FIRE_CHANCE) < gameData.PlayerIndex[0].Players_HowHard)
                    {
                        SpriteFactory_Enemies.Add_Above_Place2(TYPE_SHOT, GameData.GFX_Enemy_Bullet, enemy.Coords, new Vector2(0f, 0f), new Vector2(-8f, 0f), 1f, 0, 0);
                    }
                    // Slots 0 and 1 hold the player ships, so only the slots after them are
                    // checked as shots.
                    foreach (A_Sprite shot in SpriteFactory_Players.Data.Skip(2))
                    {
                        // Testing enemy.IsActive inside the loop stops a second shot from
                        // destroying a ship already destroyed this frame.
                        if (enemy.IsActive && shot.IsActive && shot.Type == TYPE_SHOT && Vector2.Distance(shot.Coords, enemy.Coords) < REACH)
                        {
                            // Player 2's bullet, power bullet or light image 101 credit player 2;
                            // any other image credits player 1.
                            PlayerData player = gameData.PlayerIndex[(shot.Image == GameData.GFX_Player_Bullet2 || shot.Image == GameData.GFX_Player_Bullet_Power2 || shot.Image == 101) ? 1 : 0];
                            // The light goes through enemies
                            shot.IsActive = (shot.Image >= 100);
                            this.Destroy_Ship(player, enemy);
                            // Hits are counted per ship destroyed, so a light passing through
                            // several ships can add several hits from one shot.
                            player.Stats_Level.Hits++;
                            player.Stats_Total.Hits++;
                        }
                    }
                }
                // Runs for every sprite in the enemies' factory, not only ships; anything that is
                // neither a pickup nor an enemy, such as stars and effects, is passed over.
                for (int p = 0; p < gameData.Players_NumberOf; p++)
                {
                    if (!enemy.IsActive || !SpriteFactory_Players.Data[p].IsActive || Vector2.Distance(SpriteFactory_Players.Data[p].Coords, enemy.Coords) >= REACH)
                    {
                        continue;
                    }
                    if (enemy.Type == TYPE_PICKUP)
                    {
                        // Pickups are collected even while the player is invincible.
                        enemy.IsActive = false;
                        this.Collect_Pickup(gameData.PlayerIndex[p], enemy.Image);
                    }
                    else if (this.Is_Enemy(enemy) && gameData.PlayerIndex[p].InvincibleCountDown == 0)
                    {
                        // The ship or shot that touched the player is removed without scoring,
                        // then the hit is applied.
                        enemy.IsActive = false;
                        this.Player_Hit(p);
                    }
                }
            }
        } // End of Update_Enemies

        void Collect_Pickup(PlayerData player, int kind)
        {
            // Kinds match the POWERUPS screen: 1 speed, 2 weapon, 3 rapid fire, 4 nuke, 5 extra
            // life; other values only play a sound.
            switch (kind)
            {
                case 1:
                    player.Players_SpeedBonus = 1.5f;
                    player.Players_SpeedBonus_CountDown = SPEEDBONUS_TIME;
                    break;
                case 2:
                    // The weapon climbs from 0 to 1 to 2 and stays at 2.
                    player.PlayersWeaponType = Math.Min(2, player.PlayersWeaponType + 1);
                    break;
                case 3:
                    // Rapid fire steps 1, 1.5, 2, 2.5, 3 and stays at 3.
                    player.Players_WeaponSpeedBonus = Math.Min(3f, player.Players_WeaponSpeedBonus + 0.5f);
                    break;
                case 4:
                    player.Players_Nukes++;
                    break;
                case 5:
                    player.Lives++;
                    break;
            }
            // The sound is the kind's offset from FX_COLL_PICKUP1, kind 1 playing FX_COLL_PICKUP1
            // itself.
            sounds.Play(Sounds.FX_COLL_PICKUP1 + kind - 1);
        } // End of Collect_Pickup

        void Player_Hit(int p)
        {
            PlayerData player = gameData.PlayerIndex[p];
            // With the cheat on nothing changes, but Update_Enemies has already removed the enemy
            // that touched the ship.
            if (gameData.CheatModeOn)
            {
                return;
            }
            player.Lives--;
            player.Stats_Level.Lives_Used++;
            player.Stats_Total.Lives_Used++;
            sounds.Play(Sounds.FX_MISC_EXPLODE2);
            // The ship cannot be hit again for the next 120 frames.
            player.InvincibleCountDown = INVINCIBLE_TIME;
            // Losing a life drops every power-up and the charged light; nukes are kept.
            player.PlayersWeaponType = 0;
            player.Players_SpeedBonus = 1f;
            player.Players_SpeedBonus_CountDown = 0;
            player.Players_WeaponSpeedBonus = 1f;
            player.Players_Charge_Weapon = 0f;
            // A player with no lives leaves the play
            SpriteFactory_Players.Data[p].IsActive = (player.Lives > 0);
        } // End of Player_Hit

        void Update_StatsResults()
        {
            for (int p = 0; p < gameData.Players_NumberOf; p++)
            {
                PlayerData player = gameData.PlayerIndex[p];
                // The flag keeps the bonuses to one addition although this state runs every frame;
                // GAMESTATE_NEXTLEVEL clears it.
                if (!player.Bonus_Added_Yet_Flag)
                {
                    foreach (StatsData stats in new StatsData[] { player.Stats_Level, player.Stats_Total })
                    {
                        // Integer percent: 45 hits from 60 shots gives 4500 / 60 = 75, and no
                        // shots gives 0.
                        stats.Percent_Hit = (stats.ShotsFired > 0) ? stats.Hits * 100 / stats.ShotsFired : 0;
                    }
                    // 75 percent gives an accuracy bonus of 7500.
                    player.Bonus_Accuracy = player.Stats_Level.Percent_Hit * 100;
                    player.Bonus_Nuke_Free = (player.Stats_Level.Nukes_Used == 0) ? 5000 : 0;
                    player.Bonus_Live_Perfect = (player.Stats_Level.Lives_Used == 0) ? 10000 : 0;
                    player.Score += player.Bonus_Accuracy + player.Bonus_Nuke_Free + player.Bonus_Live_Perfect;
                    player.Bonus_Added_Yet_Flag = true;
                }
            }
            // Counts frames on this screen; fire or Start is taken only after MAX_INPUT_DELAY
            // frames, the point at which Screen_Text shows PRESS FIRE.
            gameData.StatsResult_Counter++;
            if (gameData.StatsResult_Counter > GameData.MAX_INPUT_DELAY && (gameData.InputButtons[0].X > 0 || Input_Start))
            {
                gameData.GameState = GameData.GAMESTATE_NEXTLEVEL;
            }
        } // End of Update_StatsResults

        void End_Game(int set_GameState)
        {
            // Drops the play sprites, starts name entry at player 1 with an empty name, and sets
            // the input delay for the new screen.
            this.Clear_PlaySprites();
            Entry_Player = 0;
            Entry_Name = "";
            this.Enter_Screen(set_GameState);
        } // End of End_Game

        // Each player whose score beats the table's last entry types a name, then the table is saved
        void Update_NameEntry()
        {
            // A score must beat the table's last entry, not just equal it. Example: with 5000 as
            // the last entry, player 1 with 4000 is skipped and player 2 with 8000 types a name.
            while (Entry_Player < gameData.Players_NumberOf && gameData.PlayerIndex[Entry_Player].Score <= loadSaveData.HighScore_Scores[LoadSaveData.MAX_HIGHSCORE_LIST - 1])
            {
                Entry_Player++;
            }
            // The score stays on screen for the input delay at least
            if (Entry_Player >= gameData.Players_NumberOf)
            {
                // Once no player is left to type, the table is saved and shown when the input
                // delay runs out.
                if (gameData.InputDelayCountDown == 0)
                {
                    loadSaveData.Save_HighScore();
                    this.Enter_Screen(GameData.GAMESTATE_HIGHSCORES);
                }
                return;
            }
            // Several keys in one frame are applied in the order they arrived.
            foreach (Keys key in Input_NewKeys)
            {
                if (key == Keys.Back && Entry_Name.Length > 0)
                {
                    Entry_Name = Entry_Name.Substring(0, Entry_Name.Length - 1);
                }
                else if (key == Keys.Enter && Entry_Name != "")
                {
                    // After placing a score the next player is checked by the loop above on the
                    // next frame.
                    this.Place_HighScore(Entry_Name, gameData.PlayerIndex[Entry_Player].Score);
                    Entry_Name = "";
                    Entry_Player++;
                }
                else if (((key >= Keys.A && key <= Keys.Z) || (key >= Keys.D0 && key <= Keys.D9)) && Entry_Name.Length < 12)
                {
                    // XNA's Keys values for A to Z and D0 to D9 equal the character codes of 'A'
                    // to 'Z' and '0' to '9', so the cast yields the upper-case letter or digit;
                    // names stop at 12 characters.
                    Entry_Name += (char)key;
                }
            }
        } // End of Update_NameEntry

        // Puts a score into its place in the table, dropping the last entry
        void Place_HighScore(String name, int score)
        {
            // Starts at the last slot and moves up past lower scores. Example with a five-entry
            // table 900, 700, 500, 300, 100 and a score of 600: 300 and 500 move down, 600 lands
            // at index 2 and 100 drops off. Older equal scores stay above the new one.
            int place = LoadSaveData.MAX_HIGHSCORE_LIST - 1;
            while (place > 0 && loadSaveData.HighScore_Scores[place - 1] < score)
            {
                loadSaveData.HighScore_Names[place] = loadSaveData.HighScore_Names[place - 1];
                loadSaveData.HighScore_Scores[place] = loadSaveData.HighScore_Scores[place - 1];
                place--;
            }
            loadSaveData.HighScore_Names[place] = name;
            loadSaveData.HighScore_Scores[place] = score;
        } // End of Place_HighScore

        protected override void Draw(GameTime gameTime)
        {
            // The enemies' factory is drawn first so player ships and shots appear over stars and
            // enemies.
            GraphicsDevice.Clear(Color.Black);
            SpriteFactory_Enemies.Draw(spriteBatch, Textures);
            SpriteFactory_Players.Draw(spriteBatch, Textures);

            spriteBatch.Begin();
            String[] lines = this.Screen_Text();
            // Text starts 10 pixels down during play and 60 on other screens; lines are 30 pixels
            // apart, times the scale.
            float top = (gameData.GameState == GameData.GAMESTATE_PLAYING) ? 10f : 60f;
            // The editor's text is drawn smaller
            float scale = (gameData.GameState == GameData.GAMESTATE_EDITORMODE) ? GameData.Editor_ScaleDown : 1f;
            for (int counter = 0; counter < lines.Length; counter++)
            {
                Vector2 size = Font1.MeasureString(lines[counter]) * scale;
                // Each line is centred: x is half of what remains of the screen width after the
                // line's scaled width.
                spriteBatch.DrawString(Font1, lines[counter], new Vector2((GameData.Screen_Width - size.X) / 2f, top + counter * 30f * scale), Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
            }
            if (gameData.DebugMode)
            {
                // The debug line shows the frame, active sprite counts, the state number and the
                // script position.
                spriteBatch.DrawString(Font1, "Frame " + gameData.FrameCounter + "  Players " + SpriteFactory_Players.TotalActive + "  Enemies " + SpriteFactory_Enemies.TotalActive + "  State " + gameData.GameState + "  Line " + gameData.Level_NextLineToCheck + "  Next event " + gameData.Level_NextEventAt, new Vector2(10f, GameData.Screen_Height - 40f), Color.Yellow);
            }
            spriteBatch.End();
            base.Draw(gameTime);
        } // End of Draw

        // The text of the current screen, one line each, drawn centred
        public String[] Screen_Text()
        {
            // Index 0 is blank so the setting indexes its name directly.
            String[] howHardNames = { "", "EASY", "MEDIUM", "HARD", "VERY HARD" };
            // Only the players in this game appear in the play and results text.
            PlayerData[] players = gameData.PlayerIndex.Take(gameData.Players_NumberOf).ToArray();
            switch (gameData.GameState)
            {
                case GameData.GAMESTATE_MENU:
                    if (gameData.MODE_360_WAITING_CONTROLLER)
                    {
                        return new String[] { "", "", "", "", "RETRO1", "", "", "PRESS START" };
                    }
                    String[] options = { "1 PLAYER", "2 PLAYERS", "HOW HARD: " + howHardNames[gameData.PlayerIndex[0].Players_HowHard], "POWERUPS", "HIGH SCORES", "CREDITS", "MUSIC: " + (gameData.Menu_MusicOn ? "ON" : "OFF"), "QUIT" };
                    // Four header lines come before the options; the cheat line stays blank until
                    // the cheat is on.
                    return new String[] { "", "", "RETRO1", gameData.CheatModeOn ? "CHEAT MODE ON" : "" }.Concat(this.Mark_Option(options, gameData.Menu_Option)).ToArray();
                case GameData.GAMESTATE_MENU_HOWHARD:
                    // Skip(1) drops the blank name so list positions from 1 line up with the
                    // setting.
                    return new String[] { "", "", "HOW HARD", "" }.Concat(this.Mark_Option(howHardNames.Skip(1).ToArray(), gameData.PlayerIndex[0].Players_HowHard)).ToArray();
                case GameData.GAMESTATE_POWERUPS:
                    return new String[] { "", "", "POWERUPS", "", "1  SPEED: the ship moves faster for a while", "2  WEAPON: two shots, then three power shots", "3  RAPID FIRE: the weapon fires faster", "4  NUKE: one more nuke", "5  EXTRA LIFE: one more life" };
                case GameData.GAMESTATE_CREDITS:
                    return new String[] { "", "", "CREDITS", "", "Written in C# for the XNA framework", "Built with MonoGame and .NET", "Text set in DejaVu Sans" };
                case GameData.GAMESTATE_HIGHSCORES:
                    return new String[] { "HIGH SCORES", "" }.Concat(Enumerable.Range(0, LoadSaveData.MAX_HIGHSCORE_LIST).Select(counter => (counter + 1) + ".  " + loadSaveData.HighScore_Names[counter] + "  " + loadSaveData.HighScore_Scores[counter])).ToArray();
                case GameData.GAMESTATE_PAUSED:
                    return new String[] { "", "", "", "", gameData.MODE_360_FOUND_CONTROLLER ? "PAUSED" : "CONNECT CONTROLLER", "", "START TO PLAY ON, BACK FOR THE MENU" };
                case GameData.GAMESTATE_STARTING:
                    return new String[] { "", "", "", "", "GET READY", "", "LEVEL " + players[0].Level, "", (gameData.Players_NumberOf == 2 && gameData.MODE_360_WAITING_CONTROLLER2) ? "PLAYER 2 PRESS FIRE" : "" };
                case GameData.GAMESTATE_PLAYING:
                    return new String[] { String.Join("        ", players.Select((player, p) => "P" + (p + 1) + " SCORE " + player.Score + "  LIVES " + player.Lives + "  NUKES " + player.Players_Nukes)) + "        LEVEL " + players[0].Level };
                case GameData.GAMESTATE_STATSRESULTS:
                    // Each player gets seven lines of level stats and bonuses; PRESS FIRE appears
                    // once fire is accepted.
                    return new String[] { "LEVEL " + players[0].Level + " COMPLETE", "" }.Concat(players.SelectMany((player, p) => new String[] { "PLAYER " + (p + 1), "HITS " + player.Stats_Level.Hits + " OF " + player.Stats_Level.ShotsFired + " SHOTS: " + player.Stats_Level.Percent_Hit + "%   IN ALL " + player.Stats_Total.Percent_Hit + "%", "ACCURACY BONUS " + player.Bonus_Accuracy, "NO NUKE BONUS " + player.Bonus_Nuke_Free, "NO LIFE LOST BONUS " + player.Bonus_Live_Perfect, "SCORE " + player.Score, "" })).Append((gameData.StatsResult_Counter > GameData.MAX_INPUT_DELAY) ? "PRESS FIRE" : "").ToArray();
                case GameData.GAMESTATE_EDITORMODE:
                    return new String[] { "LEVEL EDITOR", "", "SHIP IMAGE " + gameData.Editor_Current_Ship_Image + "   ACCELERATION " + gameData.Editor_Current_Ship_Acceleration.X + "," + gameData.Editor_Current_Ship_Acceleration.Y + "   FRAME " + gameData.FrameCounter + "   LINE " + gameData.Level_NextLineToCheck, gameData.Editor_LastEventText, "", "ARROWS MOVE   PAGE UP/DOWN SHIP IMAGE   W S A D ACCELERATION   SPACE PLACES A SHIP   F2 SAVES   ESCAPE QUITS" };
                case GameData.GAMESTATE_ENDGAME:
                case GameData.GAMESTATE_GAMECOMPLETE:
                    // The name prompt shows only while a player is still typing.
                    String[] entry = (Entry_Player < gameData.Players_NumberOf) ? new String[] { "PLAYER " + (Entry_Player + 1) + ", A NEW HIGH SCORE! TYPE YOUR NAME", Entry_Name + "_", "ENTER TO ACCEPT" } : new String[0];
                    return new String[] { "", "", (gameData.GameState == GameData.GAMESTATE_ENDGAME) ? "GAME OVER" : "GAME COMPLETE", "" }.Concat(players.Select((player, p) => "PLAYER " + (p + 1) + " SCORE " + player.Score)).Append("").Concat(entry).ToArray();
            }
            return new String[0];
        } // End of Screen_Text

        // Marks option number 'selected' (from 1) of a list
        String[] Mark_Option(String[] options, int selected)
        {
            // Example: selected 3 marks the third entry as "> HOW HARD: ... <"; a number outside 1
            // to the list's length marks none.
            return options.Select((option, counter) => (counter + 1 == selected) ? "> " + option + " <" : option).ToArray();
        } // End of Mark_Option
    } // End of Game1 class
} // End of namespace
