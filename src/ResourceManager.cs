/*
 * Maps prefab names to slots in the public arrResouce array. DorteRiaAwake fills the name table
 * once, on the registered instance, and Get looks a name up and returns the prefab at that index;
 * PopupSingletonForGameObject.Get uses it to find pop-up prefabs by class name. The generic Get
 * uses the type's simple name as the key and returns that component of the prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	public class ResourceManager : SingletonForGameObject<ResourceManager>
	{
		/// <summary>
		/// Index i here must hold the prefab registered with value i in SetResourceList, so
		/// reordering the array means renumbering the table.
		/// </summary>
		public GameObject[] arrResouce;

		public const string RESOURCE_PATH = "Assets/DorteRiaProject/WorkAssets/Resource";

		/// <summary>
		/// Name to array index; keys are case-sensitive and must match prefab or class names
		/// exactly.
		/// </summary>
		private Dictionary<string, int> _dicResource = new Dictionary<string, int>();

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();

			// Dictionary.Add throws on a repeated key, so the table must be built only once; the
			// base Awake calls this only for the first instance.
			SetResourceList();
		}

		public T Get<T>() where T : new()
		{
			// Example: Get<PopupCommon>() uses the key "PopupCommon", index 60. The key must be
			// registered, since the lookup result is used directly.
			string strClass = typeof(T).Name;

			var obj = Get(strClass);
			return obj.GetComponent<T>();
		}

		public GameObject Get(string strClass_)
		{
			// On a missing key, every registered name is logged as one comma-joined line, then an
			// error naming the key, and null is returned.
			if (_dicResource.ContainsKey(strClass_) == false)
			{
				List<string> strList = new List<string>(_dicResource.Keys);
				Debug.LogError(string.Join(",", strList.ToArray()));
				Debug.LogError(Utility.UseStringBuilder("{0}에 해당하는 프리팹이 없습니다", strClass_));
				return null;
			}

			// The stored index is used directly, so arrResouce needs at least 118 entries for the
			// indexes 0 to 117 registered below.
			return arrResouce[this._dicResource[strClass_]];
		}

		//리소스 데이터(임시)

		void SetResourceList()
		{
			// Indexes run 0 to 117 without gaps, one per name; a new prefab takes the next number
			// and the same slot in arrResouce.
			_dicResource.Add("Biscuit", 0);
			_dicResource.Add("Box", 1);
			_dicResource.Add("Box1", 2);
			_dicResource.Add("Box2", 3);
			_dicResource.Add("Box3", 4);
			_dicResource.Add("Box4", 5);
			_dicResource.Add("Box5", 6);
			_dicResource.Add("BringDownGoal", 7);
			_dicResource.Add("Cell", 8);
			_dicResource.Add("ChipBlue", 9);
			_dicResource.Add("ChipCyan", 10);
			_dicResource.Add("ChipGreen", 11);
			_dicResource.Add("ChipPurple", 12);
			_dicResource.Add("ChipRed", 13);
			_dicResource.Add("ChipSelector", 14);
			_dicResource.Add("ChipYellow", 15);
			_dicResource.Add("Conveyor", 16);
			_dicResource.Add("ConveyorPortal", 17);
			_dicResource.Add("eff_1x4", 18);
			_dicResource.Add("eff_2x2", 19);
			_dicResource.Add("eff_3x3", 20);
			_dicResource.Add("eff_4x1", 21);
			_dicResource.Add("eff_boxpop", 22);
			_dicResource.Add("eff_collecting_toy_mouse", 23);
			_dicResource.Add("eff_grasspop", 24);
			_dicResource.Add("eff_hint_outline", 25);
			_dicResource.Add("eff_roll_the_toy_ball", 26);
			_dicResource.Add("eff_tile_highlight", 27);
			_dicResource.Add("eff_topui_collect", 28);
			_dicResource.Add("GrassTile", 29);
			_dicResource.Add("GrassTile1", 30);
			_dicResource.Add("GrassTile2", 31);
			_dicResource.Add("HorizontalBomb", 32);
			_dicResource.Add("MovingCell", 33);
			_dicResource.Add("RainbowBall", 34);
			_dicResource.Add("RotatingCell", 35);
			_dicResource.Add("RoundBomb", 36);
			_dicResource.Add("SpringJail", 37);
			_dicResource.Add("SpringJail1", 38);
			_dicResource.Add("SpringJail2", 39);
			_dicResource.Add("SpringJail3", 40);
			_dicResource.Add("ToyBall", 41);
			_dicResource.Add("ToyMouse", 42);
			_dicResource.Add("VerticalBomb 1", 43);
			_dicResource.Add("VerticalBomb", 44);
			_dicResource.Add("Andy", 45);
			_dicResource.Add("Jennifer", 46);
			_dicResource.Add("Rio", 47);
			_dicResource.Add("Tony", 48);
			_dicResource.Add("CanvasCoverManager", 49);
			_dicResource.Add("loading_curtain", 50);
			_dicResource.Add("CommonResource", 51);
			_dicResource.Add("ResourceManager", 52);
			_dicResource.Add("SampleGUI(확인 후 삭제해주세요)", 53);
			_dicResource.Add("PoolIngameEffects", 54);
			_dicResource.Add("CanvasLoading", 55);
			_dicResource.Add("eff_firework_style", 56);
			_dicResource.Add("eff_full_trailer_effect", 57);
			_dicResource.Add("eff_furniture_select", 58);
			_dicResource.Add("eff_furniture_select2", 59);
			// The key equals the class name so PopupManager.Get<PopupCommon>() finds it; each
			// pop-up class needs an entry named exactly like it.
			_dicResource.Add("PopupCommon", 60);
			_dicResource.Add("complete", 61);
			_dicResource.Add("PopupEpisodeComplete", 62);
			_dicResource.Add("PopupGameClear", 63);
			_dicResource.Add("PopupGameFail", 64);
			_dicResource.Add("PopupGamePlay", 65);
			_dicResource.Add("PopupGameStartSlide", 66);
			_dicResource.Add("PopupOutOfMoves", 67);
			_dicResource.Add("PopupShop", 68);
			_dicResource.Add("PopupTutorial", 69);
			_dicResource.Add("SoundManager", 70);
			// Names are matched whole, so Furniture_1_10 and Furniture_1_1 are separate keys
			// despite the shared prefix.
			_dicResource.Add("Furniture_1_1", 71);
			_dicResource.Add("Furniture_1_10", 72);
			_dicResource.Add("Furniture_1_2", 73);
			_dicResource.Add("Furniture_1_3", 74);
			_dicResource.Add("Furniture_1_4", 75);
			_dicResource.Add("Furniture_1_5", 76);
			_dicResource.Add("Furniture_1_6", 77);
			_dicResource.Add("Furniture_1_7", 78);
			_dicResource.Add("Furniture_1_8", 79);
			_dicResource.Add("Furniture_1_9", 80);
			_dicResource.Add("Furniture_2_1", 81);
			_dicResource.Add("Furniture_2_10", 82);
			_dicResource.Add("Furniture_2_11", 83);
			_dicResource.Add("Furniture_2_12", 84);
			_dicResource.Add("Furniture_2_2", 85);
			_dicResource.Add("Furniture_2_3", 86);
			_dicResource.Add("Furniture_2_4", 87);
			_dicResource.Add("Furniture_2_5", 88);
			_dicResource.Add("Furniture_2_6", 89);
			_dicResource.Add("Furniture_2_7", 90);
			_dicResource.Add("Furniture_2_8", 91);
			_dicResource.Add("Furniture_2_9", 92);
			_dicResource.Add("Furniture_3_1", 93);
			_dicResource.Add("Furniture_3_10", 94);
			_dicResource.Add("Furniture_3_11", 95);
			_dicResource.Add("Furniture_3_12", 96);
			_dicResource.Add("Furniture_3_2", 97);
			_dicResource.Add("Furniture_3_3", 98);
			_dicResource.Add("Furniture_3_4", 99);
			_dicResource.Add("Furniture_3_5", 100);
			_dicResource.Add("Furniture_3_6", 101);
			_dicResource.Add("Furniture_3_7", 102);
			_dicResource.Add("Furniture_3_8", 103);
			_dicResource.Add("Furniture_3_9", 104);
			_dicResource.Add("SelectIcon", 105);
			_dicResource.Add("Trailer_001", 106);
			_dicResource.Add("Trailer_001_revise", 107);
			_dicResource.Add("Trailer_002", 108);
			_dicResource.Add("Trailer_002_revise", 109);
			_dicResource.Add("Trailer_003", 110);
			_dicResource.Add("Trailer_003_revise", 111);
			_dicResource.Add("CanvasGameUI", 112);
			_dicResource.Add("ClearCondition", 113);
			_dicResource.Add("ToastMessageLevelClear", 114);
			_dicResource.Add("ToastMessageShuffle", 115);
			_dicResource.Add("CanvasLobbyUI", 116);
			_dicResource.Add("CoinTopBar", 117);
		}
	}
}
