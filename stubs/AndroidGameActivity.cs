// Stand-in for MonoGame's Android activity, Microsoft.Xna.Framework.AndroidGameActivity, which the
// desktop flavour of MonoGame does not have. It is a plain Activity here.
namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Android.App.Activity
    { }
}
