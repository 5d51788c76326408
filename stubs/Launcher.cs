// Stand-in for the Android OS's part in starting the game: it creates the launcher activity
// (Activity1, marked MainLauncher) and calls its OnCreate, which runs the game until it exits.
namespace Android.App
{
    static class Launcher
    {
        static void Main()
        {
            new RetroWarfare.Activity1().PerformCreate(null);
        }
    }
}
