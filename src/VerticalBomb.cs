/*
 * Clears the bomb's whole column outward from its own cell, one pair of rows every 0.04 s. If the
 * chip's cell is already bursting, the chip is only removed. Otherwise the burst runs as a
 * coroutine on the cell, and the cell stays flagged as bursting until the sweep ends.
 */
using System.Collections;
using UnityEngine;

namespace DorteRia
{
    public class VerticalBomb : Firecracker
    {
        public VerticalBomb()
        {

        }

        public override void Initialize(BoardIngredient type, Cell cell)
        {
            base.Initialize(type, cell);

            this.sprite.sortingOrder = Board.orderInLayerBasis;
            cell.SetChip(this);
        }

        public override void BurstSpecialChip()
        {
            if (curCell.IsAlreadyBursting())
            {
                curCell.DestroyChip();
                return;
            }

            curCell.StartCoroutine(PlayBurstSpecialChip());
        }

        IEnumerator PlayBurstSpecialChip()
        {
            SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_4x1_use");

            curCell.SetStatusOfBursting(true);

            {
                GameObject eff = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.EffVerticalBomb);
                eff.transform.SetParent(curCell.transform);
                eff.transform.localPosition = Utils.v3Zero;

                int cellX = this.curCell.pos.x;
                int cellY = this.curCell.pos.y;

                // 중앙 자신은 먼저 터트림
                IngameManager.boardHandler.BurstCell(cellX, cellY, false, Side.Null, true);

                // Step i bursts rows y+i and y-i when they lie on the board. For example, with
                // height 9 and y = 2: i = 1 hits rows 3 and 1, i = 2 hits rows 4 and 0, i = 3 to 6
                // hit only rows 5 to 8, and i = 7 and 8 hit nothing yet still wait. So the sweep
                // always takes height minus one waits.
                for (int i = 1; i < Board.height; i++)
                {
                    int adjacentCellYTop = cellY + i;
                    int adjacentCellYBottom = cellY - i;

                    if (adjacentCellYTop >= 0 && adjacentCellYTop < Board.height)
                    {
                        IngameManager.boardHandler.BurstCell(cellX, adjacentCellYTop, false, Side.Top, true);
                    }

                    if (adjacentCellYBottom >= 0 && adjacentCellYBottom < Board.height)
                    {
                        IngameManager.boardHandler.BurstCell(cellX, adjacentCellYBottom, false, Side.Bottom, true);
                    }

                    yield return YieldInstructionCache.WaitForSeconds(0.04f);
                }

                SpawnStringIngameEffect.Despawn(eff.transform, 1.0f);
            }

            curCell.SetStatusOfBursting(false);
        }
    }
}
