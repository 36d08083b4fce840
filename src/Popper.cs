/*
 * A special chip that bursts its own cell and the adjacent cell in each direction of
 * Utils.straightSides. It keeps the cell flagged as bursting during those calls and then adds 15
 * to the power-up gauge.
 */
using UnityEngine;

namespace DorteRia
{
    public class Popper : Firecracker
    {
        #region Inspector Variables

        #endregion

        public override void Initialize(BoardIngredient newType, Cell cell)
        {
            base.Initialize(newType, cell);

            sprite.sortingOrder = Board.orderInLayerBasis;
            cell.SetChip(this);
        }

        public override void BurstSpecialChip()
        {
            // If the cell is already bursting, the chip is only removed. No blast happens and no
            // gauge value is added.
            if (curCell.IsAlreadyBursting())
            {
                curCell.DestroyChip();
                return;
            }

            curCell.SetStatusOfBursting(true);

            var cx = curCell.pos.x;
            var cy = curCell.pos.y;
            IngameManager.boardHandler.BurstCell(cx, cy, false, Side.Null, true);
            for (int i = 0; i < Utils.straightSides.Length; i++)
            {
                int x = Utils.SideOffsetX(Utils.straightSides[i]);
                int y = Utils.SideOffsetY(Utils.straightSides[i]);
                // Offsets come straight from SideOffsetX/Y. For example, a side with offset (0,1)
                // bursts (cx, cy+1).
                IngameManager.boardHandler.BurstCell(cx + x, cy + y, false, Side.Null, true);
            }

            // All bursts above are synchronous, so the flag is cleared as soon as they return.
            curCell.SetStatusOfBursting(false);

            IngameManager.Instance.SetPowerUpGaugeValue(15);
        }
    }
}
