/*
 * UI Text that, on enable, swaps in the FontManager's current font and fills its text from the
 * string-table row stringTableID. A non-zero stringTableID makes the text read-only from outside:
 * the setter logs an error instead, and only OnEnable writes through base.text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
    public class LocalizationText : Text
    {
        /// <summary>
        /// Zero means no table entry: the text stays as authored and can be set freely.
        /// </summary>
        public int   stringTableID = 0;
        public enum E_FontType { LOCALIZATION, NORMAL }
        public E_FontType eFontType = E_FontType.LOCALIZATION;
        #region monobehaviour
        protected override void OnEnable()
        {
            base.OnEnable();
            // Only text of the localisation type changes font, and only when a FontManager
            // instance already exists.
            if( eFontType == E_FontType.LOCALIZATION && FontManager.singletonInstance != null )
            {
                Font fontLocalization = FontManager.Instance.currentFont;
                if( fontLocalization != null && base.font != fontLocalization )
                    base.font = fontLocalization;
            }

            if( stringTableID != 0 && TableManager.singletonInstance != null )
            {
                if( TableManager.Instance.Getstringtable() != null )
                {
                    base.text = TableManager.Instance.GetstringtableRow( stringTableID ).GetLocalString();
                    return;
                }
            }
        }
        #endregion monobehaviour
        #region public method
        public override string text
        {
            set
            {
                if( stringTableID == 0 )
                    base.text = value;
                else
                    Debug.LogError( gameObject.name + " set stringTableId" );
            }
            get { return base.text; }
        }
        #endregion public method
    }
}
