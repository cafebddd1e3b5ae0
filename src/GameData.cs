/*
 * Holds the game's shared constants and state: screen size, sprite and texture limits, game-state
 * codes, difficulty levels, sprite-sheet image numbers for weapons, plus fields for menu, input,
 * editor, cheat and level-script progress. The two per-player records hang off PlayerIndex.
 * MySprites reads MAX_SPRITES to size its sprite array and Screen_Width and Screen_Height for its
 * off-screen culling.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Retro1
{
    class GameData
    {
        public const Boolean MODE_360 = true;
        /// <summary>
        /// All three controller flags start equal to MODE_360, so each starts true.
        /// </summary>
        public Boolean MODE_360_FOUND_CONTROLLER = MODE_360;
        public Boolean MODE_360_WAITING_CONTROLLER = MODE_360;
        public Boolean MODE_360_WAITING_CONTROLLER2 = MODE_360;		
		
        // Can make this textures, must be matched with some index somewhere
        public const int MAX_TEXTURES = 10;
        /// <summary>
        /// This sizes every MySprites Data array whatever count its constructor gets, so that count
        /// must not exceed 1000.
        /// </summary>
        public const int MAX_SPRITES = 1000;
        public const int MAX_STARS = 120;

        // Different gamestates
        public const int GAMESTATE_INIT = 0;
        /// <summary>
        /// The state codes mostly step by ten, with 42 and 45 fitted between credits (40) and
        /// starting (50); each value is distinct, and 999 stands apart.
        /// </summary>
        public const int GAMESTATE_MENU = 0 + 10;
        public const int GAMESTATE_PAUSED = 10 + 10;
        public const int GAMESTATE_HIGHSCORES = 20 + 10;
        public const int GAMESTATE_CREDITS = 30 + 10;
        public const int GAMESTATE_POWERUPS = 30 + 12;
        public const int GAMESTATE_MENU_HOWHARD = 30 + 15;
        public const int GAMESTATE_STARTING = 40 + 10;
        public const int GAMESTATE_PLAYING = 50 + 10;
        public const int GAMESTATE_STATSRESULTS = 55 + 10;
        public const int GAMESTATE_NEXTLEVEL = 60 + 10;
        public const int GAMESTATE_ENDGAME = 70 + 10;
        public const int GAMESTATE_GAMECOMPLETE = 80 + 10;
        public const int GAMESTATE_EDITORMODE = 90 + 10;
        public const int GAMESTATE_QUITTODESKTOP = 999;

        public int GameState = GAMESTATE_INIT;		
		
        // Screen dimensions
        public const int Screen_Width = 1280;
        /// <summary>
        /// MySprites.Update deactivates a sprite once it is more than 150 pixels outside these
        /// bounds, for example X above 1430 or Y above 870.
        /// </summary>
        public const int Screen_Height = 720;
        public Boolean FullScreen = true;

        // DebugMode shows some additional debug messages on screen
        public Boolean DebugMode = false;
        // Set EditorMode to TRUE to enter the editor
        public const Boolean EditorMode = false;
        public Boolean CheatModeOn = false;
        public String Editor_LastEventText = "EditorMode Started";
        public int Editor_Current_Ship_Image = 80;
        public Vector2 Editor_Current_Ship_Acceleration = new Vector2(-3f, 0.0f);
        public float Editor_Acceleration_Change_Amount = 1f;
        public const float Editor_ScaleDown = 0.6f;

        // Controls the delay before the title / title menu screens allow you to proceed
        public const int MAX_INPUT_DELAY = 50;
        public int InputDelayCountDown = 0;
        public int FrameCounter = 0;

        // Level variables
        public const int MAX_Level_Total = 21;

        public int Level_NextEventAt = -1;
        public int Level_NextLineToCheck = -1;

        // Stats variable
        public int StatsResult_Counter = 0;

        // Menu variables

        public int Menu_Option = 1;
        public Boolean Menu_MusicOn = true;
        public float Music_Volume_Menu = 0.70f;
        public float Music_Volume_Ingame = 0.43f;

        // HowHard Modes
        public const int HOWHARD_EASY = 1;
        /// <summary>
        /// Difficulty runs from 1 to 4; PlayerData.Players_HowHard defaults to 2.
        /// </summary>
        public const int HOWHARD_MEDIUM = 2;
        public const int HOWHARD_HARD = 3;
        public const int HOWHARD_VERYHARD = 4;

        // Weapon Graphics
        public const int GFX_Player_Bullet = 114;
        /// <summary>
        /// For ordinary sprites MySprites.Draw reads an image number as a 64x64 cell on a 16-wide
        /// grid: 122 gives column 122 &amp; 15 = 10, row 122 / 16 = 7.
        /// </summary>
        public const int GFX_Player_Bullet2 = 122;
        public const int GFX_Player_Bullet_Power = 68;
        public const int GFX_Player_Bullet_Power2 = 53;
        public const int GFX_Enemy_Bullet = 119;

	
        /// <summary>
        /// Sized two, the same as PlayerIndex.
        /// </summary>
        public Vector2[] InputLRUD = new Vector2[2];
        public Vector2[] InputButtons = new Vector2[2];
        public int CHEAT_KEYS_Counter1 = 0;
        public int CHEAT_KEYS_Counter2 = 0;
        public int CHEAT_KEYS_Counter3 = 0;

        public int Players_NumberOf = 1;

        public PlayerData[] PlayerIndex;

        public GameData()
        {
            // The constructor creates two empty slots without filling them, so a PlayerData has to
            // be assigned to a slot before its fields are read.
            PlayerIndex = new PlayerData[2];
        } // End of GameData constructor
    }
}
