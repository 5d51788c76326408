/*
 * Circle used for collision tests against axis-aligned rectangles.
 */
using Microsoft.Xna.Framework;

namespace ProjectX
{
    public struct Circle
    {
        public Vector2 Center;
        public float Radius;

        public Circle(Vector2 position, float radius)
        {
            Center = position;
            Radius = radius;
        }

        public bool Intersects(Rectangle rectangle)
        {
            // Clamping gives the point of the rectangle closest to Center. For example, center
            // (10,5) against x 0..4 gives (4,5), at distance 6. The strict test below means just
            // touching doesn't count.
            var v = new Vector2(MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right), MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom));

            var direction = (Center - v);
            var distanceSquared = direction.LengthSquared();

            return (distanceSquared < Radius * Radius);
        }
    }
}
