/*
 * Decides what match, if any, a cell's chip forms. AnalyzeMatchSolution counts same-colored
 * matchable chips in straight runs around the cell, checks the four 2x2 squares that contain it
 * and tests special-chip conditions. It returns a Solution describing a box, a line or a special
 * activation, or null. Solution is a plain record of those counts and flags.
 */
using UnityEngine;

namespace DorteRia
{
	public class Solution
	{
		/// <summary>
		/// Paired by index, these give the four diagonal neighbours (-1,1), (1,-1), (1,1) and
		/// (-1,-1); index i picks which 2x2 square around the cell is tested.
		/// </summary>
		static public readonly int[] findBoxCombinationOffsetX = { -1, 1, 1, -1};
        static public readonly int[] findBoxCombinationOffsetY = { 1, -1, 1, -1};

		public int x;
		public int y;

		public int originX;
		public int originY;
		public bool isHorizontal;		//horizontal
		public bool isVertical;		//vertical
		public bool isBox;		//box
		public bool isSpecial;		//special or mix x
		public int count;
		public int negH;	//horizontal negative direction
		public int negV;	//vertical negative direction
		public int posH;	//horizontal positive direction
		public int posV;	//vertical positive direction
		/// <summary>
		/// Set only for box solutions, to the offset index of the square found.
		/// </summary>
		public int boxCombinationPos;
	}

	[RequireComponent(typeof(Cell))]
	public class MatchAnalyzer : MonoBehaviour
	{
		private Cell cell;

		void Awake()
		{
			this.cell = GetComponent<Cell>();
		}

