/*
 * A decoration that slides its cell a fixed distance in one direction and mirrors the direction
 * after each move, so the cell shuttles back and forth. Move only tweens the transform and records
 * the target. SetNewPositionAfterMoving must follow it to update the board's record and the cell's
 * pos.
 */
using DG.Tweening;
using UnityEngine;

namespace DorteRia
{
    public class MovingCell : Decoration
    {
        #region Inspector Variables

        #endregion

        #region Member Variables
        Side direction;
        int distance;

        BoardPosition targetPos;

        #endregion

        public override void Initialize(BoardIngredient type, Cell cell)
        {
            base.Initialize(type, cell);
            curCell = cell;

            sprite.sortingOrder = Board.orderInLayerTile;
        }

        public void SetData(Side direction, int distance)
        {
            this.direction = direction;
            this.distance = distance;
        }

        public void Move(float duration)
        {
            // Example: pos (2,3), a direction with offsets (1,0) and distance 2 give a target of
            // (4,3). The direction is then mirrored for the next call.
            targetPos.x = curCell.pos.x + Utils.SideOffsetX(direction) * distance;
            targetPos.y = curCell.pos.y + Utils.SideOffsetY(direction) * distance;
            direction = Utils.MirrorSide(direction);

            var targetPosition = Board.GetPositionByBoardPos(targetPos);
            // Only the transform moves here; the board still maps this cell at its old position
            // until SetNewPositionAfterMoving runs.
            curCell.transform.DOLocalMove(targetPosition, duration);
        }

        public void SetNewPositionAfterMoving()
        {
            IngameManager.boardHandler.ChangePositionOfCell(curCell.pos, targetPos, curCell);
            curCell.gameObject.name = "Cell_" + targetPos.x + "x" + targetPos.y;
            // pos is updated last because ChangePositionOfCell above receives the old position.
            curCell.pos = targetPos;
        }
    }
}
