// Stand-ins for the XNA namespaces Microsoft.Xna.Framework.GamerServices and
// Microsoft.Xna.Framework.Storage, which MonoGame 3.8 no longer has. The game only imports them.
namespace Microsoft.Xna.Framework.GamerServices
{ }

namespace Microsoft.Xna.Framework.Storage
{ }
