using System;
using System.Collections;
using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// Shared constants and board helpers. Board y grows upward, so Side.Top is y+1.
    /// </summary>
    public static class Utils
    {
        public static readonly Vector2 v2Zero = new Vector2();
        public static readonly Vector2 v2Right = new Vector2(1f, 0f);
        public static readonly Vector2 v2Up = new Vector2(0f, 1f);

        public static readonly Vector3 v3Zero = new Vector3(0f, 0f, 0f);
        public static readonly Vector3 v3One = new Vector3(1f, 1f, 1f);
        public static readonly Vector3 v3Depth = new Vector3(0f, 0f, 1f);

        public static readonly Quaternion defaultRotation = Quaternion.identity;

        // Transparent white, so a fade from it to cWhite changes only the alpha.
        public static readonly Color cClear = new Color(1f, 1f, 1f, 0f);
        public static readonly Color cWhite = new Color(1f, 1f, 1f, 1f);

        public static readonly Side[] allSides = new Side[]
        {
            Side.Top, Side.Bottom, Side.Left, Side.Right,
            Side.LeftTop, Side.LeftBottom, Side.RightTop, Side.RightBottom
        };

        public static readonly Side[] straightSides = new Side[]
        {
            Side.Top, Side.Bottom, Side.Left, Side.Right
        };

        public static int SideOffsetX(Side side)
        {
            switch (side)
            {
                case Side.Left:
                case Side.LeftTop:
                case Side.LeftBottom:
                    return -1;
                case Side.Right:
                case Side.RightTop:
                case Side.RightBottom:
                    return 1;
            }
            return 0;
        }

        public static int SideOffsetY(Side side)
        {
            switch (side)
            {
                case Side.Top:
                case Side.LeftTop:
                case Side.RightTop:
                    return 1;
                case Side.Bottom:
                case Side.LeftBottom:
                case Side.RightBottom:
                    return -1;
            }
            return 0;
        }

        public static Side MirrorSide(Side side)
        {
            switch (side)
            {
                case Side.Top: return Side.Bottom;
                case Side.Bottom: return Side.Top;
                case Side.Left: return Side.Right;
                case Side.Right: return Side.Left;
                case Side.LeftTop: return Side.RightBottom;
                case Side.LeftBottom: return Side.RightTop;
                case Side.RightTop: return Side.LeftBottom;
                case Side.RightBottom: return Side.LeftTop;
            }
            return Side.Null;
        }

        /// <summary>
        /// Side of a one-cell step (straight or diagonal); any other offset, (0,0) included,
        /// gives Null. A belt relies on Null to tell a path end from a neighbour.
        /// </summary>
        public static Side DirectionByVector(int x, int y)
        {
            foreach (Side side in allSides)
            {
                if (SideOffsetX(side) == x && SideOffsetY(side) == y)
                    return side;
            }
            return Side.Null;
        }

        public static bool IsTheSameCell(BoardPosition a, BoardPosition b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool IsAdjoiningCellOnStraight(BoardPosition a, BoardPosition b)
        {
            return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y) == 1;
        }

        /// <summary>
        /// True for the eight surrounding cells; the cell itself is not adjoining.
        /// </summary>
        public static bool IsAdjoiningCellOnAllAround(BoardPosition a, BoardPosition b)
        {
            return Math.Max(Math.Abs(a.x - b.x), Math.Abs(a.y - b.y)) == 1;
        }

        public static bool IsAvailableBoardPos(BoardPosition pos)
        {
            return pos.x >= 0 && pos.x < Board.width && pos.y >= 0 && pos.y < Board.height;
        }

        public static bool IsColorChip(BoardIngredient type)
        {
            return type >= BoardIngredient.RedChip && type <= BoardIngredient.PurpleChip;
        }

        /// <summary>
        /// Level text counts rows from the top and the board from the bottom: row 0 is y 8.
        /// </summary>
        public static int ChangeCoordinateSystem(int y)
        {
            return Board.height - 1 - y;
        }

        // 7 gives "007".
        public static string GetIntFormatToThreeDigitString(int n)
        {
            return n.ToString("000");
        }

        /// <summary>
        /// Unit vector against the drop direction: where a new chip comes from.
        /// </summary>
        public static Vector3 GetNormalizedStartPositionOfDirection(DropDirection dir)
        {
            return v3Zero - GetNormalizedEndPositionOfDirection(dir);
        }

        /// <summary>
        /// Unit vector along the drop direction: the edge a chip leaves the cell by.
        /// </summary>
        public static Vector3 GetNormalizedEndPositionOfDirection(DropDirection dir)
        {
            switch (dir)
            {
                case DropDirection.Right: return new Vector3(1f, 0f, 0f);
                case DropDirection.Up: return new Vector3(0f, 1f, 0f);
                case DropDirection.Left: return new Vector3(-1f, 0f, 0f);
            }
            return new Vector3(0f, -1f, 0f);
        }

        /// <summary>
        /// Euler angles that turn art drawn for a downward drop to face the drop direction.
        /// </summary>
        public static Vector3 GetRotationOfDirection(DropDirection dir)
        {
            switch (dir)
            {
                case DropDirection.Right: return new Vector3(0f, 0f, 90f);
                case DropDirection.Up: return new Vector3(0f, 0f, 180f);
                case DropDirection.Left: return new Vector3(0f, 0f, 270f);
            }
            return v3Zero;
        }

        /// <summary>
        /// Ends once condition has held for delay seconds in a row; the count restarts whenever it
        /// is false. Run it with StartCoroutine.
        /// </summary>
        public static IEnumerator WaitFor(Func<bool> condition, float delay)
        {
            float elapsed = 0f;
            while (true)
            {
                if (condition())
                {
                    if (elapsed >= delay)
                        yield break;
                    elapsed += Time.deltaTime;
                }
                else
                {
                    elapsed = 0f;
                }
                yield return null;
            }
        }
    }
}
