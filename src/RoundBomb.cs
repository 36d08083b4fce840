/*
 * A special chip that bursts its own cell and each neighbour in Utils.allSides in one synchronous
 * pass. It shows an effect that is released after 0.45 seconds and holds the bursting flag only
 * during the pass.
 */
using UnityEngine;

namespace DorteRia
{
    public class RoundBomb : Firecracker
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
            // If the cell is already bursting, the chip is only removed and no blast happens.
            if (curCell.IsAlreadyBursting())
            {
                curCell.DestroyChip();
                return;
            }

            SoundManager.Instance.sfx.Play("pt_sfx_ingame_block_3x3_use");

            curCell.SetStatusOfBursting(true);

            var eff = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.EffRoundBomb);
            eff.transform.SetParent(curCell.transform);
            eff.transform.localPosition = Utils.v3Zero;

            var cx = curCell.pos.x;
            var cy = curCell.pos.y;
            IngameManager.boardHandler.BurstCell(cx, cy, false, Side.Null, true);
            for (int i = 0; i < Utils.allSides.Length; i++)
            {
                int x = Utils.SideOffsetX(Utils.allSides[i]);
                int y = Utils.SideOffsetY(Utils.allSides[i]);
                // Unlike Popper, each neighbour gets the side computed from its offset through
                // DirectionByVector instead of Side.Null.
                IngameManager.boardHandler.BurstCell(cx + x, cy + y, false, Utils.DirectionByVector(x, y), true);
            }

            SpawnStringIngameEffect.Despawn(eff.transform, seconds: 0.45f);

            curCell.SetStatusOfBursting(false);
        }
    }
}
