/*
 * Builds an episode's trailer view: opened furniture at numbered slots, pooled SelectIcons for
 * locked furniture, and the preview-and-buy flow. Start reads the current lobby episode's spec and
 * user data, sorts and hides the slot objects, instantiates opened furniture in its saved type,
 * then fills the icon slots. _isExpandMode is true while an icon is expanded after OnClickForInfo.
 * _isSelectMode is true while ShowTempFurniture keeps a preview piece, and CancelSelect or
 * ConfirmSelect ends it; ConfirmSelect saves the purchase and rebuilds the icons. Icons move
 * between the active and pool lists instead of being destroyed during play.
 */
using UnityEngine;
using System.Collections.Generic;
using DorteRia;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core;
using UnityEngine.Events;
using UnityEngine.Playables;

namespace DorteRia
{
	/// <summary>
	/// 트레일러 현황을 출력, 트레일러에서 조각을 선택한 경우 첫 구입을 처리
	/// </summary>
	public class Trailer : MonoBehaviour
	{
		//------------------------------------------------
		//	Data
		//------------------------------------------------
		BasicUserData _bsUserData;
		EpisodeFurniture _efSpecData;
		/// <summary>
		/// Spec and user data of the episode stored in _currentEpisodeID, fetched once in
		/// SetInitialVariables.
		/// </summary>
		EpisodeTrailerUser _efUserData;

		//------------------------------------------------
		//	Mono
		//------------------------------------------------
		public List<GameObject> iconPosList;
		public List<GameObject> furniturePosList;
		public List<CanvasGroup> canvasGroupList;

		public Canvas canvasTrailer;    // interactable을 조작하기 위함
		public Button btnReleaseIcon;   // 아이콘을 선택한 뒤, 외부영역을 클릭했을 때		

		public SelectIcon prefabIcon;

		//------------------------------------------------
		//	Variable
		//------------------------------------------------
		Dictionary<string, GameObject> _furnitureDic;
		/// <summary>
		/// Both dictionaries are keyed "episode_furnitureID" and hold preview instances and their
		/// prefab local positions, so previewing the same piece again reuses the instance.
		/// </summary>
		Dictionary<string, Vector3> _targetVectorDic;

		List<SelectIcon> _iconPoolList;
		List<SelectIcon> _iconActiveList;

		int _currentEpisodeID;
		GameObject _currentFurniture;
		/// <summary>
		/// Index into _iconActiveList, with -1 meaning no selection.
		/// </summary>
		int _currentSelectedIconIdx;

		/// <summary>
		/// Set by ShowTempFurniture, read and reset to 0 by ConfirmSelect.
		/// </summary>
		int _nCurrentFurnitureID;	// 임시로 상점에서 선택한 Furniture ID
		int _nCurrentType;			// 임시로 상점에서 선택한 타입 ID

		bool _isExpandMode = false;
		bool _isSelectMode = false;

		//------------------------------------------------
		//	Particle
		//------------------------------------------------
		GameObject _effectForPaintType;
		GameObject _effectForNormalType;
		GameObject _currentParticle;

		//============================
		//  Unity Event
		//============================
		// Use this for initialization
		void Start()
		{
			// SetInitialVariables must come first because the other steps read its data. Sorting
			// in SetPositionObject must come before SetUserFurniture and SetUserIcon index the
			// slot lists.
			SetInitialVariables();
			SetCamera();

			SetPositionObject();

			SetUserFurniture();
			SetUserIcon();

			btnReleaseIcon.onClick.AddListener(OnBtnReleaseIcon);

			//------------------------------------------------
			//	연출을 위해 글로벌 스케일 값을 변경한 후, 다시 로비씬으로 돌아왔을 때
			//------------------------------------------------
			if (!_efUserData.hasPassedStart)
			{
				SetBeginnerTrailer();
			}
		}

		public void Destroy()
		{
			_bsUserData = null;
			_efSpecData = null;
			_efUserData = null;
			_currentFurniture = null;

			// Each icon first removes its button listeners through its own Destroy; then
			// Object.Destroy is called on the component.
			int nMax = _iconActiveList.Count;
			for (int i = nMax - 1; i >= 0; i--)
			{
				_iconActiveList[i].Destroy();
				Destroy(_iconActiveList[i]);
			}
			_iconActiveList.Clear();
			_iconActiveList = null;

			nMax = _iconPoolList.Count;
			for (int i = nMax - 1; i >= 0; i--)
			{
				_iconPoolList[i].Destroy();
				Destroy(_iconPoolList[i]);
			}
			_iconPoolList.Clear();
			_iconPoolList = null;


			_furnitureDic.Clear();
			_targetVectorDic.Clear();

			btnReleaseIcon.onClick.RemoveListener(OnBtnReleaseIcon);
		}
		#region Custom Function


