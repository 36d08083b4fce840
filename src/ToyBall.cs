/*
 * Rolls a ball chip in a straight line across the board, bursting each cell it passes until the
 * lookup for the next cell returns nothing. Either burst entry point plays a start sound and runs
 * ProcessBurst as a coroutine on the current cell, and the first step of that coroutine bursts and
 * removes the ball itself. When the ball meets another ball, it sets that ball rolling in the same
 * direction and turns to the mirrored side. Cells are flagged as rolling with gravity off while
 * the ball is on them, and a finished roll raises the power gauge.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DorteRia
{
    public class ToyBall : SpecialChip
    {
        public ToyBall()
        {

        }

        public override void Initialize(BoardIngredient type, Cell cell)
        {
            base.Initialize(type, cell);

            // Draws at the board's base sorting order, then registers itself as the cell's chip.
            this.sprite.sortingOrder = Board.orderInLayerBasis;
            cell.SetChip(this);
        }

        public override void BurstSpecialChip()
        {
            // Picks the direction uniformly from Utils.straightSides and hands it to the directed
            // overload.
            int index = Random.Range(0, Utils.straightSides.Length);
            BurstSpecialChip(Utils.straightSides[index]);
        }

        public override void BurstSpecialChip(Side dir)
        {
            SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_2x2_start");
            // The coroutine is hosted by the cell, not by this chip, so its life depends on the
            // cell even though the first roll step clears this chip with DestroyChip.
            curCell.StartCoroutine(ProcessBurst(dir));
        }

        IEnumerator ProcessBurst(Side dir = Side.Null)
        {
            // If the cell is already bursting, the roll ends before the loop sound or any effect
            // starts.
            if (curCell.IsAlreadyBursting())
            {
                yield break;
            }

            if (dir == Side.Null)
            {
                dir = Utils.allSides[UnityEngine.Random.Range(0, Utils.allSides.Length)];
            }

            SingletonForGameObject<SoundManager>.Instance.sfx.PlayLoop("pt_sfx_ingame_block_2x2_loop");

            GameObject effRoll = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.RollTheToyBall);
            effRoll.transform.SetParent(this.curCell.transform);
            effRoll.transform.localPosition = Utils.v3Zero;

            // The three left-facing sides and Bottom flip the roll effect horizontally; every
            // other side uses the normal scale.
            if (dir == Side.Left || dir == Side.LeftBottom || dir == Side.LeftTop || dir == Side.Bottom)
            {
                effRoll.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                effRoll.transform.localScale = Utils.v3One;
            }

            Cell targetCell = curCell;
            Cell prevCell = null;
            // The cell is tested by its Unity boolean, so the loop stops once GetCell yields no
            // cell for the next position.
            while (targetCell)
            {
                targetCell.isRolling = true;
                targetCell.isGravity = false;

                // Only the first step lands on the ball's own cell: that cell is flagged as
                // bursting around BurstCell and DestroyChip, then the flag is cleared.
                if (Utils.IsTheSameCell(this.curCell.pos, targetCell.pos))
                {
                    this.curCell.SetStatusOfBursting(true);
                    IngameManager.boardHandler.BurstCell(this.curCell, false, Side.Null, true);
                    this.curCell.DestroyChip();
                    targetCell.SetStatusOfBursting(false);
                }
                else
                {
                    IngameManager.boardHandler.BurstCell(targetCell, false, Side.Null, true);
                }

                prevCell = targetCell;
                int offX = Utils.SideOffsetX(dir);
                int offY = Utils.SideOffsetY(dir);
                targetCell = IngameManager.boardHandler.GetCell(targetCell.pos.x + offX, targetCell.pos.y + offY);

                // On hitting another ball, this ball hands it the current direction, switches to
                // Utils.MirrorSide(dir) and retargets from prevCell, so the other ball's cell is
                // not burst by this roll.
                if (targetCell && targetCell.GetChipTypeSpecifically<ToyBall>() != null)
                {
                    targetCell.GetChipTypeSpecifically<ToyBall>().BurstSpecialChip(dir);
                    dir = Utils.MirrorSide(dir);
                    effRoll.transform.localScale = new Vector3(-effRoll.transform.localScale.x, 1, 1);
                    offX = Utils.SideOffsetX(dir);
                    offY = Utils.SideOffsetY(dir);
                    targetCell = IngameManager.boardHandler.GetCell(prevCell.pos.x + offX, prevCell.pos.y + offY);
                }

                if (targetCell)
                {
                    // The 0.2 s move outlasts the 0.1 s step, so each tween starts before the
                    // previous one ends; whatever is still running is killed after the loop.
                    effRoll.transform.DOMove(targetCell.transform.position, 0.2f).SetEase(Ease.Linear);
                }

                yield return new WaitForSeconds(0.1f);

                // Gravity returns to a cell only after the ball has moved past it.
                prevCell.isGravity = true;
                prevCell.isRolling = false;
            }

            SingletonForGameObject<SoundManager>.Instance.sfx.StopLoop("pt_sfx_ingame_block_2x2_loop");

            DOTween.Kill(effRoll.transform);
            SpawnStringIngameEffect.Despawn(effRoll.transform);

            // The last cell rolled over is locked again while the disappear effect plays for 0.3
            // s, then released.
            prevCell.isRolling = true;
            prevCell.isGravity = false;

            SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_2x2_end");

            {
                GameObject effDisappear = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.EffBurstToyBall);
                effDisappear.transform.SetParent(prevCell.transform);
                effDisappear.transform.localPosition = Utils.v3Zero;
                SpawnStringIngameEffect.Despawn(effDisappear.transform, 1.0f);
                yield return new WaitForSeconds(0.3f);
            }

            prevCell.isGravity = true;
            prevCell.isRolling = false;

            // 파워게이지 상승
            SingletonForGameObject<IngameManager>.Instance.SetPowerUpGaugeValue(10);
        }
    }
}
