/*
 * A block in the carpet slot that carries a level counter. Each burst lowers the level, plays an
 * effect and replaces the visual with the one for the new level. When the level reaches zero, the
 * tile empties the slot, reports to the clear condition and destroys itself.
 */
using UnityEngine;

namespace DorteRia
{
    public class GrassTile : Block
    {
        #region Inspector Variables
        #endregion

        /// <summary>
        /// The pooled visual for the current level, parented to this object. Its SpriteRenderer
        /// replaces sprite.
        /// </summary>
        GameObject grassTileByLevel;

        private int curLevel;
        #region Member Variables
        #endregion
        public override void Initialize(BoardIngredient type, Cell cell, int level)
        {
            base.Initialize(type, cell, level);
            curLevel = level;
            cell.SlotCarpet = this;
            cell.SlotCarpet.curCell = cell; //SetChip은 시점이 너무 늦음;
            MakeGrassTileByLevel(level);
        }

        public void MakeGrassTileByLevel(int level)
        {
            // The effect index is offset from the level: level 1 gives 14 and level 2 gives 15, so
            // the level must be at least 1.
            grassTileByLevel = SpawnStringIngameEffect.GetSpawnedObject((IngameEffectType)(14 + (level - 1)));
            grassTileByLevel.transform.SetParent(transform);
            grassTileByLevel.transform.localPosition = Utils.v3Zero;
            grassTileByLevel.transform.localScale = Utils.v3One;
            sprite = grassTileByLevel.GetComponent<SpriteRenderer>();
            sprite.sortingOrder = Board.orderInLayerCarpet;
        }

        /// <summary>
        /// A call when curLevel is already 0 does nothing.
        /// </summary>
        public override void BurstBlock()
        {
            if (curLevel > 0)
            {
                curLevel--;
                SoundManager.Instance.sfx.Play("pt_sfx_ingame_obj_leaf");
                var eff = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.EffBurstGrass);
                eff.transform.SetParent(curCell.transform);
                eff.transform.localPosition = Utils.v3Zero;
                eff.transform.localScale = Utils.v3One;

                // The burst effect is released after 0.667 seconds, and the old level visual is
                // released before any new one is made.
                SpawnStringIngameEffect.Despawn(eff.transform, 0.667f);
                SpawnStringIngameEffect.Despawn(grassTileByLevel.transform);

                if (curLevel > 0)
                {
                    MakeGrassTileByLevel(curLevel);

                }                
                else
                {
                    // The slot is cleared before Destroy so the cell holds no reference to the
                    // destroyed tile.
                    curCell.SlotCarpet = null;

                    IngameManager.Instance.DecreaseClearCondition(null, type, isPoolingObj:true);
                    Destroy(gameObject);
                }

            }

        }

        /// <summary>
        /// Matches in neighbouring cells do not damage this tile.
        /// </summary>
        public override bool CanBeBurstedByNearCell()
        {
            return false;
        }



        #region Functions
        #endregion
    }
}
