/*
 * Moves chips along a cell's drop direction one cell at a time. StartRunDrop or Drop animates the
 * chip from where it is onto this cell. CheckDrop then hands the chip to the cell below or
 * diagonally below and continues on that cell's reactor. A falling chip that can go nowhere lands,
 * triggers match analysis and bounces. Ownership moves with each hand-off through SetChip and
 * ReleaseChip, so methods re-read the cell's chip rather than trusting the cached field.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace DorteRia
{
	[RequireComponent(typeof(Cell))]
	public class GravityReactor : MonoBehaviour
	{
		private Cell cell;
		private Chip chip;
		/// <summary>
		/// True while PlayDrop is animating; CheckDrop returns early meanwhile, so a chip is never
		/// handed on mid-move.
		/// </summary>
		private bool isRunningDown;

		/// <summary>
		/// Speeds are world units per second: a chip starting at 300 gains 1000 per second and hits
		/// the 800 cap after 0.5 s of falling.
		/// </summary>
		private readonly float acceleration = 1000f;
		private readonly float limitDropSpeed = 800f;
		private readonly float startVelocity = 300f;

        void Awake()
		{
			this.cell = GetComponent<Cell>();
		}
		
		public void StartRunDrop()
		{
			chip = cell.GetChip();
			chip.isDropping = true;

			Cell cellDropDown = GetNearCellDropDown();
			if (cellDropDown && cellDropDown.GetChip())
			{
				// A chip starting behind a falling one takes at least that chip's speed, so it
				// does not start slower than the chip ahead; with nothing below it starts at 300.
				this.chip.dropSpeed = Mathf.Max(cellDropDown.GetChip().dropSpeed, this.startVelocity);
            }
            else
			{
				this.chip.dropSpeed = this.startVelocity;
			}

			Drop();
		}

		public void Drop()
		{
            this.StartCoroutine(this.PlayDrop());
        }

        private IEnumerator PlayDrop()
        {
			chip = cell.GetChip();
			isRunningDown = true;
			// Move advances only while the chip is above the target, and the snap afterwards
			// removes any overshoot from the last frame.
			yield return StartCoroutine(Move(this.chip.transform.position, this.cell.transform.position));
			this.chip.transform.position = this.cell.transform.position;
			isRunningDown = false;
			CheckDrop();
		}

		public void CheckDrop()
		{
			if (isRunningDown)
			{
				return;
			}

			chip = cell.GetChip();	
			if (chip == null)
			{
				return;
			}

			Cell cellDropDown = GetNearCellDropDown();

			if (IsDroppableCell(cellDropDown))
            {
				// The lower cell takes the chip before this cell releases it; a chip already
				// falling keeps its speed through Drop, and a resting one restarts at
				// StartRunDrop's speed.
				cellDropDown.SetChip(this.chip);
				this.cell.ReleaseChip();
				
				if (chip.isDropping)
					cellDropDown.gravityReactor.Drop();
				else
					cellDropDown.gravityReactor.StartRunDrop();
				return;
			}
			else if (cellDropDown != null && cellDropDown.GetChip() && cellDropDown.GetChip().isDropping == true)
			{
				// The chip below is still falling, so this chip replays Drop here and checks again
				// afterwards, instead of sliding sideways.
				Drop();
				return;
			}

			// Blocked straight down: both diagonals are tried, in random order so neither side is
			// always preferred.
			if (UnityEngine.Random.value > 0.5f)
			{
				if (Slide(true))
				{
					return;
				}
				if (Slide(false))
				{
					return;
				}
			}
			else
			{
				if (Slide(false))
				{
					return;
				}
				if (Slide(true))
				{
					return;
				}
			}

			// Nothing could move; only a chip that was falling lands, and a resting chip is left
			// as is.
			if (chip.isDropping == true)
			{
				StartCoroutine(ProcessDropping());
				return;
			}
		}

		private IEnumerator ProcessDropping()
		{
			this.chip.transform.position = this.cell.transform.position;
			this.chip.isDropping = false;
			this.chip.dropSpeed = this.startVelocity;
			// Waits one frame after landing before analyzing, then passes the result, which may be
			// null, to the board handler.
			yield return null;
			IngameManager.boardHandler.MatchSolution
			(
				this.cell.matchAnalyzer.AnalyzeMatchSolution()
			);
			this.chip.Bounce();
		}

		/// <summary>
		/// 대각선 아래 칸(왼쪽 또는 오른쪽)으로 칩을 옮기거나, 그 칸의 칩이 떨어지는 중이면 계속 떨어지게 함
		/// </summary>
		/// <returns>
		/// 칩을 옮겼거나 계속 떨어지게 했으면 true, 아니면 false
		/// </returns>
		private bool Slide(bool isLeft)
		{
			Cell nextCell = isLeft ? GetNearCellDropDownLeft() : GetNearCellDropDownRight();
			// A shadowed diagonal cell will be filled from above, so the chip does not slide into
			// it.
			if (IsDroppableCell(nextCell) && !nextCell.gravityReactor.IsShadowedCell())
			{

                nextCell.SetChip(this.chip);
				this.cell.ReleaseChip();
				// Records the sideways step: -1 for left, +1 for right.
				this.chip.markOfDiagonalMove = (isLeft == true) ? -1 : 1;

				if (chip.isDropping)
					nextCell.gravityReactor.Drop();
				else
					nextCell.gravityReactor.StartRunDrop();
				return true;
			}
			else if ((nextCell != null) && (nextCell.GetChip() != null) && (nextCell.GetChip().isDropping == true) && (nextCell.gravityReactor.IsShadowedCell() == false))
			{
				// The diagonal cell's chip is still falling, so this chip waits by replaying Drop
				// instead of landing.
				Drop();
				return true;
			}
			return false;
		}

		private IEnumerator Move(Vector3 startPosition, Vector3 targetPosition)
		{
			chip = cell.GetChip();
			if (this.chip != null)
			{
				Vector3 dir = Utils.v3Zero;
				if (startPosition.x < targetPosition.x)
				{
					dir.x = 1;
				}
				if (startPosition.x > targetPosition.x)
				{
					dir.x = -1;
				}
				if (startPosition.y < targetPosition.y)
				{
					dir.y = 1;
				}
				if (startPosition.y > targetPosition.y)
				{
					dir.y = -1;
				}

				// The loop tests only the y coordinate and ends once the chip reaches the target
				// height. Because dir is normalized, a diagonal step moves about 0.71 of the speed
				// on each axis.
				while((this.chip.transform.position.y) > targetPosition.y)
				{
					this.chip.dropSpeed += this.acceleration * Time.deltaTime;
					if (this.chip.dropSpeed > this.limitDropSpeed)
					{
						this.chip.dropSpeed = this.limitDropSpeed;
					}
					Vector3 vel = dir.normalized * this.chip.dropSpeed;
					this.chip.transform.position += vel * Time.deltaTime;
					yield return null;
				}
			}
		}

		/// <summary>
		/// A cell can receive a chip only if it exists, is empty, is not fixed and has gravity on.
		/// </summary>
		private bool IsDroppableCell(Cell target)
		{
			if (target && target.GetChip() == null && !target.isFixed && target.isGravity)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 대각선 관련 함수임
		/// </summary>
		private bool IsShadowedCell()
		{
			// A cell with a generator counts as shadowed, because it is refilled directly.
			if (this.cell.generator != null)
			{
				return true;
			}

			// Walks the cells upstream. An edge or fixed cell ends the walk as not shadowed; a
			// generator or any chip found first means something will fall into this cell.
			Cell upCell = GetNearCellDropUp();
			var firstUpCell = upCell;
			while (true)
			{
				if (!upCell || upCell.isFixed)
				{
					return false;
				}

				if (upCell.generator != null)
				{
					return true;
				}

				if (upCell.GetChip())
				{
					return true;
				}

				upCell = upCell.gravityReactor.GetNearCellDropUp();

				// Coming back to the first upstream cell ends a looping chain of drop directions
				// and counts as shadowed.
				if (firstUpCell == upCell)
				{
					return true;
				}
			}
		}

		public Cell GetNearCellDropUp()
		{
			// Maps board sides to drop-relative directions: with DropDirection.Right, up is the
			// Left neighbour and down is the Right one. An unhandled direction gives null.
			switch (this.cell.DropDir)
			{
				case DropDirection.Down: return this.cell.nearCell[Side.Top];
				case DropDirection.Right: return this.cell.nearCell[Side.Left];
				case DropDirection.Up: return this.cell.nearCell[Side.Bottom];
				case DropDirection.Left: return this.cell.nearCell[Side.Right];
				default: return null;
			}
		}

		public Cell GetNearCellDropDown()
		{
			switch (this.cell.DropDir)
			{
				case DropDirection.Down: return this.cell.nearCell[Side.Bottom];
				case DropDirection.Right: return this.cell.nearCell[Side.Right];
				case DropDirection.Up : return this.cell.nearCell[Side.Top];
				case DropDirection.Left: return this.cell.nearCell[Side.Left];
				default: return null;
			}
		}

		public Cell GetNearCellDropLeft()
		{
			switch (this.cell.DropDir)
			{
				case DropDirection.Down: return this.cell.nearCell[Side.Left];
				case DropDirection.Right: return this.cell.nearCell[Side.Bottom];
				case DropDirection.Up: return this.cell.nearCell[Side.Right];
				case DropDirection.Left: return this.cell.nearCell[Side.Top];
				default: return null;
			}
		}

		public Cell GetNearCellDropRight()
		{
			switch (this.cell.DropDir)
			{
				case DropDirection.Down: return this.cell.nearCell[Side.Right];
				case DropDirection.Right: return this.cell.nearCell[Side.Top];
				case DropDirection.Up: return this.cell.nearCell[Side.Left];
				case DropDirection.Left: return this.cell.nearCell[Side.Bottom];
				default: return null;
			}
		}

		/// <summary>
		/// Below-left relative to the drop: LeftBottom for Down, RightBottom for Right.
		/// </summary>
		public Cell GetNearCellDropDownLeft()
		{
			switch (this.cell.DropDir)
			{
				case DropDirection.Down: return this.cell.nearCell[Side.LeftBottom];
				case DropDirection.Right: return this.cell.nearCell[Side.RightBottom];
				case DropDirection.Up: return this.cell.nearCell[Side.RightTop];
				case DropDirection.Left: return this.cell.nearCell[Side.LeftTop];
				default: return null;
			}
		}

		public Cell GetNearCellDropDownRight()
		{
			switch (this.cell.DropDir)
			{
				case DropDirection.Down: return this.cell.nearCell[Side.RightBottom];
				case DropDirection.Right: return this.cell.nearCell[Side.RightTop];
				case DropDirection.Up: return this.cell.nearCell[Side.LeftTop];
				case DropDirection.Left: return this.cell.nearCell[Side.LeftBottom];
				default: return null;
			}
		}
	}
}
