/*
 * Kinds of pickup item, with None (0) as the empty value.
 */
using Microsoft.Xna.Framework;

namespace ProjectX
{
    enum ItemType
    {
        None = 0,
        Health = 1,
        Grenade = 2,
        Time = 3,
        Key = 4,
        Stealth = 5
    }
}
