using System;
using System.IO;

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
    /// Holds the high score table and the level script lines, and reads and writes level files.
    /// </summary>
    class LoadSaveData
    {
        // Max level lines read from the disk
        public const int MAX_LEVEL_LIST = 20000;
        public const int MAX_HIGHSCORE_LIST = 15;
        public String[] HighScore_Names = new String[MAX_HIGHSCORE_LIST];
        public int[] HighScore_Scores = new int[MAX_HIGHSCORE_LIST];
        /// <summary>
        /// Fixed at 20000 lines; a level file longer than that is cut off at load time.
        /// </summary>
        public String[] Level_Data = new String[MAX_LEVEL_LIST];


        // Function to clear level Array
        public void Clear_LevelData()
        {
            // Blanks every line, then writes a short script of [10] twice and [END] twice, so an
            // empty level still ends.
            for (int counter = 0; counter < MAX_LEVEL_LIST; counter++)
            {
                Level_Data[counter] = "";
            }
            Level_Data[0] = "[10]";
            Level_Data[1] = "[10]";
            Level_Data[2] = "[END]";
            Level_Data[3] = "[END]";
        } // End of Clear_LevelData

        // Function to load in level read data
        public Boolean Load_Level(String LevelName)
        {
            // NOTE LevelName is the filename eg. 'level-test1'
            try
            {
                String fullfilename ;
                // This is where you place the level source after completing it.
                fullfilename = Path.Combine("Content", "LevelData", LevelName + ".txt");

                // The path is relative to the working directory, so the game must start from the
                // folder that holds Content.
                using (StreamReader sr = new StreamReader(fullfilename))
                {
                    String LastLine;
                    int count = 0;
                    Boolean QuitOut;
                    QuitOut = false;

                    // Stops at end of file or at MAX_LEVEL_LIST lines. Lines past the end of a
                    // shorter file are not cleared here, so call Clear_LevelData first to avoid
                    // leftover lines from a previous level.
                    while ((count < MAX_LEVEL_LIST) && (QuitOut == false))
                    {
                        // read in line
                        LastLine = sr.ReadLine();
                        if (LastLine != null)
                        {
                            Level_Data[count] = LastLine;
                            count++;
                        }
                        else
                        {
                            QuitOut = true;
                        }
                    }
                    sr.Close();
                }

            }
            catch (Exception e)
            {
                // Any failure, such as a missing file, returns false and keeps whatever lines were
                // read before it.
                return false; // error
            }
            return true; // read level ok


        } // End of Load_Level

        // Functions to read and write High score data
        public void Clear_HighScoreTable()
        {
            for (int counter = 0; counter < MAX_HIGHSCORE_LIST; counter++)
            {
                HighScore_Names[counter] = ". . . . .";
                HighScore_Scores[counter] = 0;
            }
        } // End of Clear_HighScoreTable

        public void Load_HighScore()
        {
            // A name line then a score line for each entry; a missing or unreadable file leaves
            // the table as it was
            try
            {
                String[] Names = new String[MAX_HIGHSCORE_LIST];
                int[] Scores = new int[MAX_HIGHSCORE_LIST];
                using (StreamReader sr = new StreamReader("highscores.txt"))
                {
                    for (int counter = 0; counter < MAX_HIGHSCORE_LIST; counter++)
                    {
                        Names[counter] = sr.ReadLine();
                        Scores[counter] = int.Parse(sr.ReadLine());
                    }
                }
                Names.CopyTo(HighScore_Names, 0);
                Scores.CopyTo(HighScore_Scores, 0);
            }
            catch (Exception e)
            {
            }
        } // End of Load_HighScore

        public void Save_HighScore()
        {
            try
            {
                using (StreamWriter sw = new StreamWriter("highscores.txt"))
                {
                    for (int counter = 0; counter < MAX_HIGHSCORE_LIST; counter++)
                    {
                        sw.WriteLine(HighScore_Names[counter]);
                        sw.WriteLine(HighScore_Scores[counter]);
                    }
                }
            }
            catch (Exception e)
            {
            }
        } // End of Save_HighScore

        // Functions to read and write Level data
        public Boolean Save_LevelData( String LevelName)
        {
            try
            {
                String fullfilename;
                // This is where you place the level source after completing it.
                fullfilename = Path.Combine("Content", "LevelData", LevelName + ".txt");

                using (StreamWriter sw = new StreamWriter(fullfilename))
                {
                    int count;
                    count = 0;
                    // Always writes all 20000 lines, blank ones included, so a saved file is
                    // always MAX_LEVEL_LIST lines long.
                    while (count < MAX_LEVEL_LIST)
                    {
                        // save line to disk
                        sw.WriteLine(Level_Data[count]);
                        count++;
                    }
                    sw.Close();
                }

            }
            catch (Exception e)
            {
                // Any failure, such as a missing folder, returns false and leaves the script as it was.
                return false; // error
            }
            return true; // saved level ok
        } // End of Save_LevelData

    }
} // End of namespace
