/*
 * Collects static helpers for vectors, timers, random directions and text layout. The normalizing
 * helpers leave a zero vector as zero instead of dividing by zero length. Random directions start
 * from (0,-1), the direction that Vector2ToRadians treats as angle 0. The random helpers use
 * Game1.RandomNumber.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_Rumble_2
{
    public static class MIRIZOUtility
    {
        //==============
        //>METHODS
        //==============
        
        //=======================
        //>VECTOR MANIPULATIONS
        //=======================

        public static float Vector2ToRadians(Vector2 input)
        {
            // The angle is measured from (0,-1) toward +X: (0,-1) gives Atan2(0,1) = 0, and (1,0)
            // gives Atan2(1,0) = π/2.
            return (float)Math.Atan2(input.X, -input.Y);
        }

        public static Vector2 SafeNormalizeVector2(Vector2 vector2)
        {
            Vector2 normalizedVector2 = vector2;
            // A zero vector is returned unchanged rather than normalized.
            if (normalizedVector2 != Vector2.Zero)
                normalizedVector2.Normalize();

            return normalizedVector2;
        }

        public static Vector3 SafeNormalizeVector3(Vector3 vector3)
        {
            Vector3 normVector3 = vector3;
            if (normVector3 != Vector3.Zero)
                normVector3.Normalize();

            return normVector3;
        }

        /// <summary>
        /// Adds elapsed milliseconds and reports whether the limit was reached. Example: timer 90,
        /// limit 100, elapsed 16 makes 106, so it returns true and, with reset, sets the timer to
        /// 0, dropping the 6 ms overshoot. Without reset it holds at 100, and every later call
        /// returns true.
        /// </summary>
        public static bool IncrementTimer(ref int timer, int limit, int elapsedTimeMilliseconds, bool reset)
        {
            timer += elapsedTimeMilliseconds;

            if (!(timer < limit))
            {
                if (reset)
                    timer = 0;
                else
                    timer = limit;
                return true;
            }

            return false;
        }

        public static Vector2 GetRandomVector2()
        {
            return GetRandomVector2(0, 360);
        }

        public static Vector2 GetRandomVector2(int minDegrees, int maxDegrees)
        {
            //Handles MaxX less than MinX (Transform ccw) and "equal to" bypass of the rng
            if (!(minDegrees < maxDegrees))
                return Vector2.Zero;

            Vector2 randomVector = Vector2.Zero;

            // Random.Next excludes its upper bound, so the default 0..360 yields whole degrees
            // 0..359, each rotating (0,-1) about Z.
            randomVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(
                Game1.RandomNumber.Next(minDegrees, maxDegrees))));

            // The rotated unit vector is already unit length; this only tidies rounding error.
            randomVector.Normalize();

            return randomVector;
        }
        

        //======================
        //>DRAWING MANIPULATIONS
        //======================

        public static void DrawStringCentered(SpriteBatch spriteBatch, SpriteFont drawFont,
            string text, Vector2 textPosition, Color color)
        {
            // Half the measured size, so the text's centre lands on textPosition; the int casts
            // snap to whole pixels.
            Vector2 length = drawFont.MeasureString(text) * .5f;
            textPosition.X = (int)(textPosition.X - length.X);
            textPosition.Y = (int)(textPosition.Y - length.Y);
            spriteBatch.DrawString(drawFont, text, textPosition, color);
        }

        public static void DrawStringAlignedRight(SpriteBatch spriteBatch, SpriteFont drawFont,
            string text, Vector2 textPosition, Color color)
        {
            Vector2 length = drawFont.MeasureString(text);
            textPosition.X = (int)(textPosition.X - length.X);
            // The full height is subtracted as well, so textPosition becomes the text's
            // bottom-right corner.
            textPosition.Y = (int)(textPosition.Y - length.Y);
            spriteBatch.DrawString(drawFont, text, textPosition, color);
        }

        public static Vector2 VectorFacingTarget(Vector2 currentVector, Vector2 targetVector)
        {
            // Not normalized, so its length is the distance between the two points.
            return targetVector- currentVector;
        }

        public static Vector2 NormalizedVector2FacingTarget(Vector2 currentVector, Vector2 targetVector)
        {
            return SafeNormalizeVector2(targetVector- currentVector);
        }

        public static Vector2 NormalizedVector2FacingTarget(Vector2 currentVector, Vector2 targetVector,
            int varMinDeg, int varMaxDeg)
        {
            // If max is below min, there is no variation. Equal bounds still rotate:
            // Random.Next(a, a) returns a, so the turn is exactly a degrees.
            if (varMaxDeg < varMinDeg)
                return NormalizedVector2FacingTarget(currentVector, targetVector);

            // The offset is rotated by a whole-degree angle from min up to but not including max,
            // then normalized.
            return SafeNormalizeVector2(Vector2.Transform(targetVector - currentVector,
                Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(varMinDeg, varMaxDeg)))));
        }
    }
}
