/*
 * A special chip that bursts every chip of one ingredient type across the board. It spins itself,
 * then spins each target in turn, stops all the spins, bursts the targets and finally removes
 * itself from its cell.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    public class RainbowYarn : SpecialChip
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
            // GetRandomColorOfChip is treated as 1-based: a result of 1 maps to Chip1 and 2 to the
            // ingredient after it.
            BurstSpecialChip(BoardIngredient.Chip1 + IngameManager.boardHandler.GetRandomColorOfChip() - 1);
        }

        public override void BurstSpecialChip(BoardIngredient type_)
        {
            // The coroutine belongs to this chip, which stays alive until DestroyChip at the end
            // of the coroutine.
            StartCoroutine(PlayBurstingEffect(type_));
        }

        IEnumerator PlayBurstingEffect(BoardIngredient type_)
        {
            SoundManager.Instance.sfx.Play("pt_sfx_ingame_block_5x1_use");

            // SetLoops(-1) repeats the spin with no end, so this tween and those in listTwn run
            // until Kill is called below.
            var twn = sprite.gameObject.transform.DOLocalRotate(new Vector3(0, 360, 0), 0.3f, RotateMode.LocalAxisAdd)
                .SetLoops(-1).SetEase(Ease.Linear);
           
            yield return YieldInstructionCache.WaitForSeconds(0.3f);

            // Targets are collected once, before anything bursts, by exact type match on each
            // cell's chip. Cells without a chip are skipped.
            List<Chip> targetChips = new List<Chip>();
            foreach (var cell in IngameManager.boardHandler.board.cells.Values)
            {
                if (!cell.GetChip())
                    continue;

                if (cell.GetChip().type == type_)
                    targetChips.Add(cell.GetChip());
            }

            List<Tweener> listTwn = new List<Tweener>();
            foreach (var t in targetChips)
            {
                listTwn.Add(t.sprite.gameObject.transform.DOLocalRotate(new Vector3(0, 360, 0), 0.3f, RotateMode.LocalAxisAdd)
                .SetLoops(-1).SetEase(Ease.Linear));

                // Spins start 0.1 seconds apart. For example, five targets give about 0.3 + 0.5 +
                // 0.3 = 1.1 seconds before the bursts.
                yield return YieldInstructionCache.WaitForSeconds(0.1f);
            }

            yield return YieldInstructionCache.WaitForSeconds(0.3f);

            twn.Kill();
            foreach (var t in listTwn)
                t.Kill();

            foreach (var t in targetChips)
            {
                t.sprite.gameObject.transform.localRotation = Quaternion.Euler(Utils.v3One);

                IngameManager.boardHandler.BurstCell(t.curCell, true, Side.Null, true);
            }

            sprite.gameObject.transform.localRotation = Quaternion.Euler(Utils.v3One);

            // The yarn removes itself last, after every target cell has been burst.
            curCell.DestroyChip();
        }
    }
}
