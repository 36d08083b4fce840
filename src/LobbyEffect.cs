/*
 * Holds lobby scene effects: a coin fly-in built from tweened copies of a template, and two
 * particle systems. Each effect has StartScene and EndScene hooks, and LobbyEffect forwards both
 * hooks to all three.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace DorteRia
{
    [System.Serializable]
    public class CollectEffect
    {
        public GameObject container;
        public GameObject item;
        public RectTransform startTarget;
        public RectTransform endTarget;

        public float time = 0.5f;

        /// <summary>
        /// Every spawned copy stays in this list until EndScene destroys it; Collect never reuses
        /// copies.
        /// </summary>
        private List<GameObject> pool = new List<GameObject>();

        public void StartScene()
        {

        }

        public void Collect(int count)
        {
            // Each copy starts 0.2 s after the previous one. With a count of 3 and a time of 0.5,
            // the last copy lands at 0.9 s.
            for (int i = 0; i < count; i++)
            {
                var item = GameObject.Instantiate(this.item);
                pool.Add(item);
                item.transform.parent = this.container.transform;
                item.SetActive(true);
                item.transform.position = startTarget.position;

                item.transform.DOMoveX(endTarget.position.x, time)
                    .SetEase(Ease.OutBack)
                    .SetDelay(i * 0.2f)
                    .SetAutoKill();

                // X and Y use different eases, which curves the path. Only this Y tween hides the
                // copy, since both tweens share the same duration and delay.
                item.transform.DOMoveY(endTarget.position.y, time)
                    .SetEase(Ease.Flash)
                    .SetDelay(i * 0.2f)
                    .OnStart(() => { })
                    .OnComplete(() => { item.SetActive(false); });
            }

            // The sound plays once per call, whatever the count.
            SingletonForGameObject<SoundManager>.Instance.sfx.Play("st_lobby_sfx_coin_add");
        }

        public void EndScene()
        {
            for (int i = 0; i < pool.Count; i++)
            {
                GameObject.Destroy(pool[i]);
            }

            pool.Clear();
        }

    }


    [System.Serializable]
    public class LobbyEffect
    {
        public CollectEffect coin;
        public ParticleEffect create;
        public ParticleEffect createParticle;  

        public void StartScene()
        {
            coin.StartScene();
            create.StartScene();
            createParticle.StartScene();
        }

        public void EndScene()
        {
            coin.EndScene();
            create.EndScene();
            createParticle.EndScene();
        }
    }

    [System.Serializable]
    public class ParticleEffect
    {
        public ParticleSystem particle;

        public void StartScene()
        {
            particle.transform.gameObject.SetActive(false);
            particle.Stop();
        }

        /// <summary>
        /// A null position plays the effect wherever the particle system already is.
        /// </summary>
        public void Show(Vector3? position=null)
        {
            if (position.HasValue)
            {
                particle.transform.position = position.Value;
            }
            particle.transform.gameObject.SetActive(true);
            particle.Play();
        }

        public void EndScene()
        {
            // Stop(true) also stops child particle systems.
            particle.Stop(true);
            particle.transform.gameObject.SetActive(false);
        }
    }

}
