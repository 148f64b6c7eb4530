/*
 * Tests whether two rotated rectangles overlap using the separating axis theorem. Both rectangles'
 * corners are projected onto each edge normal, and any axis on which the two projections do not
 * overlap proves the rectangles are apart.
 */
using System;
using System.Numerics;

namespace DALMELIO.Algorithm.Models
{
    public static class RotatedRectangleCollider
    {
        public static bool Intersects(RotatedRectangle rectA, RotatedRectangle rectB)
        {
            Vector2[] cornersA = rectA.GetCorners();
            Vector2[] cornersB = rectB.GetCorners();

            // Get the edges of the rectangles
            Vector2[] edges = new Vector2[]
            {
            cornersA[1] - cornersA[0],
            cornersA[3] - cornersA[0],
            cornersB[1] - cornersB[0],
            cornersB[3] - cornersB[0]
            };

            // Two adjacent edges per rectangle are enough because opposite edges are parallel and
            // give the same axis.
            foreach (var edge in edges)
            {
                Vector2 axis = Vector2.Normalize(new Vector2(-edge.Y, edge.X));

                ProjectRectangle(axis, cornersA, out float minA, out float maxA);
                ProjectRectangle(axis, cornersB, out float minB, out float maxB);

                // The strict comparisons make rectangles that only touch count as intersecting.
                // For example, 2-wide axis-aligned squares centered at x=0 and x=3 project to
                // [-1,1] and [2,4], and since 1 < 2 they are separated.
                if (maxA < minB || maxB < minA)
                    return false; // Found a separating axis, no collision
            }

            return true; // No separating axis found, collision detected
        }

        private static void ProjectRectangle(Vector2 axis, Vector2[] corners, out float min, out float max)
        {
            // Starting from the extreme float values lets the first corner set both bounds.
            min = float.MaxValue;
            max = float.MinValue;

            foreach (var corner in corners)
            {
                float projection = Vector2.Dot(corner, axis);
                if (projection < min)
                    min = projection;
                if (projection > max)
                    max = projection;
            }
        }
    }
}
