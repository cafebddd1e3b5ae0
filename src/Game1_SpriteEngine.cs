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
    // This will have two sprite factories
    // MySprites SpriteFactory_Players
    // MySprites SpriteFactory_Enemies

    class MySprites
    {
        /// <summary>
        /// Counts the active sprites after each Update. It is zero after Reset, is not changed by
        /// Add, and so lags one frame behind new sprites.
        /// </summary>
        public int TotalActive;
        /// <summary>
        /// Limits how many slots are used; it must not exceed GameData.MAX_SPRITES (1000), the
        /// array length, or Reset will go out of range.
        /// </summary>
        public int MAX_SPRITES;

        public A_Sprite[] Data = new A_Sprite[GameData.MAX_SPRITES];
		
        // NOTE: Added class property to make this scalable
        // so that can have fewer sprites created than the array holds
        public MySprites(int Set_MAX_SPRITES)
        {
            MAX_SPRITES = Set_MAX_SPRITES;
            Reset();
        }

        public void Reset()
        {
            TotalActive = 0;
            for (int counter = 0; counter < MAX_SPRITES; counter++)
            {
                // A new A_Sprite is made for each slot, inactive and all zero. Slots at or past
                // MAX_SPRITES stay null and are never touched.
                Data[counter] = new A_Sprite();
            }

        } // End of Reset

        // NOTE: This can be rewritten to search from 2...(max_Sprites-1) to find a spot to add a new sprite
        //       for the PLAYER data
        public void Add(int set_Type, int set_Image, Vector2 set_Coords, Vector2 set_Acceleration, Vector2 set_Velocity, float set_InertiaFactor, int set_CountUp, int set_CountDown)
        {
            // Takes the first free slot, starting at slot 0. When every slot is busy the sprite is
            // dropped without an error.
            for (int counter = 0; counter < MAX_SPRITES; counter++)
            {
                if (Data[counter].IsActive == false)
                {
                    Data[counter].Init(true, set_Type, set_Image, set_Coords, set_Acceleration, set_Velocity, set_InertiaFactor, set_CountUp, set_CountDown);
                    return;
                }
            }
        } // End of Add a new sprite

        // Function called to add a new Enemy sprite
        public void Add_Above_Place2(int set_Type, int set_Image, Vector2 set_Coords, Vector2 set_Acceleration, Vector2 set_Velocity, float set_InertiaFactor, int set_CountUp, int set_CountDown)
        {
            // Starts at slot 2 so slots 0 and 1 stay free for the players; Draw also never flips
            // those two slots.
            for (int counter = 2; counter < MAX_SPRITES; counter++)
            {
                if (Data[counter].IsActive == false)
                {
                    Data[counter].Init(true, set_Type, set_Image, set_Coords, set_Acceleration, set_Velocity, set_InertiaFactor, set_CountUp, set_CountDown);
                    return;
                }
            }
        } // End of Add_Above_Place2

        // Function to update all active sprites

        public void Update()
        {
            float Borderlimit;
            TotalActive = 0;

            for (int counter = 0; counter < MAX_SPRITES; counter++)
            {
                if (this.Data[counter].IsActive == true)
                {
                    // A CountDown of 0 or less means no timeout. The sprite is freed only when a
                    // positive value counts down to exactly 0. For example, 3 gives two moving
                    // frames and the sprite is freed on the third update.
                    if (this.Data[counter].CountDown > 0)
                    {
                        this.Data[counter].CountDown--;
                        if (this.Data[counter].CountDown == 0)
                        {
                            this.Data[counter].IsActive = false;
                            continue;
                        }
                    }
                    TotalActive++;
                    // Update velocity and coords
                    this.Data[counter].CountUp += 1;
                    // Order per frame: add acceleration to velocity, move, then damp velocity.
                    // With velocity 0, acceleration -3 and inertia 0.9 the sprite moves -3, and
                    // velocity becomes -2.7 for the next frame.
                    this.Data[counter].Velocity = this.Data[counter].Velocity + this.Data[counter].Acceleration;
                    this.Data[counter].Coords = this.Data[counter].Coords + this.Data[counter].Velocity;
                    this.Data[counter].Velocity = this.Data[counter].Velocity * this.Data[counter].InertiaFactor;

                    // Check for exceed border
                    Borderlimit = 150f;
                    // Sprites more than 150 pixels outside the 1280x720 screen are freed, which
                    // stops off-screen objects from filling the slots.
                    if ((this.Data[counter].Coords.X < -Borderlimit | this.Data[counter].Coords.Y < -Borderlimit | this.Data[counter].Coords.X > GameData.Screen_Width + Borderlimit | this.Data[counter].Coords.Y > GameData.Screen_Height + Borderlimit))
                    {
                        this.Data[counter].IsActive = false;
                        // The culled sprite was already counted above, so it is subtracted again
                        // to keep TotalActive exact.
                        TotalActive--;
                    }
                    // Specific controls for individual types of sprites
                    // NOTE: The rolling backdrop section must exist in a 2x2 window size
                    if (this.Data[counter].Type == 2)
                    {
                        // Specific restarting location actions
                        if (this.Data[counter].Image == 0)
                        {
                            // Backdrop stars (type 2, image 0) that pass the left edge jump right
                            // by one screen width. A star culled just above stays inactive even
                            // after this wrap.
                            if (this.Data[counter].Coords.X < 0)
                            {
                                this.Data[counter].Coords.X = this.Data[counter].Coords.X + GameData.Screen_Width;
                            }
                        }
                    }
                } // End of if sprite is active
            } // End of for loop

        } // End of Sprite class's Update function


        // Function to draw all sprites
        public void Draw(SpriteBatch spriteBatch, Texture2D[] Textures)
        {
            int counterLocal;
            int BaseImage;
            // NOTE: Declared out of for loop purposely to allow memory allocation to Random only occur once
            System.Random generator = new System.Random();
            Rectangle SourceRect;
            SourceRect = new Rectangle();
            Rectangle DestinationRect;
            DestinationRect = new Rectangle();
            int RandomImage;
            RandomImage = 5;

            int BaseType;
            int BaseTexture;
            BaseTexture = 0;
            int BaseWidth;
            BaseWidth = 64;
            int BaseHeight;
            BaseHeight = 64;
            Color TheColor;
            TheColor = Color.White;
            float BaseRotation;
            BaseRotation = 0f;
            Vector2 BaseOrigin;
            BaseOrigin = new Vector2(0f, 0f);

            // Setup Sprite batching system
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            // Do draw code for all sprites
            for (counterLocal = 0; counterLocal < MAX_SPRITES; counterLocal++)
            {
                if (this.Data[counterLocal].IsActive == true)
                {

                    // These values are reset for every sprite, so rotation or texture does not
                    // carry over from the previous sprite.
                    BaseTexture = 0;
                    BaseRotation = 0f;
                    BaseOrigin = new Vector2(0f, 0f);
                    // Base Type
                    BaseType = this.Data[counterLocal].Type;

                    // Check if one of the special Effect types
                    if (BaseType == 3)
                    {
                        BaseTexture = 2;
                        // Smoke
                        if (this.Data[counterLocal].Image == 0)
                        {
                            // Make Smoke white
                            TheColor = Color.White;
                            // Smoke steps through 16 frames, changing every two updates, and frees
                            // itself when CountUp passes 31. The frame order is reversed: at
                            // CountUp 0 the frame is 15, which is source cell (192,192).
                            RandomImage = this.Data[counterLocal].CountUp / 2;
                            if (RandomImage > 15)
                            {
                                RandomImage = 0;
                                this.Data[counterLocal].CountUp = 0;
                                this.Data[counterLocal].IsActive = false;
                            }
                            // Count down through the smoke images
                            RandomImage = 15 - RandomImage;
                            // Calculate XY values based on 4 images across. 64x64 each
                            SourceRect = new Rectangle((RandomImage & 3) * 64, (RandomImage / 4) * 64, 64, 64);
                            BaseWidth = 96;
                            BaseHeight = 96;
                        } // End of if image == 0
                        // Checking Explosions:
                        if (this.Data[counterLocal].Image != 0)
                        {
                            BaseImage = this.Data[counterLocal].Image;
                            // Explosion colour brightens with age
                            TheColor = new Color((byte)generator.Next(0, 255), (byte)generator.Next(0, 255), (byte)generator.Next(0, 255));
                            TheColor = new Color((byte)((this.Data[counterLocal].CountUp * 5) & 255), (byte)((this.Data[counterLocal].CountUp * 5) & 255), (byte)((this.Data[counterLocal].CountUp * 5) & 255));

                            // Calculate XY values based on 16 images across. 64x64 each
                            SourceRect = new Rectangle((BaseImage & 15) * 64, (BaseImage / 16) * 64, 64, 64);
                            // Choose specific Explosion image texture
                            BaseTexture = 0;
                            BaseWidth = 74;
                            BaseHeight = BaseWidth;

                        } // End of if image != 0
                    } // End of Type 3
                    else
                    {
                        // Normal non-smoke sprite
                        BaseImage = this.Data[counterLocal].Image;
                        TheColor = Color.White;
                        // Images outside 0 to 255 fall back to image 0, which keeps SourceRect
                        // inside the 16x16 grid.
                        if (BaseImage < 0)
                        {
                            BaseImage = 0;
                        }
                        if (BaseImage > 255)
                        {
                            BaseImage = 0; // selects null graphic which is a blank image
                        }

                        // Calculate XY values based on 16 images across. 64x64 each
                        SourceRect = new Rectangle((BaseImage & 15) * 64, (BaseImage / 16) * 64, 64, 64);
                        BaseWidth = 74;
                        BaseHeight = BaseWidth;

                        // Check if it's a lightweapon graphic, choose one long lump light image file
                        if (BaseImage == 100)
                        {
                            TheColor = new Color(255, 170, 175, 255);

                            // Use a special image for the light
                            BaseTexture = 7;
                            // BaseImage is set to 11 here, so the test for 101 below cannot also
                            // match this sprite.
                            BaseImage = 11;

                            // Calculate XY values based on 8 images across. 126x126 each
                            SourceRect = new Rectangle(2 + (BaseImage & 7) * 128, 2 + (BaseImage / 8) * 128, 126, 126);

                            BaseWidth = 170;
                            BaseHeight = BaseWidth;

                            // The sprite slowly spins backward, one radian every 100 updates.
                            // Image 101 below spins faster, one radian every 60 updates.
                            BaseRotation = -(this.Data[counterLocal].CountUp / 100f);
                        } // End of if (BaseImage==100)
                        if (BaseImage == 101)
                        {
                            TheColor = new Color(255, 100, 105, 255);

                            // Use a special image for the light
                            BaseTexture = 7;
                            BaseImage = 11;

                            // Calculate XY values based on 8 images across. 126x126 each
                            SourceRect = new Rectangle(2 + (BaseImage & 7) * 128, 2 + (BaseImage / 8) * 128, 126, 126);

                            BaseWidth = 100;
                            BaseHeight = BaseWidth;

                            BaseRotation = -(this.Data[counterLocal].CountUp / 60f);
                        } // End of if (BaseImage==101)


                        // Check if its a BACKDROP STAR or CLOUD
                        // NOTE: Need to be careful its only for backdrop mixed types (2)
                        //       Stars and clouds are of texture column 0, i.e. Textures[0]
                        if ((this.Data[counterLocal].Type == 2))
                        {
                            // Check for Stars
                            if (BaseImage == 0)
                            {
                                BaseTexture = 0;
                                TheColor = new Color(220, 230, 255, 255);
                                // Uses a single pixel of texture 0 stretched to 2x2 as the star
                                // dot.
                                SourceRect = new Rectangle(372, 291, 1, 1);

                                BaseWidth = 2;
                                BaseHeight = BaseWidth;

                            } // End of Base Image = 0
                            else
                            {
                                // Star cloud backdrops 1 + other images
                                // Image 0 is set to a tiny dot as it is sand backdrop
                                BaseTexture = 0;

                                BaseWidth = 48;
                                BaseHeight = BaseWidth;
                            }
                        } // End of if BaseType==2

                        // Check special effect sprites
                        if ((this.Data[counterLocal].Type == 4))
                        {
                            // Check special effect images
                            if (BaseImage == 0)
                            {
                                SourceRect = new Rectangle(768, 0, 256, 256);
                                BaseWidth = 160;
                                BaseHeight = BaseWidth;
                                BaseTexture = 3;
                                // The alpha falls as CountDown falls. The % 255 makes it wrap:
                                // CountDown 32 gives 256 % 255 = 1, which is nearly invisible.
                                TheColor = new Color((byte)255, (byte)255, (byte)255, (byte)((this.Data[counterLocal].CountDown * 8) % 255));
                            }
                            if (BaseImage == 1)
                            {
                                SourceRect = new Rectangle(0, 0, 256, 256);
                                // This effect grows by 4 pixels per update, starting at 100.
                                BaseWidth = 100 + (this.Data[counterLocal].CountUp * 4);
                                BaseHeight = BaseWidth;
                                BaseTexture = 3;
                                TheColor = new Color((byte)255, (byte)255, (byte)255, (byte)((this.Data[counterLocal].CountDown * 8) % 255));
                            }
                        }
                        // Type 1 images 1 to 4 turn red from their tenth update on.
                        if ((BaseType == 1) & (BaseImage > 0) & (BaseImage <= 4))
                        {
                            // Make redness glow on nukes
                            if (this.Data[counterLocal].CountUp >= 10)
                            {
                                TheColor = new Color((byte)255, (byte)0, (byte)0, (byte)200);
                            }
                        } // End of weapon sprite checks
                    } // End of if smoke Type=3


                    // Check not too low(some shifty control by other codes)
                    if (BaseTexture < 0)
                    {
                        BaseTexture = 0;
                    }
                    // Clamped to 0 to 9 so the texture index stays inside the MAX_TEXTURES array.
                    if (BaseTexture > 9)
                    {
                        BaseTexture = 9;
                    }

                    // Set source rectangle from specific image
                    // NOTE; Rectangle = x,y & width + height

                    // NOTE: Using source rectangle allows to automatically handle
                    //       the rotation so long the images are 64x64
                    // NOTE: 64x64 gives much better results. Does not string into TINY weapons shots 50x50
                    // Origin is set to center spot in any case
                    BaseOrigin = new Vector2(SourceRect.Width / 2f, SourceRect.Height / 2f);
                    // Coords mark the sprite center, because the origin is half the source size,
                    // which the draw scales to the drawn size.
                    DestinationRect = new Rectangle((int)(this.Data[counterLocal].Coords.X), (int)(this.Data[counterLocal].Coords.Y), BaseWidth, BaseHeight);

                    // Flip horizontal
                    SpriteEffects HorizontalFlip;
                    HorizontalFlip = SpriteEffects.None;
                    // Sprites moving or accelerating to the right are mirrored. Player slots 0 and
                    // 1 are never flipped.
                    if ((counterLocal >= 2) & (this.Data[counterLocal].Acceleration.X > 0 | this.Data[counterLocal].Velocity.X > 0))
                    {
                        HorizontalFlip = SpriteEffects.FlipHorizontally;
                    }
                    // Only textures 2, 3 and 7 are used directly, all others fall back to texture 0
                    if ((BaseTexture != 2) & (BaseTexture != 3) & (BaseTexture != 7))
                    {
                        BaseTexture = 0;

                    }




                    // Draw this object
                    // NOTE: Ammended game flips for example kill you sign to flip horizontall
                    spriteBatch.Draw(Textures[BaseTexture], DestinationRect, SourceRect, TheColor, BaseRotation, BaseOrigin, HorizontalFlip, 0f);
                } // End of individual sprite is active

            } // End of for loop

            // Close the spritebatch files
            spriteBatch.End();
        } // End of Draw Function
    } // End of Sprite Engine Class



    /// <summary>
    /// One pooled sprite slot. IsActive marks it as in use, and Add reuses inactive slots by
    /// calling Init, not by making new objects.
    /// </summary>
    class A_Sprite
    {
        public Boolean IsActive;
        public int Type;
        public int Image;
        public Vector2 Coords;
        public Vector2 Acceleration;
        public Vector2 Velocity;
        public float InertiaFactor;
        public int CountUp;
        public int CountDown;

        public A_Sprite()
        {
            // Inertia 0 would stop motion after a single frame, so Add must always pass a real
            // inertia factor.
            Init(false, 0, 0, new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), 0, 0, 0);
        }

        public void Init(Boolean set_IsActive, int set_Type, int set_Image, Vector2 set_Coords, Vector2 set_Acceleration, Vector2 set_Velocity, float set_InertiaFactor, int set_CountUp, int set_CountDown)
        {
            this.IsActive = set_IsActive;
            this.Type = set_Type;
            this.Image = set_Image;
            this.Coords = set_Coords;
            this.Acceleration = set_Acceleration;
            this.Velocity = set_Velocity;
            this.InertiaFactor = set_InertiaFactor;
            this.CountUp = set_CountUp;
            this.CountDown = set_CountDown;
        } // End of sprite Init

    } // End of Sprite* Class



} // End of Namespace
