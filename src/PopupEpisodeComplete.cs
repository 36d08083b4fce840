/*
 * The popup shown when an episode ends. On Start it plays four Animator clips, spawns a character
 * prefab with a skin chosen by episode ID, and plays a sound. When the film animation finishes,
 * OnAnimationComplete runs the callback given to Set once and hides the popup.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;

namespace DorteRia
{
	public class PopupEpisodeComplete : AbstractPopup
	{
		public GameObject filmAni;
		public GameObject trophyAni;
		public GameObject textAni;
		public GameObject characterAni;

		private Action _onClose;
		private GameObject _character;
		
		public void Start()
		{
			// Only film_ani gets a completion callback, so its length decides when the popup
			// closes.
			AnimationPlayer.PlayMecanim(this.filmAni.gameObject.GetComponent<Animator>(), "film_ani", this.OnAnimationComplete);
			AnimationPlayer.PlayMecanim(this.trophyAni.gameObject.GetComponent<Animator>(), "trophy");
			AnimationPlayer.PlayMecanim(this.textAni.gameObject.GetComponent<Animator>(), "crankup_ani");
			AnimationPlayer.PlayMecanim(this.characterAni.gameObject.GetComponent<Animator>(), "character_ani");

			// The character is parented under characterAni so its animation carries it. It is
			// destroyed in DorteRiaOnDisable.
			this._character = UnityEngine.Object.Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get("Jennifer"), Utils.v3Zero, Utils.defaultRotation);
			this._character.transform.SetParent(this.characterAni.transform);
			this._character.transform.localPosition = Utils.v3Zero;
			this._character.gameObject.GetComponent<MeshRenderer>().sortingOrder = 12;
			this._character.gameObject.transform.localScale = 0.9f * Utils.v3One;

			var spineAni = this._character.gameObject.GetComponent<SkeletonAnimation>();
			
			// After the skin change, the slots are reset to the setup pose and the state is
			// applied, so the new skin's attachments show right away.
			spineAni.skeleton.SetSkin(this.GetSkin());
			spineAni.skeleton.SetSlotsToSetupPose();
			spineAni.AnimationState.Apply(spineAni.skeleton);
			AnimationPlayer.PlaySpine(spineAni, "SURPRISE", true);

			SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_lobby_build_complete");
		}

		protected override void DorteRiaOnDisable()
		{
			UnityEngine.Object.Destroy(this._character);
			
			base.DorteRiaOnDisable();
		}

		public void OnAnimationComplete()
		{
			// The callback is cleared after it runs, so a second completion does not call it
			// again.
			if (this._onClose != null)
			{
				this._onClose();
				this._onClose = null;
			}

			this.Hide();
		}

		/// <summary>
		/// The callback runs only if Set is called before the film animation completes.
		/// </summary>
		public void Set(Action onClose_)
		{
			this._onClose = onClose_;
		}

		private string GetSkin()
		{
			// Episodes 1, 2 and 3 have their own skins, and any other episode ID uses "default".
			switch (SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.episodeID)
			{
				case 1:
				{
					return "char_jennifer_yellowdress";
				}
					
				case 2:
				{
					return "char_jennifer_blackleather";
				}
				
				case 3:
				{
					return "char_jennifer_western";
				}
				
				
				default:
				{
					return "default";
				}
			}
		}
	}
}
