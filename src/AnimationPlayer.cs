using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

namespace DorteRia
{
    /// <summary>
    /// Plays Mecanim states and Spine animations. The wait for a Mecanim state's end runs on
    /// DorteRiaDK, and a later Play or Stop on the same animator drops the earlier callback.
    /// </summary>
    public static class AnimationPlayer
    {
        // The latest play id of each animator; a waiting coroutine with an older id gives up.
        private static readonly Dictionary<Animator, int> _dicPlayID = new Dictionary<Animator, int>();
        private static int _lastPlayID = 0;

        /// <summary>
        /// Plays stateName from its start and calls onComplete_ once it has played through, or
        /// at once (a frame later) if the animator never enters it.
        /// </summary>
        public static void PlayMecanim(Animator animator_, string stateName_, Action onComplete_ = null)
        {
            if (animator_ == null)
                return;

            int playID = ++_lastPlayID;
            _dicPlayID[animator_] = playID;

            animator_.enabled = true;
            animator_.Play(stateName_, 0, 0f);

            if (onComplete_ != null)
            {
                DorteRiaDK.Instance.StartCoroutine(WaitForMecanimEnd(animator_, stateName_, playID, onComplete_));
            }
        }

        /// <summary>
        /// Stops the animator where it is and drops a pending PlayMecanim callback.
        /// </summary>
        public static void StopMecanim(Animator animator_)
        {
            if (animator_ == null)
                return;

            _dicPlayID.Remove(animator_);
            animator_.enabled = false;
        }

        public static void PlaySpine(SkeletonAnimation skeleton_, string animationName_, bool loop_)
        {
            if (skeleton_ == null)
                return;

            skeleton_.AnimationState.SetAnimation(0, animationName_, loop_);
        }

        private static IEnumerator WaitForMecanimEnd(Animator animator_, string stateName_, int playID_, Action onComplete_)
        {
            // Play takes effect on the animator's next update.
            yield return null;

            while (true)
            {
                int currentID;
                if (animator_ == null || !_dicPlayID.TryGetValue(animator_, out currentID) || currentID != playID_)
                {
                    // Destroyed, stopped or played again: the callback belongs to no one now.
                    if (!ReferenceEquals(animator_, null) && animator_ == null)
                        _dicPlayID.Remove(animator_);
                    yield break;
                }

                AnimatorStateInfo info = animator_.GetCurrentAnimatorStateInfo(0);
                // Leaving the state (an exit transition, or a state the animator lacks) ends it too.
                if (!info.IsName(stateName_) || info.normalizedTime >= 1f)
                    break;

                yield return null;
            }

            _dicPlayID.Remove(animator_);
            onComplete_();
        }
    }
}
