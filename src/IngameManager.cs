/*
 * Runs one match-three level from setup to teardown. CallbackGameStart builds the item pool, level
 * data and board pieces from the first game packet, and StartGame launches a main loop. That loop
 * plays the intro, applies gravity each frame, and ends the level when the goals are met or the
 * moves run out. Each turn starts with TurnStart, which resets the combo, and ends with TurnEnd,
 * which spends a move, advances conveyors, rotating cells and moving cells, then reshuffles if no
 * swap remains. The static levelProperty and boardHandler are shared with other classes. isRunning
 * gates the main loop, the hint loop and the option button. ProcessAfterGameEnd stops every
 * coroutine and tears the level down.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using DG.Tweening;

namespace DorteRia
{
    public class IngameManager : SingletonForGameObject<IngameManager>
    {
        // 관리 구조   :   IngameManager code --- Board code --- Cell code   --- Cookie, Chip code
        // 관리 데이터 :                       --- Board data              --- Cookie, Chip data
        // 현재 턴이 진행 중인지, 사용자가 입력 가능한 상태인지의 여부.
        public bool isRunning; // FALSE시 사용자가 입력 불가능합니다. 

        // 레벨 프로퍼티.
        public static LevelProperty levelProperty;
        // 현재 플레이 보드.
        public static BoardHandler boardHandler;

        /// <summary>
        /// Neither handle is stopped on its own; ProcessAfterGameEnd ends both loops through
        /// StopAllCoroutines.
        /// </summary>
        private Coroutine coroutineMainLoop;
        private Coroutine coroutineHintLoop;

        /// <summary>
        /// Counts block breaks within the current turn, so the break sound rises in pitch step by
        /// step until TurnStart resets it.
        /// </summary>
        private int comboCount;

        // ================================================================================================
        // ================================================================================================
        // 게임 시작 함수.
        public void StartGame()
        {
            // The loop touches the board and levelProperty only after its 3.2-second intro wait.
            coroutineMainLoop = StartCoroutine(ProcessGameRoutine());
        }

        public void CallbackGameStart(ResPacketLevelData res)
        {
            // A null or empty response returns before the pool is created, so nothing is built;
            // only game[0] is used and any further entries are ignored.
            if (res == null || res.game == null || res.game.Count == 0) return;

            // 아이템 풀 생성.
            SingletonForGameObject<Game>.Instance.CreatePool();

            // Level properties are set before the board pieces because SetLevelProperty fills the
            // conveyor, rotation, movement and biscuit lists that the following Create calls read.
            PacketGameInfo packetGameInfo = res.game[0];

            // 레벨 속성 설정.
            levelProperty.SetLevelProperty(packetGameInfo);

            // 보드 생성.
            boardHandler.CreateBoard(packetGameInfo.board_data);

            // 컨베이어 생성.
            boardHandler.CreateConveyor(levelProperty.listConveyorDatas);

            // 로테이션 생성.
            boardHandler.CreateRotatingCell(levelProperty.listRotationDatas);

            // 무빙 생성.
            boardHandler.CreateMovingCell(levelProperty.listMovementDatas);

            // 비스킷 생성.
            boardHandler.CreateBiscuit(levelProperty.listBiscuitDatas);
        }

        // 스킬 게이지 설정.
        public void SetPowerUpGaugeValue(int value )
        {
        }

        /// <summary>
        /// Waits half a second before asking the board to place a power-up.
        /// </summary>
        IEnumerator ProcessMakePowerUp()
        {
            yield return new WaitForSeconds(0.5f);

            boardHandler.MakePowerUp();
        }

        public void IncreaseCombo()
        {
            comboCount++;
            // The sound index is clamped to 8: combos 1 to 8 each play their own clip, while a
            // combo of 11 plays the clip ending in _8.
            int value = Mathf.Min(8, comboCount);
            SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_break_" + value);
        }

        public void TurnStart()
        {
            comboCount = 0;
        }

        public void TurnEnd()
        {
            // MoveCount clamps at zero, so a turn ending with no moves left keeps the count at 0.
            levelProperty.DecreaseMove();

            StartCoroutine(ProcessAfterTurnEnd());
        }

        IEnumerator ProcessAfterTurnEnd()
        {
            // Belts are prepared first, and Move is called only after the IsStableBoard wait
            // returns, so they shift a settled board.
            foreach(Conveyor item in boardHandler.board.startingConveyors)
            {
                item.PrepareToMove();
            }
            yield return StartCoroutine(Utils.WaitFor(boardHandler.IsStableBoard, 0.03f));

            foreach(Conveyor item in boardHandler.board.startingConveyors)
            {
                item.Move();
            }

            // Rotations and movements run in parallel and are not awaited one by one; the
            // stability wait after them covers both before Shuffle checks for swaps.
            StartCoroutine(boardHandler.RotateCells());
            StartCoroutine(boardHandler.MoveCells());

            yield return StartCoroutine(Utils.WaitFor(boardHandler.IsStableBoard, 0.5f));

            yield return StartCoroutine(Shuffle());
        }

        // 포장지 + 컬러칩 보드에서 없애는 로직.
        public void CollectColorChip(Transform parentTrfm, int colorIndex)
        {
            // The colour index is added as an enum offset: 0 gives ColorChip_Red, 2 gives the
            // member two places after it. The same offset picks the broken-chip effect, so both
            // enums must list colours in the same order.
            BoardIngredient targetClearCondition = BoardIngredient.ColorChip_Red + colorIndex;
            // 만약 해당 색의 칩이 클리어 조건에 있으면.
            if(levelProperty.clearConditions.ContainsKey(targetClearCondition))
            { 
                // The effect is spawned only when this colour is a goal, at the cell's centre and
                // unit scale, and then thrown toward the counter.
                GameObject objCollectedClearCondition = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.EffBrokenChip_Red + colorIndex);
                objCollectedClearCondition.transform.SetParent(parentTrfm);
                objCollectedClearCondition.transform.localPosition = Utils.v3Zero;
                objCollectedClearCondition.transform.localScale = Utils.v3One;

                // 클리어 조건 줄이기.
                DecreaseClearCondition(objCollectedClearCondition, targetClearCondition, true);
            }
        }

        // 클리어 조건 달성 시 ...
        public void DecreaseClearCondition(GameObject objThrowingItem, BoardIngredient type, bool isPoolingObj = true)
        {
            // 해당하는 클리어 조건이 없으면 return;
            if(!levelProperty.clearConditions.ContainsKey(type)) return;

            // The goal count drops right away, while the visible counter is refreshed by
            // UpdateCount only after the one-second flight in IngameUIManager.
            levelProperty.clearConditions[type].DecreaseCount();
          
            SingletonForGameObject<IngameUIManager>.Instance.StartThrowingTheCollectItem(objThrowingItem, type, isPoolingObj);
        }

        // ======================================================
        public void AddMovesAfterOutOfMoves()
        {
            // Used as the continue callback of the out-of-moves popup: it re-enables the idling
            // main loop and grants five more moves.
            isRunning = true;
            levelProperty.IncreaseMove();
        }

        // ======================================================
        // ================================================================================================
        // ================================================================================================
        private IEnumerator ProcessGameRoutine()
        {
            // Input stays blocked for the 3.2-second start slide.
            isRunning = false;

            SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_level_start");
            SingletonForGameObject<PopupSingletonForGameObject<PopupManager, AbstractPopup>>.Instance.Show<PopupGameStartSlide>();

            yield return new WaitForSeconds(3.2f);

            isRunning = true;

            SingletonForGameObject<SoundManager>.Instance.bgm.Play("pt_bgm_ingame_normal");

            // -1 means this level has no tutorial popup.
            int tutorialIndex = GetTutorialIndex();
            if(tutorialIndex != -1)
            {
                SingletonForGameObject<PopupSingletonForGameObject<PopupManager, AbstractPopup>>.Instance.Show<PopupTutorial>().Set(tutorialIndex);
            }

            // The pairing rule is set before the first stability wait and shuffle check, which
            // both analyse matches.
            Board.SetPairingRule();

            yield return StartCoroutine(Utils.WaitFor(boardHandler.IsStableBoard, 0.3f));
            // Shuffle is not awaited; the hint loop starts alongside it.
            StartCoroutine(Shuffle());

            // 힌트 시작.
            coroutineHintLoop = StartCoroutine(ShowHint());

            // Each frame runs gravity, then waits for stability, then checks the goals, then the
            // moves. Because goals are checked before moves, a level whose goals are met on its
            // last move ends as cleared.
            while(true)
            {
                if(!isRunning) 
                {
                    yield return null;
                    continue;
                }

                boardHandler.CheckAllGravity();

                if(!boardHandler.IsStableBoard()) 
                {
                    yield return null;
                    continue;
                }

                if(levelProperty.IsClearAllCondition())
                {
                    isRunning = false;
                    StartCoroutine(ProcessFinale());
                    yield break;
                }

                // The loop keeps spinning idle while the popup is open; it ends either through
                // ProcessAfterGameEnd or by resuming after AddMovesAfterOutOfMoves.
                if(levelProperty.MoveCount == 0)
                {
                    isRunning = false;
                    SingletonForGameObject<PopupSingletonForGameObject<PopupManager, AbstractPopup>>.Instance.Show<PopupOutOfMoves>().Set(ProcessAfterGameEnd, AddMovesAfterOutOfMoves);
                }

                yield return null;
            }
        }

        /// <summary>
        /// Passed as the end callback to both the out-of-moves popup and the clear popup.
        /// </summary>
        public void ProcessAfterGameEnd()
        {
            // Stops the level's loops and turns, and the goal items still in flight, before the
            // board and pool are torn down, so no coroutine touches removed cells or pooled items.
            StopAllCoroutines();
            SingletonForGameObject<IngameUIManager>.Instance.StopAllCoroutines();

            levelProperty.ClearDatas();
            boardHandler.RemoveBoard();

            SingletonForGameObject<Game>.Instance.DeletePool();
        }

        private IEnumerator ShowHint()
        {
            while(true)
            {
                // Each round first waits on a stable board, with 5 seconds given to Utils.WaitFor,
                // so hints never appear mid-cascade; rounds while not running are skipped.
                yield return StartCoroutine(Utils.WaitFor(boardHandler.IsStableBoard, 5f));

                if(!isRunning)
                {
                    yield return null;
                    continue;
                } 
             
                List<Solution> solutions = FindSolutions();
                if(solutions.Count > 0)
                {
                    // One solution is picked at random, and its cells get an outline that despawns
                    // after 2 seconds.
                    Solution rndSol = solutions[UnityEngine.Random.Range(0, solutions.Count)];
                    List<Cell> mustMatchCells = boardHandler.GetAvailableCellInSolution(rndSol, true, true);
                    // Outlines are drawn only for a solution whose count is above zero.
                    if(rndSol.count > 0)
                    {
                        for(int i=0; i<mustMatchCells.Count; i++)
                        {
                            GameObject objHintOutlineEffect = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.EffHintOutline);
                            objHintOutlineEffect.transform.SetParent(mustMatchCells[i].transform);
                            objHintOutlineEffect.transform.localPosition = Utils.v3Zero;
                            objHintOutlineEffect.transform.localScale = Utils.v3One;
                            SpawnStringIngameEffect.Despawn(objHintOutlineEffect.transform, 2f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes three passes: each cell with itself (an unswapped match), each pair of horizontal
        /// neighbours, and each pair of vertical neighbours. On a 9 by 9 board that is 81 + 72 + 72
        /// = 225 trial checks.
        /// </summary>
        private List<Solution> FindSolutions()
        {
            List<Solution> solutions = new List<Solution>();

            // Check match from any cell itself.
            for(int i = 0; i < Board.width; ++i)
            {
                for(int j = 0; j < Board.height; ++j)
                {
                    FindTheSolution(boardHandler.GetCell(i, j), boardHandler.GetCell(i, j), solutions);
                }
            }

            // Check match from any cell to right.
            for(int i = 0; i < Board.width - 1; ++i)
            {
                for(int j = 0; j < Board.height; ++j)
                {
                    FindTheSolution(boardHandler.GetCell(i, j), boardHandler.GetCell(i + 1, j), solutions);
                }
            }   
            // Check match from any cell to top.
            for(int i = 0; i < Board.width; ++i)
            {
                for(int j = 0; j < Board.height - 1; ++j)
                {
                    FindTheSolution(boardHandler.GetCell(i, j), boardHandler.GetCell(i, j + 1), solutions);
                }
            }

            return solutions;
        }

        /// <summary>
        /// Trial swap: the two chips are exchanged, each cell's analyzer is given the other cell's
        /// coordinates, and the chips are put back. Missing cells, Block bases and layered slots
        /// are skipped. When the same cell is passed twice the swap changes nothing.
        /// </summary>
        private void FindTheSolution(Cell cellA_, Cell cellB_, List<Solution> solutions_)
        {
            if(!cellA_ || !cellB_) 
                return;

            if(cellA_.SlotBase is Block || cellB_.SlotBase is Block)
                return;
            
            if(cellA_.SlotLayered || cellB_.SlotLayered)
                return;

            Chip chipA = cellA_.GetChip();
            Chip chipB = cellB_.GetChip();

            cellA_.SetChip(chipB);
            cellB_.SetChip(chipA);

            Solution solA = cellA_.matchAnalyzer.AnalyzeMatchSolution(cellB_.pos.x, cellB_.pos.y);
            Solution solB = cellB_.matchAnalyzer.AnalyzeMatchSolution(cellA_.pos.x, cellA_.pos.y);

            if(solA != null)
                solutions_.Add(solA);
            if(solB != null)
                solutions_.Add(solB);

            // Restoring the chips keeps the hint search and the shuffle check from changing the
            // board.
            cellA_.SetChip(chipA);
            cellB_.SetChip(chipB);   
        }


        // ================================================================
        IEnumerator Shuffle()
        {
            // 스왑 후보를 모두 찾아보고 (없을 시 ...)
            List<Solution> solutions = FindSolutions();
            // Any available swap means no shuffle is needed.
            if(solutions.Count > 0) yield break;
			
            // 셔플을 한다 ... !!
            GameObject txtObj = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.ToastMessageShuffle);
            txtObj.transform.SetParent(SingletonForGameObject<IngameUIManager>.Instance.transform);
            txtObj.transform.localScale = Utils.v3One;
            SpawnStringIngameEffect.Despawn(txtObj.transform, 1f);

            List<Cell> listTargetCell = boardHandler.GetListCellIncludingOnlyColorChip();

            // Allows 1001 shuffle attempts (iterator 0 through 1000). If none yields a swap, the
            // coroutine exits with no sound, animation or match pass.
            int iterator = 0;
            while(solutions.Count == 0)
            {
                if(iterator > 1000) 
                {
                    yield break;
                }

                foreach(Cell cell in listTargetCell)
                {
                    // Each listed cell swaps with a random cell from the same colour-chip-only
                    // list, possibly itself, so other pieces keep their places.
                    Cell cellToExchange = listTargetCell[UnityEngine.Random.Range(0, listTargetCell.Count)];
                    Chip originChip = cell.GetChip();
                    Chip chipToExchange = cellToExchange.GetChip();
                    cell.SetChip(chipToExchange);
                    cellToExchange.SetChip(originChip);
                }

                solutions = FindSolutions();
                iterator++;
            }
			
            SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_shuffle");

            //므니펄 에니메이션.
            float duration = 0.25f;

            // Each chip slides half a cell away while fading out, jumps to the mirrored offset,
            // and slides back to the centre while fading in. A chip already at its cell's position
            // gets a zero direction, so only the fade shows.
            foreach (Cell cell in boardHandler.board.cells.Values)
            {
                Chip item = cell.GetChip();

                if(item)
                {
                    Vector3 dir = Vector3.Normalize(cell.transform.position - item.transform.position);
                    dir = dir * Board.cellSize * 0.5f;
                    item.transform.DOLocalMove(item.transform.localPosition + dir, duration);
                    item.sprite.DOColor(Utils.cClear, duration);

                    item.transform.DOLocalMove(Utils.v3Zero - dir, 0f).SetDelay(duration);
                    item.transform.DOLocalMove(Utils.v3Zero, duration).SetDelay(duration);
                    item.sprite.DOColor(Utils.cWhite, duration).SetDelay(duration);
                }
            }
                
            // Waits through both halves of the animation.
            yield return new WaitForSeconds(duration * 2);

            foreach (Cell cell in boardHandler.board.cells.Values)
            {
                if(cell.GetChip())
                {
                    // Matches created by the shuffle are resolved by analysing each chip cell with
                    // (-1, -1) and passing the result to MatchSolution.
                    boardHandler.MatchSolution(cell.matchAnalyzer.AnalyzeMatchSolution(-1, -1));
                }
            }
            yield return StartCoroutine(Utils.WaitFor(boardHandler.IsStableBoard, 0.5f));
            
            // Runs the check again, so a board left without swaps after those matches is shuffled
            // once more.
            StartCoroutine(Shuffle());
        }

        /// <summary>
        /// Clear sequence: shows a toast for two seconds, detonates the special chips on the board,
        /// and turns each remaining move into a random bomb. It then detonates those bombs, waits
        /// for the board to settle, stops the music and opens the clear popup.
        /// </summary>
        private IEnumerator ProcessFinale()
        {
            SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_level_clear");

            GameObject txtObj = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.ToastMessageLevelClear);
            txtObj.transform.SetParent(SingletonForGameObject<IngameUIManager>.Instance.transform);
            txtObj.transform.localScale = Utils.v3One;
            yield return YieldInstructionCache.WaitForSeconds(2f);
            SpawnStringIngameEffect.Despawn(txtObj.transform);

            // 현재 남아 있는 스페셜 피스부터 폭파 시켜준다.
            List<SpecialChip> listSpecialChip = boardHandler.GetRemainSpecialChips();
            // Specials burst one at a time, 0.1 seconds apart, with gravity applied after each
            // burst.
            foreach(SpecialChip item in listSpecialChip)
            {
                item.BurstSpecialChip();
                boardHandler.CheckAllGravity();
                yield return YieldInstructionCache.WaitForSeconds(0.1f);
            }

            listSpecialChip.Clear();

            // 만약 불안정한 보드이면 ...
            do
            {
                // Waits at least one frame, applying gravity, until the board is stable.
                yield return null;
                boardHandler.CheckAllGravity();
            } while(!boardHandler.IsStableBoard());
            
            // 보드에서 a, b, c를 모두 찾아서 ... (a::BL_ONLYCOLOR, b::BL_NORMAL, c::BL_ChocolateChip)
            List<Cell> cells = boardHandler.GetListCellIncludingOnlyColorChip();
            // Each remaining move destroys the chip in a random colour-chip cell and places one of
            // four bomb types there. The loop stops when moves or candidate cells run out.
            while(true)
            {
                if(levelProperty.MoveCount == 0) break;
                if(cells.Count == 0) break;

                // 랜덤하게 아이템을 생성해준다 ... ( 2x2 OR 십자, 가로, 세로 )
                Cell targetCell = cells[UnityEngine.Random.Range(0, cells.Count)];
                if(targetCell)
                {
                    levelProperty.DecreaseMove();
					
                    targetCell.DestroyChip();

                    BoardIngredient[] items = new BoardIngredient[]{ BoardIngredient.SpecialChip2x2, BoardIngredient.RoundBomb, BoardIngredient.HorizontalBomb, BoardIngredient.VerticalBomb };
                    boardHandler.MakeElementOnBoard(items[UnityEngine.Random.Range(0, items.Length)], targetCell);

                    SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_block_4x1_or_3x3_appear");
                }

                // Removing the cell keeps it from being picked twice.
                cells.Remove(targetCell);

                // Time Scale을 올린다 ...
                Time.timeScale *= 1.08f;

                yield return YieldInstructionCache.WaitForSeconds(0.5f);
            }
            // Time scale is restored before the second burst.
            Time.timeScale = 1f;

            // 남은 스페셜 피스를 폭파시킨다 ...
            listSpecialChip = boardHandler.GetRemainSpecialChips();
            // Detonates the bombs just created, with the same pacing as before.
            foreach(SpecialChip item in listSpecialChip)
            {
                item.BurstSpecialChip();
                boardHandler.CheckAllGravity();
                yield return YieldInstructionCache.WaitForSeconds(0.1f);
            }

            listSpecialChip.Clear();

            // 만약 불안정한 보드이면 ...
            do
            {
                yield return null;
                boardHandler.CheckAllGravity();
            } while(!boardHandler.IsStableBoard());

            SingletonForGameObject<SoundManager>.Instance.bgm.Stop();
            SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_level_cleared");
            // Closing the clear popup runs ProcessAfterGameEnd.
            SingletonForGameObject<PopupSingletonForGameObject<PopupManager, AbstractPopup>>.Instance.Show<PopupGameClear>().Set(ProcessAfterGameEnd);

            yield break; // 31. 게임 종료 팝업 출력 (승리)
        }


        /// <summary>
        /// Maps level ids 1 to 6 to tutorial indices 0 to 5, and ids 8, 11, 18, 21 and 26 to
        /// indices 6 to 10; any other id returns -1.
        /// </summary>
        int GetTutorialIndex()
        {
            int gameIndex = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.gid;
            switch (gameIndex)
            {
                case 1: return 0;
                case 2: return 1;
                case 3: return 2;
                case 4: return 3;
                case 5: return 4;
                case 6: return 5;
                case 8: return 6;
                case 11: return 7;
                case 18: return 8;
                case 21: return 9;
                case 26: return 10;
            }
            return -1;
        }
    }
}
