/*
 * Decoration that covers a rectangle of board cells. Once none of those cells has a grass tile as
 * its carpet, it plays a collect animation and lowers the clear condition. Initialize records the
 * anchor cell and shifts the child sprites into the tile sorting band. SetData must run after
 * Initialize, because it reads curCell to place, scale and rotate the body and to build the
 * covered-cell list. Update rescans that list every frame, and isDestroying makes sure the collect
 * coroutine starts only once.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

namespace DorteRia
{
    public class Biscuit : Decoration
    {
        public GameObject body;

        private bool isHorizontal;
        private bool isDestroying;
        private List<Cell> listCoveredCell = new List<Cell>();
        private bool isDiscovered = true;

        public override void Initialize(BoardIngredient type, Cell cell)
        {
            base.Initialize(type, cell);

            curCell = cell;

            foreach (SpriteRenderer renderer in body.GetComponentsInChildren<SpriteRenderer>())
            {
                // Adds the tile band offset (-90) to each child's own order, so the children keep
                // their relative stacking inside that band.
                renderer.sortingOrder = renderer.sortingOrder + Board.orderInLayerTile;
            }
        }

        public void SetData(bool isHorizontal, int magnification)
        {
            this.isHorizontal = isHorizontal;

            // For example, magnification 2 with cellSize 56 gives scaling 0.5, margin 28 and
            // centralSupporter 84, so a horizontal biscuit sits at (84, -28) and a vertical one at
            // (28, -84).
            float scaling = magnification * 0.25f;
            float margin = (magnification - 1) * (Board.cellSize * 0.5f);
            float centralSupporter = (magnification - 0.5f) * (Board.cellSize * 1);

            Vector3 tempPos = new Vector3();

            tempPos.x = isHorizontal ? centralSupporter : margin;
            tempPos.y = isHorizontal ? -margin : -centralSupporter;
            transform.localPosition = tempPos;
            transform.localScale = Utils.v3One * scaling;
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, isHorizontal ? 90 : 0));

            // The footprint is magnification by twice magnification cells, with the long side
            // along x when horizontal; for example, magnification 2 horizontal covers 4 columns by
            // 2 rows, 8 cells in all.
            int xRange = isHorizontal ? magnification * 2 : magnification;
            int yRange = isHorizontal ? magnification : magnification * 2;

            for (int xIdx = 0; xIdx < xRange; xIdx++)
            {
                for (int yIdx = 0; yIdx < yRange; yIdx++)
                {
                    // Rows are taken downward from the anchor (pos.y minus yIdx), and GetCell
                    // results are stored as returned; Update skips falsy entries.
                    listCoveredCell.Add(IngameManager.boardHandler.GetCell(curCell.pos.x + xIdx, curCell.pos.y - yIdx));
                }
            }
        }

        void Update()
        {
            // isDiscovered is reset every frame, so it stays true only when no covered cell still
            // holds a grass carpet; an empty list counts as discovered.
            isDiscovered = true;
            foreach(Cell cell in listCoveredCell)
            {
                if (cell && cell.SlotCarpet is GrassTile) isDiscovered = false;
            }
            if(!isDestroying && isDiscovered)
            {
                isDestroying = true;
                StartCoroutine(PlayCollectEffect());
            }
        }

        IEnumerator PlayCollectEffect()
        {
            SpriteRenderer[] renderers = body.GetComponentsInChildren<SpriteRenderer>();

            foreach (SpriteRenderer renderer in renderers)
            {
                renderer.sortingLayerName = Board.sortingLayerEffect;
            }

            float duration = 0.5f;
            // A horizontal biscuit first rotates back to zero and waits the 0.5 s before it starts
            // shrinking.
            if (isHorizontal)
            {
                transform.DOLocalRotate(Utils.v3Zero, duration, RotateMode.Fast);
                yield return new WaitForSeconds(duration);
            }
            transform.DOScale(0.25f, 1);

            // The clear condition is decreased as soon as the 1 s scale tween starts, not after it
            // ends.
            SingletonForGameObject<IngameManager>.Instance.DecreaseClearCondition(gameObject, type, false);  // 목표치감소
        }
    }
}
