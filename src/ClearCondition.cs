/*
 * Shows one level goal as an icon and a remaining count. Callers lower the count with
 * DecreaseCount and then call UpdateCount to redraw it. Once the count reaches zero, the number is
 * replaced by a check mark.
 */
using DorteRiaPlugin;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
    public class ClearCondition : MonoBehaviour
    {
        public BoardIngredient conditionType;
        public int conditionCount;

        public Image imgClearConditionIcon;
        public Text txtClearConditionCount;
        public GameObject objCheckIcon;


        /// <summary>
        /// Resets the check mark, shows the count again and redraws it for the new goal.
        /// </summary>
        public void SetData(BoardIngredient type, int count)
        {
            conditionType = type;
            conditionCount = count;
            imgClearConditionIcon.sprite = SingletonForGameObject<CommonResource>.Instance.GetClearConditionIcon(type);
            objCheckIcon.SetActive(false);
            txtClearConditionCount.gameObject.SetActive(true);
            UpdateCount();
        }

        public void DecreaseCount()
        {
            // Changes only the stored value. The label is not redrawn until UpdateCount runs.
            --conditionCount;
        }
        public bool IsClear()
        {
            return conditionCount <= 0;
        }

        public void UpdateCount()
        {
            // Clamping to zero keeps extra decrements from showing negative numbers. For example,
            // a count of 1 decreased twice becomes -1, which is drawn as a check mark and stored
            // as 0.
            if (conditionCount <= 0)
            {
                objCheckIcon.SetActive(true);
                txtClearConditionCount.gameObject.SetActive(false);
                conditionCount = 0;
            }

            txtClearConditionCount.text = conditionCount.ToString();
        }
    }
}
