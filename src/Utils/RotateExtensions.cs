/*
 * Helpers for the four-step RotateDirection: one combines two rotations and one maps a direction
 * to a Z-axis Euler angle.
 */
using System;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Utils
{
    public static class RotateExtensions
    {
        public static RotateDirection AddRotateDirection(this RotateDirection current, RotateDirection rotateDirection)
        {
            int cur = (int)current;
            int add = (int)rotateDirection;
            // The sum wraps modulo 4, so 3 + 2 = 5 becomes 1; a negative sum would give a negative
            // remainder.
            return (RotateDirection)(((cur + add) % 4));
        }
        
        public static Vector3 GetRotateDirectionVector(this RotateDirection rotateDirection)
        {
            switch (rotateDirection)
            {
                case RotateDirection.None: return new Vector3(0, 0, 0);
                // Right is a clockwise turn, which is negative about Z because Unity counts
                // counter-clockwise as positive.
                case RotateDirection.Right: return new Vector3(0, 0, -90f);
                case RotateDirection.TopDown: return new Vector3(0, 0, 180f);
                case RotateDirection.Left: return new Vector3(0, 0, 90f);
                default:
                    throw new ArgumentOutOfRangeException(nameof(rotateDirection), rotateDirection, null);
            }
        }
    }
}
