/*
 * Shared enumerations for entity kinds, enemy and bullet variants, menus and level states.
 */
namespace ProjectX
{
    enum EntityShape
    {
        Square,
        Round
    }

    public enum EntityType
    {
        /// <summary>
        /// Explicit numbers fix each type's integer value, so adding a name elsewhere doesn't shift
        /// the existing ones.
        /// </summary>
        BaseEntity = 0,
        BaseMovingEntity = 1,
        Player = 2,
        Enemy = 3,
        Gem = 4,
        Apple = 5,
        Granade = 6,
        Bullet = 7,
        Item = 8,
        Weapon = 9,
        MoveableTile = 10,
        Mine = 11,
        Explosion = 12,
        Text = 13,
        NinjaStar = 14
    }

    enum FaceDirection
    {
        /// <summary>
        /// Casting to int gives -1 or +1, a sign that a horizontal amount can be multiplied by.
        /// </summary>
        Left = -1,
        Right = 1,
    }

    enum EnemyType
    {
        Normal = 1,
        Commando = 2,
        Swat = 3
    }

    enum BulletType
    {
        Normal = 1,
        Sniper = 2
    }

    enum HoverStyle
    {
        Small,
        FallingGras,
        FallingStone,
        FallingSnow
    }

    enum InGameMenuStyle
    {
        Pause,
        Gameover,
        Finish
    }

    enum LevelState
    {
        Playing,
        Finished,
        GameOver,
        Pause
    }

    enum LevelType
    {
        Standard = 1,
        FindKey = 2
    }
}
