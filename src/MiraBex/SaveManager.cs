/*
 * Holds the player's level, kill count and three achievement flags, and stores them in "save.dat"
 * in isolated storage through DataContractSerializer. Load reads the file. When the file is empty
 * or can't be deserialized, Load builds a new record at level 1 and writes it at once. Save
 * overwrites the whole file with the current values.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;

namespace MiraBex
{
    [DataContract]
    public class SaveManager
    {
        [DataMember]
        public int CurrentLevel { get; set; }
        [DataMember]
        public int Killed { get; set; }
        [DataMember]
        public bool TheKiller { get; set; }
        [DataMember]
        public bool Untouchable { get; set; }
        [DataMember]
        public bool SpeedofLight { get; set; }
        [DataMember]
        public float Version { get; set; }

        public bool SaveContainsData()
        {
            // True once the player is past level 1 or holds any of the three flags; Killed and
            // Version alone don't count.
            return CurrentLevel > 1 || SpeedofLight || Untouchable || TheKiller;
        }

        public static SaveManager Load()
        {
            SaveManager saveManager = null;
            using (var savegameStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // OpenOrCreate makes a first run find an empty file rather than fail, and length
                // zero then means no save exists.
                using (var savegameFile = new IsolatedStorageFileStream(
                    "save.dat", FileMode.OpenOrCreate, savegameStorage))
                {
                    if (savegameFile.Length > 0)
                    {
                        var serializer = new DataContractSerializer(typeof(SaveManager));
                        try
                        {
                            // A non-SaveManager result becomes null through as, and a
                            // SerializationException also leaves null; both lead to the defaults
                            // below. Other exception types are not caught here.
                            saveManager = serializer.ReadObject(savegameFile) as SaveManager;
                        }
                        catch (SerializationException) { }
                    }
                }
            }

            if (saveManager == null)
            {
                // The defaults are written back right away, so the next Load finds a readable
                // file, replacing any unreadable one.
                saveManager = new SaveManager();
                saveManager.CurrentLevel = 1;
                saveManager.Version = 1.30f;
                saveManager.Save();
            }
            return saveManager;
        }

        public void Save()
        {
            using (var savegameStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var savegameFile = new IsolatedStorageFileStream(
                    "save.dat", FileMode.Create, savegameStorage))
                {
                    var serializer = new DataContractSerializer(typeof(SaveManager));
                    serializer.WriteObject(savegameFile, this);
                }
            }
        }
    }
}
