/*
 * A special chip that bursts its own cell, each neighbour in Utils.allSides, and the cell two
 * steps away along each straight side. It then adds 20 to the power-up gauge. The bursting flag is
 * held only during these synchronous calls.
 */
using UnityEngine;

namespace DorteRia
{
    public class PopperPack : Firecracker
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
            // If the cell is already bursting, the chip is only removed. No blast happens and the
            // gauge is not raised.
            if (curCell.IsAlreadyBursting())
            {
                curCell.DestroyChip();
                return;
            }

            curCell.SetStatusOfBursting(true);

            var cx = curCell.pos.x;
            var cy = curCell.pos.y;
            IngameManager.boardHandler.BurstCell(cx, cy, false, Side.Null, true);
            for (int i = 0; i < Utils.allSides.Length; i++)
            {
                int x = Utils.SideOffsetX(Utils.allSides[i]);
                int y = Utils.SideOffsetY(Utils.allSides[i]);
                IngameManager.boardHandler.BurstCell(cx + x, cy + y, false, Side.Null, true);
            }
            for (int i = 0; i < Utils.straightSides.Length; i++)
            {
                // The straight offset is doubled. For example, (1,0) becomes (2,0) and bursts
                // (cx+2, cy), which reaches past the ring of neighbours hit by the first loop.
                int x = Utils.SideOffsetX(Utils.straightSides[i]) * 2;
                int y = Utils.SideOffsetY(Utils.straightSides[i]) * 2;
                IngameManager.boardHandler.BurstCell(cx + x, cy + y, false, Side.Null, true);
            }

            curCell.SetStatusOfBursting(false);

            // The gauge is raised only after a full blast, never on the early-return path.
            IngameManager.Instance.SetPowerUpGaugeValue(20);
        }
    }
}
