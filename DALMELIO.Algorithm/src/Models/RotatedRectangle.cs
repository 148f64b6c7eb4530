/*
 * Describes a rectangle by its center, size and rotation, and computes the four corners that the
 * collision test uses.
 */
using System;
using System.Numerics;

namespace DALMELIO.Algorithm.Models
{
    public struct RotatedRectangle
    {
        public Vector2 Center;
        public float Width;
        public float Height;
        public float Angle;

        /// <summary>
        /// The inputs are narrowed from double to float, so very large or very precise values lose
        /// precision.
        /// </summary>
        public RotatedRectangle(double centerX,double centerY,double width, double height, double angle)
        {
            this.Center=new Vector2((float)centerX, (float)centerY);
            Width = (float)width;
            Height = (float)height;
            Angle = (float)angle;
        }
        public Vector2[] GetCorners()
        {
            Vector2[] corners = new Vector2[4];
            Vector2 halfSize = new Vector2(Width / 2, Height / 2);
            // Angle goes straight into Math.Sin and Math.Cos, so it is in radians.
            float sinTheta = (float)Math.Sin(Angle);
            float cosTheta = (float)Math.Cos(Angle);
            Vector2 right = new Vector2(cosTheta, sinTheta);
            Vector2 up = new Vector2(-sinTheta, cosTheta);

            // Corners run in order, starting from (+w/2, +h/2) in the rectangle's own frame. For
            // example, center (0,0), width 4, height 2 and angle 0 give (2,1), (-2,1), (-2,-1),
            // (2,-1).
            corners[0] = Center + right * halfSize.X + up * halfSize.Y;
            corners[1] = Center - right * halfSize.X + up * halfSize.Y;
            corners[2] = Center - right * halfSize.X - up * halfSize.Y;
            corners[3] = Center + right * halfSize.X - up * halfSize.Y;
           

            return corners;
        }
    }
}