		//------------------------------------------------
		//	변수 초기화
		//------------------------------------------------
		/// <summary>
		/// 그려질 요소의 초기 좌표와 관련 정보를 설정합니다
		/// </summary>
		void SetInitialVariables()
		{
			_iconPoolList = new List<SelectIcon>();
			_iconActiveList = new List<SelectIcon>();

			_bsUserData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
			_currentEpisodeID = _bsUserData.lobbyEpisode;

			FurnitureSpecData specData_ = SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData;
			TrailerUserData userData_ = SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData;

			_efSpecData = specData_.GetEpisodeFurniture(_currentEpisodeID);
			_efUserData = userData_.GetEpisodeTrailer(_currentEpisodeID);

			_isExpandMode = false;
			_isSelectMode = false;

			_furnitureDic = new Dictionary<string, GameObject>();
			_targetVectorDic = new Dictionary<string, Vector3>();
		}

		void SetCamera()
		{
			canvasTrailer.worldCamera = SingletonForGameObject<Container>.Instance.lobbyCamera;
		}

		void SetPositionObject()
		{
			//----- 명칭순으로 정렬해준다.
			if (furniturePosList.Count > 0)
			{
				// Compares the text after the first underscore as strings, so "_10" sorts before
				// "_2". A name with no underscore makes Split return one element, and the indexer
				// throws.
				furniturePosList.Sort((a, b) => { return a.name.Split('_')[1].CompareTo(b.name.Split('_')[1]); });
			}

			if (iconPosList.Count > 0)
			{
				iconPosList.Sort((a, b) => { return a.name.Split('_')[1].CompareTo(b.name.Split('_')[1]); });
			}

			int nMax = furniturePosList.Count;
			for (int i = 0; i < nMax; i++)
			{
				furniturePosList[i].SetActive(false);
			}

			nMax = iconPosList.Count;
			for (int i = 0; i < nMax; i++)
			{
				iconPosList[i].SetActive(false);
			}
		}

		void SetUserFurniture()
		{
			// Furniture IDs start at 1: ID n goes under furniturePosList[n-1], and its prefab is
			// "Furniture_{episode}_{n}".
			List<int> openedList = _efUserData.GetOpenedFurnitureList();

			int max = openedList.Count;
			for (int i = 0; i < max; i++)
			{
				int idx = openedList[i];
				int type = _efUserData.GetCurrentType(idx);
				GameObject parent = furniturePosList[idx - 1];
				parent.gameObject.SetActive(true);


				//----- 미리 가구의 위치를 설정해둔 상태에서 그려진다.
				GameObject original = SingletonForGameObject<ResourceManager>.Instance.Get("Furniture_" + _currentEpisodeID + "_" + idx);
				// The prefab's local position is copied before reparenting and reapplied
				// afterwards, because SetParent keeps the world position by default.
				Vector3 target = original.transform.localPosition;

				_currentFurniture = Instantiate(original);
				_currentFurniture.transform.SetParent(parent.transform);
				_currentFurniture.transform.localPosition = target;

				// SetType works on _currentFurniture, which is why each instance is held there and
				// the field is cleared after the loop.
				SetType(type);
			}
			_currentFurniture = null;
		}

		void SetUserIcon()
		{
			List<Table_furnitureRow> list_ = _efSpecData.GetIconDisplayList(_efUserData.GetLockedFurnitureList());
			int nMax = list_.Count;
			for (int i = 0; i < nMax; i++)
			{
				// order starts at 1 and picks the icon slot.
				GameObject parent = iconPosList[list_[i].order - 1];

				SelectIcon model = GetSelectIcon();
				model.gameObject.SetActive(true);
				model.trans.SetParent(parent.transform);
				model.trans.localPosition = Vector3.zero;
				model.SetData(list_[i], OnClickForInfo, OnClickForBuy, OnBtnReleaseIcon);
				parent.SetActive(true);
			}
		}

