/*
 * Holds static board geometry, sorting constants and lookups, plus per-instance collections of
 * cells, conveyors, rotating cells and moving cells. GetBoardIngredient maps layout codes to
 * ingredient types, and GetPositionByBoardPos turns grid coordinates into local positions.
 * SetPairingRule fills a shared list of bomb pairs that ContainsPair queries. ContainsPair finds
 * nothing until SetPairingRule has run. Each further call appends the same entries again, which
 * adds duplicates but does not change any lookup result.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    public class Board
    {
        public readonly static int width = 12;
        public readonly static int height = 9;
        public readonly static int cellSize = 56;

        /// <summary>
        /// Sorting orders rise from tile to carpet to basis to layered, so items in a later band
        /// draw over those in an earlier one.
        /// </summary>
        public readonly static int orderInLayerTile = -90;
        public readonly static int orderInLayerCarpet = -80;
        public readonly static int orderInLayerBasis = -70;
        public readonly static int orderInLayerLayered = -60;

        public readonly static string sortingLayerEffect = "Effect";

        public readonly static int maxColorOfChip = 6;

        /// <summary>
        /// Static and filled only by SetPairingRule; ContainsPair relies on BombPair.Equals to
        /// match entries.
        /// </summary>
        private readonly static List<BombPair> pairingRule = new List<BombPair>();

        public Dictionary<int, Cell> cells = new Dictionary<int, Cell>();

        public List<Conveyor> startingConveyors = new List<Conveyor>();

        public List<RotatingCell> rotatingCells = new List<RotatingCell>();

        public List<MovingCell> movingCells = new List<MovingCell>();

        /// <summary>
        /// Clears only the instance collections; the static pairing rules stay in place.
        /// </summary>
        public void RemoveAllDatas()
        {
            cells.Clear();
            startingConveyors.Clear();
            rotatingCells.Clear();
            movingCells.Clear();
        }

        /// <summary>
        /// Any code not listed here returns None, the same as "O", so an unknown code yields an
        /// empty slot rather than an error.
        /// </summary>
        public static BoardIngredient GetBoardIngredient(string name)
        {
            switch (name)
            {
                case "O":
                    return BoardIngredient.None;

                case "TA":
                    return BoardIngredient.Cell;

                case "TA.C1":
                    return BoardIngredient.BringDownGoal;

                case "MA":
                    return BoardIngredient.Biscuit;

                case "YA":
                    return BoardIngredient.GrassTile;

                case "BA.C1":
                    return BoardIngredient.RedChip;

                case "BA.C2":
                    return BoardIngredient.YellowChip;

                case "BA.C3":
                    return BoardIngredient.GreenChip;

                case "BA.C4":
                    return BoardIngredient.CyanChip;

                case "BA.C5":
                    return BoardIngredient.BlueChip;

                case "BA.C6":
                    return BoardIngredient.PurpleChip;

                case "BB":
                    return BoardIngredient.SpecialChip2x2;

                case "BC":
                    return BoardIngredient.SpecialChip4;

                case "BD":
                    return BoardIngredient.SpecialChip5;

                case "BE":
                    return BoardIngredient.SpecialChip6;

                case "BF":
                    return BoardIngredient.ToyMouse;

                case "BG":
                    return BoardIngredient.Box;

                case "LA":
                    return BoardIngredient.SpringJail;
            }
            return BoardIngredient.None;
        }

        public static Vector3 GetPositionByBoardPos(BoardPosition pos)
        {
            return GetPositionByBoardPos(pos.x, pos.y);
        }

        public static Vector3 GetPositionByBoardPos(int x, int y)
        {
            // Uses (height - 1) / 2 = 4 as the offset on both axes; for example, (0, 0) maps to
            // (-224, -224, 0) and (4, 4) maps to the origin.
            return new Vector3(-cellSize * (0.5f * (height - 1) - x), -cellSize * (0.5f * (height - 1) - y), 0);
        }

        public static void SetPairingRule()
        {
            // Each of the six colours is paired both ways with the three bombs and the rainbow
            // ball, giving 48 entries before the 24 bomb combinations below, 72 in all.
            for (int idx = 0; idx < maxColorOfChip; idx++)
            {
                // These assume the six colour chips are enum values 8 through 13 from Chip1, in
                // the same order as Chip's type - Chip1.
                pairingRule.Add(new BombPair(BoardIngredient.HorizontalBomb, BoardIngredient.Chip1 + idx));
                pairingRule.Add(new BombPair(BoardIngredient.VerticalBomb, BoardIngredient.Chip1 + idx));
                pairingRule.Add(new BombPair(BoardIngredient.RoundBomb, BoardIngredient.Chip1 + idx));
                pairingRule.Add(new BombPair(BoardIngredient.RainbowBall, BoardIngredient.Chip1 + idx));
                pairingRule.Add(new BombPair(BoardIngredient.Chip1 + idx, BoardIngredient.HorizontalBomb));
                pairingRule.Add(new BombPair(BoardIngredient.Chip1 + idx, BoardIngredient.VerticalBomb));
                pairingRule.Add(new BombPair(BoardIngredient.Chip1 + idx, BoardIngredient.RoundBomb));
                pairingRule.Add(new BombPair(BoardIngredient.Chip1 + idx, BoardIngredient.RainbowBall));
            }

            pairingRule.Add(new BombPair(BoardIngredient.HorizontalBomb, BoardIngredient.HorizontalBomb));
            pairingRule.Add(new BombPair(BoardIngredient.HorizontalBomb, BoardIngredient.VerticalBomb));
            pairingRule.Add(new BombPair(BoardIngredient.HorizontalBomb, BoardIngredient.RoundBomb));
            pairingRule.Add(new BombPair(BoardIngredient.HorizontalBomb, BoardIngredient.RainbowBall));
            pairingRule.Add(new BombPair(BoardIngredient.HorizontalBomb, BoardIngredient.SpecialChip2x2));
            pairingRule.Add(new BombPair(BoardIngredient.HorizontalBomb, BoardIngredient.ToyMouse));
            // Pairs ending in None are listed for the three bombs only, so ContainsPair(bomb,
            // None) is true just for those three.
            pairingRule.Add(new BombPair(BoardIngredient.HorizontalBomb, BoardIngredient.None));

            pairingRule.Add(new BombPair(BoardIngredient.VerticalBomb, BoardIngredient.HorizontalBomb));
            pairingRule.Add(new BombPair(BoardIngredient.VerticalBomb, BoardIngredient.VerticalBomb));
            pairingRule.Add(new BombPair(BoardIngredient.VerticalBomb, BoardIngredient.RoundBomb));
            pairingRule.Add(new BombPair(BoardIngredient.VerticalBomb, BoardIngredient.RainbowBall));
            pairingRule.Add(new BombPair(BoardIngredient.VerticalBomb, BoardIngredient.SpecialChip2x2));
            pairingRule.Add(new BombPair(BoardIngredient.VerticalBomb, BoardIngredient.ToyMouse));
            pairingRule.Add(new BombPair(BoardIngredient.VerticalBomb, BoardIngredient.None));

            pairingRule.Add(new BombPair(BoardIngredient.RoundBomb, BoardIngredient.HorizontalBomb));
            pairingRule.Add(new BombPair(BoardIngredient.RoundBomb, BoardIngredient.VerticalBomb));
            pairingRule.Add(new BombPair(BoardIngredient.RoundBomb, BoardIngredient.RoundBomb));
            pairingRule.Add(new BombPair(BoardIngredient.RoundBomb, BoardIngredient.RainbowBall));
            pairingRule.Add(new BombPair(BoardIngredient.RoundBomb, BoardIngredient.SpecialChip2x2));
            pairingRule.Add(new BombPair(BoardIngredient.RoundBomb, BoardIngredient.ToyMouse));
            pairingRule.Add(new BombPair(BoardIngredient.RoundBomb, BoardIngredient.None));

            // ToyMouse appears as the first element only with the three bombs, so ToyMouse with
            // RainbowBall, or with another ToyMouse, is not a rule.
            pairingRule.Add(new BombPair(BoardIngredient.ToyMouse, BoardIngredient.HorizontalBomb));
            pairingRule.Add(new BombPair(BoardIngredient.ToyMouse, BoardIngredient.VerticalBomb));
            pairingRule.Add(new BombPair(BoardIngredient.ToyMouse, BoardIngredient.RoundBomb));
        }

        public static bool ContainsPair(BoardIngredient a_, BoardIngredient b_)
        {
            // Builds a temporary BombPair and relies on List.Contains calling Equals, so order
            // matters: (A, B) and (B, A) both match only if both were added.
            return pairingRule.Contains(new BombPair(a_, b_));
        }
    }

    /// <summary>
    /// Ordered pair of ingredient types; two pairs are equal when both types match in the same
    /// positions.
    /// </summary>
    public class BombPair
    {
        private BoardIngredient typeA;
        private BoardIngredient typeB;

        public BombPair(BoardIngredient a_, BoardIngredient b_)
        {
            this.typeA = a_;
            this.typeB = b_;
        }

        public override bool Equals(object obj)
        {
            return CompareTo(obj as BombPair);
        }

        public override int GetHashCode()
        {
            // Summing the two hashes gives (A, B) and (B, A) the same hash, which is allowed
            // because equal hashes need not mean Equals is true.
            return typeA.GetHashCode() + typeB.GetHashCode();
        }

        public bool CompareTo(BombPair pair)
        {
            bool isEqualToType = false;
            // Starting from false and OR-ing reduces this to a plain check that both types match
            // in order.
            isEqualToType = isEqualToType || (pair.typeA == typeA && pair.typeB == typeB);
            return isEqualToType;
        }

        public bool CompareTo(BoardIngredient a_, BoardIngredient b_)
        {
            bool isEqualToType = false;
            isEqualToType = isEqualToType || (a_ == typeA && b_ == typeB);
            return isEqualToType;
        }
    }
}
