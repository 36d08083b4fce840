/*
 * Collects a mouse chip once it sits on a bring-down goal cell. Update polls every frame, and when
 * the cell has gravity on and the chip is neither dropping nor popping, it starts
 * PlayCollectEffect. That coroutine lowers the on-board mouse count, clears the cell's chip and
 * counts the goal down with a collecting effect. It then destroys the object a second later.
 */
using System.Collections;
using UnityEngine;

namespace DorteRia
{
    public class ToyMouse : Chip
    {
        public ToyMouse()
        {

        }

        public override void Initialize(BoardIngredient type, Cell cell)
        {
            base.Initialize(type, cell);

            this.sprite.sortingOrder = Board.orderInLayerBasis;
            cell.SetChip(this);
        }

        void Update()
        {
            // 아래에 도착했을 때
            if (this.curCell.isGravity == false)
            {
                return;
            }

            // 드랍중이라면
            if (this.isDropping == true)
            {
                return;
            }

            // 팝중이라면
            if (this.isPopping == true)
            {
                return;
            }

            if (this.curCell.isBringDownGoal)
            {
                StartCoroutine(PlayCollectEffect());
            }
        }

        IEnumerator PlayCollectEffect()
        {
            // Set first, so that Update calls during the one-second wait do not start a second
            // collection.
            this.isPopping = true;

            IngameManager.levelProperty.generatedToyMouseOnBoard--;
            this.curCell.DestroyChip();

            SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_obj_diamond_down");

            GameObject effCollecting = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.CollectingToyMouse);
            effCollecting.transform.SetParent(this.curCell.transform);
            effCollecting.transform.localPosition = Utils.v3Zero;
            effCollecting.transform.localScale = Utils.v3One;
            SingletonForGameObject<IngameManager>.Instance.DecreaseClearCondition(effCollecting, this.type, true);

            yield return new WaitForSeconds(1.0f);

            this.isPopping = true;
            Destroy(this.gameObject);
        }
    }
}