		void SetBeginnerTrailer()
		{
			if (_efUserData.hasPassedStart) { return; }

			SetIconActiveTemporary(false);

			// Starts the first-visit trailer at 0.9 of the same vector that ShowStartTrailer
			// scales to 1, with groups transparent and icons hidden.
			transform.localScale = 0.9f * (Utils.v3One - Utils.v3Depth);
			int nMax = canvasGroupList.Count;
			for (int i = 0; i < nMax; i++)
			{
				canvasGroupList[i].alpha = 0;
			}
		}

		public void ShowStartTrailer()
		{
			int nMax = canvasGroupList.Count;
			for (int i = 0; i < nMax; i++)
			{
				canvasGroupList[i].DOFade(1.0f, 2.0f)
					.SetDelay(1.0f);
			}

			// Scales over 2s when there are canvas groups to fade and 1s when there are none, both
			// after the same 1s delay as the fades and the sound.
			transform.DOScale(1f * (Utils.v3One - Utils.v3Depth), nMax > 0 ? 2.0f : 1.0f)
					.SetDelay(1.0f)
					.OnComplete(OnShowComplete);

			Invoke("PlaySound", 1.0f);

		}

		void PlaySound()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("ppr_sfx_ingame_star_appear");
		}

		void OnShowComplete()
		{
			// Icons reappear only after the scale tween, each starting at a random idle frame.
			SetIconActiveTemporary(true);
		}


		SelectIcon GetSelectIcon()
		{
			SelectIcon resultIcon;
			//----- Pool에 아이콘이 Enable되지 않은 상태이다.
			// Unique한 객체만 가져옴
			if (_iconPoolList.Count > 0)
			{
				// Reuses the pool head when it is neither in the active list nor marked isUse;
				// otherwise a new icon is instantiated from prefabIcon.
				resultIcon = _iconPoolList[0];
				if (!_iconActiveList.Contains(resultIcon))
				{
					_iconActiveList.Add(resultIcon);
					_iconPoolList.RemoveAt(0);
					if (!resultIcon.isUse)
					{
						resultIcon.isUse = true;
						return resultIcon;
					}
				}
			}

			//----- 풀에 있는 것은 이미 트레일러에 명시중이지만, 여유분이 없다면
			resultIcon = Instantiate(prefabIcon, Utils.v3Zero, Utils.defaultRotation);
			resultIcon.isUse = true;
			_iconActiveList.Add(resultIcon);

			return resultIcon;
		}
		/// <summary>
		/// 구입 모드를 진행하는 상태에서, 선택창에 있는 하단 아이콘을 클릭했을 때
		/// </summary>
		public void OnClickForInfo(int furnitureIdx_)
		{
			int nMax = _iconActiveList.Count;
			for (int i = 0; i < nMax; i++)
			{
				// If several icons share the ID, the last match stays recorded as selected.
				if (_iconActiveList[i].furnitureIdx == furnitureIdx_)
				{
					_iconActiveList[i].ShowExpandedIcon(true);
					_currentSelectedIconIdx = i;
				}
				else
				{
					// Hides the slot parent, not the icon, so OnBtnReleaseIcon and CancelSelect
					// can bring it back.
					_iconActiveList[i].trans.parent.gameObject.SetActive(false);
				}
			}
			_isExpandMode = true;
		}


		/// <summary>
		/// 가격창이 떠 있는 상태에서, 가격창을 클릭했을 때
		/// </summary>
		public void OnClickForBuy(int furnitureIdx_)
		{
			_isExpandMode = false;
			int max = iconPosList.Count;

			for (int i = 0; i < max; i++)
			{
				GameObject parent = iconPosList[i];
				parent.SetActive(false);
			}

			// All icon slots are hidden before handing the purchase to Lobby.
			SingletonForGameObject<Lobby>.Instance.OnBuyFurniture(furnitureIdx_);
		}

		/// <summary>
		/// 선택된 아이콘을 풀로 되돌립니다.
		/// </summary>
		public void OnBuyIcon()
		{
			// Does nothing when no icon is selected (-1).
			if (_currentSelectedIconIdx >= 0 && _iconActiveList.Count > _currentSelectedIconIdx)
			{
				SelectIcon icon = _iconActiveList[_currentSelectedIconIdx];

				_iconPoolList.Add(icon);
				_iconActiveList.Remove(icon);
				icon.isUse = false;

				//기존의 인덱스를 초기화해줍니다
				_currentSelectedIconIdx = -1;
			}
		}

		#region Shop

