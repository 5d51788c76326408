/*
 * Plays one looping background song through the XNA MediaPlayer, loading it with the given
 * ContentManager. LoadMusic caches the song in a field. PlayMusic, Resume and the Off setter
 * decide whether to start that song, and only Play actually starts it. Play also records the
 * started song's Name in playing, which later calls compare so they don't restart the same track.
 * Either flag, off or disabled, blocks playback; setting Off also stops or restarts the music at
 * once.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;

namespace MiraBex
{
    public class AudioManager
    {
        private bool off;
        private bool disabled;
        private Song song;
        private ContentManager content;
        /// <summary>
        /// Name of the song last handed to MediaPlayer.Play; it stays null until the first Play.
        /// </summary>
        private string playing;
        /// <summary>
        /// Folder prefix put in front of every song name passed to content.Load.
        /// </summary>
        private string prefix = "Tracks\\";

        public AudioManager(string contentPath, ContentManager content)
        {
            // A null contentPath keeps the default prefix.
            if (contentPath != null)
                prefix = contentPath;

            this.content = content;
        }

        /// <summary>
        /// Setting Disabled only blocks later PlayMusic and Resume calls; unlike Off, it neither
        /// stops nor starts the current track.
        /// </summary>
        public bool Disabled
        {
            set { disabled = value; }
            get { return disabled; }
        }

        public bool Off
        {
            set
            {
                off = value;
                // Turning music back on passes isReset true, so PlayMusic skips its same-name
                // check and starts the cached song from the beginning, unless the player is
                // paused.
                if (value)
                    StopMusic();
                else
                    PlayMusic(true);
            }
            get { return off; }
        }

        // Load the chosen Song from music directory.
        public void LoadAndPlay(string name)
        {
            LoadMusic(name);
            // With isReset false, a song that is already playing under the same Name keeps running
            // instead of restarting.
            PlayMusic(false);
        }

        public void LoadMusic(string name)
        {
            song = LoadSongInMemory(name);
        }

        /// <summary>
        /// Loads only when nothing is cached or the cached song's Name differs from name. The old
        /// song stays with the ContentManager, which hands it out again when it is asked for.
        /// </summary>
        public Song LoadSongInMemory(string name)
        {
            if (song == null)
            {
                song = content.Load<Song>(prefix + name);
            }
            else if (song.Name != name)
            {
                song = content.Load<Song>(prefix + name);
            }

            return this.song;
        }

        // Stop current Song.
        public void StopMusic()
        {
            try
            {
                // Any exception from Stop is swallowed, so Play and the Off setter carry on
                // regardless.
                MediaPlayer.Stop();
            }
            catch { }
        }

        public void Pause()
        {
            // The player is paused only while it is actually playing.
            if (MediaPlayer.State == MediaState.Playing)
                MediaPlayer.Pause();
        }

        public void Resume()
        {
            // If the cached song is the one last started, the player continues it; if a different
            // song was loaded since, Play starts that one from the beginning.
            if (MediaPlayer.State != MediaState.Playing &&
                song != null && !disabled && !off)
            {
                if (song.Name == playing)
                    MediaPlayer.Resume();
                else
                    Play();
            }
        }

        public bool IsPaused()
        {
            return MediaPlayer.State == MediaState.Paused;
        }

        // Play loaded song (should first call LoadMusic).
        public void PlayMusic(bool isReset)
        {
            try
            {
                // A paused player blocks this path, so a paused track comes back only through
                // Resume; exceptions during the check or Play are ignored.
                if (song != null && !disabled &&
                    !off && MediaPlayer.State != MediaState.Paused)
                {
                    if (!isReset)
                    {
                        // For example, calling LoadAndPlay("A") twice while A plays does nothing
                        // the second time.
                        if (playing != null && song.Name == playing)
                            return;
                    }
                    Play();
                }
            }
            catch
            {
            }
        }

        // WARNING: ONLY call AFTER checking all game/user conditions.
        private void Play()
        {
            // The previous song is stopped first, then the new one is set to loop, and playing is
            // updated last so later calls compare against the song that actually started.
            StopMusic();
            MediaPlayer.Play(song);
            MediaPlayer.IsRepeating = true;
            playing = song.Name;
        }
    }
}
