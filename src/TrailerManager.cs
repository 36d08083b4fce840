/*
 * Keeps one trailer instance for the user's lobby episode and plays completion effects over it.
 * Initialize must run first: it caches the basic user data and spawns the trailer. Later calls
 * forward selection and icon actions to that trailer. UpgradeToNextEpisode destroys the current
 * trailer and spawns the one for the current lobbyEpisode. The full effect and the three firework
 * effects are created once and reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	public class TrailerManager : MonoBehaviour
	{
		public Trailer currentTrailer;

		private BasicUserData _bsUser;
		private GameObject _effectfull = null;

		private List<GameObject> _effectList = new List<GameObject>();

		public void Initialize()
		{
			_bsUser = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
			BringCurrentTrailer();
		}

		private void BringCurrentTrailer()
		{
			// Effects shown for the previous trailer are hidden before the new one appears.
			if(_effectfull)
				_effectfull.SetActive(false);

			for(int i = 0, l = _effectList.Count; i < l; i++)
			{
				_effectList[i].SetActive(false);
			}

			// The prefab name is built from lobbyEpisode, formatted by
			// Utils.GetIntFormatToThreeDigitString.
			string tName = "Trailer_" + Utils.GetIntFormatToThreeDigitString(_bsUser.lobbyEpisode);
			// This does not remove an existing trailer; UpgradeToNextEpisode destroys the old one
			// before calling here.
			currentTrailer = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(tName)).GetComponent<Trailer>();
			currentTrailer.transform.SetParent(gameObject.transform);

			currentTrailer.transform.localPosition = Utils.v3Zero;
			currentTrailer.gameObject.SetActive(true);
		}

		public void OnSelectFurniture(int furnitureID_, int typeID_)
		{
			currentTrailer.ShowTempFurniture(furnitureID_, typeID_);
		}

        public void OnCancelIcon()
        {
            currentTrailer.CancelSelect();
        }

        public void OnConfirmIcon()
        {
            currentTrailer.ConfirmSelect();
        }

        public void SetIconVisible(bool isShow_)
        {
            currentTrailer.SetIconActiveTemporary(isShow_);
        }

		public void UpgradeToNextEpisode()
		{
			if (currentTrailer != null)
				Destroy(currentTrailer.gameObject);

			BringCurrentTrailer();
		}

        public void SetIconActive(bool isShow_)
        {
            currentTrailer.SetIconActiveTemporary(isShow_);
        }

		public void ShowCompleteEffect(bool fromLoader_ = false)
		{
			if(_effectfull == null)
				_effectfull = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get("eff_full_trailer_effect"), Utils.v3Zero, Utils.defaultRotation);

			_effectfull.transform.SetParent(gameObject.transform);
			_effectfull.transform.localPosition = Utils.v3Zero;
			_effectfull.SetActive(true);
			// Simulate(0, true, true) resets the system and its children to time zero before Play,
			// so a reused effect starts fresh.
			_effectfull.GetComponent<ParticleSystem>().Simulate(0, true, true);
			_effectfull.GetComponent<ParticleSystem>().Play();
			_effectfull.GetComponent<ParticleSystem>().enableEmission = true;

			// From the loader, only the full effect plays and the fireworks are skipped.
			if(fromLoader_)	return;

			// The three fireworks are created on first use and reused after that.
			if(_effectList.Count == 0)
			{
				for(int i = 0; i < 3; i++)
				{
					var eff = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get("eff_firework_style"), Utils.v3Zero, Utils.defaultRotation);
					_effectList.Add(eff);
				}
			}

			for(int i = 0; i < 3; i++)
			{
				var eff = _effectList[i];
				eff.transform.SetParent(gameObject.transform);
				eff.transform.localPosition = GetPosition(i);
				eff.SetActive(true);
				eff.GetComponent<ParticleSystem>().Simulate(0, true, true);
				eff.GetComponent<ParticleSystem>().Play();
				eff.GetComponent<ParticleSystem>().enableEmission = true;
			}
		}

		/// <summary>
		/// Fixed offsets: index 0 at (-360, 100), index 1 at (0, -50), index 2 at (360, 100), and
		/// any other index at zero.
		/// </summary>
		Vector3 GetPosition(int idx)
		{
			switch(idx)
			{
				case 0:
					return new Vector3(-360, 100); 
				case 1:
					return new Vector3(0, -50);
				case 2:
					return new Vector3(360, 100);
			}
			return Utils.v3Zero;
		}
	}
}
