/*
 * Loads a fixed catalogue of game assets through a ContentManager one item per call, so a loading
 * screen can spread the work over many frames and report progress. The constructor resets the
 * static lookups, fills one path list per asset kind and sums their lengths into Max. Each
 * LoadNext call takes the head of the first non-empty list, in the order textures, songs, sound
 * effects, fonts, then stores the loaded asset under its path and drops that path. Other screens
 * read assets from the static dictionaries by the same path strings, so those lookups hold only
 * what has loaded so far, and they are replaced whenever a new instance is built.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Media;

namespace MiraBex

    {
    public class MemoryContent
    {
        /// <summary>
        /// Pending asset paths, one list per asset kind; LoadNext consumes each list from the
        /// front, so the order in which entries are added is the load order.
        /// </summary>
        private List<string> fontlist = new List<string>();
        private List<string> textureList = new List<string>();
        private List<string> songList = new List<string>();
        private List<string> soundEffectsList = new List<string>();
        private List<string> itemsadded = new List<string>();
         public static Dictionary<string, SpriteFont> Fonts
        {
            get { return fonts; }
        }
        public static Dictionary<string, Texture2D> Textures
        {
            get { return textures; }
        }
        public static Dictionary<string, Song> Songs
        {
            get { return songs; }
        }
        /// <summary>
        /// Unlike the other three lookups, this one also has a setter, so outside code can replace
        /// the whole sound effect dictionary.
        /// </summary>
        public static Dictionary<string, SoundEffect> SoundEffects
        {
            get { return soundEffects; }
            set { soundEffects = value; }
        }

         /// <summary>
         /// These start null and are only assigned in the constructor, so reading Fonts, Textures,
         /// Songs or SoundEffects before any MemoryContent is built yields null.
         /// </summary>
         private static Dictionary<string, SpriteFont> fonts;
         private static Dictionary<string, Texture2D> textures;
         private static Dictionary<string, Song> songs;
         private static Dictionary<string, SoundEffect> soundEffects;
        /// <summary>
        /// loaded counts the assets stored so far and max is the total queued by the constructor;
        /// loadCompleted turns true on the first LoadNext call after loaded reaches max, not on the
        /// call that loads the last asset.
        /// </summary>
        private bool loadCompleted = false;
        private int loaded = 0;
        private int max = 0;
        private ContentManager content;

        public bool LoadCompleted { get { return loadCompleted; } }
        public int Loaded { get { return loaded; } }
        public int Max { get { return max; } }

        public MemoryContent(ContentManager content)
        {

            this.content = content;

            // The fields are static and shared, so creating new dictionaries here discards
            // everything a previous instance loaded.
            textures = new Dictionary<string, Texture2D>();
            songs = new Dictionary<string, Song>();
            soundEffects = new Dictionary<string, SoundEffect>();
            fonts = new Dictionary<string, SpriteFont>();

            // The builders queue 82 textures, no songs, 7 sound effects and 4 fonts, so Max ends
            // at 93.
            max += BuildTextureList();
            max += BuildSongList();
            max += BuildSFXList();
            max += BuildFontList();
        }

        /// <summary>
        /// Returns the number of assets loaded before this call, because of the post-increment.
        /// With Max 93, the first call loads the first texture and returns 0, the 93rd loads the
        /// last font and returns 92, and the 94th sets LoadCompleted and returns 0. After that,
        /// every call finds all lists empty and also returns 0.
        /// </summary>
        public int LoadNext()
        {


            if (loaded >= max && !loadCompleted)
            {
                loadCompleted = true;
                return 0;
            }

            if (textureList.Count > 0)
            {
                // A null head entry makes the call return the current count without loading or
                // removing anything.
                if (textureList[0] == null) return loaded;
                // The path string is also the dictionary key, so lookups elsewhere must use
                // exactly this path. If Load throws, the path stays queued and loaded is
                // unchanged, because the removal and the increment come afterwards.
                textures.Add(textureList[0], content.Load<Texture2D>(textureList[0]));



                // Remove drops the first element equal to the head value, which is index 0, so
                // this matches RemoveAt(0) in the other branches.
                textureList.Remove(textureList[0]);
                return loaded++;
            }
            
            

            // BuildSongList queues nothing, so this branch is skipped and Songs stays empty.
            if (songList.Count > 0)
            {
                if (songList[0] == null) return loaded;
                songs.Add(songList[0], content.Load<Song>(songList[0]));
                songList.RemoveAt(0);
                return loaded++;
            }

            if (soundEffectsList.Count > 0)
            {
                if (soundEffectsList[0] == null) return loaded;
                soundEffects.Add(soundEffectsList[0], content.Load<SoundEffect>(soundEffectsList[0]));
                soundEffectsList.RemoveAt(0);
                return loaded++;
            }

             
            // Fonts come last, so they appear in Fonts only after every texture and sound effect
            // has loaded.
            if (fontlist.Count > 0)
            {
                if (fontlist[0] == null) return loaded;
                fonts.Add(fontlist[0], content.Load<SpriteFont>(fontlist[0]));
                fontlist.RemoveAt(0);
                return loaded++;
            }

            




            // Reached only when every list is empty, which means loading has already completed.
            return 0;
        }

        /// <summary>
        /// Paths are relative to the ContentManager root and use backslash separators, with "blank"
        /// at the root. Each path must be unique, because Dictionary.Add in LoadNext throws on a
        /// repeated key.
        /// </summary>
        private int BuildTextureList()
        {
            int count = 0;
            textureList.Add("Textures\\AI\\A_1");
            textureList.Add("Textures\\AI\\A_2");
            textureList.Add("Textures\\AI\\B_1");
            textureList.Add("Textures\\AI\\B_2");
            textureList.Add("Textures\\AI\\C_1");
            textureList.Add("Textures\\AI\\C_2");
            textureList.Add("Textures\\AI\\D_1");
            textureList.Add("Textures\\AI\\D_2");
            textureList.Add("Textures\\AI\\E_1");
            textureList.Add("Textures\\AI\\F_1");

            textureList.Add("Textures\\HUD\\A_1");

            textureList.Add("Textures\\Items\\A_1");
            textureList.Add("Textures\\Items\\A_2");
            textureList.Add("Textures\\Items\\A_3");
            textureList.Add("Textures\\Items\\A_4");
            textureList.Add("Textures\\Items\\A_5");
            
            textureList.Add("Textures\\MISC\\A_1");
            textureList.Add("Textures\\MISC\\A_2");
            textureList.Add("Textures\\MISC\\A_3");
            textureList.Add("Textures\\MISC\\A_4");
            textureList.Add("Textures\\MISC\\A_6");
            textureList.Add("Textures\\MISC\\A_8");
            textureList.Add("Textures\\MISC\\A_9");
            textureList.Add("Textures\\MISC\\A_10");
            textureList.Add("Textures\\MISC\\A_11");
            textureList.Add("Textures\\MISC\\A_12");

            textureList.Add("Textures\\Player\\A_1");
            textureList.Add("Textures\\Player\\A_2");
            textureList.Add("Textures\\Player\\A_3");

            textureList.Add("Textures\\backdrop");
            textureList.Add("Textures\\backdropB");

            textureList.Add("Textures\\Interface\\A_1");
            textureList.Add("Textures\\Interface\\A_2");
            textureList.Add("Textures\\Interface\\A_3");
            textureList.Add("Textures\\Interface\\A_4");
            textureList.Add("Textures\\Interface\\A_5");
            textureList.Add("Textures\\Interface\\A_6");

            textureList.Add("Textures\\Interface\\A_A");
            textureList.Add("Textures\\Interface\\B_1");
            textureList.Add("Textures\\Interface\\B_2");
            textureList.Add("Textures\\Interface\\C_1");
            textureList.Add("Textures\\Interface\\C_2");
            textureList.Add("Textures\\Interface\\D_1");
            textureList.Add("Textures\\Interface\\D_2");
            textureList.Add("Textures\\Interface\\D_3");
            textureList.Add("Textures\\Interface\\D_4");
            textureList.Add("Textures\\Interface\\D_5");
            textureList.Add("Textures\\Interface\\E_1");
            textureList.Add("Textures\\Interface\\E_2");
            textureList.Add("Textures\\Interface\\H_1");
            textureList.Add("Textures\\Interface\\I_1");
            textureList.Add("Textures\\Interface\\I_2");

          

            textureList.Add("blank");

            textureList.Add("Textures\\Menu\\A_3");
            textureList.Add("Textures\\Menu\\A_4");
            textureList.Add("Textures\\Menu\\A_5");
            textureList.Add("Textures\\Menu\\A_6");
            textureList.Add("Textures\\Menu\\A_7");
            textureList.Add("Textures\\Menu\\A_8");
            textureList.Add("Textures\\Menu\\A_9");
            textureList.Add("Textures\\Menu\\A_10");

            textureList.Add("Levels\\img\\Level_1");
            textureList.Add("Levels\\img\\Level_2");
            textureList.Add("Levels\\img\\Level_3");
            textureList.Add("Levels\\img\\Level_4");
            textureList.Add("Levels\\img\\Level_5");
            textureList.Add("Levels\\img\\Level_6");
            textureList.Add("Levels\\img\\Level_7");
            textureList.Add("Levels\\img\\Level_8");
            textureList.Add("Levels\\img\\Level_9");
            textureList.Add("Levels\\img\\Level_10");
            textureList.Add("Levels\\img\\Level_11");
            textureList.Add("Levels\\img\\Level_12");
            textureList.Add("Levels\\img\\Level_13");
            textureList.Add("Levels\\img\\Level_14");
            textureList.Add("Levels\\img\\Level_15");
            textureList.Add("Levels\\img\\Level_16");
            textureList.Add("Levels\\img\\Level_17");
            textureList.Add("Levels\\img\\Level_X");

            textureList.Add("Textures\\Achievements\\A_1");
            textureList.Add("Textures\\Achievements\\A_2");
            textureList.Add("Textures\\Achievements\\A_3");
            // The guard does not change the result: count always ends equal to the list length, 82
            // here.
            if (textureList.Count > 0) count = textureList.Count;
            return count;
        }

        /// <summary>
        /// Queues no songs and returns 0, so songs add nothing to Max.
        /// </summary>
        private int BuildSongList()
        {
            int count = 0;
            return count;
        }
        /// <summary>
        /// Queues seven sound effects; PurchaseScreen plays the SFX\\Beep entry by this exact key.
        /// </summary>
        private int BuildSFXList()
        {
            int count = 0;
            soundEffectsList.Add("SFX\\Die");
            soundEffectsList.Add("SFX\\Explosion");
            soundEffectsList.Add("SFX\\Gun");
            soundEffectsList.Add("SFX\\Item");
            soundEffectsList.Add("SFX\\Jump");
            soundEffectsList.Add("SFX\\Stealth");
            soundEffectsList.Add("SFX\\Beep");
            
            //returns count
            if (soundEffectsList.Count > 0) count = soundEffectsList.Count;
            return count;
        }
        /// <summary>
        /// Queues four fonts; the count is returned the same way as in the other builders.
        /// </summary>
        private int BuildFontList()
        {
            int count = 0;
            fontlist.Add("Fonts\\Hud");
            fontlist.Add("Fonts\\Menu");
            fontlist.Add("Fonts\\text");
            fontlist.Add("Fonts\\tut");
            //returns count
            if (fontlist.Count > 0) count = fontlist.Count;
            return count;
        }
    }
    }
