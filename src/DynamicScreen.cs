/*
 * Sets the orthographic size of the camera on this GameObject so a 1280×720 design fits the
 * screen, scaled by resizeValue. When refreshEnabled is set, the camera is disabled during Awake
 * and enabled again one frame later by SetResolution.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace DorteRia
{
    public class DynamicScreen : MonoBehaviour
    {
        private float PIXELS_TO_UNITS = 1f;

        public bool refreshEnabled = true;
        public float resizeValue = 1f;

        void Awake()
        {
            Camera mainCam = gameObject.GetComponent<Camera>();

            if(mainCam == null)
            {
                Debug.LogError("Camera컴포넌트가 게임오브젝트에 없습니다.");
            }

            if(refreshEnabled)
            {
                mainCam.enabled = false;
            }

            float nRatio = Convert.ToSingle(Screen.width) / Convert.ToSingle(Screen.height);
            float nDefaultRatio = 1280f / 720f;

            if(nRatio < nDefaultRatio)
            {
                float nOldWidth = 1280f;
                float nNewWidth = Screen.width;

                float nOldHeight = 720f;
                float nNewHeight = Screen.height;

                float nRatioHeight = nNewHeight / nOldHeight;
                float nRatioWidth = nOldWidth / nNewWidth;

                // Equals 360 × (1280/720) ÷ (width/height), keeping the 1280 design width visible
                // on narrower screens. Example: 1024×768 gives 768/720 × 1280/1024 = 1.333, so
                // size 480; 16:9 or wider screens use 360.
                float nNewSize = ((720f / 2) * (nRatioHeight * nRatioWidth));
                mainCam.orthographicSize = nNewSize * resizeValue;
            } else
            {
                float nNewSize = ((720f / 2) / PIXELS_TO_UNITS);
                mainCam.orthographicSize = nNewSize * resizeValue;
            }


            if(refreshEnabled)
            {
                StartCoroutine(SetResolution(mainCam));
            }
        }

        IEnumerator SetResolution(Camera thisCamera_)
        {
            yield return null;

            thisCamera_.enabled = true;
        }
    }
}
