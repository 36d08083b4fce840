/*
 * A decoration that turns its cell a quarter turn around a centre point to the next board
 * position. Rotate records which generator component the cell has, destroys it and tweens the cell
 * to the target. SetNewPositionAfterRotating must follow it: it re-adds that generator to the cell
 * that took over this board position and registers the new position.
 */
using DG.Tweening;
using UnityEngine;

namespace DorteRia
{
    public class RotatingCell : Decoration
    {
        #region Inspector Variables

        #endregion

        #region Member Variables
        /// <summary>
        /// The rotation centre in board coordinates. It may fall between cells, which is why it is
        /// a float.
        /// </summary>
        float centerPosX;
        float centerPosY;

        bool clockwise;

        /// <summary>
        /// Set to -1 when there is no generator, 0 for GeneratorOfColorChip and 1 for
        /// GeneratorOfColorChipWithToyMouse. Rotate sets it and SetNewPositionAfterRotating reads
        /// it.
        /// </summary>
        int generatorType = -1;

        Cell prevCell;

        BoardPosition targetPos;

        #endregion

        public override void Initialize(BoardIngredient type, Cell cell)
        {
            base.Initialize(type, cell);
            curCell = cell;

            sprite.sortingOrder = Board.orderInLayerTile;
        }

        public void SetData(float centerPosX, float centerPosY, bool clockwise)
        {
            this.centerPosX = centerPosX;
            this.centerPosY = centerPosY;
            this.clockwise = clockwise;
        }

        /// <summary>
        /// Rotates curCell.pos a quarter turn about the centre and truncates the result with an int
        /// cast. Example with centre (1.5, 1.5) and cell (0,0): clockwise gives (0+1.5-1.5,
        /// -0+1.5+1.5) = (0,3), and the other way gives (3,0).
        /// </summary>
        public BoardPosition GetPositionToRotation(bool clockwise)
        {
            BoardPosition pos;
            if (clockwise)
            {
                pos.x = (int)(curCell.pos.y + centerPosX - centerPosY);
                pos.y = (int)(-curCell.pos.x + centerPosX + centerPosY);
            }
            else
            {
                pos.x = (int)(-curCell.pos.y + centerPosX + centerPosY);
                pos.y = (int)(curCell.pos.x - centerPosX + centerPosY);

            }
            return pos;
        }

        public void Rotate(float duration)
        {
            // The type checks run in this order; a generator that matches neither type leaves the
            // previous value unchanged.
            if (!curCell.generator)
                generatorType = -1;
            else if (curCell.generator is GeneratorOfColorChip)
                generatorType = 0;
            else if (curCell.generator is GeneratorOfColorChipWithToyMouse)
                generatorType = 1;

            if (curCell.generator)
                Destroy(curCell.generator);

            // The target cell is where this cell goes. prevCell is the cell whose position maps
            // onto this one, so after the turn it occupies this cell's old board position.
            var targetCell = IngameManager.boardHandler.GetCell(GetPositionToRotation(clockwise));
            targetPos = targetCell.pos;
            prevCell = IngameManager.boardHandler.GetCell(GetPositionToRotation(!clockwise));
            // The tween uses world positions, unlike MovingCell's local move.
            curCell.transform.DOMove(targetCell.transform.position, duration);
           
        }

        public void SetNewPositionAfterRotating()
        {
            switch (generatorType)
            {
                case 0:
                    // The generator is re-created on the cell that now sits at the old board
                    // position, so the generator stays at the same place on the board while cells
                    // rotate through it.
                    prevCell.gameObject.AddComponent<GeneratorOfColorChip>();
                    break;
                case 1:
                    prevCell.gameObject.AddComponent<GeneratorOfColorChipWithToyMouse>();
                    break;
            }

            IngameManager.boardHandler.ChangePositionOfCell(targetPos, curCell);
            curCell.gameObject.name = "Cell_" + targetPos.x + "x" + targetPos.y;
            // pos is updated after the board's record, matching MovingCell.
            curCell.pos = targetPos;
        }
    }
}
