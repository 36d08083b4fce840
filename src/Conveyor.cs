/*
 * Builds and animates one segment of a conveyor path on the board. SetData links a segment to the
 * one after it. It picks a straight or corner sprite and a rotation from the directions toward the
 * previous and next cells, and adds a portal object at an open end. PrepareToMove walks forward
 * along nextConveyor and marks each cell as working. Move then starts a cascade: each segment's
 * ReceivePrevElement takes the previous cell's base and layered elements, tweens them in and
 * passes its own former elements on. After the tween time it turns gravity back on and runs match
 * analysis for its cell.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DorteRia
{
    public class Conveyor : Decoration
    {
        #region Inspector Variables

        /// <summary>
        /// SetData uses index 0 for every straight piece, where the previous and next cells lie on
        /// opposite sides, and index 1 for every corner. The rotation set in SetData orients both.
        /// </summary>
        public Sprite[] sprites;

        #endregion

        #region Member Variables
       
        /// <summary>
        /// The following segment in the path. PrepareToMove, Move and ReceivePrevElement all follow
        /// this link, so SetData must set it before any of them run.
        /// </summary>
        public Conveyor nextConveyor;

        /// <summary>
        /// True while this segment's ReceivePrevElement is waiting out its tween. A delivery that
        /// arrives during that time is dropped, and this is what ends the hand-off chain when it
        /// comes back round to a segment that is still moving.
        /// </summary>
        bool isMoving;

        #endregion

        public override void Initialize(BoardIngredient type, Cell cell)
        {
            base.Initialize(type, cell);
            // Element.Initialize does not store the cell, so it is assigned here before SetData
            // reads curCell.pos.
            curCell = cell;

            sprite.sortingOrder = Board.orderInLayerTile;
        }

        public void SetData(int prevX, int prevY, Conveyor nextConveyor)
        {
            this.nextConveyor = nextConveyor;

            // Both sides are measured from this cell: prevToThis points toward the previous cell
            // and thisToNext toward the next one.
            Side prevToThis = Utils.DirectionByVector(prevX - curCell.pos.x, prevY - curCell.pos.y);
            Side thisToNext = Utils.DirectionByVector(nextConveyor.curCell.pos.x - curCell.pos.x, nextConveyor.curCell.pos.y - curCell.pos.y);

            Sprite sprite = null;
            int spriteZ = 0;

            bool makePortal = false;
            var portalPos = Utils.v3Zero;
            int portalZ = 0;

            // Straight pieces have the previous and next cells on opposite sides, or one side is
            // Side.Null. For example, previous on Top and next on Bottom gives sprites[0] turned
            // 270 degrees with no portal.
            if ((prevToThis == Side.Top && thisToNext == Side.Bottom)
                || (prevToThis == Side.Bottom && thisToNext == Side.Bottom)
                || (prevToThis == Side.Top && thisToNext == Side.Null)
                || (prevToThis == Side.Null && thisToNext == Side.Bottom))
            {
                sprite = sprites[0];
                spriteZ = 270;

                // An entry portal goes on the top edge, turned 180 degrees, when there is no
                // previous direction or when both directions are Bottom. Because of the else-if,
                // this branch places at most one portal.
                if(prevToThis == Side.Null || (prevToThis == Side.Bottom && thisToNext == Side.Bottom))
                {
                    makePortal = true;
                    portalPos = new Vector3(0, Board.cellSize * 0.5f, 0);
                    portalZ = 180;
                }
                else if (thisToNext == Side.Null)
                {
                    makePortal = true;
                    portalPos = new Vector3(0, -Board.cellSize * 0.5f, 0);
                    portalZ = 0;
                }

            }
            else if ((prevToThis == Side.Bottom && thisToNext == Side.Top)
                || (prevToThis == Side.Top && thisToNext == Side.Top)
                || (prevToThis == Side.Bottom && thisToNext == Side.Null)
                || (prevToThis == Side.Null && thisToNext == Side.Top))
            {
                sprite = sprites[0];
                spriteZ = 90;

                if(prevToThis == Side.Null || (prevToThis == Side.Top && thisToNext == Side.Top))
                {
                    makePortal = true;
                    portalPos = new Vector3(0, -Board.cellSize * 0.5f, 0);
                    portalZ = 0;
                }
                
                // Unlike the Top/Bottom branch, these checks are separate ifs. When both hold, the
                // exit-end position and angle overwrite the entry ones.
                if (thisToNext == Side.Null)
                {
                    makePortal = true;
                    portalPos = new Vector3(0, Board.cellSize * 0.5f, 0);
                    portalZ = 180;
                }
            }
            else if ((prevToThis == Side.Left && thisToNext == Side.Right)
                || (prevToThis == Side.Right && thisToNext == Side.Right)
                || (prevToThis == Side.Left && thisToNext == Side.Null)
                || (prevToThis == Side.Null && thisToNext == Side.Right))
            {
                sprite = sprites[0];
                spriteZ = 0;

                if(prevToThis == Side.Null || (prevToThis == Side.Right && thisToNext == Side.Right))
                {
                    makePortal = true;
                    portalPos = new Vector3(-Board.cellSize * 0.5f, 0, 0);
                    portalZ = 270;
                }
                
                if (thisToNext == Side.Null)
                {
                    makePortal = true;
                    portalPos = new Vector3(Board.cellSize * 0.5f, 0, 0);
                    portalZ = 90;
                }
            }
            else if ((prevToThis == Side.Right && thisToNext == Side.Left)
                || (prevToThis == Side.Left && thisToNext == Side.Left)
                || (prevToThis == Side.Right && thisToNext == Side.Null)
                || (prevToThis == Side.Null && thisToNext == Side.Left))
            {
                sprite = sprites[0];
                spriteZ = 180;

                if(prevToThis == Side.Null || (prevToThis == Side.Left && thisToNext == Side.Left))
                {
                    makePortal = true;
                    portalPos = new Vector3(Board.cellSize * 0.5f, 0, 0);
                    portalZ = 90;
                }
                
                if (thisToNext == Side.Null)
                {
                    makePortal = true;
                    portalPos = new Vector3(-Board.cellSize * 0.5f, 0, 0);
                    portalZ = 270;
                }
            }
            else if ((prevToThis == Side.Bottom && thisToNext == Side.Left)
                || (prevToThis == Side.Left && thisToNext == Side.Bottom))
            {
                // Corners use sprites[1] whichever way the flow runs: Bottom/Left is turned 0
                // degrees, Bottom/Right 90, Top/Left 270 and Top/Right 180. Corners never get a
                // portal.
                sprite = sprites[1];
                spriteZ = 0;
            }
            else if ((prevToThis == Side.Bottom && thisToNext == Side.Right)
                || (prevToThis == Side.Right && thisToNext == Side.Bottom))
            {
                sprite = sprites[1];
                spriteZ = 90;
            }
            else if ((prevToThis == Side.Top && thisToNext == Side.Left)
                || (prevToThis == Side.Left && thisToNext == Side.Top))
            {
                sprite = sprites[1];
                spriteZ = 270;
            }
            else if ((prevToThis == Side.Top && thisToNext == Side.Right)
                || (prevToThis == Side.Right && thisToNext == Side.Top))
            {
                sprite = sprites[1];
                spriteZ = 180;
            }

            // If no branch matched, for example when both directions are Side.Null, sprite is
            // still null here and the renderer gets no sprite and a rotation of 0.
            this.sprite.sprite = sprite;
            this.sprite.gameObject.transform.localRotation = Quaternion.Euler(0, 0, spriteZ);

            if (makePortal)
            {
                // The portal is made a child of this segment, so its offset and angle are local.
                // Half a cell along one axis puts it on that edge.
                var portalGo = PrefabStorage.inst.GetItem(PrefabStorageType.ConveyorPortal);
                portalGo.transform.SetParent(transform);
                portalGo.transform.localPosition = portalPos;
                portalGo.transform.localRotation = Quaternion.Euler(0, 0, portalZ);
            }
        }
        
        /// <summary>
        /// Marks this cell and each following one as working, recursing along nextConveyor. The
        /// recursion stops at the first cell that is already marked, which in a closed loop is the
        /// starting cell. ReceivePrevElement clears the flag after its move.
        /// </summary>
        public void PrepareToMove()
        {
            if (curCell.isThisCellWorking)
                return;

            curCell.isThisCellWorking = true;
            nextConveyor.PrepareToMove();
        }

        public void Move()
        {
            // Sends this cell's current base and layered elements to the next segment, on a
            // coroutine owned by this component. This segment is only refilled when the cascade
            // reaches it again.
            StartCoroutine(nextConveyor.ReceivePrevElement(curCell.SlotBase, curCell.SlotLayered));
        }

        /// <summary>
        /// Takes the previous segment's elements, starts their tweens and forwards this cell's old
        /// elements before it waits. StartCoroutine runs each nested coroutine up to its first
        /// yield at once, so every segment in the chain starts moving in the same frame.
        /// </summary>
        IEnumerator ReceivePrevElement(Element newBase, Element newLayered)
        {
            if(isMoving)
                yield break;

            curCell.isGravity = false;
            isMoving = true;

            var duration = 0.5f;

            // Read from the incoming element's curCell before SetBase below. The base element is
            // checked first, and the layered one only when there is no base. If neither exists the
            // result is false and nothing is animated.
            var isAdjoining = (newBase || newLayered) && Utils.IsAdjoiningCellOnStraight(curCell.pos, (newBase ? newBase : newLayered).curCell.pos);

            // Captured before the slots are overwritten, because these are what the StartCoroutine
            // below passes on.
            var curBase = curCell.SlotBase;
            var curLayered = curCell.SlotLayered;

            curCell.SetBase(newBase);
            curCell.SetLayered(newLayered);

            // The vector from the next segment to this one, used as the start offset for a
            // jump-in.
            var nextToThis = transform.position - nextConveyor.transform.position;

            if (newBase)
            {
                // A move between neighbouring cells just slides the element home. Any other move
                // starts the element one step upstream, on the side away from the next segment, at
                // half scale, and it grows while it slides. For example, with this segment at
                // world (0,0) and the next at (1,0), the element starts at local (-1,0).
                if (isAdjoining)
                {
                    newBase.transform.DOLocalMove(Utils.v3Zero, duration);
                }
                else
                {
                    newBase.transform.localPosition = Utils.v3Zero + nextToThis;
                    newBase.transform.localScale = Utils.v3One * 0.5f;
                    newBase.transform.DOScale(1f, duration);
                    newBase.transform.DOLocalMove(Utils.v3Zero, duration);
                }
            }
            if (newLayered)
            {
                if (isAdjoining)
                {
                    newLayered.transform.DOLocalMove(Utils.v3Zero, duration);
                }
                else
                {
                    newLayered.transform.localPosition = Utils.v3Zero + nextToThis;
                    newLayered.transform.localScale = Utils.v3One * 0.5f;
                    newLayered.transform.DOScale(1f, duration);
                    newLayered.transform.DOLocalMove(Utils.v3Zero, duration);
                }
            }

            // Forwarding happens before the wait. If the next segment is already moving, that call
            // ends at once and takes nothing.
            StartCoroutine(nextConveyor.ReceivePrevElement(curBase, curLayered));

            yield return new WaitForSeconds(duration);

            isMoving = false;

            curCell.isGravity = true;

            curCell.isThisCellWorking = false;
            // Each segment checks its own matches once its move time has passed.
            IngameManager.boardHandler.MatchSolution(curCell.matchAnalyzer.AnalyzeMatchSolution());
        }
    }
}
