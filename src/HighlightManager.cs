/*
 * Moves GameObjects out of their normal hierarchy onto a dedicated "Highlight" layer and puts them
 * back later. Regist snapshots an object's parent, sibling index, local position and layer into a
 * HighlightObject and keeps it in _listHighlightObject. It then reparents the object under
 * transCanvas if it is on the UI layer, or under transWorld otherwise, and sets the Highlight
 * layer on its whole subtree. Unregist restores the snapshot and drops the entry. DorteRiaAwake
 * must run first, because it creates the list and looks up the layer index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    public class HighlightManager : SingletonForGameObject<HighlightManager>
    {
        public Transform transWorld;
        public Transform transCanvas;

        private int _nLayerIndex;
        private List<HighlightObject> _listHighlightObject;

        protected override void DorteRiaAwake()
        {
            _listHighlightObject 	= new List<HighlightObject>();
            // NameToLayer returns -1 when no layer named "Highlight" exists.
            _nLayerIndex 			= LayerMask.NameToLayer("Highlight");
        }

        public void Regist(GameObject go_)
        {
            if (go_ == null)
            {
                return;
            }

            // The snapshot is taken before the duplicate check. For an object already in the list,
            // the new snapshot is discarded, so the stored entry keeps the placement from the
            // first registration.
            HighlightObject highlightObject = new HighlightObject(go_);
            if (!_listHighlightObject.Exists(h => h.gameObject == go_))
            {
                _listHighlightObject.Add(highlightObject);
            }

            
            if (LayerMask.NameToLayer("UI") == go_.layer)
            {
                highlightObject.gameObject.transform.SetParent(transCanvas);
            }
            else
            {
                highlightObject.gameObject.transform.SetParent(transWorld);
                // Under transWorld the object keeps its previous local x and y, but z is forced to
                // -10; Unregist restores the saved local position.
                highlightObject.gameObject.transform.localPosition = new Vector3(highlightObject.prevLocalPosition.x, highlightObject.prevLocalPosition.y, -10f);
            }

            this.SetLayerObjAndChild(highlightObject.gameObject, _nLayerIndex);
        }

        public void Unregist(GameObject go_)
        {
            int nCount = _listHighlightObject.Count;
            for (int i = 0; i < nCount; ++i)
            {
                if (_listHighlightObject[i].gameObject == go_)
                {
                    this.Unregist(_listHighlightObject[i]);
                    // The private Unregist removes the entry from the list, so the loop stops here
                    // rather than continuing with a stale count.
                    break;
                }
                else
                {
                    continue;
                }
            }
        }

        public void UnregistAll()
        {
            int count = _listHighlightObject.Count;
            // Walks backwards because each Unregist removes the entry at index i; walking forward
            // would skip the entries that shift down.
            for (int i = count - 1; i >= 0; --i)
            {
                this.Unregist(_listHighlightObject[i]);
            }

            _listHighlightObject.Clear();
        }

        private void Unregist(HighlightObject object_)
        {
            object_.gameObject.transform.SetParent(object_.prevParent);
            // The parent is restored first, since sibling index and local position are both
            // relative to it.
            object_.gameObject.transform.SetSiblingIndex(object_.prevSiblingIndex);
            object_.gameObject.transform.localPosition = object_.prevLocalPosition;

            // Only the root's saved layer is passed down, so descendants that had other layers
            // come back on the root's layer.
            this.SetLayerObjAndChild(object_.gameObject, object_.prevLayerIndex);

            // HighlightObject is a struct, so Remove finds the entry by field-by-field equality
            // with the stored copy.
            _listHighlightObject.Remove(object_);
        }

        private void SetLayerObjAndChild(GameObject go_, int nLayerIndex_)
        {
            if (null == go_)
            {
                return;
            }

            go_.layer = nLayerIndex_;
            int count = go_.transform.childCount;
            for (int i = 0; i < count; ++i)
            {
                Transform child = go_.transform.GetChild(i);
                if (null == child)
                {
                    continue;
                }
                this.SetLayerObjAndChild(child.gameObject, nLayerIndex_);
            }
        }

        private void SetOrderInLayer(GameObject go_, int nLayerIndex_)
        {
            if (null == go_)
            {
                return;
            }

            int count = go_.transform.childCount;
            for (int i = 0; i < count; ++i)
            {
                Transform child = go_.transform.GetChild(i);
                if (null == child)
                {
                    continue;
                }
                this.SetOrderInLayer(child.gameObject, nLayerIndex_);
            }
        }
    }

    /// <summary>
    /// Records where an object sat before highlighting. The constructor captures it, and Unregist
    /// uses it to put the object back.
    /// </summary>
    public struct HighlightObject
    {
        public GameObject gameObject;

        public Transform 	prevParent;
        public int 			prevSiblingIndex;
        public int 			prevLayerIndex;

        public Vector3 prevLocalPosition;

        public HighlightObject(GameObject obj_)
        {
            gameObject = obj_;

            prevLayerIndex = gameObject.layer;
            prevSiblingIndex = gameObject.transform.GetSiblingIndex();
            prevParent = gameObject.transform.parent;
            prevLocalPosition = gameObject.transform.localPosition;
        }
    }
}
