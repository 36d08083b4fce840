/*
 * Builds and caches thumbnail copies of furniture prefabs, scaled to fit a 178 by 116 box.
 * SetFurnitureThumbnail creates or reuses an instance keyed by episode, furniture and type. It
 * shows only the child variant for that type, measures the visible parts and caches the bounds,
 * then parents, centres and scales the copy. DisableFurniture hides or destroys a cached copy, and
 * ClearDic forgets all three caches without destroying anything. SetType, SetIconType and
 * SetPaintType decide which children are active and whose rects count toward the bounds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace DorteRia
{
    public class ThumbnailFactory : MonoBehaviour
    {
        /// <summary>
        /// The fit box, in the parent's local units.
        /// </summary>
        private const float MAX_WIDTH = 178;
        private const float MAX_HEIGHT = 116;

        /// <summary>
        /// Instances keyed "episode_furniture_type", so each type of the same item gets its own
        /// copy.
        /// </summary>
        private Dictionary<string, GameObject> _thumbnailDic = new Dictionary<string, GameObject>();
        /// <summary>
        /// Bounds stored per instance key, so later calls skip toggling and measuring the children
        /// again.
        /// </summary>
        private Dictionary<string, Bounds> _boundsDic = new Dictionary<string, Bounds>();
        /// <summary>
        /// Prefab RectTransforms keyed "episode_furniture" and shared by every type of one item;
        /// positions read from them are the prefab's, not the copy's.
        /// </summary>
        private Dictionary<string, RectTransform> _transformDic = new Dictionary<string, RectTransform>();

        public GameObject SetFurnitureThumbnail(int episodeID_, int furnitureID_, int type_, Transform parent_)
        {
            string _key = Utility.UseStringBuilder("{0}_{1}_{2}", episodeID_, furnitureID_, type_);
            string _transformKey = Utility.UseStringBuilder("{0}_{1}", episodeID_, furnitureID_);
            GameObject _furniture;
            RectTransform _transform;

            if (!this._thumbnailDic.ContainsKey(_key))
            {
                // On the first request for this key, the prefab is loaded and copied at its own
                // world position with the default rotation.
                GameObject _original = SingletonForGameObject<ResourceManager>.Instance.Get("Furniture_" + episodeID_ + "_" + furnitureID_);

                if (!_transformDic.ContainsKey(_transformKey))
                {
                    _transform = _original.GetComponent<RectTransform>();
                    _transformDic[_transformKey] = _transform;
                }
                else
                    _transform = _transformDic[_transformKey];

                _furniture = GameObject.Instantiate<GameObject>(_original, _original.transform.position, Utils.defaultRotation);

                this._thumbnailDic[_key] = _furniture;
            }
            else
            {
                _furniture = this._thumbnailDic[_key];
                _transform = _transformDic[_transformKey];
                // A cached copy may have been hidden by DisableFurniture, so it is shown again.
                _furniture.SetActive(true);
            }

            // Stops the Animator so the thumbnail stays still.
            AnimationPlayer.StopMecanim(_furniture.GetComponent<Animator>());
            bool isPaintType = SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData.CheckPaintType(episodeID_, furnitureID_);
            Bounds _bounds;

            // Cached bounds skip the child setup and rely on the copy still having the children
            // toggled on its first call.
            if (_boundsDic.ContainsKey(_key))
                _bounds = _boundsDic[_key];

            else
            {
                // Paint-type items are identified from the spec data; the others count as icon
                // items when their first child is named "ICON_CHECKER", so child 0 must exist.
                if (isPaintType)
                    _bounds = SetPaintType(_furniture, type_);
                else
                {
                    if (string.Equals(_furniture.transform.GetChild(0).name, "ICON_CHECKER"))
                        _bounds = SetIconType(_furniture, type_);
                    else
                        _bounds = SetType(_furniture, type_);
                }

                _boundsDic[_key] = _bounds;
            }

            // Assigning parent keeps the world position; the lines below then overwrite local
            // position and scale.
            _furniture.transform.parent = parent_.transform;

            // The smaller ratio is used so the bounds fit in both directions. Example: bounds 356
            // by 116 give ratio_x 0.5 and ratio_y 1, so 0.5 is used and the result is 178 by 58. A
            // zero-size dimension divides by zero.
            float ratio_x = MAX_WIDTH / _bounds.size.x;
            float ratio_y = MAX_HEIGHT / _bounds.size.y;
            float ratio_fix = ratio_x > ratio_y ? ratio_y : ratio_x;

            // The offset from the bounds centre to the prefab pivot, scaled by the same ratio,
            // places the bounds centre on the parent's origin, provided world and parent units
            // match.
            Vector3 pos = (_transform.position - _bounds.center);
            _furniture.transform.localPosition = (ratio_fix * pos);
            _furniture.transform.localScale = ratio_fix * Utils.v3One;

            return _furniture;
        }
      
        /// <summary>
        /// Starts a zero-size box at the transform's own position and grows it over each direct
        /// child. Each child contributes a box centred on its position, sized as its rect width and
        /// height times its local scale. Grandchildren and the parent's own rect are not measured.
        /// </summary>
        private Bounds CalculateBounds(RectTransform transform, float uiScaleFactor = 1.0f)
        {
            Bounds bounds = new Bounds(transform.position, Vector3.zero);

            if (transform.childCount > 0)
            {
                // Each direct child must carry a RectTransform, or this cast fails.
                foreach (RectTransform child in transform)
                {
                    Bounds childBounds = new Bounds(child.position, 
                    Vector3.Scale(new Vector3(child.rect.width, child.rect.height, 0), child.localScale));
                    bounds.Encapsulate(childBounds);
                }
            }

            return bounds;
        }

        /// <summary>
        /// Among the variant children A, B and C, only the one matching the type is shown and
        /// measured through CalculateBounds, and the others are hidden. Every non-variant child is
        /// shown and its own rect is added. Example: type 2 with children A, B and Base hides A,
        /// measures B with its children, and adds Base.
        /// </summary>
        Bounds SetType(GameObject furniture, int type_)
        {
            string _key = GetName(type_);

            int _count = furniture.transform.childCount;
            Transform _trans;
            RectTransform _transRect;
            Bounds _tempBound;

            Bounds _resultBound = new Bounds();
            // The first measured box replaces the default zero box, so the union does not stretch
            // toward the origin.
            bool _isFirst = false;

            for (int i = 0; i < _count; i++)
            {
                _trans = furniture.transform.GetChild(i);
                _transRect = _trans.GetComponent<RectTransform>();

                if (_trans.name.Equals("A") || _trans.name.Equals("B") || _trans.name.Equals("C"))
                {
                    if (_key.Equals(_trans.name))
                    {
                        _trans.gameObject.SetActive(true);
                        _tempBound = CalculateBounds(_trans.gameObject.GetComponent<RectTransform>());

                        if (!_isFirst)
                        {
                            _resultBound = _tempBound;
                            _isFirst = true;
                        }
                        else
                            _resultBound.Encapsulate(_tempBound);
                    }
                    else
                        _trans.gameObject.SetActive(false);
                }
                else
                {
                    _trans.gameObject.SetActive(true);
                    _tempBound = new Bounds(_trans.position, 
                    Vector3.Scale(new Vector3(_transRect.rect.width, _transRect.rect.height, 0), _transRect.localScale));

                    if (!_isFirst)
                    {
                        _resultBound = _tempBound;
                        _isFirst = true;
                    }
                    else
                        _resultBound.Encapsulate(_tempBound);
                }
            }

            return _resultBound;
        }

        /// <summary>
        /// Maps 1, 2 and 3 to "A", "B" and "C". Any other type returns an empty string, which
        /// matches no child, so every variant child is hidden.
        /// </summary>
        string GetName(int type_)
        {
            switch (type_)
            {
                case 1:
                    return "A";
                case 2:
                    return "B";
                case 3:
                    return "C";
            }

            return string.Empty;
        }

        /// <summary>
        /// Shows only the chosen variant, and inside it only the children tagged "FT_Icon". Every
        /// other top-level child, including the checker, is hidden. With no tagged child, the
        /// result is a zero-size box at the origin.
        /// </summary>
        Bounds SetIconType(GameObject furniture_, int type_)
        {
            string _key = GetName(type_);

            int _count = furniture_.transform.childCount;
            Transform _trans;
            int _iconIndex;
            int _iconSubCount = 0;
            Bounds _resultBound = new Bounds();

            for (int i = 0; i < _count; i++)
            {
                _trans = furniture_.transform.GetChild(i);

                if (_trans.name.Equals("A") || _trans.name.Equals("B") || _trans.name.Equals("C"))
                {
                    if (_key.Equals(_trans.name))
                    {
                        _trans.gameObject.SetActive(true);
                        _iconSubCount = _trans.transform.childCount;

                        for (_iconIndex = 0; _iconIndex < _iconSubCount; _iconIndex++)
                        {
                            if (_trans.transform.GetChild(_iconIndex).tag == "FT_Icon")
                            {
                                // This assigns rather than encapsulates, so with several tagged
                                // children only the last one's box is kept.
                                _resultBound = CalculateBounds(_trans.transform.GetChild(_iconIndex).gameObject.GetComponent<RectTransform>());
                                _trans.transform.GetChild(_iconIndex).gameObject.SetActive(true);
                            }
                            else
                            {
                                _trans.transform.GetChild(_iconIndex).gameObject.SetActive(false);
                                continue;
                            }
                        }
                    }
                    else
                        _trans.gameObject.SetActive(false);
                }
                else
                    _trans.gameObject.SetActive(false);
            }

            return _resultBound;
        }

        /// <summary>
        /// Paint-type furniture goes through the same selection and measurement as the icon type
        /// above.
        /// </summary>
        Bounds SetPaintType(GameObject furniture, int type_)
        {
            string _key = GetName(type_);

            int _count = furniture.transform.childCount;
            Transform _trans;
            RectTransform _transRect;
            int _iconIndex;
            int _iconSubCount = 0;
            Bounds _resultBound = new Bounds();

            for (int i = 0; i < _count; i++)
            {
                _trans = furniture.transform.GetChild(i);
                _transRect = _trans.GetComponent<RectTransform>();
                if (_trans.name.Equals("A") || _trans.name.Equals("B") || _trans.name.Equals("C"))
                {
                    if (_key.Equals(_trans.name))
                    {
                        _trans.gameObject.SetActive(true);
                        _iconSubCount = _trans.transform.childCount;

                        for (_iconIndex = 0; _iconIndex < _iconSubCount; _iconIndex++)
                        {
                            if (_trans.transform.GetChild(_iconIndex).tag == "FT_Icon")
                            {
                                _resultBound = CalculateBounds(_trans.transform.GetChild(_iconIndex).gameObject.GetComponent<RectTransform>());
                                _trans.transform.GetChild(_iconIndex).gameObject.SetActive(true);
                            }
                            else
                            {
                                _trans.transform.GetChild(_iconIndex).gameObject.SetActive(false);
                                continue;
                            }
                        }
                    }
                    else
                        _trans.gameObject.SetActive(false);
                }
                else
                    _trans.gameObject.SetActive(false);
            }

            return _resultBound;
        }

        /// <summary>
        /// An unknown key does nothing. Hiding or destroying leaves every cache entry in place;
        /// only ClearDic removes entries.
        /// </summary>
        public void DisableFurniture(int episodeID_, int furnitureID_, int type_, bool destroy_)
        {
            string _key = Utility.UseStringBuilder("{0}_{1}_{2}", episodeID_, furnitureID_, type_);
            GameObject _furniture;

            if (this._thumbnailDic.ContainsKey(_key))
                _furniture = this._thumbnailDic[_key];

            else
                return;

            if (destroy_)
                Destroy(_furniture);

            else
                _furniture.SetActive(false);
        }

        /// <summary>
        /// Destroys whatever object it is given and leaves the caches unchanged.
        /// </summary>
        public void DestroyFurniture(GameObject furniture_)
        {
            Destroy(furniture_);
        }

        /// <summary>
        /// Existing instances stay in the scene; only the references, bounds and transforms are
        /// forgotten.
        /// </summary>
        public void ClearDic()
        {
            _thumbnailDic.Clear();
            _boundsDic.Clear();
            _transformDic.Clear();
        }
    }
}
