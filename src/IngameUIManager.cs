/*
 * Drives the in-level HUD: level label, move count text, power-up gauge fill, and one goal counter
 * widget per clear condition, instantiated under TrfmClearCondition. LevelProperty calls the
 * setters when its values change and stores the counters MakeClearCondition returns. IngameManager
 * hands collected goal items to StartThrowingTheCollectItem, which flies them to their counter and
 * then refreshes it. The option button forwards to Game.OnOut only while the level is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;


namespace DorteRia
{
    public class IngameUIManager : SingletonForGameObject<IngameUIManager>
    {
        public Button btnOption;
        public Image ImgPowerUpGauge;
        public Text TxtLevel;
        public Text TxtMoveCount;
        public Transform TrfmClearCondition;
        public GameObject prefabClearCondition;
        public GameObject prefabToastMsgLevelClear;


        private void Start() 
        {
            btnOption.onClick.AddListener(OnClickOption);

            Initialize();
        }

        public void Initialize()
        {
            TxtLevel.text = "Lv." + SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.gid.ToString();
        }

        public void SetLevelText(int gid)
        {
            TxtLevel.text = "Lv." + gid.ToString();
        }

        public void SetPowerUpGauge(int value)
        {
            // The float cast avoids integer division: a value of 30 with a maximum of 120 fills
            // 0.25 of the bar.
            ImgPowerUpGauge.fillAmount = (float)value / LevelProperty.MaxValuePowerUpGauge;
        }

        public void SetMoveCount(int value)
        {
            TxtMoveCount.text = value.ToString();
        }

        public ClearCondition MakeClearCondition(BoardIngredient type, int count)
        {
            GameObject objClearCondition = Instantiate(prefabClearCondition);
            objClearCondition.transform.SetParent(TrfmClearCondition);
            // Counters are scaled to 1.3 and centred on their parent.
            objClearCondition.transform.localScale = Utils.v3One * 1.3f;
            objClearCondition.transform.localPosition = Utils.v3Zero;
            ClearCondition clearCondition = objClearCondition.GetComponent<ClearCondition>();
            clearCondition.SetData(type, count);

            return clearCondition;
        }

        public void SetClearCondition()
        {
            for(int i = 0; i < IngameManager.levelProperty.clearConditions.Count; i++)
            {
                GameObject obj = Instantiate(prefabClearCondition);
            }
        }

        public void ArrangeClearConditions()
        {
        }

        public void StartThrowingTheCollectItem(GameObject objThrowingItem, BoardIngredient type, bool isPoolingObj)
        {
            StartCoroutine(PlayThrowingTheCollectItem(objThrowingItem, type, isPoolingObj));
        }

        /// <summary>
        /// The x and y tweens use different eases, InBack and InCirc, so the item follows a curved
        /// path over one second rather than a straight line.
        /// </summary>
        IEnumerator PlayThrowingTheCollectItem(GameObject objThrowingItem, BoardIngredient type, bool isPoolingObj)
        {
            // The flight aims at the counter's world position, where the collect effect is then
            // placed.
            Vector3 targetPos = IngameManager.levelProperty.clearConditions[type].transform.position;

            // A missing or destroyed item skips the flight, but the sound, effect and counter
            // refresh still run.
            if(objThrowingItem)
            {
                float duration = 1f;
                Ease xEase = Ease.InBack;
                Ease yEase = Ease.InCirc;
                objThrowingItem.transform.DOMoveX(targetPos.x, duration).SetEase(xEase);
                objThrowingItem.transform.DOMoveY(targetPos.y, duration).SetEase(yEase);
                yield return new WaitForSeconds(duration);

                // Pooled effects go back to the pool; other items are destroyed.
                if(isPoolingObj)
                {
                    SpawnStringIngameEffect.Despawn(objThrowingItem.transform);
                }
                else
                {
                    Destroy(objThrowingItem);	
                }
            }
		
		SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_get_clear_obj");

            GameObject effCollecting = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.EffCollect);
            // The collect effect is parented to the counter and placed at the position captured
            // before the flight.
            effCollecting.transform.SetParent(IngameManager.levelProperty.clearConditions[type].transform);
            effCollecting.transform.position = targetPos;
            SpawnStringIngameEffect.Despawn(effCollecting.transform, 1f);

            IngameManager.levelProperty.clearConditions[type].UpdateCount();
        }

        public void OnClickOption()
        {
            // Ignored during the intro, finale or out-of-moves popup.
            if(!SingletonForGameObject<IngameManager>.Instance.isRunning) return;

            SingletonForGameObject<Game>.Instance.OnOut();
        }
    }
}
