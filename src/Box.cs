/*
 * Multi-level block that holds its cell fixed and loses one level per burst. Initialize registers
 * the box as the cell's base slot, marks the cell fixed and spawns the visual for the starting
 * level. BurstBlock lowers the level and swaps in a new visual. When the level reaches zero it
 * frees the cell, lowers the clear condition and destroys itself.
 */
using UnityEngine;

namespace DorteRia
{
    public class Box : Block  // 박스는 장기판에 올라갈 수 없음
    {
        GameObject boxByLevel;

        int curLevel;

        public override void Initialize(BoardIngredient type, Cell cell, int level)
        {
            base.Initialize(type, cell, level);

            curLevel = level;

            cell.SlotBase = this;
            cell.SlotBase.curCell = cell;
            ResetCurrentCellStatus();

            MakeBoxByLevel(level);
        }

        public void MakeBoxByLevel(int level)
        {
            // The visual is picked as an offset from EffBombWhiteChip, so level 1 uses that entry
            // and each higher level uses the next enum value.
            boxByLevel = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.EffBombWhiteChip + level - 1);
            boxByLevel.transform.SetParent(transform);
            boxByLevel.transform.localPosition = Utils.v3Zero;
            boxByLevel.transform.localScale = Utils.v3One;

            sprite = boxByLevel.GetComponent<SpriteRenderer>();
            sprite.sortingOrder = Board.orderInLayerBasis;
        }

        public override void BurstBlock()
        {
            // A box already at level 0 ignores further bursts.
            if (curLevel > 0) // common data of layered tile
            {
                curLevel--;

                // The sound is chosen from the level after the decrement: one for above 2, one for
                // 1 or 2, and one for 0.
                SingletonForGameObject<SoundManager>.Instance.sfx.Play(curLevel > 2 ? "pt_sfx_ingame_obj_box_3" : curLevel > 0 ? "pt_sfx_ingame_obj_box_2" : "pt_sfx_ingame_obj_box_1");

                // BurstEffect
                GameObject goEffect = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.EffBurstBox);
                goEffect.transform.SetParent(curCell.transform);
                goEffect.transform.localPosition = Utils.v3Zero;
                goEffect.transform.localScale = Utils.v3One;

                // The burst effect is despawned after 0.667 s, while the old level visual is
                // despawned at once, before any new one is made.
                SpawnStringIngameEffect.Despawn(goEffect.transform, 0.667f);
                SpawnStringIngameEffect.Despawn(boxByLevel.transform);

                if (curLevel > 0)
                {
                    MakeBoxByLevel(curLevel);
                }
                else
                {
                    // Clearing SlotBase and isFixed releases the cell before the box object is
                    // destroyed.
                    curCell.SlotBase = null;
                    curCell.isFixed = false;
                    SingletonForGameObject<IngameManager>.Instance.DecreaseClearCondition(null, type, true);  // 목표치감소
                    Destroy(this.gameObject);    // 박스제거
                }
            }
        }

        public override bool CanBeBurstedByNearCell()
        {
            return true;
        }

        public override void ResetCurrentCellStatus()
        {
            // 박스는 장기판에 올라갈 수 없음
            base.ResetCurrentCellStatus();

            // With no current cell there is nothing to mark; otherwise the cell stays fixed while
            // the box occupies it.
            if (!curCell) return;

            curCell.isFixed = true;
        }
    }
}
