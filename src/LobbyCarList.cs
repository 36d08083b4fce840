/*
 * Manages a swappable car object under a container, along with its numbered step children. Change
 * replaces the car with a prefab and shows its first steps. NextStep reveals one more step and
 * remembers it for GetStep.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    [System.Serializable]
    public class LobbyCarList
    {
        public GameObject container;

        public List<GameObject> list;
        GameObject current;
        GameObject step;
        List<GameObject> steps = new List<GameObject>();

        
        public void StartScene()
        {
            current = container.transform.Find("000").gameObject;

        }

        public void Change(int id, int step = 1)
        {
            if (current)
            {
                GameObject.Destroy(current);
            }


            current = null;
            // id is 1-based: Change(1) uses list[0].
            current = GameObject.Instantiate(list[id-1]);
            current.transform.parent = container.transform;
            current.transform.localPosition = Vector3.zero;

            FindSteps();
            InitSteps(step);
        }

        void FindSteps()
        {
            steps.Clear();
            var container = current.transform.Find("step").gameObject;
            for (int i = 0; i < container.transform.childCount; i++)
            {
                // Children of "step" must be named 01, 02 and so on up to the child count. A
                // missing name makes Find return null, and the .gameObject access then throws.
                var obj = container.transform.Find((i + 1).ToString("00")).gameObject;
                steps.Add(obj);
            }
        }

        void InitSteps(int lastStep)
        {
            for (int i = 0; i < steps.Count; i++)
            {
                var obj = steps[i];
                // Shows the first lastStep-1 steps. A lastStep of 3 activates 01 and 02 and hides
                // the rest; a lastStep of 1 hides all of them.
                if (i < lastStep-1)
                {
                    obj.SetActive(true);
                }
                else
                {
                    obj.SetActive(false);
                }
            }
        }

        public GameObject GetStep()
        {
            return step;
        }

        public void NextStep(int step, bool ani = false)
        {
            // step is also 1-based: after Change(id, 3), NextStep(3) reveals 03.
            steps[step - 1].SetActive(true);
            this.step = steps[step - 1];
        }

        public void EndScene()
        {

        }
    }
}