        /// <summary>
        /// originX_ and originY_ are copied into the result unchanged, and are -1 when the caller
        /// gives none.
        /// </summary>
        public Solution AnalyzeMatchSolution(int originX_ = -1, int originY_ = -1)
		{
			if (!cell.GetChip())
			{
				return null;
			}

			if (!cell.IsMatchable())
			{
				return null;
			}

			Solution solution = null;
			int x = this.cell.pos.x;
			int y = this.cell.pos.y;
			int boardWidth = Board.width;
			int boardHeight = Board.height;
			int countPosV = 0;	// 현재 cell 기준 세로 방향으로 위에 있는 count
			int countPosH = 0;	// 현재 cell 기준 가로 방향으로 오른쪽에 있는 count
			int countNegV = 0;	// 현재 cell 기준 세로 방향으로 아래에 있는 count 
			int countNegH = 0;  // 현재 cell 기준 가로 방향으로 왼쪽에 있는 count

			int boxCombinationPos = -1;

			// Each run stops at the board edge or at the first cell that fails
			// CanICountForSameColor, so the counts exclude the analyzed cell itself.
			for (int i = x + 1; i < boardWidth && CanICountForSameColor(i, y); i++)
			{
				countPosH++;
			}
			for (int i = x - 1; i >= 0 && CanICountForSameColor(i, y); i--)
			{
				countNegH++;
			}
			for (int i = y + 1; i < boardHeight && CanICountForSameColor(x, i); i++)
			{
				countPosV++;
			}
			for (int i = y - 1; i >= 0 && CanICountForSameColor(x, i); i--)
			{
				countNegV++;
			}
			
			Cell[] findBoxCellArray = new Cell[3];
			for (int i = 0; i < 4; i++)     // 2x2로 묶임이 있는지 확인하는 부분임
			{
				int offsetX = x + Solution.findBoxCombinationOffsetX[i];
				int offsetY = y + Solution.findBoxCombinationOffsetY[i];
				if (offsetX < 0 || offsetX >= boardWidth || offsetY < 0 || offsetY >= boardHeight)
				{
					continue;
				}

				// A square is the diagonal cell plus the two cells sharing its row or column with
				// this one. All three must pass, and a later passing square overwrites an earlier
				// one.
				findBoxCellArray[0] = IngameManager.boardHandler.GetCell(offsetX, offsetY);
				findBoxCellArray[1] = IngameManager.boardHandler.GetCell(x, offsetY);
				findBoxCellArray[2] = IngameManager.boardHandler.GetCell(offsetX, y);
				int j = 0;

                for (int k = 0; k<findBoxCellArray.Length; k++)
                {
                    if (CanICountForSameColor(findBoxCellArray[k]) == false)
                    {
						break;
                    }
					++j;
					
				}
				if (j == findBoxCellArray.Length)
				{
					boxCombinationPos = i;
				}
			}

			bool findSpecial = false;

			// The first chip type that matches decides. A yarn needs a straight neighbour holding
			// only a color chip, a toy ball needs any neighbouring cell to exist, and any other
			// special chip always qualifies.
			if(this.cell.GetChipTypeSpecifically<RainbowYarn>() != null)
            {
				for(int i = 0; i < Utils.straightSides.Length; ++i)
                {
					int offsetX = Utils.SideOffsetX(Utils.straightSides[i]);
					int offsetY = Utils.SideOffsetY(Utils.straightSides[i]);
					Cell otherCell = IngameManager.boardHandler.GetCell(x + offsetX, y + offsetY);
					if(otherCell != null && otherCell.IsThereOnlyColorChip() == true)
                    {						
						findSpecial = true;
						break;
                    }
                }
            }
			else if(this.cell.GetChipTypeSpecifically<ToyBall>())
            {
				for(int i = 0; i < Utils.allSides.Length; ++i)
                {
					int offsetX = Utils.SideOffsetX(Utils.allSides[i]);
					int offsetY = Utils.SideOffsetY(Utils.allSides[i]);
					Cell sideCell = IngameManager.boardHandler.GetCell(x + offsetX, y + offsetY);
					if(sideCell != null)
                    {
						findSpecial = true;
						break;
                    }
				}
            }
			else if(this.cell.GetChipTypeSpecifically<SpecialChip>())
            {
				findSpecial = true;
			}

			// A run counts only when at least 2 chips join this one, so comboCount is 1 or at
			// least 3; for example, 1 left, 1 right and 2 above gives 1 + 2 + 2 = 5.
			int comboCount = 1;
			comboCount += (countNegH + countPosH) >= 2 ? (countNegH + countPosH) : 0;
			comboCount += (countNegV + countPosV) >= 2 ? (countNegV + countPosV) : 0;

			// A square wins only on its own or with exactly one three-chip line, such as a square
			// plus one more chip in its row. A longer line (comboCount 4 or more) takes the line
			// branch instead.
			bool isMatchBomb = boxCombinationPos > -1 && (comboCount == 1 || comboCount == 3);
			if (isMatchBomb)
			{
				// make 4 box
				solution = new Solution();
				solution.x = x;
				solution.y = y;
				solution.originX = originX_;
				solution.originY = originY_;
				solution.isBox = true;
				solution.count = 4;
				solution.boxCombinationPos = boxCombinationPos;
			}
			else if (comboCount >= 3)
			{
				solution = new Solution();
				solution.x = x;
				solution.y = y;
				solution.originX = originX_;
				solution.originY = originY_;
				solution.isHorizontal = (countNegH + countPosH) >= 2;
				solution.isVertical = (countNegV + countPosV) >= 2;
				solution.count = comboCount;
				solution.posH = countPosH;
				solution.negH = countNegH;
				solution.posV = countPosV;
				solution.negV = countNegV;
			}
			else if (findSpecial)
			{
				// Priority is box, then line, then special, so a special chip that also forms a
				// line is reported as the line.
				solution = new Solution();
				solution.x = x;
				solution.y = y;
				solution.originX = originX_;
				solution.originY = originY_;
				solution.isSpecial = true;
				solution.count = 1;
			}	
			return solution;
		}

		private bool CanICountForSameColor(int x, int y)
		{
			return CanICountForSameColor(IngameManager.boardHandler.GetCell(x, y));
		}

		/// <summary>
		/// A null cell fails through DoesChipHaveSameColor; otherwise the cell must be matchable,
		/// hold a color-chip type and match this cell's chip type.
		/// </summary>
		private bool CanICountForSameColor(Cell other)
		{
			if (other != null && other.IsMatchable() == false)
			{
				return false;
			}
			if (other != null && other.GetChip() != null && !Utils.IsColorChip(other.GetChip().type))
			{
				return false;
			}
			if (DoesChipHaveSameColor(other) == false)
			{
				return false;
			}
			return true;
		}

		private bool DoesChipHaveSameColor(Cell other)
		{
			if (other != null && other.GetChip() != null && other.GetChip().type == cell.GetChip().type)
			{
				return true;
			}
			return false;
		}
	}
}