		/// <summary>
		/// 구매창에서 cancel 버튼을 클릭한 경우, 선택 상태를 초기화합니다.
		/// </summary>
		public void OnBtnReleaseIcon()
		{
			// Only acts while an icon is expanded. It restores every slot; the selected icon plays
			// its shrink clip and the rest collapse to idle.
			if (!_isExpandMode)
			{
				return;
			}

			_isExpandMode = false;
			_isSelectMode = false;
			int nMax = _iconActiveList.Count;
			for (int i = 0; i < nMax; i++)
			{
				_iconActiveList[i].trans.parent.gameObject.SetActive(true);
				if (i == _currentSelectedIconIdx)
				{
					_iconActiveList[i].ShrinkIcon();
				}
				else
				{
					_iconActiveList[i].ShowExpandedIcon(false);
				}
			}
			_currentSelectedIconIdx = -1;
		}

		/// <summary>
		/// 구입 모드의 팝업창 ScrollBar에서, Icon을 돌린 경우 아래의 기능을 수행하도록 합니다.
		/// 1. 원본을 복사합니다.
		/// 2. Enable, Position, Parent를 수행시킵니다
		/// 3. 구입 버튼을 클릭했을 때는, 복사본을 유지하고, 아니면 비활성화시킵니다
		/// </summary>
		/// <param name="furnitureID_"></param>
		public void ShowTempFurniture(int furnitureID_, int typeID_)
		{
			_nCurrentType = typeID_;
			_nCurrentFurnitureID = furnitureID_;

			string strKey = Utility.UseStringBuilder("{0}_{1}", _currentEpisodeID, furnitureID_);

			//----- 가구 선택 모드 진입
			if (!_isSelectMode)
			{
				_isSelectMode = true;
				GameObject parent = furniturePosList[furnitureID_ - 1];
				parent.gameObject.SetActive(true);

				Vector3 target;
				if (!_furnitureDic.ContainsKey(strKey))
				{
					GameObject original = SingletonForGameObject<ResourceManager>.Instance.Get("Furniture_" + _currentEpisodeID + "_" + furnitureID_);
					target = original.transform.localPosition;

					_currentFurniture = Instantiate(original);
					_furnitureDic[strKey] = _currentFurniture;
					_targetVectorDic[strKey] = target;
				}
				else
				{
					_currentFurniture = _furnitureDic[strKey];
					_currentFurniture.SetActive(true);
					target = _targetVectorDic[strKey];
				}
				_currentFurniture.transform.SetParent(parent.transform);
				_currentFurniture.transform.localPosition = target;
				SetType(typeID_);

				// PAINT-type pieces get no animator clip, either on appear or on change.
				if (_efSpecData.GetFurnitureIconType(furnitureID_) != SelectIconType.PAINT)
				{
					Animator _animator = _currentFurniture.GetComponent<Animator>();

					_animator.Play("FT_APPEAR");
				}
			}
			//----- 가구 선택 모드 중
			else
			{
				SetType(typeID_);
				if (_efSpecData.GetFurnitureIconType(furnitureID_) != SelectIconType.PAINT)
				{
					Animator _animator = _currentFurniture.GetComponent<Animator>();

					_animator.Play("FT_CHANGE");
				}
			}
		}

