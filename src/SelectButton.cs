/*
 * Button subclass that stores an id pair and toggles a selection highlight and image transparency.
 * SetButton must run before SetSelectMode, since SetButton binds selectBack to the first child and
 * hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
    public class SelectButton : Button
    {
        public GameObject selectBack;

        private int furnitureID;
        private int typeID;
        private Image _image;

        public void SetButton(int furnitureID_, int typeID_)
        {
            furnitureID = furnitureID_;
            typeID = typeID_;
            // Replaces any Inspector value with child 0; a button with no children throws here.
            selectBack = gameObject.transform.GetChild(0).gameObject;
            selectBack.SetActive(false);
            SetDisplay();
        }

        public void SetSelectMode(bool isSelected_)
        {
            selectBack.SetActive(isSelected_);
        }

        public void SetGrayScale(bool isGray_)
        {
            var color = gameObject.GetComponent<Image>().color;
            // Alpha becomes exactly 0 or 1, so a "gray" button's image turns fully transparent
            // while its RGB channels are kept.
            color.a = isGray_ ? 0 : 1;
            gameObject.GetComponent<Image>().color = color;
        }

        void SetDisplay()
        {
        }

    }
}
