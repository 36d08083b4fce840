/*
 * A block in the layered slot that keeps its cell fixed while it has levels left. Each burst
 * lowers the level, plays a sound and effect, and replaces the visual. At zero it empties the
 * slot, releases the cell, reports to the clear condition and destroys itself.
 */
using UnityEngine;

namespace DorteRia
{
    public class SpringJail : Block
    {
        #region Inspector Variables
        #endregion

        GameObject springJailByLevel;

        private int curLevel;
        #region Member Variables
        #endregion
        public override void Initialize(BoardIngredient type, Cell cell, int level)
        {
            base.Initialize(type, cell, level);
            curLevel = level;
            cell.SlotLayered = this;
            cell.SlotLayered.curCell = cell;
            // Runs after curCell is assigned on the line above. The override's base call clears
            // isFixed and then sets it true, so the cell starts out fixed.
            ResetCurrentCellStatus();
            MakeSpringJailByLevel(level);
        }
        public void MakeSpringJailByLevel(int level)
        {
            // The effect index is offset from the level: level 1 gives 16 and level 2 gives 17, so
            // the level must be at least 1.
            springJailByLevel = SpawnStringIngameEffect.GetSpawnedObject((IngameEffectType)(16 + (level -1)));
            springJailByLevel.transform.SetParent(transform);
            springJailByLevel.transform.localPosition = Utils.v3Zero;
            springJailByLevel.transform.localScale = Utils.v3One;
            sprite = springJailByLevel.GetComponent<SpriteRenderer>();
            sprite.sortingOrder = Board.orderInLayerLayered;

        }

        public override void BurstBlock()
        {
            if (curLevel > 0)
            {
                curLevel--;
                // The sound is chosen by the remaining level: fence_2 while levels remain and
                // fence_1 on the final break.
                SoundManager.Instance.sfx.Play(curLevel > 0 ? "pt_sfx_ingame_obj_fence_2" : "pt_sfx_ingame_obj_fence_1");
                var eff = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.EffBurstBox);
                eff.transform.SetParent(curCell.transform);
                eff.transform.localPosition = Utils.v3Zero;
                eff.transform.localScale = Utils.v3One;

                SpawnStringIngameEffect.Despawn(eff.transform, 0.667f);
                SpawnStringIngameEffect.Despawn(springJailByLevel.transform);
                if (curLevel > 0)
                {
                    MakeSpringJailByLevel(curLevel);
                }
                else
                {
                    curCell.SlotLayered = null;
                    // Releasing isFixed before Destroy lets the cell behave normally once the jail
                    // is gone.
                    curCell.isFixed = false;

                    IngameManager.Instance.DecreaseClearCondition(null, type, isPoolingObj: true);


                    Destroy(gameObject);
                }              
               
            }

        }

        /// <summary>
        /// Matches in neighbouring cells do not damage the jail.
        /// </summary>
        public override bool CanBeBurstedByNearCell()
        {
            return false;
        }

        /// <summary>
        /// The base call clears isFixed, and this override sets it back to true whenever a cell is
        /// assigned.
        /// </summary>
        public override void ResetCurrentCellStatus()
        {
            base.ResetCurrentCellStatus();

            if (!curCell)
                return;
            curCell.isFixed = true;
        }

        #region Functions
        #endregion
    }
}
