/*
 * Board element with bounce, pop and merge animations built from DOTween tweens and coroutines.
 * isPopping is set during pop and merge, which blocks bounces, and is cleared once the cell has
 * destroyed the chip. In a merge every chip bursts its own cell and slides toward the target cell.
 * Only the chip already on the target creates the special block, after the delay. Collected
 * colours are reported as the chip type's offset from Chip1.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

namespace DorteRia
{
    public class Chip : Element
    {
        public float dropSpeed;
        /// <summary>
        /// Non-zero after a diagonal move; its sign sets the tilt direction of the next bounce, and
        /// Bounce resets it to 0.
        /// </summary>
        public int markOfDiagonalMove;
        public bool isDropping, isPopping = false;

        public void Bounce()
        {
            // Skips the bounce while popping or when the component is inactive, since
            // StartCoroutine needs an active object.
            if (!isPopping && isActiveAndEnabled)
            {
                SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_drop");

                if (markOfDiagonalMove == 0)
                {
                    StartCoroutine(PlayBounce());
                }
                else
                {
                    StartCoroutine(PlayDiagonalBounce(markOfDiagonalMove));
                    markOfDiagonalMove = 0;
                }
            }
        }
        IEnumerator PlayBounce()
        {
            float time = 0.1f;

            // Moves the sprite down 3, up to 1, then back to 0, each step taking 0.1 s; only the
            // sprite child moves, not the chip's own transform.
            sprite.gameObject.transform.DOLocalMoveY(-3, time).SetEase(Ease.InOutSine);
            yield return new WaitForSeconds(time);
            sprite.gameObject.transform.DOLocalMoveY(1, time).SetEase(Ease.InOutSine);
            yield return new WaitForSeconds(time);
            sprite.gameObject.transform.DOLocalMoveY(0, time).SetEase(Ease.InOutSine);
        }
        IEnumerator PlayDiagonalBounce(int direction)
        {
            float time = 0.1f;

            // For direction 1 the tilt goes to -3 degrees, overshoots to 1, then returns to 0;
            // direction -1 mirrors this.
            sprite.gameObject.transform.DOLocalRotate(new Vector3(0, 0, 3 * -direction), time).SetEase(Ease.InOutSine);
            yield return new WaitForSeconds(time);
            sprite.gameObject.transform.DOLocalRotate(new Vector3(0, 0, 1 * direction), time).SetEase(Ease.InOutSine);
            yield return new WaitForSeconds(time);
            sprite.gameObject.transform.DOLocalRotate(Utils.v3Zero, time).SetEase(Ease.InOutSine);
        }

        public void Pop()
        {
            SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_break");

            StartCoroutine(PlayPop());
        }
        IEnumerator PlayPop()
        {
            isPopping = true;
            sprite.gameObject.transform.DOScale(0, 0.2f);
            // type - Chip1 gives the colour index, which assumes the chip has a colour type.
            SingletonForGameObject<IngameManager>.Instance.CollectColorChip(curCell.transform, type - BoardIngredient.Chip1);
            yield return new WaitForSeconds(0.2f);
            // The cell destroys the chip only after the 0.2 s scale-out has had time to finish.
            curCell.DestroyChip();
            isPopping = false;
        }

        public void Merge(Cell targetCell, Solution solution)
        {
            StartCoroutine(PlayMerge(targetCell, solution));
        }
        IEnumerator PlayMerge(Cell targetCell, Solution solution)
        {
            PlaySoundWhenSpecialBlockMake(solution);

            isPopping = true;
            // The cell is burst before the chip animates, so the slide starts with the cell
            // already handled.
            IngameManager.boardHandler.BurstCell(curCell, true, Side.Null, false);
           
            if (targetCell != curCell)
            {
                // Lowering the order draws sliding chips beneath the chip that already sits on the
                // target cell.
                sprite.sortingOrder--;

                sprite.gameObject.transform.DOMove(targetCell.transform.position, 0.2f);
                sprite.gameObject.transform.DOScale(0.7f, 0.2f);
            }
            SingletonForGameObject<IngameManager>.Instance.CollectColorChip(curCell.transform, type - BoardIngredient.Chip1);
            yield return new WaitForSeconds(0.2f);
            curCell.DestroyChip();
            isPopping = false;

            // Only the chip already on the target cell calls CreateSpecialBlock, after its own 0.2
            // s delay.
            if (targetCell == curCell)
            { // 합쳐지는 곳 == 생기는 곳,  블락스페셜 생성부분
                IngameManager.boardHandler.CreateSpecialBlock(solution);
            }
        }

        private void PlaySoundWhenSpecialBlockMake(Solution solution)
        {
            // A count of 3 plays nothing. A count of 4 plays the 2x2 sound for a box and the 4x1
            // sound for a horizontal or vertical line. Counts of 5 or 6 play the 4x1/3x3 sound
            // when the solution is both horizontal and vertical, and the 5x1 sound otherwise. A
            // count of 7 always plays the 5x1 sound.
            switch (solution.count)
            {
                case 3:
                    break;
                case 4:
                    if (solution.isBox) SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_2x2_appear");
                    else if (solution.isHorizontal) SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_4x1_or_3x3_appear");
                    else if (solution.isVertical) SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_4x1_or_3x3_appear");
                    break;
                case 5:
                case 6:
                    if (solution.isVertical && solution.isHorizontal) SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_4x1_or_3x3_appear");
                    else SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_5x1_appear");
                    break;
                case 7:
                    SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_5x1_appear");
                    break;
                default:
                    break;
            }
        }
    }
}
