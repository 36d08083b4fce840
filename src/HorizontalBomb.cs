/*
 * A special chip that bursts its whole row, spreading out from its own cell one column per step in
 * a coroutine. While the sweep runs, the cell is flagged as bursting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
    public class HorizontalBomb : Firecracker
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
            // If the cell is already bursting, the chip is only removed and no new sweep starts.
            if (curCell.IsAlreadyBursting())
            {
                curCell.DestroyChip();
                return;
            }

            // The coroutine runs on the Cell, so its lifetime is tied to the cell rather than to
            // this chip.
            curCell.StartCoroutine(PlayBurstSpecialChip());
        }

        public IEnumerator PlayBurstSpecialChip()
        {
            SoundManager.Instance.sfx.Play("pt_sfx_ingame_block_4x1_use");

            // The flag stays set for the whole sweep, so any other burst of this cell during that
            // time only destroys the chip.
            curCell.SetStatusOfBursting(true);

            var eff = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.EffHorizontalBomb);
            eff.transform.SetParent(curCell.transform);
            eff.transform.localPosition = Utils.v3Zero;


            var cx = curCell.pos.x;
            var cy = curCell.pos.y;
            IngameManager.boardHandler.BurstCell(cx, cy, false, Side.Null, true);
            // Example with width 9 and cx 2: the right side reaches columns 3 to 8 and the left
            // side columns 1 and 0. Steps with nothing in bounds still wait, so the sweep always
            // takes (width - 1) × 0.04 seconds, here 0.32 seconds. Each call passes the side it is
            // spreading toward.
            for (int i = 1; i < Board.width; i++)
            {
                var xR = cx + i;
                var xL = cx - i;
                if (0 <= xR && xR < Board.width)
                    IngameManager.boardHandler.BurstCell(xR, cy, false, Side.Right, true);
                if (0 <= xL && xL < Board.width)
                    IngameManager.boardHandler.BurstCell(xL, cy, false, Side.Left, true);

                yield return YieldInstructionCache.WaitForSeconds(0.04f);
            }

            // The effect is released one second after the sweep ends.
            SpawnStringIngameEffect.Despawn(eff.transform, seconds: 1);

            curCell.SetStatusOfBursting(false);
        }
    }
}
