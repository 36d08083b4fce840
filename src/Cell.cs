using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// One square of the board; holds its element slots, its neighbours by side, and the status
	/// flags that gravity, generators and match checks read.
	/// </summary>
	public class Cell : MonoBehaviour
	{
		public BoardPosition pos;

	#region Slot
		public Element SlotTile;        // 땅바닥
		public Element SlotCarpet;      // 카펫
		public Element SlotBase;        // 베이스
		public Element SlotLayered;     // layered (레이어드 블록)
		public Element SlotWall;		// 세로 벽
	#endregion

		/// <summary>
		/// Kept in step with SlotBase: it points at the same object when the base is a Chip, and is
		/// null otherwise.
		/// </summary>
		private Chip chip;                                                       // 현재 Cell 위치의 Chip
		public MatchAnalyzer matchAnalyzer;
		public GravityReactor gravityReactor;
		public Generator generator;

	#region Status
		// Fixed Status 확인 (벽이나 BringDown Goal에 속한 Status 확인)
		public bool isFixed;                                                    // 벽이 세워져 있거나 또는 cell 이 dropdown goal 인 경우 : BringDown goal이 없을 지방
		// Chip이 움직이고 있는지 status 확인. Drop중, Pop(Burst) 중, rotation 중 일 때 rolling status이 true
		public bool isThisCellWorking;														// 지금 현재 시점에서 chip이 움직이고 있는지 동작 중인지 확인해주는 status (drop, burst 움직일 지)
		public bool isRolling;
		public bool isSwapping;
		private bool isBursting;
		public bool isGravity = true;
	#endregion
		public bool isBringDownGoal;
		public Dictionary<Side, Cell> nearCell = new Dictionary<Side, Cell>();
		private DropDirection dropDirection;

	#region private value for blink
		private bool bColored;	
	#endregion

		public Cell this[Side index]
		{
			get
			{
				return nearCell[index];
			}
		}
		public DropDirection DropDir
		{
			get { return dropDirection; }
			private set { dropDirection = value; }
		}

		void Awake()
		{
			matchAnalyzer = GetComponent<MatchAnalyzer>();
			gravityReactor = GetComponent<GravityReactor>();
		}

		/// <summary>
		/// Must run after every cell has its pos set, since each neighbour is looked up by
		/// position; a side with no cell is stored as whatever GetNearCell returns.
		/// </summary>
		public void Initialize()
		{
			nearCell.Clear();
			foreach (Side side in Utils.allSides)
			{
				nearCell.Add(side, IngameManager.boardHandler.GetNearCell(this.pos.x, this.pos.y, side));
			}
		}

		/// <summary>
		/// Setting a null base also clears isFixed, so an empty cell can accept falling chips
		/// again.
		/// </summary>
		public void SetBase(Element ele)
		{	
			this.SlotBase = ele;
			
			if(this.SlotBase != null) 
			{
				// SlotBase 라는 Element 에 있는 chip이 faded Chip의 경우 switchCell 하면서 faded chip 표시 바꾸기 위한 것
				if( ele is Chip )
				{
					chip = ele as Chip;
				}
				else
				{
					chip = null;
				}
				ele.curCell = this;
				ele.ResetCurrentCellStatus();
				ele.transform.SetParent(this.transform);
			}
			//if there's no base block under this cell, isFixed = false
			else
			{
				this.isFixed = false;
				chip = null;
			}
		}


		public void SetLayered(Element ele)
		{
			this.SlotLayered = ele;
			if(this.SlotLayered != null)
			{
				ele.curCell = this;
				ele.ResetCurrentCellStatus();
				ele.transform.SetParent(this.transform);
			}
		}

		/// <summary>
		/// A null chip clears both chip and SlotBase, which leaves the cell empty for gravity and
		/// generators.
		/// </summary>
		public void SetChip(Chip newChip)
		{
			if (newChip)
			{
				newChip.transform.SetParent(this.transform);
			}
			this.chip = newChip;
			this.SlotBase = newChip;

			if (this.SlotBase)
			{
				this.SlotBase.curCell = this;
			}
		}

		public Chip GetChip()
		{
			return this.chip;
		}

		/// <summary>
		/// Only drops the references; the chip object stays active so it can be handed to another
		/// cell.
		/// </summary>
		public void ReleaseChip()
		{
			this.chip = null;
			this.SlotBase = null;
		}

		/// <summary>
		/// Hides the chip instead of destroying it; a second call does nothing because chip is
		/// already null.
		/// </summary>
		public void DestroyChip()
		{
			if (this.chip == null) return;
			this.chip.gameObject.SetActive(false);
			this.chip = null;
			this.SlotBase = null;
		}

		public void DestroyLayered()
		{
			this.SlotLayered.gameObject.SetActive(false);
			this.SlotLayered = null;
		}

		public void DestroyBase()
		{
			this.SlotBase.gameObject.SetActive(false);
			this.SlotBase = null;
		}

		/// <summary>
		/// Handles one hit with a fixed priority: a layered block absorbs it first, then a base
		/// block, then the carpet, and only a direct hit reaches the chip. Hits from an adjoining
		/// cell never pop chips.
		/// </summary>
		public void BurstCell(Side rollingDir_, bool isBurstingByAdjoiningCell_, bool bShowHighlight_)
		{
			if( !isBurstingByAdjoiningCell_ && bShowHighlight_) 		// 인접한 cell에서 burst되어서 발생한 burst는 highlightCell effect 중복재생 되지 않게
			{
				GameObject objEffect = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.EffHighlightCell);
				objEffect.transform.SetParent(transform);
				objEffect.transform.localPosition = Utils.v3Zero;
				objEffect.transform.localScale = Utils.v3One;
				SpawnStringIngameEffect.Despawn(objEffect.transform, 0.833f);
			}

			// 이체 베이스 체크
			if( !SlotLayered && GetChip() as ToyMouse ) return;

			// Burst Layered Block
			if( SlotLayered && SlotLayered is Block ) 
			{
				// Neighbour hits leave layered blocks untouched.
				if( isBurstingByAdjoiningCell_ ) return;
				(SlotLayered as Block).BurstBlock();
				return;
			}
			
			// Burst Base Block
			if( SlotBase && SlotBase is Block )
			{
				if( isBurstingByAdjoiningCell_ )
				{
					if( (SlotBase as Block).CanBeBurstedByNearCell() )
					{
						(SlotBase as Block).BurstBlock();
					}
				}
				else
				{
					(SlotBase as Block).BurstBlock();
				}
				return;
			}

			// The carpet takes a direct hit and does not return, so the chip on top is burst in
			// the same call.
			if( SlotCarpet && SlotCarpet is Block )
			{
				if( !isBurstingByAdjoiningCell_ )
					(SlotCarpet as Block).BurstBlock();
			}

			// Everything below is for direct hits only.
			if( isBurstingByAdjoiningCell_ ) return;

			// Burst ToyBall
			if( this.GetChipTypeSpecifically<ToyBall>() )
			{
				this.GetChipTypeSpecifically<ToyBall>().BurstSpecialChip(rollingDir_);
			}
			// Burst Special Chip
			else if( this.GetChipTypeSpecifically<SpecialChip>() )
			{
				this.GetChipTypeSpecifically<SpecialChip>().BurstSpecialChip();
			}
			// Pop (Burst) Normal Chip
			else if(GetChip() && GetChip().isPopping == false)
			{
				GetChip().Pop();
			}
		}

		/// <summary>
		/// While a red blink runs, later blinks of any colour are skipped; other colours do not set
		/// the guard and can overlap.
		/// </summary>
		private IEnumerator BurstedCell(Color color)
		{
			if (bColored)
				yield break;

			if (color == Color.red)
				bColored = true;

			GetComponent<SpriteRenderer>().color = color;

			yield return new WaitForSeconds(0.2f);

			GetComponent<SpriteRenderer>().color = Color.white;

			if (color == Color.red)
				bColored = false;
		}

		public bool IsThereOnlyColorChip()
		{
			if (!SlotLayered && SlotBase is ColorChip)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Chips that are still falling or popping are left out of matches until they settle;
		/// ToyMouse never matches.
		/// </summary>
		public bool IsMatchable()
		{
			if (chip == null)
			{
				return false;
			}

			if (chip.isDropping == true)
			{
				return false;
			}

			if (chip.isPopping == true)
			{
				return false;
			}

			if (chip as ToyMouse)
			{
				return false;
			}
			return true;
		}

		public void SetStatusOfBursting(bool bBursting_)						// Cell을 burst 시킬 때
		{
			this.isBursting = bBursting_;
		}

		public bool IsAlreadyBursting()
		{
			if (this.isBursting)
			{	
				return true;
			}
			return false;
		}

		public void SetDropDirection(DropDirection dir)
		{	
			this.DropDir = dir;
		}

		public T GetChipTypeSpecifically<T>() where T : Chip
		{
			return this.chip as T;
		}
	}
}
