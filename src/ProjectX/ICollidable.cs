using System;
using Microsoft.Xna.Framework;

namespace ProjectX
{
    /// <summary>
    /// Collided passes only the other party. Hit also passes the damage taken.
    /// </summary>
    interface ICollidable
    {
        /// <summary>
        /// Called when the Object was hit by something else.
        /// </summary>
        void Collided(ICollidable target);


        /// <summary>
        /// Called when the Object was hit by (af last) Bullet.
        /// </summary>
        /// <param name="target">Item that the object collided with</param>
        /// <param name="damage">Damage that the object took</param>
        void Hit(ICollidable target, int damage);


        /// <summary>
        /// Implementers provide both a rectangle and a circle bound. Shape tells Square from Round.
        /// </summary>
        EntityShape Shape { get; }
        Rectangle BoundingRectangle { get; }
        Circle BoundingCircle { get; }
    }
}