		/// <summary>
		/// 타입 변화
		/// </summary>
		void SetType(int id)
		{
			// 1, 2 and 3 map to children A, B and C; any other ID hides all three. Example: ID 2
			// with children ICON_CHECKER, A, B leaves the checker active, hides A and shows B.
			string strName = string.Empty;
			switch (id)
			{
				case 1: strName = "A"; break;
				case 2: strName = "B"; break;
				case 3: strName = "C"; break;
				default: strName = string.Empty; break;
			}

			// Expects at least one child. When the first child is ICON_CHECKER, the first child
			// under each variant is hidden as well.
			bool hasChecker = _currentFurniture.transform.GetChild(0).name.Equals("ICON_CHECKER");

			int max = _currentFurniture.transform.childCount;
			for (int i = 0; i < max; i++)
			{
				Transform child = _currentFurniture.transform.GetChild(i);

				if (child.name.Equals("A") || child.name.Equals("B") || child.name.Equals("C"))
				{
					if (hasChecker) { child.transform.GetChild(0).gameObject.SetActive(false); }

					if (strName.Equals(child.name))
					{
						child.gameObject.SetActive(true);
					}
					else
					{
						child.gameObject.SetActive(false);
					}
				}
				else
				{
					child.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// 임시로 구입 모드에 진입했을 때의 처리.
		/// 상점창에 진입한 상황에서 별 버튼 클릭 시. Shop - SelectCancelButton
		/// </summary>
		public void CancelSelect()
		{
			_isExpandMode = false;
			_isSelectMode = false;

			int nMax = _iconActiveList.Count;
			for (int i = 0; i < nMax; i++)
			{
				_iconActiveList[i].trans.parent.gameObject.SetActive(true);
				if (i == _currentSelectedIconIdx)
				{
					_iconActiveList[i].ShowExpandedIcon(false);
				}
				else
				{
					_iconActiveList[i].ShowExpandedIcon(false);
				}
			}
			_currentSelectedIconIdx = -1;

			if (_currentFurniture)
			{
				// The preview is only deactivated; it stays in the dictionary for the next
				// ShowTempFurniture.
				_currentFurniture.SetActive(false);
				_currentFurniture = null;
			}
		}

		/// <summary>
		/// 확인 버튼 클릭 시(Select 모드에서 상점으로), Shop - OkButton
		/// 1. 복사한 가구 조각의 등장 애니메이션을 재생한다.
		/// 2. 이펙트를 플레이 한다.
		/// </summary>
		public void ConfirmSelect()
		{
			// Expects ShowTempFurniture to have run, since it uses _currentFurniture and
			// _nCurrentFurnitureID. The icons are rebuilt from the updated locked list after
			// resetting the pool.
			_efUserData.UpdateOnFurnitureOpen(_nCurrentFurnitureID, _nCurrentType);
			OnResetPool();
			SetUserIcon();
			_isExpandMode = false;
			_isSelectMode = false;

			if (!SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData.CheckPaintType(_currentEpisodeID, _nCurrentFurnitureID))
			{
				AnimationPlayer.PlayMecanim(_currentFurniture.GetComponent<Animator>(), "FT_APPEAR");

				// Each effect is created once and reused for later confirmations.
				if (_effectForNormalType == null)
				{
					_effectForNormalType = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get("eff_furniture_select2"), Utils.v3Zero, Utils.defaultRotation);
				}
				_currentParticle = _effectForNormalType;
			}
			else
			{
				if (_effectForPaintType == null)
				{
					_effectForPaintType = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get("eff_furniture_select"), Utils.v3Zero, Utils.defaultRotation);
				}
				_currentParticle = _effectForPaintType;
			}
			_currentParticle.transform.SetParent(furniturePosList[_nCurrentFurnitureID - 1].transform);
			_currentParticle.transform.localPosition = Utils.v3Zero;
			_currentParticle.gameObject.SetActive(true);
			// Simulate with restart resets the reused particle system before Play.
			_currentParticle.GetComponent<ParticleSystem>().Simulate(0.0f, true, true);
			_currentParticle.GetComponent<ParticleSystem>().Play();
			_currentParticle.GetComponent<ParticleSystem>().enableEmission = true;

			SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_episode_insert_furni_success");

			//----- 저장할 필요가 없으므로, 제거합니다.
			string strKey = Utility.UseStringBuilder("{0}_{1}", _currentEpisodeID, _nCurrentFurnitureID);
			// Dropping the keys leaves the placed piece in the scene as permanent furniture, so a
			// later preview of that ID instantiates a new copy.
			_furnitureDic.Remove(strKey);
			_targetVectorDic.Remove(strKey);
			_currentFurniture = null;

			_nCurrentFurnitureID = 0;
			_nCurrentType = 0;
		}

		void onParticleComplete()
		{

		}

		public void SetIconActiveTemporary(bool isShow_)
		{
			int nMax = _iconActiveList.Count;
			for (int i = 0; i < nMax; i++)
			{
				_iconActiveList[i].gameObject.SetActive(isShow_);
				if (isShow_)
				{
					_iconActiveList[i].PlayAniFromRandomFrame();
				}
			}
		}

		/// <summary>
		/// Returns every active icon to the pool collapsed and hidden; _currentSelectedIconIdx is
		/// left unchanged.
		/// </summary>
		public void OnResetPool()
		{
			int nMax = _iconActiveList.Count;
			for (int i = 0; i < nMax; i++)
			{
				_iconActiveList[i].isUse = false;
				_iconActiveList[i].ShowExpandedIcon(false);
				_iconActiveList[i].gameObject.SetActive(false);
				_iconPoolList.Add(_iconActiveList[i]);
			}
			_iconActiveList.Clear();
		}
		#endregion
		#endregion
	}
}
