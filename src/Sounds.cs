/*
 * Loads a fixed set of sound effects into an array indexed by the FX_ constants and plays them by
 * index. The constants are grouped by tens: pickups 11-15, miscellaneous 21-25, weapons 31-35,
 * menu 41-44. Every other slot stays null. Load_SoundFX must run before Play can sound anything.
 * Play ignores out-of-range indices, empty slots and disposed effects instead of throwing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Retro1
{
    class Sounds
    {
        /// <summary>
        /// Every FX_ constant must stay below this, since it is the array length.
        /// </summary>
        public const int MAX_Sound_FX = 150;

        // SoundFX lists
        public const int FX_COLL_PICKUP1 = 11;
        public const int FX_COLL_PICKUP2 = 12;
        public const int FX_COLL_PICKUP3 = 13;
        public const int FX_COLL_PICKUP4 = 14;
        public const int FX_COLL_PICKUP5 = 15;

        public const int FX_MISC_EXPLODE1 = 21;
        public const int FX_MISC_EXPLODE2 = 22;
        public const int FX_MISC_EXPLODE3 = 23;
        public const int FX_MISC4_ENDOFLEVEL = 24;
        public const int FX_MISC5_GAMEOVER = 25;

        public const int FX_WEAP_WEAPON1 = 31;
        public const int FX_WEAP_WEAPON2 = 32;
        public const int FX_WEAP_WEAPON3 = 33;
        public const int FX_WEAP4_FULLPOWER = 34;
        public const int FX_WEAP5_CHARGING = 35;

        public const int FX_UI_MENU_HI = 41;
        public const int FX_UI_MENU_LOW = 42;
        public const int FX_UI_MENU_POS = 43;
        public const int FX_UI_MENU_NEG = 44;

        /// <summary>
        /// Slots with no matching Load call stay null.
        /// </summary>
        public SoundEffect[] FX; // Sound FX array, sized MAX_Sound_FX

        public Sounds()
        {
            FX = new SoundEffect[MAX_Sound_FX];
        }

        // Function to Load Sound FX
        public void Load_SoundFX(ContentManager Content)
        {
            // Load Explosion sound
            FX[FX_MISC_EXPLODE1] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Misc\\explosion new");
            // Content.Load throws if an asset cannot be found, so one failed load also skips every
            // load after it.
            FX[FX_MISC_EXPLODE2] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Misc\\Explosion 2");
            FX[FX_MISC_EXPLODE3] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Misc\\Explosion 3");
            FX[FX_MISC4_ENDOFLEVEL] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Misc\\End-Of-Level1");
            FX[FX_MISC5_GAMEOVER] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Misc\\Game Over 1");

            FX[FX_COLL_PICKUP1] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Collectables\\Item Pickup 1-1");
            FX[FX_COLL_PICKUP2] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Collectables\\Item Pickup 2");
            FX[FX_COLL_PICKUP3] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Collectables\\Item Pickup 3");
            FX[FX_COLL_PICKUP4] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Collectables\\Item Pickup 4");
            FX[FX_COLL_PICKUP5] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Collectables\\Item Pickup 5(extra life_)");

            FX[FX_WEAP_WEAPON2] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Weapons\\laser attempt 3");
            FX[FX_WEAP_WEAPON1] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Weapons\\bullet 1");
            FX[FX_WEAP_WEAPON3] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Weapons\\Rocket (_)");
            FX[FX_WEAP4_FULLPOWER] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Weapons\\Full Power");
            FX[FX_WEAP5_CHARGING] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\Weapons\\Weapon charging");

            // UI sounds
            FX[FX_UI_MENU_HI] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\UI\\Menu hi");
            FX[FX_UI_MENU_LOW] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\UI\\Menu low");
            FX[FX_UI_MENU_POS] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\UI\\Menu positive");
            FX[FX_UI_MENU_NEG] = Content.Load<SoundEffect>("..\\Content\\Audio\\SFX\\UI\\Menu negative");
        }


        // Function to play a sound effect
        public void Play(int FX_Sound_REF)
        {
            // Checked before indexing so that, for example, Play(150) or Play(-1) returns quietly.
            if ((FX_Sound_REF < 0) || (FX_Sound_REF >= MAX_Sound_FX))
            {
                return;
            }
            else
            {
                // Null covers slots that were never loaded, such as 0-10 or 16-20.
                if ((FX[FX_Sound_REF] == null) || (FX[FX_Sound_REF].IsDisposed != false))
                {
                    return;
                }
                // SoundEffect.Play starts a new fire-and-forget instance on each call, so repeated
                // calls can overlap.
                FX[FX_Sound_REF].Play();
            }
        }


    }
}
