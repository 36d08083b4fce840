/*
 * A special chip that bursts its own cell and every neighbour in Utils.allSides. It then bursts a
 * band of three cells two steps out along each straight side and a single cell three steps out. It
 * finally adds 30 to the power-up gauge.
 */
using UnityEngine;

namespace DorteRia
{
    public class RocketPack : Firecracker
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
            // If the cell is already bursting, the chip is only removed, with no blast and no
            // gauge value.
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
                for(int j = -1; j <= 1; j++)
                {
                    int x = Utils.SideOffsetX(Utils.straightSides[i]) * 2;
                    int y = Utils.SideOffsetY(Utils.straightSides[i]) * 2;
                    // The zero axis of the doubled offset is replaced by j, which widens that
                    // point into a band of three cells. For example, offset (1,0) bursts (cx+2,
                    // cy-1), (cx+2, cy) and (cx+2, cy+1). Offset (0,1) bursts (cx-1, cy+2), (cx,
                    // cy+2) and (cx+1, cy+2).
                    x = x == 0 ? j : x;
                    y = y == 0 ? j : y;
                    IngameManager.boardHandler.BurstCell(cx + x, cy + y, false, Side.Null, true);
                }
            }
            for (int i = 0; i < Utils.straightSides.Length; i++)
            {              
                // At three steps only the centre cell of each side is burst, with no band.
                int x = Utils.SideOffsetX(Utils.straightSides[i]) * 3;
                int y = Utils.SideOffsetY(Utils.straightSides[i]) * 3;            
                    IngameManager.boardHandler.BurstCell(cx + x, cy + y, false, Side.Null, true);            
            }
            curCell.SetStatusOfBursting(false);

            IngameManager.Instance.SetPowerUpGaugeValue(30);
        }

        #region Functions

        #endregion
    }
}
