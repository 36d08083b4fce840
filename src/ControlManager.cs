/*
 * Turns touches on board cells into moves. A first touch on a cell that holds a chip selects it
 * and shows the selector. A second touch or a drag then bursts a special chip, swaps two straight
 * neighbours, or moves the selection. The two selected cells are the only state shared between the
 * methods, and TouchOff clears them once a burst or swap is launched. Swaps run as coroutines:
 * they animate the chips, exchange them in their cells and analyse matches, then either bounce
 * back or pass the matches to the board handler between TurnStart and TurnEnd.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace DorteRia
{
    public class ControlManager : SingletonForGameObject<ControlManager>
    {
        /// <summary>
        /// A null value means nothing is selected. TouchBegin uses this to decide whether a touch
        /// selects a cell or completes a move.
        /// </summary>
        private Cell pressed1stCell;
        private Cell pressed2ndCell;
        /// <summary>
        /// Seconds for one swap leg. AnimateSwap also runs each scale yoyo loop for half of it, so
        /// a 0.2 s move holds a 0.1 s grow and a 0.1 s return.
        /// </summary>
        private readonly float swapDuration = 0.2f;

        public void TouchBegin(GameObject pressedObj)
        {
            if (!IngameManager.Instance.isRunning)
            {
                return;
            }

            if (pressed1stCell == null)
            {
                // A touch selects only an object that has a Cell component with a chip on it. A
                // touch on an empty cell leaves the selection unset.
                Cell clickedCell = pressedObj.GetComponent<Cell>();
                if (clickedCell && clickedCell.GetChip())
                {
                    pressed1stCell = clickedCell;
                    IngameManager.boardHandler.chipSelector.SetActive(true);
                    IngameManager.boardHandler.chipSelector.transform.position = pressed1stCell.transform.position;
                }
            }
            else
            {
                pressed2ndCell = pressedObj.GetComponent<Cell>();
                // Touching the selected cell a second time tries to burst it as a special chip
                // rather than swap it; a touch on anything but a cell swaps nothing.
                if (pressed2ndCell && Utils.IsTheSameCell(pressed1stCell.pos, pressed2ndCell.pos))
                {
                    CheckToBurstTheSpecialChip();
                }
                else
                {
                    CheckToSwap();
                }
            }
        }

        /// <summary>
        /// A drag over another cell completes the move with no second tap. If the object under the
        /// finger has no Cell, pressed2ndCell becomes null and CheckToSwap returns early. If it is
        /// the selected cell itself, CheckToSwap matches none of its branches, so nothing happens.
        /// </summary>
        public void TouchDrag(GameObject pressedObj)
        {
            if (!IngameManager.Instance.isRunning)
            {
                return;
            }

            if (pressed1stCell)
            {
                pressed2ndCell = pressedObj.GetComponent<Cell>();
                CheckToSwap();
            }
        }

        public void TouchOff()
        {
            // The selector is hidden, but running swap coroutines keep their own copies of the
            // cells.
            pressed1stCell = pressed2ndCell = null;
            IngameManager.boardHandler.chipSelector.SetActive(false);
        }

        /// <summary>
        /// Each early return keeps the current selection. This lets the player try again once the
        /// cells stop rolling, working or swapping and the chips stop popping or dropping.
        /// </summary>
        private void CheckToSwap()
        {
            if (pressed1stCell == null || pressed2ndCell == null)
            {
                return;
            }

            if (pressed1stCell.isRolling || pressed2ndCell.isRolling)
            {
                return;
            }

            if (pressed1stCell.isThisCellWorking || pressed2ndCell.isThisCellWorking)
            {
                return;
            }

            if (pressed1stCell.isSwapping || pressed2ndCell.isSwapping)
            {
                return;
            }

            if (pressed1stCell.GetChip() != null)
            {
                if (pressed1stCell.GetChip().isPopping || pressed1stCell.GetChip().isDropping)
                {
                    return;
                }
            }

            if (pressed2ndCell.GetChip() != null)
            {
                if (pressed2ndCell.GetChip().isPopping || pressed2ndCell.GetChip().isDropping)
                {
                    return;
                }
            }

            // A ToyBall in the first cell bursts toward the touched neighbour instead of swapping.
            // The direction comes from the position difference: a second cell one column right
            // gives the offset (1, 0), which DirectionByVector turns into a Side.
            if (pressed1stCell.GetChipTypeSpecifically<ToyBall>() &&
               Utils.IsAdjoiningCellOnAllAround(pressed1stCell.pos, pressed2ndCell.pos))
            {
                Side burstDirection =
                    Utils.DirectionByVector(pressed2ndCell.pos.x - pressed1stCell.pos.x,
                                            pressed2ndCell.pos.y - pressed1stCell.pos.y);
                pressed1stCell.GetChipTypeSpecifically<ToyBall>().BurstSpecialChip(burstDirection);
                IngameManager.Instance.TurnEnd();
                TouchOff();
            }
            else if (Utils.IsAdjoiningCellOnStraight(pressed1stCell.pos, pressed2ndCell.pos))
            {
                // StartCoroutine runs the routine up to its first yield, so it copies both cells
                // into locals before the TouchOff below nulls the fields.
                StartCoroutine(SwapTwoItemsRoutine());
                TouchOff();
            }
            else if (!Utils.IsTheSameCell(pressed1stCell.pos, pressed2ndCell.pos))
            {
                // A different cell that is not a neighbour becomes the new selection. The first
                // field is cleared first so TouchBegin takes its selecting branch, and that branch
                // checks the chip again. pressed2ndCell is cleared afterwards because TouchBegin's
                // selecting branch never resets it.
                pressed1stCell = null;
                TouchBegin(pressed2ndCell.gameObject);
                pressed2ndCell = null;
            }
        }

        /// <summary>
        /// Only a Firecracker answers a second touch on the selected cell, and only when the cell
        /// has no layered slot. Any other chip leaves the selection in place.
        /// </summary>
        private void CheckToBurstTheSpecialChip()
        {
            if (pressed1stCell.SlotLayered)
            {
                return;
            }

            Firecracker firecracker = pressed1stCell.GetChip() as Firecracker;
            if (firecracker != null)
            {
                firecracker.BurstSpecialChip();
                TouchOff();
                IngameManager.Instance.TurnEnd();
            }
        }

        /// <summary>
        /// Reads the selection fields directly, so it must start before TouchOff clears them. Two
        /// ToyBalls play a swap and its return with no chips exchanged. Otherwise the first ToyBall
        /// bursts toward the second cell, and the turn ends.
        /// </summary>
        private IEnumerator RollTheToyBallRoutine()
        {
            Cell cellA = pressed1stCell;
            Cell cellB = pressed2ndCell;
            if (cellA.GetChipTypeSpecifically<ToyBall>() &&
               cellB.GetChipTypeSpecifically<ToyBall>())
            {
                yield return StartCoroutine(AnimateSwap(cellA.GetChip(), cellB.GetChip(), cellA.transform.position, cellB.transform.position, false));
                yield return StartCoroutine(AnimateSwap(cellA.GetChip(), cellB.GetChip(), cellA.transform.position, cellB.transform.position, true));
            }
            else
            {
                Side burstDirection =
                    Utils.DirectionByVector(cellB.pos.x - cellA.pos.x,
                                            cellB.pos.y - cellA.pos.y);
                cellA.GetChipTypeSpecifically<ToyBall>().BurstSpecialChip(burstDirection);
                IngameManager.Instance.TurnEnd();
            }
        }

        private IEnumerator SwapTwoItemsRoutine()
        {
            Cell cellA = pressed1stCell;
            Cell cellB = pressed2ndCell;
            Chip chipA = null;
            Chip chipB = null;
            chipA = cellA.GetChip();
            chipB = cellB.GetChip();

            Vector3 posA = cellA.transform.position;
            Vector3 posB = cellB.transform.position;

            // A layered slot on either cell, or a Block as the target's base, blocks the swap.
            // Only the first chip plays the stuck shake, and no turn starts.
            if (cellA.SlotLayered || cellB.SlotLayered || cellB.SlotBase is Block)
            {
                yield return StartCoroutine(PlayStuck(chipA,posA, posB));
                yield break;
            }
            // An empty cell counts as BoardIngredient.None. When ContainsPair accepts the two
            // types, a swap with one or two matched chips still stands, as the count check below
            // shows.
            bool bMix = Board.ContainsPair(chipA?chipA.type:BoardIngredient.None, chipB?chipB.type:BoardIngredient.None);

            // STEP 0: Prepare the Animation
            cellA.isGravity = false;
            // Gravity is turned off on both cells for the whole swap. It is restored at the end in
            // both outcomes.
            cellB.isGravity = false;

            // STEP 1: Perform the swap animation
            yield return StartCoroutine(AnimateSwap(chipA, chipB, posA, posB, false));

            //SWAP THE ITEM
            cellA.SetChip(chipB);
            // The chips are exchanged in the cells before analysis, so the analyzer sees the board
            // after the swap.
            cellB.SetChip(chipA);
            Solution solutionA = cellA.matchAnalyzer.AnalyzeMatchSolution(-1, -1);
            Solution solutionB = cellB.matchAnalyzer.AnalyzeMatchSolution(-1, -1);

            // STEP 2: Animate backward if the move was invalid
            int count = 0;
            if (solutionA != null)
            {
                count += solutionA.count;
            }
            if (solutionB != null)
            {
                count += solutionB.count;
            }
            // Example: solutionA has count 3 and solutionB is null, giving 3, so the swap stands.
            // A count of 2 without a mixed pair bounces back. With a mixed pair any count above
            // zero stands, but zero always bounces back.
            if (count == 0 || (!bMix && count <= 2))
            {
                //bounce back
                yield return StartCoroutine(AnimateSwap(chipA, chipB, posA, posB, true));
                // After the return animation the cells get their original chips back. The
                // bounce-back path calls neither TurnStart nor TurnEnd.
                cellA.SetChip(chipA);
                cellB.SetChip(chipB);
            }
            else
            {
                IngameManager.Instance.TurnStart();
                IngameManager.boardHandler.MatchSolution(solutionA);
                IngameManager.boardHandler.MatchSolution(solutionB);

                // The matches are handed over first. Then any Firecracker that was swapped bursts,
                // and each RainbowYarn bursts with its partner's type only if IsColorChip accepts
                // that type.
                Firecracker firecrackerA = chipA as Firecracker;
                if (firecrackerA)
                {
                    firecrackerA.BurstSpecialChip();
                }
                Firecracker firecrackerB = chipB as Firecracker;
                if (firecrackerB)
                {
                    firecrackerB.BurstSpecialChip();
                }
                RainbowYarn rainbowYarnA = chipA as RainbowYarn;
                if (rainbowYarnA)
                {
                    if (Utils.IsColorChip(chipB.type))
                        rainbowYarnA.BurstSpecialChip(chipB.type);
                }
                RainbowYarn rainbowYarnB = chipB as RainbowYarn;
                if (rainbowYarnB)
                {
                    if (Utils.IsColorChip(chipA.type))
                        rainbowYarnB.BurstSpecialChip(chipA.type);
                }

                IngameManager.Instance.TurnEnd();
            }

            cellA.isGravity = true;
            cellB.isGravity = true;
        }

        /// <summary>
        /// Moves a from posA to posB and b the other way along mirrored arcs. isReturn reverses the
        /// path. Each chip's current cell is flagged isSwapping for the animation, and CheckToSwap
        /// refuses moves on flagged cells.
        /// </summary>
        private IEnumerator AnimateSwap(Chip a, Chip b, Vector3 posA, Vector3 posB, bool isReturn)
        {
            SoundManager.Instance.sfx.Play(isReturn ? "pt_sfx_ingame_block_miss" : "pt_sfx_ingame_block_move");
            if (a)
            {
                a.curCell.isSwapping = true;
            }
            if (b)
            {
                b.curCell.isSwapping = true;
            }

            Vector3 fromPos = isReturn ? posB : posA;
            Vector3 toPos = isReturn ? posA : posB;

            if (isReturn)
            {
                if (a)
                {
                    // On a return leg b is drawn in front and grows while a shrinks. A forward leg
                    // does the opposite, so the chip moving toward its swap target is always on
                    // top.
                    a.transform.DOScale(0.9f, swapDuration * 0.5f).SetLoops(2, LoopType.Yoyo);
                }
                if (b)
                {
                    b.sprite.sortingOrder++;
                    b.transform.DOScale(1.1f, swapDuration * 0.5f).SetLoops(2, LoopType.Yoyo);
                }
            }
            else
            {
                if (a)
                {
                    a.sprite.sortingOrder++;
                    a.transform.DOScale(1.1f, swapDuration * 0.5f).SetLoops(2, LoopType.Yoyo);
                }
                if (b)
                {
                    b.transform.DOScale(0.9f, swapDuration * 0.5f).SetLoops(2, LoopType.Yoyo);
                }
            }
            // The arc bows sideways to the move: a vertical move (same x) bows along x, a
            // horizontal one along y. The offset is 0.2·sin(3.14·t/d), so at t = 0.1 of 0.2 it is
            // about 0.2 units. a adds it and b subtracts it, so the chips pass on opposite sides.
            Vector3 normal = (fromPos.x == toPos.x) ? Vector3.right : Vector3.up;
            float t = 0.0f;
            while (t < swapDuration)
            {
                if (a)
                {
                    a.transform.position = Vector3.Lerp(fromPos, toPos, t / swapDuration) + normal * Mathf.Sin(3.14f * t / swapDuration) * 0.2f;
                }
                if (b)
                {
                    b.transform.position = Vector3.Lerp(toPos, fromPos, t / swapDuration) - normal * Mathf.Sin(3.14f * t / swapDuration) * 0.2f;
                }
                // The loop is driven by frames and may end short of the exact end point. The
                // positions are set directly after the loop for that reason.
                t += Time.deltaTime;
                yield return null;
            }
            // Undoes the sorting-order increase on the same chip that received it before the move.
            if (isReturn)
            {
                if (b)
                    b.sprite.sortingOrder--;
            }
            else
            {
                if (a)
                    a.sprite.sortingOrder--;
            }
            if (a)
            {
                a.transform.position = toPos;
            }
            if (b)
            {
                b.transform.position = fromPos;
            }

            if (a)
            {
                a.curCell.isSwapping = false;
            }
            if (b)
            {
                b.curCell.isSwapping = false;
            }
        }

        /// <summary>
        /// Moves only the sprite's local position, so the chip's transform stays in its cell. Each
        /// step takes 0.1 s with OutCubic easing. For a target to the right, dir is (1, 0, 0): the
        /// sprite moves to x = 5, then to x = −3, then back to 0, about 0.3 s in all.
        /// </summary>
        IEnumerator PlayStuck(Chip target, Vector3 fromPos, Vector3 toPos)
        {
            var dir = (toPos - fromPos).normalized;
            GameObject spriteObj = target.sprite.gameObject;
            float duration = 0.1f;
            if (dir.y ==0)
            {
                spriteObj.transform.DOLocalMoveX(dir.x*5, duration).SetEase(Ease.OutCubic);
                yield return new WaitForSeconds(duration);

                spriteObj.transform.DOLocalMoveX(-dir.x*3, duration).SetEase(Ease.OutCubic);
                yield return new WaitForSeconds(duration);

                spriteObj.transform.DOLocalMoveX(0, duration).SetEase(Ease.OutCubic);
                yield return new WaitForSeconds(duration);
            }
            else
            {
                spriteObj.transform.DOLocalMoveY(dir.y*5, duration).SetEase(Ease.OutCubic);
                yield return new WaitForSeconds(duration);

                spriteObj.transform.DOLocalMoveY(-dir.y*3, duration).SetEase(Ease.OutCubic);
                yield return new WaitForSeconds(duration);

                spriteObj.transform.DOLocalMoveY(0, duration).SetEase(Ease.OutCubic);
                yield return new WaitForSeconds(duration);
            }
        }
    }
}
