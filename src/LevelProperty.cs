/*
 * Holds per-level state parsed from a PacketGameInfo: chip drop probabilities, toy-mouse limits,
 * move count, power-up gauge, goal counters, and conveyor, rotation, movement and biscuit layouts.
 * IngameManager passes those layouts to the board builder. Awake registers the instance as
 * IngameManager.levelProperty. The MoveCount and PowerUpGaugeValue setters push each change to the
 * HUD. ClearDatas destroys the goal widgets and empties the layout lists between levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace DorteRia
{
    public class LevelProperty : MonoBehaviour
    {
		int moveCount;
		public int MoveCount
		{
			get
			{
				return moveCount;
			}
			private set
			{
				// Values below zero are stored as 0, and each set refreshes the move text.
				moveCount = Mathf.Max(0, value);
				SingletonForGameObject<IngameUIManager>.Instance.SetMoveCount(moveCount);
			}
		}

		int powerUpGaugeValue;
		public int PowerUpGaugeValue
		{
			get
			{
				return powerUpGaugeValue;
			}
			private set
			{
				powerUpGaugeValue = value;
				SingletonForGameObject<IngameUIManager>.Instance.SetPowerUpGauge(powerUpGaugeValue);
			}
		}
		/// <summary>
		/// Static, so the last level loaded sets it; the gauge fill divides by it.
		/// </summary>
		public static int MaxValuePowerUpGauge { get; private set; }

        public Dictionary<BoardIngredient, ClearCondition> clearConditions = new Dictionary<BoardIngredient, ClearCondition>();

        /// <summary>
        /// One drop weight per chip colour, filled from the start of drop_data.
        /// </summary>
        public int[] dropChipProb = new int[Board.maxColorOfChip];

        public int dropToyMouseProb;
        public int maxCountToyMouseOnBoard;
        public int maxCountOfGeneratingToyMouse;

        /// <summary>
        /// Reset to zero on each load and compared against the limits in CanIGenerateToyMouse.
        /// </summary>
        public int generatedToyMouseOnBoard;
        public int totalGeneratedToyMouse;

        public List<List<ConveyorData>> listConveyorDatas = new List<List<ConveyorData>>();
        public List<RotationData> listRotationDatas = new List<RotationData>();
        public List<MovementData> listMovementDatas = new List<MovementData>();
        public List<BiscuitData> listBiscuitDatas = new List<BiscuitData>();


        void Awake()
        {
            IngameManager.levelProperty = this;
        }

        public void SetLevelProperty(PacketGameInfo info)
        {
            // drop_data is comma-separated: the colour weights, then the on-board toy-mouse limit,
            // then the toy-mouse drop chance. With 5 colours, "20,20,20,20,20,2,15" gives each
            // colour 20, allows 2 mice on the board, and sets the drop chance to 15. An unparsable
            // field yields 0.
            string[] split = info.drop_data.Split(',');
            for (int i = 0; i < Board.maxColorOfChip; i++) int.TryParse(split[i], out dropChipProb[i]);
            int.TryParse(split[Board.maxColorOfChip], out maxCountToyMouseOnBoard);
            int.TryParse(split[Board.maxColorOfChip + 1], out dropToyMouseProb);
            generatedToyMouseOnBoard = 0; totalGeneratedToyMouse = 0; maxCountOfGeneratingToyMouse = 0;

			// Setting MoveCount through the property also updates the HUD.
			MaxValuePowerUpGauge = info.powerup;
			MoveCount = info.move_cnt;
            SetLevelBasicData(info.gid);
            // Goals are "type:count" pairs separated by '-'; a repeated type makes Dictionary.Add
            // throw.
            SetClearCondition(info.clear_condition);
            SetSystemData(info.system_data);
            SetMissionData(info.mission_data);
        }

        public void ClearDatas()
        {
            foreach(ClearCondition item in clearConditions.Values)
                Destroy(item.gameObject);

            clearConditions.Clear();
            listConveyorDatas.Clear();
            listRotationDatas.Clear();
            listMovementDatas.Clear();
            listBiscuitDatas.Clear();
        }

        //레벨 기초 설정 해주는 부분
        void SetLevelBasicData(int gid)
        {
            //게임 레벨.
            SingletonForGameObject<IngameUIManager>.Instance.SetLevelText(gid);
        }

        void SetClearCondition(string clearCondition)
        {
            string[] split = clearCondition.Split('-');

            for (int i = 0; i < split.Length; i++)
            {
                string[] splitDetail = split[i].Split(':');

                int count;
                var conditionType = Board.GetBoardIngredient(splitDetail[0]);
                int.TryParse(splitDetail[1], out count);

                var clearCond = SingletonForGameObject<IngameUIManager>.Instance.MakeClearCondition(conditionType, count);
                clearConditions.Add(conditionType, clearCond);
                // A ToyMouse goal count also caps how many mice may be generated in total.
                if(conditionType == BoardIngredient.ToyMouse) maxCountOfGeneratingToyMouse = count;
            }
        }

        //레벨 에디터 공유 데이터를 다루는 부분 
        void SetSystemData(string systemData)
        {
            // Sections are separated by '^' and picked by their first letter: B for belts, R for
            // rotations, M for movements.
            if(string.IsNullOrEmpty(systemData)) return;

            string[] split = systemData.Split('^');

            for (int i = 0; i < split.Length; i++)
            {
                string[] splitDetail = split[i].Split('=');

                if (split[i].StartsWith("B")) //B=0.3:LUDDDDD-1.6:RURRRRR
                {
                    string[] splitBeltData = splitDetail[1].Split('-');
                    for (int j = 0; j < splitBeltData.Length; j++)
                    {
                        string[] splitBelt = splitBeltData[j].Split(':');

                        // Each belt is a start position plus a string of U, D, L and R steps. For
                        // "0.3:RR" the loop records tiles at x 0 and 1, each with the previous
                        // tile as prev; the first tile starts as its own prev, and curX ends at 2.
                        string[] pos = splitBelt[0].Split('.'); //시작위치
                        int x, y;
                        int.TryParse(pos[0], out x);
                        int.TryParse(pos[1], out y);
                        y = Utils.ChangeCoordinateSystem(y);

                        List<ConveyorData> data = new List<ConveyorData>();
                        int prevX, prevY, curX, curY;
                        prevX = curX = x;
                        prevY = curY = y;

                        for (int k = 0; k < splitBelt[1].Length; k++) // 방향
                        {
                            ConveyorData con = new ConveyorData ();
                            con.prevX = prevX;
                            con.prevY = prevY;
                            prevX = con.curX = curX;
                            prevY = con.curY = curY;
                            curX += GetOffsetXOfDirection(splitBelt[1][k]);
                            curY += GetOffsetYOfDirection(splitBelt[1][k]);
                            data.Add(con);
                        }

                        // If the path returns to its start, the belt is a loop and the first tile
                        // takes the last tile as its predecessor. Otherwise the end tile is
                        // appended, and the first tile's prev points at that end position. In the
                        // "RR" case this makes three tiles, and tile 0's prev is x 2.
                        if(data[0].curX == curX && data[0].curY == curY)
                        {
                            data[0].prevX = prevX;
                            data[0].prevY = prevY;
                        }
                        else
                        {
                            data[0].prevX = curX;
                            data[0].prevY = curY;
                            ConveyorData last = new ConveyorData();
                            last.prevX = prevX;
                            last.prevY = prevY;
                            last.curX = curX;
                            last.curY = curY;
                            data.Add(last);
                        }
                        listConveyorDatas.Add(data);
                    }
                }
                else if (split[i].StartsWith("R")) //R=0.3:1:9-0.4:1:9-이런식! (만약 동시에 돌리려면 X/Y 만 같게해서 보내면 돌아감)
                {
                    string[] splitRoundData = splitDetail[1].Split('-');

                    //0.3:1:3 이런식으로 한개씩
                    for (int k = 0; k < splitRoundData.Length; k++)
                    {
                        //갱신 데이터 가지고 오기
                        string[] splitRound = splitRoundData[k].Split(':');

                        string[] pos = splitRound[0].Split('.'); //시작위치
                        int x, y, clockwise, size;
                        int.TryParse(pos[0], out x);
                        int.TryParse(pos[1], out y);
                        y = Utils.ChangeCoordinateSystem(y);
                        int.TryParse(splitRound[1], out clockwise);
                        int.TryParse(splitRound[2], out size);

                        RotationData data = new RotationData();
                        data.x = x;
                        data.y = y;
                        // A field of 0 means clockwise; any other value means counter-clockwise.
                        data.clockwise = (clockwise == 0) ? true : false;
                        data.size = size;

                        listRotationDatas.Add(data);

                    }
                }
                else if (split[i].StartsWith("M")) // M=3.9:1:2-4.11:0:1 // 이동 데이터 1 : 시계방향 2 : 무빙갯수, 4.11: 0 : 1  // 겹쳐도 가능이당.
                {
                   
                    // Entries share one direction and distance over several comma-separated "x.y"
                    // positions, each producing its own MovementData.
                    string[] splitMoveData = splitDetail[1].Split('-');
                   
                    for (int l = 0; l < splitMoveData.Length; l++)
                    {

                        string[] splitMove = splitMoveData[l].Split(':');

                        //무빙 방향
                        int direct;
                        int.TryParse(splitMove[1], out direct);

                        //무빙 데이터 =갯수
                        int dist;
                        int.TryParse(splitMove[2], out dist);

                        string[] posString = splitMove[0].Split(',');

                        for(int m=0; m< posString.Length; m++)
                        {

                            string[] pos = posString[m].Split('.'); //시작위치
                            int x, y;
                            int.TryParse(pos[0], out x);
                            int.TryParse(pos[1], out y);
                            y = Utils.ChangeCoordinateSystem(y);

                            MovementData data = new MovementData();
                            data.x = x;
                            data.y = y;
                            // The integer is cast straight to Side, so its value must match that
                            // enum's numbering.
                            data.direction = (Side)direct;
                            data.distance = dist;

                            listMovementDatas.Add(data);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// U and D change only y (+1 and -1), and L and R change only x (-1 and +1). Any other
        /// character returns 0 here and in the y version, so the tile is still recorded in place.
        /// </summary>
        int GetOffsetXOfDirection(char dir)
        {
            switch (dir)
            {
                case 'U':
                    return 0;
                case 'D':
                    return 0;
                case 'L':
                    return -1;
                case 'R':
                    return 1;
            }
            return 0;
        }

        int GetOffsetYOfDirection(char dir)
        {
            switch (dir)
            {
                case 'U':
                    return 1;
                case 'D':
                    return -1;
                case 'L':
                    return 0;
                case 'R':
                    return 0;
            }
            return 0;
        }

        void SetMissionData(string missionData)
        {
            if (string.IsNullOrEmpty(missionData)) return;

            string[] split = missionData.Split('^');

            for (int i = 0; i < split.Length; i++)
            {
                string[] splitDetail = split[i].Split('=');

                // Biscuit entries are "x.y,x.y:orientation:magnification"; isHorizontal is true
                // only when the middle field is 1.
                if (split[i].StartsWith("C")) // 비스킷 C=0.3:0:2-1.11:1:2 // 가로과자(0)인지 세로과자(1)인지 배율
                {
                    string[] splitBiscuitData = splitDetail[1].Split('-');

                    for (int j = 0; j < splitBiscuitData.Length; j++)
                    {
                        string[] splitBiscuit = splitBiscuitData[j].Split(':');

                        //가로 과자 인지 세로 과자 인지
                        int isHorizontal;
                        int.TryParse(splitBiscuit[1], out isHorizontal);

                        //배율
                        int mag;
                        int.TryParse(splitBiscuit[2], out mag);

                        string[] posArray = splitBiscuit[0].Split(',');
                       
                        for (int k = 0; k < posArray.Length; k++)
                        {
                            string[] pos = posArray[k].Split('.'); //시작위치
                            int x, y;
                            int.TryParse(pos[0], out x);
                            int.TryParse(pos[1], out y);
                            y = Utils.ChangeCoordinateSystem(y);

                            BiscuitData data = new BiscuitData();
                            data.x = x;
                            data.y = y;
                            data.isHorizontal = (isHorizontal == 1) ? true : false;
                            data.magnification = mag;

                            listBiscuitDatas.Add(data);
                        }
                    }

                }
            }
        }


		public void IncreaseMove()
		{
			// Adds five moves when the player continues after running out.
			MoveCount += 5;
		}

		public void DecreaseMove()
		{
			MoveCount--;
		}
		
        public void SetPowerUpGaugeValue(int value)
		{
			PowerUpGaugeValue = value;
		}

        /// <summary>
        /// With no goals this returns true, so the level clears on the first stable frame.
        /// </summary>
        public bool IsClearAllCondition()
        {
            foreach(ClearCondition clearCondition in clearConditions.Values)
            {
                if(!clearCondition.IsClear()) return false;
            }

            return true;
        }

        public bool CanIGenerateToyMouse()
        {
            // Both limits must allow it: the total generated stays below the goal count, and the
            // number on the board stays below the per-board maximum.
            return totalGeneratedToyMouse < maxCountOfGeneratingToyMouse && generatedToyMouseOnBoard < maxCountToyMouseOnBoard;
        }
    }

    /// <summary>
    /// One belt tile: its own cell and the cell that feeds it.
    /// </summary>
    public class ConveyorData
    {
        public int prevX;
        public int prevY;
        public int curX;
        public int curY;
    }
}
