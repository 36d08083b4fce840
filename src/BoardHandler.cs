/*
 * Builds and runs a tile-matching board. CreateBoard parses a dash-separated level string into
 * Cell objects, stored in board.cells under the key x * Board.height + y, and records chip colours
 * in a grid so that GenerateRandomChipsWithoutMatch can fill the board without ready-made matches.
 * Every piece placed on a cell goes through MakeElementOnBoard, which takes a GameObject either
 * from PrefabStorage or from the pooled SpawnStringIngameEffect spawner. During play, match
 * solutions go through MatchSolution and GetAvailableCellInSolution, which burst or merge chips.
 * RotateCells and MoveCells are coroutines that animate, commit new positions, re-initialize every
 * cell and then look for new matches. CheckAllGravity and IsStableBoard scan the same grid for
 * falling and settled pieces.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DorteRia
{
    /// <summary>
    /// Unity component that owns the board grid. It registers itself in a static field so other
    /// game code can reach it.
    /// </summary>
    public class BoardHandler : MonoBehaviour
    {
        /// <summary>
        /// Holds the cell dictionary and the lists of rotating cells, moving cells and starting
        /// conveyors. It is replaced with a new Board each time CreateBoard runs.
        /// </summary>
        public Board board;
        [HideInInspector]
        public GameObject chipSelector;

        /// <summary>
        /// Root GameObject that every cell is parented to. CreateBoard creates it and RemoveBoard
        /// destroys it; it stays null until a non-empty level string has been parsed.
        /// </summary>
        private GameObject boardObj;

        /// <summary>
        /// Registration happens in Awake rather than Start, so other components can find this
        /// handler from their own Start methods.
        /// </summary>
        void Awake()
        {
            IngameManager.boardHandler = this;
        }

        void Start()
        {
            // The selector is taken from PrefabStorage once, parented under this handler at unit
            // scale, and kept hidden until something activates it.
            chipSelector = PrefabStorage.inst.GetItem(PrefabStorageType.ChipSelector);
            chipSelector.transform.SetParent(transform);
            chipSelector.transform.localScale = Utils.v3One;
            chipSelector.SetActive(false);
        }


        /// <summary>
        /// Convenience overload that unpacks a BoardPosition struct into coordinates.
        /// </summary>
        public Cell GetCell(BoardPosition pos)
        {
            return GetCell(pos.x, pos.y);
        }

        /// <summary>
        /// Returns null for positions outside the width×height grid and for in-range positions that
        /// have no cell, such as slots marked "O" in the level string. The key is column-major:
        /// with Board.height 9, position (2, 3) maps to 2 * 9 + 3 = 21. Every in-range position
        /// gets a distinct key.
        /// </summary>
        public Cell GetCell(int x, int y)
        {
            if (x < 0 || x >= Board.width || y < 0 || y >= Board.height)
                return null;

            if (board.cells.ContainsKey(x * Board.height + y))
                return board.cells[x * Board.height + y];
            else
                return null;
        }

        /// <summary>
        /// Adds the one-step x/y offset for the side to the position, so a neighbour that falls off
        /// the board or into an empty slot comes back as null.
        /// </summary>
        public Cell GetNearCell(int x, int y, Side side)
        {
            int offsetX = Utils.SideOffsetX(side);
            int offsetY = Utils.SideOffsetY(side);
            return GetCell(x + offsetX, y + offsetY);
        }

        /// <summary>
        /// 자리 바꿀 때(ex. 회전) 캐시데이터를 변경(구 방식에서)
        /// </summary>
        public void ChangePositionOfCell(BoardPosition curPos, BoardPosition newPos, Cell newCell)
        {
            // The old key is removed before the new one is written, so the cell is never reachable
            // from two positions. When curPos equals newPos, the entry is simply removed and then
            // added back.
            int cachedKey = curPos.x * Board.height + curPos.y;
            if (board.cells.ContainsKey(cachedKey))
                board.cells.Remove(cachedKey);

            ChangePositionOfCell(newPos, newCell);
        }

        /// <summary>
        /// 자리 바꿀 때(ex. 회전) 캐시데이터를 변경(신 방식에서)
        /// </summary>
        public void ChangePositionOfCell(BoardPosition pos, Cell newCell)
        {
            // Indexer assignment overwrites whatever cell was stored at the key, which is what
            // lets several cells swap positions one after another.
            int newKey = pos.x * Board.height + pos.y;
            board.cells[newKey] = newCell;
        }

        /// <summary>
        /// Weighted random pick over the level's per-colour drop weights. It returns a 1-based
        /// colour number, or 0 when nothing is picked. Example: weights {2,0,3,0,0,0} give a total
        /// of 5 and prob is 0–4. prob 0 or 1 is below the running sum 2 at index 0, so the result
        /// is colour 1. prob 2–4 passes index 1, whose weight is 0, and is below sum 5 at index 2,
        /// so the result is colour 3.
        /// </summary>
        public int GetRandomColorOfChip()
        {
            int sumProb = IngameManager.levelProperty.dropChipProb.Sum(x => x);

            // The integer overload of Random.Range excludes the maximum, so prob ranges over
            // 0..sumProb-1. With every weight at zero it returns 0 and no index can satisfy prob <
            // sum.
            int prob = (UnityEngine.Random.Range(0, sumProb));
            int sum = 0;
            for (int index = 0; index < Board.maxColorOfChip; index++)
            {
                sum += IngameManager.levelProperty.dropChipProb[index];
                // The > 0 test keeps a zero-weight colour from being chosen even though it shares
                // the running sum with its neighbours.
                if (IngameManager.levelProperty.dropChipProb[index] > 0 && prob < sum)
                    return index + 1;
            }

            // Reached only when no weighted entry was hit, for example when every weight is zero.
            // Callers get 0, which is outside the 1-based colour range.
            return 0;
        }

        /// <summary>
        /// Same weighted draw as GetRandomColorOfChip, with the toy mouse weight added as one extra
        /// slot after the colours. It returns the ingredient itself instead of a colour number.
        /// </summary>
        public BoardIngredient GetRandomColorOfChipWithToyMouse()
        {
            int sumProb = 0;
            // The table has one slot per colour plus a final slot for the toy mouse. Its order
            // must match the ingredients array.
            int[] probabilityTable = new int[Board.maxColorOfChip + 1];
            BoardIngredient[] ingredients = new BoardIngredient[]{
                BoardIngredient.RedChip,
                BoardIngredient.YellowChip,
                BoardIngredient.GreenChip,
                BoardIngredient.CyanChip,
                BoardIngredient.BlueChip,
                BoardIngredient.PurpleChip,
                BoardIngredient.ToyMouse};

            // Builds the table and its total in a single pass. Indices below maxColorOfChip copy
            // the colour weights, and the last index takes dropToyMouseProb.
            for (int index = 0; index < probabilityTable.Length; index++)
            {
                if (index < Board.maxColorOfChip)
                    probabilityTable[index] = IngameManager.levelProperty.dropChipProb[index];
                else
                    probabilityTable[index] = IngameManager.levelProperty.dropToyMouseProb;

                sumProb += probabilityTable[index];
            }

            int prob = UnityEngine.Random.Range(0, sumProb);
            int sum = 0;
            for (int index = 0; index < probabilityTable.Length; index++)
            {
                sum += probabilityTable[index];
                // Example: colour weights {1,1,0,0,0,0} with a toy mouse weight of 2 give a total
                // of 4. prob 0 returns RedChip, prob 1 returns YellowChip, and prob 2 or 3 skips
                // the zero-weight slots and returns ToyMouse.
                if (probabilityTable[index] > 0 && prob < sum)
                {
                    if (ingredients[index] == BoardIngredient.ToyMouse)
                    {
                        // Both counters grow with every toy mouse drawn here, matching what
                        // CreateBoard does for mice placed by the level string.
                        IngameManager.levelProperty.generatedToyMouseOnBoard++;
                        IngameManager.levelProperty.totalGeneratedToyMouse++;
                    }
                    return ingredients[index];
                }

            }
            // Returned when the total weight is zero.
            return BoardIngredient.None;
        }

        /// <summary>
        /// Coordinate overload. An empty or out-of-range position yields a null cell, which the
        /// Cell overload ignores.
        /// </summary>
        public void BurstCell(int x_, int y_, bool isToBurstAdjoiningCell_ = false, Side rollingDir_ = Side.Null, bool bShowHighlight_ = false)
        {
            BurstCell(GetCell(x_, y_), isToBurstAdjoiningCell_, rollingDir_, bShowHighlight_);
        }

        /// <summary>
        /// Bursts a cell and, if asked, its straight neighbours first. The neighbours get true as
        /// the second argument, while the cell itself gets false.
        /// </summary>
        public void BurstCell(Cell cell_, bool isToBurstAdjoiningCell_ = false, Side rollingDir_ = Side.Null, bool bShowHighlight_ = false)
        {
            if (!cell_)
            {
                return;
            }

            // A cell that is in the middle of a swap is left alone entirely, together with its
            // neighbours.
            if (cell_.isSwapping)
            {
                return;
            }

            // Nothing spreads to neighbours from a cell that has SlotLayered set. Missing
            // neighbours (null entries in nearCell) are skipped.
            if (isToBurstAdjoiningCell_)
            {
                for (int i = 0; i < Utils.straightSides.Length; i++)
                {
                    if (!cell_.SlotLayered && cell_.nearCell[Utils.straightSides[i]] != null)
                    {
                        cell_.nearCell[Utils.straightSides[i]].BurstCell(rollingDir_, true, bShowHighlight_);
                    }
                }
            }
            // The centre cell always bursts after its neighbours, using the same rolling direction
            // and highlight flag.
            cell_.BurstCell(rollingDir_, false, bShowHighlight_);
        }

        /// <summary>
        /// Turns one randomly chosen plain colour chip into a rainbow ball. If no such chip is
        /// found, nothing changes.
        /// </summary>
        public void MakePowerUp()
        {
            // When sampling finds nothing, this holds (-1, -1), and the availability check decides
            // whether to stop.
            BoardPosition pos = GetRandomPositionOfColorChip();
            if (!Utils.IsAvailableBoardPos(pos))
                return;

            Cell cell = GetCell(pos.x, pos.y);
            cell.DestroyChip();
            MakeElementOnBoard(BoardIngredient.RainbowBall, cell);
        }

        /// <summary>
        /// Samples up to 100 random cells and returns the first one that holds only a colour chip.
        /// The sampling allows repeats, so it can return (-1, -1) even though such a cell exists.
        /// </summary>
        public BoardPosition GetRandomPositionOfColorChip()
        {
            BoardPosition boardPos;
            boardPos.x = -1;
            boardPos.y = -1;
            // Caps the sampling so the search ends even on a board with no plain colour chips.
            int maxIteration = 100;

            Cell cell;
            int index;
            for (int iteration = 0; iteration < maxIteration; iteration++)
            {
                // Draws a random position in the dictionary's enumeration order, not a board
                // coordinate. The array copy is indexed to get that entry's cell.
                index = UnityEngine.Random.Range(0, board.cells.Count);
                cell = board.cells.ToArray().ElementAt(index).Value;
                if (cell.IsThereOnlyColorChip())
                {
                    return cell.pos;
                }
            }

            return boardPos;
        }

        /// <summary>
        /// Unlike GetRandomPositionOfColorChip, this checks every cell. The result is in dictionary
        /// enumeration order and is empty when no cell qualifies.
        /// </summary>
        public List<Cell> GetListCellIncludingOnlyColorChip()
        {
            List<Cell> list = new List<Cell>();
            foreach (var cell in board.cells.Values)
            {
                if (cell.IsThereOnlyColorChip())
                {
                    list.Add(cell);
                }
            }

            return list;
        }

        /// <summary>
        /// Collects the chip of every cell whose chip is a SpecialChip. Cells with no chip or with
        /// an ordinary chip are left out.
        /// </summary>
        public List<SpecialChip> GetRemainSpecialChips()
        {
            List<SpecialChip> list = new List<SpecialChip>();
            foreach (var cell in board.cells.Values)
            {
                // The as cast gives null for chips of another type, and Unity's implicit bool
                // conversion on the result filters those out.
                if (cell.GetChip() as SpecialChip)
                {
                    list.Add(cell.GetChip() as SpecialChip);
                }
            }

            return list;
        }

        /// <summary>
        /// Coroutine: start every rotation with the same duration, wait that long, then commit
        /// positions, re-initialize and check for matches.
        /// </summary>
        public IEnumerator RotateCells()
        {
            float duration = 0.5f;
            foreach (RotatingCell rotatingCell in board.rotatingCells)
            {
                rotatingCell.Rotate(duration);
            }

            // A single wait covers all rotations, because every one of them was started with the
            // same duration.
            yield return new WaitForSeconds(duration);

            //set new position
            foreach (RotatingCell rotatingCell in board.rotatingCells)
            {
                // All new positions are committed before any cell is re-initialized, so no cell is
                // initialized against a half-updated layout.
                rotatingCell.SetNewPositionAfterRotating();
            }

            //re-initialize
            foreach (Cell cell in board.cells.Values)
            {
                // Every cell on the board is re-initialized, not only the rotated ones.
                cell.Initialize();
            }

            foreach (RotatingCell rotatingCell in board.rotatingCells)
            {
                // Match analysis starts from each rotated piece's current cell. A null solution is
                // ignored by MatchSolution.
                MatchSolution(rotatingCell.curCell.matchAnalyzer.AnalyzeMatchSolution(-1, -1));
            }
        }

        /// <summary>
        /// Follows the same steps as RotateCells for moving cells: animate, wait one shared
        /// duration, commit positions, re-initialize every cell, then look for matches.
        /// </summary>
        public IEnumerator MoveCells()
        {
            float duration = 0.5f;
            foreach (MovingCell movingCell in board.movingCells)
            {
                movingCell.Move(duration);
            }

            yield return new WaitForSeconds(duration);

            //set new position
            foreach (MovingCell movingCell in board.movingCells)
            {
                movingCell.SetNewPositionAfterMoving();
            }

            //re-initialize
            foreach (Cell cell in board.cells.Values)
            {
                cell.Initialize();
            }

            foreach (MovingCell movingCell in board.movingCells)
            {
                MatchSolution(movingCell.curCell.matchAnalyzer.AnalyzeMatchSolution(-1, -1));
            }
        }

        /// <summary>
        /// The level string lists one dash-separated entry per grid slot in column-major order. An
        /// entry is either "O" for no cell or a list of colon-separated tokens. In each token the
        /// first letter picks a category and the second letter a kind, and dot-separated parts
        /// carry options. Each token needs at least two characters, because Substring(1, 1) throws
        /// on shorter ones.
        /// </summary>
        public void CreateBoard(string data)
        {
            // A null or empty string leaves the previous board and root object in place.
            if (string.IsNullOrEmpty(data))
                return;

            boardObj = new GameObject();
            boardObj.name = "Board";
            boardObj.transform.SetParent(SingletonForGameObject<IngameManager>.Instance.gameObject.transform);
            // The root is parented under the IngameManager object and scaled uniformly, so every
            // cell position below it is in board units.
            boardObj.transform.localScale = (GameConfig.BOARD_SCALE * Utils.v3One);

            board = new Board();

            // Chip colour plan per slot: -1 means no chip, 0 means a random colour to be picked
            // later, and n ≥ 1 means a fixed colour n.
            int[,] chipArr = new int[Board.width, Board.height];
            int x, y;

            for (x = 0; x < Board.width; x++)
                for (y = 0; y < Board.height; y++)
                    chipArr[x, y] = -1;

            // Entries equal to this marker produce no cell, so GetCell returns null at that
            // position.
            string disableCell = "O";
            string[] arrData = data.Split('-');

            Cell cell;
            GameObject obj;
            for (int index = 0; index < arrData.Length; index++)
            {
                if (arrData[index] == disableCell)
                    continue;

                // Column-major decoding: with Board.height 9, entry 11 gives x = 1 and y = 2
                // before the y axis is converted.
                x = index / Board.height;
                y = index % Board.height;

                // Every later lookup and dictionary key uses the converted y, not the raw row from
                // the string.
                y = Utils.ChangeCoordinateSystem(y);

                // Tokens are handled in order, so the "TA" token that creates the cell must come
                // before tokens that place things on it through GetCell(x, y).
                string[] arr = arrData[index].Split(':');
                for (int i = 0; i < arr.Length; i++)
                {
                    // "TA" creates the cell itself. Its dot-separated options then attach a goal,
                    // a drop direction or a chip generator.
                    if (arr[i].StartsWith("T"))
                    {
                        if (arr[i].Substring(1, 1) == "A")
                        {
                            obj = PrefabStorage.inst.GetItem(PrefabStorageType.Cell);
                            obj.name = "Cell_" + x + "x" + y;
                            obj.transform.SetParent(boardObj.transform);
                            obj.transform.localPosition = Board.GetPositionByBoardPos(x, y);
                            obj.transform.localScale = Utils.v3One;

                            cell = obj.GetComponent<Cell>();
                            cell.pos.x = x;
                            cell.pos.y = y;

                            // Dictionary.Add throws if two entries decode to the same key.
                            board.cells.Add(x * Board.height + y, cell);

                            // A bare "TA" has no options, and continue moves on to the next
                            // colon-separated token.
                            string[] arr2 = arr[i].Split('.');
                            if (arr2.Length == 1)
                                continue;

                            for (int i2 = 0; i2 < arr2.Length; i2++)
                            {
                                // "C1" places a bring-down goal on the new cell. Other C values
                                // are ignored.
                                if (arr2[i2].StartsWith("C"))
                                {
                                    if (arr2[i2].Substring(1, 1) == "1")
                                    {
                                        MakeElementOnBoard(BoardIngredient.BringDownGoal, GetCell(x, y));
                                    }
                                }
                                else if (arr2[i2].StartsWith("D"))
                                {
                                    // Digits 0 to 3 set the drop direction to down, right, up and
                                    // left respectively. Any other character leaves the cell's
                                    // default.
                                    switch (arr2[i2].Substring(1, 1))
                                    {
                                        case "0":
                                            cell.SetDropDirection(DropDirection.Down);
                                            break;
                                        case "1":
                                            cell.SetDropDirection(DropDirection.Right);
                                            break;
                                        case "2":
                                            cell.SetDropDirection(DropDirection.Up);
                                            break;
                                        case "3":
                                            cell.SetDropDirection(DropDirection.Left);
                                            break;
                                    }
                                }
                                else if (arr2[i2].StartsWith("S"))
                                {
                                    // "S1" adds a plain colour-chip generator and "S2" adds one
                                    // that can also produce toy mice. Other values add nothing.
                                    if (arr2[i2].Substring(1, 1) == "1")
                                    {
                                        cell.gameObject.AddComponent<GeneratorOfColorChip>();
                                    }
                                    if (arr2[i2].Substring(1, 1) == "2")
                                    {
                                        cell.gameObject.AddComponent<GeneratorOfColorChipWithToyMouse>();
                                    }
                                }
                            }
                        }
                    }
                    else if (arr[i].StartsWith("Y"))
                    {
                        // "YA" places a grass tile. Without options it gets level 1; otherwise one
                        // tile is placed per "L<digit>" option.
                        if (arr[i].Substring(1, 1) == "A")
                        {
                            string[] arr2 = arr[i].Split('.');
                            if (arr2.Length == 1)
                            {
                                MakeElementOnBoard(BoardIngredient.GrassTile, GetCell(x, y), 1);
                                continue;
                            }
                            for (int i2 = 1; i2 < arr2.Length; i2++)
                            {
                                if (arr2[i2].StartsWith("L"))
                                {
                                    int level = 1;
                                    // TryParse sets level to 0 when the character is not a digit,
                                    // so the initial 1 does not survive a failed parse.
                                    int.TryParse(arr2[i2].Substring(1, 1), out level);
                                    MakeElementOnBoard(BoardIngredient.GrassTile, GetCell(x, y), level);
                                }
                            }
                        }
                    }
                    else if (arr[i].StartsWith("B"))
                    {
                        // Only these chip kinds are recorded in chipArr. The other B kinds are
                        // placed on the cell immediately.
                        if (arr[i].Substring(1, 1) == "A") //random color chip
                        {
                            string[] arr2 = arr[i].Split('.');
                            if (arr2.Length == 1)
                            {
                                // A bare "BA" asks for a random colour, which
                                // GenerateRandomChipsWithoutMatch chooses later.
                                chipArr[x, y] = 0;
                            }
                            else
                            {
                                for (int i2 = 0; i2 < arr2.Length; i2++)
                                {
                                    // "C0" keeps the colour random, and "C<digit>" fixes that
                                    // colour. A non-digit parses to 0 and so also means random.
                                    if (arr2[i2].StartsWith("C"))
                                    {
                                        //chip color will be deterministic
                                        if (arr2[i2].Substring(1, 1) == "0")
                                        {
                                            chipArr[x, y] = 0;
                                        }
                                        else
                                        {
                                            int chipColor;
                                            int.TryParse(arr2[i2].Substring(1, 1), out chipColor);
                                            chipArr[x, y] = chipColor;
                                        }
                                    }
                                }
                            }
                        }
                        else if (arr[i].Substring(1, 1) == "B") //special chip 2X2
                        {
                            MakeElementOnBoard(BoardIngredient.SpecialChip2x2, GetCell(x, y));
                        }
                        else if (arr[i].Substring(1, 1) == "C") //special chip horizon
                        {
                            MakeElementOnBoard(BoardIngredient.HorizontalBomb, GetCell(x, y));
                        }
                        else if (arr[i].Substring(1, 1) == "D") //special chip vertical
                        {
                            MakeElementOnBoard(BoardIngredient.VerticalBomb, GetCell(x, y));
                        }
                        else if (arr[i].Substring(1, 1) == "E") //special chip Round
                        {
                            MakeElementOnBoard(BoardIngredient.RoundBomb, GetCell(x, y));
                        }
                        else if (arr[i].Substring(1, 1) == "F") //toy mouse
                        {
                            // Mice placed by the level count toward the same two counters as mice
                            // drawn by GetRandomColorOfChipWithToyMouse.
                            IngameManager.levelProperty.totalGeneratedToyMouse += 1;
                            IngameManager.levelProperty.generatedToyMouseOnBoard += 1;
                            MakeElementOnBoard(BoardIngredient.ToyMouse, GetCell(x, y));
                        }
                        else if (arr[i].Substring(1, 1) == "G") //box
                        {
                            // "BG" places a box with level 1, or one box per "L<digit>" option
                            // with that level. A non-digit gives level 0.
                            string[] arr2 = arr[i].Split('.');
                            if (arr2.Length == 1)
                            {
                                MakeElementOnBoard(BoardIngredient.Box, GetCell(x, y), 1);
                                continue;
                            }
                            for (int i2 = 1; i2 < arr2.Length; i2++)
                            {
                                if (arr2[i2].StartsWith("L"))
                                {
                                    int boxLevel;
                                    int.TryParse(arr2[i2].Substring(1, 1), out boxLevel);
                                    MakeElementOnBoard(BoardIngredient.Box, GetCell(x, y), boxLevel);
                                }
                            }
                        }
                        else if (arr[i].Substring(1, 1) == "H") //rainbow ball
                        {
                            MakeElementOnBoard(BoardIngredient.RainbowBall, GetCell(x, y));
                        }
                    }
                    else if (arr[i].StartsWith("L"))
                    {
                        // "LA" places a spring jail with life 1, or one jail per "L<digit>" option
                        // with that life.
                        if (arr[i].Substring(1, 1) == "A") //spring box
                        {
                            string[] arr2 = arr[i].Split('.');
                            if (arr2.Length == 1)
                            {
                                MakeElementOnBoard(BoardIngredient.SpringJail, GetCell(x, y), 1);
                            }
                            else
                            {
                                for (int i2 = 1; i2 < arr2.Length; i2++)
                                {
                                    if (arr2[i2].StartsWith("L"))
                                    {
                                        int life;
                                        int.TryParse(arr2[i2].Substring(1, 1), out life);
                                        MakeElementOnBoard(BoardIngredient.SpringJail, GetCell(x, y), life);
                                    }
                                }
                            }

                        }
                    }
                }
            }

            //block chip
            GenerateRandomChipsWithoutMatch(chipArr);

            // Initialization runs only after every cell and chip exists, covering all Cell
            // components under the root.
            foreach (Cell cellInBoard in boardObj.GetComponentsInChildren<Cell>())
            {
                cellInBoard.Initialize();
            }

            // The board root is shifted one cell width along world x after it has been laid out.
            boardObj.transform.position += new Vector3(Board.cellSize, 0.0f, 0.0f);
        }

        /// <summary>
        /// Tears down the current board: returns pooled objects, destroys the root and clears the
        /// board's data.
        /// </summary>
        public void RemoveBoard()
        {
            // Pooled effects, including colour chips taken from the pool, are returned before the
            // board object is destroyed. The board goes at once, so its generators and drops stop
            // before the pool is deleted.
            if (SpawnStringIngameEffect.IsEnablePool())
            {
                SpawnStringIngameEffect.DespawnAll();
            }

            if (boardObj)
            {
                DestroyImmediate(boardObj);
            }

            // Clears the board's own collections after the GameObjects are gone. RemoveBoard needs
            // a board to exist, so it must come after a CreateBoard call.
            board.RemoveAllDatas();
        }
        /*Cell Array*/
        private void GenerateRandomChipsWithoutMatch(int[,] arr)
        {
            // Columns are filled left to right and each column bottom to top in array order. When
            // a slot is drawn, slots ahead of it still hold 0 unless the level fixed their colour.
            int x, y;
            for (x = 0; x < Board.width; x++)
                for (y = 0; y < Board.height; y++)
                {
                    // Only slots planned as random (0) are drawn. Fixed colours and empty slots
                    // (-1) are kept as they are.
                    if (arr[x, y] != 0)
                        continue;

                    // Counts passes of the outer loop. After 101 passes the last drawn colour is
                    // kept even if it completes a square.
                    int passCount = 0;
                    //cannot three same colored chip
                    do
                    {
                        do
                        {
                            do
                            {
                                do
                                {
                                    do
                                    {
                                        do
                                        {
                                            do
                                            {
                                                do
                                                {
                                                    do
                                                    {
                                                        do
                                                        {
                                                            // The nested loops redraw until the colour forms no
                                                            // line of three: two on the same side on either
                                                            // axis, or one on each side. They also rule out a
                                                            // complete 2×2 square in three orientations. Exiting
                                                            // a loop re-runs every loop inside it, so the final
                                                            // colour satisfies all of the checks. Out-of-range
                                                            // and not-yet-drawn slots read as 0 and never equal
                                                            // a drawn colour.
                                                            arr[x, y] = GetRandomColorOfChip();
                                                        } while (arr[x, y] == CheckBoardBoundaryOfChipID(arr, x, y + 1) && arr[x, y] == CheckBoardBoundaryOfChipID(arr, x, y + 2));
                                                    } while (arr[x, y] == CheckBoardBoundaryOfChipID(arr, x + 1, y) && arr[x, y] == CheckBoardBoundaryOfChipID(arr, x + 2, y));
                                                } while (arr[x, y] == CheckBoardBoundaryOfChipID(arr, x, y - 1) && arr[x, y] == CheckBoardBoundaryOfChipID(arr, x, y - 2));
                                            } while (arr[x, y] == CheckBoardBoundaryOfChipID(arr, x - 1, y) && arr[x, y] == CheckBoardBoundaryOfChipID(arr, x - 2, y));
                                        } while (arr[x, y] == CheckBoardBoundaryOfChipID(arr, x - 1, y) && arr[x, y] == CheckBoardBoundaryOfChipID(arr, x + 1, y));
                                    } while (arr[x, y] == CheckBoardBoundaryOfChipID(arr, x, y - 1) && arr[x, y] == CheckBoardBoundaryOfChipID(arr, x, y + 1));
                                } while (arr[x, y] == CheckBoardBoundaryOfChipID(arr, x - 1, y + 1) && (arr[x, y] == CheckBoardBoundaryOfChipID(arr, x, y + 1) && arr[x, y] == CheckBoardBoundaryOfChipID(arr, x - 1, y)));
                            } while (arr[x, y] == CheckBoardBoundaryOfChipID(arr, x, y + 1) && (arr[x, y] == CheckBoardBoundaryOfChipID(arr, x + 1, y + 1) && arr[x, y] == CheckBoardBoundaryOfChipID(arr, x + 1, y)));
                        } while (arr[x, y] == CheckBoardBoundaryOfChipID(arr, x - 1, y) && (arr[x, y] == CheckBoardBoundaryOfChipID(arr, x - 1, y - 1) && arr[x, y] == CheckBoardBoundaryOfChipID(arr, x, y - 1)));

                        // Checks the last square orientation (below, below-right, right). If any
                        // of the three differs, the colour is accepted. Otherwise the whole chain
                        // is drawn again.
                        if (arr[x, y] != CheckBoardBoundaryOfChipID(arr, x, y - 1) || arr[x, y] != CheckBoardBoundaryOfChipID(arr, x + 1, y - 1) || arr[x, y] != CheckBoardBoundaryOfChipID(arr, x + 1, y))
                            break;

                    } while (passCount++ < 100);
                }

            // Second pass: spawns a chip for every planned slot. Colour n maps to the nth
            // ingredient counted from Chip1, so colour 1 is Chip1 itself.
            for (x = 0; x < Board.width; x++)
                for (y = 0; y < Board.height; y++)
                {
                    if (arr[x, y] == -1)
                        continue;

                    MakeElementOnBoard(BoardIngredient.Chip1 + arr[x, y] - 1, GetCell(x, y));
                }
        }

        /// <summary>
        /// Reads the colour plan with a bounds check. Positions off the grid read as 0, the same
        /// value as an unfilled slot, so they never count toward a match.
        /// </summary>
        public int CheckBoardBoundaryOfChipID(int[,] arr, int x, int y)
        {
            if (x >= 0 && x < Board.width && y >= 0 && y < Board.height)
                return arr[x, y];
            else
                return 0;
        }

        /// <summary>
        /// 3: nothing
        /// 4: special chip 2 by 2 or horizontal/vertical special
        /// 5, 6: round bomb if horizontal and vertical, otherwise rainbow
        /// 7: rainbow
        /// </summary>
        public void CreateSpecialBlock(Solution solution)
        {
            // Counts outside 3–7 fall through and create nothing.
            switch (solution.count)
            {
                case 3:
                    return;
                case 4:
                    // A box match takes precedence over lines. A horizontal four-in-a-row produces
                    // a vertical bomb, and a vertical one produces a horizontal bomb.
                    if (solution.isBox)
                        MakeElementOnBoard(BoardIngredient.SpecialChip2x2, GetCell(solution.x, solution.y));
                    else if (solution.isHorizontal)
                        MakeElementOnBoard(BoardIngredient.VerticalBomb, GetCell(solution.x, solution.y));
                    else if (solution.isVertical)
                        MakeElementOnBoard(BoardIngredient.HorizontalBomb, GetCell(solution.x, solution.y));
                    break;
                // With five or six cells, a match that is both vertical and horizontal makes a
                // round bomb. A single straight line makes a rainbow ball.
                case 5:
                case 6:
                    if (solution.isVertical && solution.isHorizontal)
                        MakeElementOnBoard(BoardIngredient.RoundBomb, GetCell(solution.x, solution.y));
                    else
                        MakeElementOnBoard(BoardIngredient.RainbowBall, GetCell(solution.x, solution.y));
                    break;
                case 7:
                    MakeElementOnBoard(BoardIngredient.RainbowBall, GetCell(solution.x, solution.y));
                    break;
            }
        }

        /// <summary>
        /// Create Element To Cell
        /// </summary>
        public Element MakeElementOnBoard(BoardIngredient type, Cell cell)
        {
            // Gets the object from the pool or prefab storage, attaches it to the cell at its
            // local origin with unit scale, and then lets its Element set itself up.
            GameObject obj = GetItem(type);
            obj.transform.SetParent(cell.transform);
            obj.transform.localPosition = Utils.v3Zero;
            obj.transform.localScale = Utils.v3One;

            // The caller gets the same Element component and can cast it to the specific type,
            // such as Conveyor or RotatingCell.
            obj.GetComponent<Element>().Initialize(type, cell);
            return obj.GetComponent<Element>();
        }

        /// <summary>
        /// Same as the two-argument overload, but passes a level to Initialize. The level string
        /// uses this for grass tiles, boxes and spring jails.
        /// </summary>
        public Element MakeElementOnBoard(BoardIngredient type, Cell cell, int level)
        {
            GameObject obj = GetItem(type);
            obj.transform.SetParent(cell.transform);
            obj.transform.localPosition = Utils.v3Zero;
            obj.transform.localScale = Utils.v3One;

            obj.GetComponent<Element>().Initialize(type, cell, level);
            return obj.GetComponent<Element>();
        }

        /// <summary>
        /// Chooses the object source by ingredient. Colour chips, special chips, bombs and the
        /// rainbow ball come from the pooled spawner that RemoveBoard despawns. Other pieces come
        /// from PrefabStorage.
        /// </summary>
        GameObject GetItem(BoardIngredient type)
        {
            switch (type)
            {
                case BoardIngredient.BringDownGoal:
                    return PrefabStorage.inst.GetItem(PrefabStorageType.BringDownGoal);
                case BoardIngredient.Conveyor:
                    return PrefabStorage.inst.GetItem(PrefabStorageType.Conveyor);
                case BoardIngredient.RotatingCell:
                    return PrefabStorage.inst.GetItem(PrefabStorageType.RotatingCell);
                case BoardIngredient.MovingCell:
                    return PrefabStorage.inst.GetItem(PrefabStorageType.MovingCell);
                case BoardIngredient.Biscuit:
                    return PrefabStorage.inst.GetItem(PrefabStorageType.Biscuit);
                case BoardIngredient.GrassTile:
                    return PrefabStorage.inst.GetItem(PrefabStorageType.GrassTile);
                case BoardIngredient.RedChip:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.RedChip);
                case BoardIngredient.YellowChip:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.YellowChip);
                case BoardIngredient.GreenChip:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.GreenChip);
                case BoardIngredient.CyanChip:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.CyanChip);
                case BoardIngredient.BlueChip:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.BlueChip);
                case BoardIngredient.PurpleChip:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.PurpleChip);
                case BoardIngredient.RainbowBall:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.RainbowBall);
                case BoardIngredient.SpecialChip2x2:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.SpecialChip2x2);
                case BoardIngredient.SpecialChip4:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.SpecialChip4);
                case BoardIngredient.SpecialChip5:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.SpecialChip5);
                case BoardIngredient.SpecialChip6:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.SpecialChip6);
                case BoardIngredient.ToyMouse:
                    return PrefabStorage.inst.GetItem(PrefabStorageType.ToyMouse);
                case BoardIngredient.Box:
                    return PrefabStorage.inst.GetItem(PrefabStorageType.Box);
                case BoardIngredient.SpringJail:
                    return PrefabStorage.inst.GetItem(PrefabStorageType.SpringJail);
                case BoardIngredient.HorizontalBomb:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.HorizontalBomb);
                case BoardIngredient.VerticalBomb:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.VerticalBomb);
                case BoardIngredient.RoundBomb:
                    return SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.RoundBomb);
                // Any ingredient without a case here gives null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Each inner list describes one conveyor loop. The first conveyor of each loop is
        /// registered as a starting conveyor, each conveyor is linked to the one after it, and the
        /// last is linked back to the loop's first.
        /// </summary>
        public void CreateConveyor(List<List<ConveyorData>> listData)
        {
            Conveyor cur = null;

            // cur is reset for every loop, so the first conveyor of each loop goes to
            // startingConveyors instead of being linked to the previous loop.
            for (int index = 0; index < listData.Count; index++)
            {
                cur = null;
                for (int index2 = 0; index2 < listData[index].Count; index2++)
                {
                    Conveyor conv = MakeElementOnBoard(BoardIngredient.Conveyor, GetCell(listData[index][index2].curX, listData[index][index2].curY)) as Conveyor;
                    if (cur == null)
                        board.startingConveyors.Add(conv);
                    else
                    {
                        // Links the previous conveyor to this one, passing the prevX and prevY of
                        // the previous data entry.
                        cur.SetData(listData[index][index2 - 1].prevX, listData[index][index2 - 1].prevY, conv);
                    }

                    cur = conv;
                }

                // Closes the loop. The last conveyor points at the starting conveyor registered
                // for this loop, at the same index in startingConveyors.
                int last = listData[index].Count - 1;
                cur.SetData(listData[index][last].prevX, listData[index][last].prevY, board.startingConveyors[index]);
            }
        }

        /// <summary>
        /// Each entry covers a size×size block whose top-left corner is (x, y). Every cell in the
        /// block gets a RotatingCell that shares one pivot and one direction.
        /// </summary>
        public void CreateRotatingCell(List<RotationData> data)
        {
            for (int index = 0; index < data.Count; index++)
            {
                int size = data[index].size;
                // Pivot offset from the corner. For example, size 3 at x = 2, y = 6 gives center 1
                // and a pivot at (3, 5), covering x 2–4 and y 6 down to 4.
                float center = (size - 1) * 0.5f;

                int minX = data[index].x;
                int maxY = data[index].y;

                float posX = minX + center;
                float posY = maxY - center;

                bool rotateDir = data[index].clockwise;

                Cell cell;
                RotatingCell rotatingCell;
                // Walks the block rightward from minX and downward from maxY, and adds each piece
                // to board.rotatingCells for RotateCells to use.
                for (int i = 0; i < size; i++)
                {
                    for (int j = 0; j < size; j++)
                    {
                        cell = GetCell(minX + i, maxY - j);
                        rotatingCell = MakeElementOnBoard(BoardIngredient.RotatingCell, cell) as RotatingCell;
                        rotatingCell.SetData(posX, posY, rotateDir);
                        board.rotatingCells.Add(rotatingCell);
                    }
                }
            }
        }

        /// <summary>
        /// Places a MovingCell on each listed cell, gives it a direction and distance, and
        /// registers it for MoveCells.
        /// </summary>
        public void CreateMovingCell(List<MovementData> data)
        {
            for (int index = 0; index < data.Count; index++)
            {
                MovingCell movingCell = MakeElementOnBoard(BoardIngredient.MovingCell, GetCell(data[index].x, data[index].y)) as MovingCell;
                movingCell.SetData(data[index].direction, data[index].distance);
                board.movingCells.Add(movingCell);
            }
        }

        /// <summary>
        /// Places a Biscuit on each listed cell and gives it its orientation flag and
        /// magnification.
        /// </summary>
        public void CreateBiscuit(List<BiscuitData> data)
        {
            for (int index = 0; index < data.Count; index++)
            {
                Biscuit biscuit = MakeElementOnBoard(BoardIngredient.Biscuit, GetCell(data[index].x, data[index].y)) as Biscuit;
                biscuit.SetData(data[index].isHorizontal, data[index].magnification);
            }
        }

        /// <summary>
        /// Applies a match. Exactly three cells burst in place together with their neighbours.
        /// Larger matches merge plain colour chips into the centre cell and burst every other cell.
        /// </summary>
        public void MatchSolution(Solution solution_)
        {
            if (solution_ == null)
            {
                return;
            }
            int x = solution_.x;
            int y = solution_.y;
            Cell centerCell = GetCell(x, y);

            //Collect all exploded cell in solution.
            List<Cell> cellList = GetAvailableCellInSolution(solution_, false);
            // When the solution yields no cells, the combo counter is left unchanged.
            if (cellList.Count == 0)
            {
                return;
            }

            // The combo counter goes up once per applied solution, whatever its size.
            SingletonForGameObject<IngameManager>.Instance.IncreaseCombo();

            // The count includes the centre cell, so three means a plain line with no special
            // piece to create.
            if (cellList.Count == 3)
            {
                for (int i = 0; i < cellList.Count; i++)
                {
                    BurstCell(cellList[i], true);
                }
            }
            //special chip.
            else
            {
                for (int i = 0; i < cellList.Count; i++)
                {
                    // Only cells holding just a colour chip take part in the merge toward the
                    // centre. Cells holding anything else burst with their neighbours instead.
                    if (cellList[i].IsThereOnlyColorChip())
                    {
                        cellList[i].GetChip().Merge(centerCell, solution_);
                    }
                    else
                    {
                        BurstCell(cellList[i], true);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the cells a solution covers: the centre, the arms along each matched axis, and
        /// the extra box cells. Example: centre x = 4 with posH = 2 and negH = 1 gives x 4, 5, 6
        /// and 3 on row y. Positions without a cell add null entries.
        /// </summary>
        public List<Cell> GetAvailableCellInSolution(Solution solution_, bool bForHint, bool bUsingOriginPos_ = false)
        {
            List<Cell> cellList = new List<Cell>();

            int x = solution_.x;
            int y = solution_.y;

            int originX = solution_.originX;
            int originY = solution_.originY;

            // The centre cell is included for any real match, or for a hint that has isSpecial set.
            if (solution_.count >= 3 || (bForHint && solution_.isSpecial))
            {
                // bUsingOriginPos_ affects only the centre entry. The arms below are always
                // measured from solution_.x and solution_.y.
                cellList.Add(GetCell(bUsingOriginPos_ ? originX : x, bUsingOriginPos_ ? originY : y));
            }

            // posH counts cells to the right of the centre and negH cells to the left. posV and
            // negV do the same upward and downward below.
            if (solution_.isHorizontal)
            {
                for (int i = x + 1; i <= x + solution_.posH; i++)
                {
                    cellList.Add(GetCell(i, y));
                }
                for (int i = x - 1; i >= x - solution_.negH; i--)
                {
                    cellList.Add(GetCell(i, y));
                }
            }
            //include vertical
            if (solution_.isVertical)
            {
                for (int i = y + 1; i <= y + solution_.posV; i++)
                {
                    cellList.Add(GetCell(x, i));
                }

                for (int i = y - 1; i >= y - solution_.negV; i--)
                {
                    cellList.Add(GetCell(x, i));
                }
            }

            // A box match adds three cells: the diagonal cell picked by the offset tables and the
            // two cells that share a row or column with both it and the centre.
            if (solution_.isBox)
            {
                Cell[] box = new Cell[3];
                // boxCombinationPos must be a valid index into both offset tables.
                int boxCenterX = x + Solution.findBoxCombinationOffsetX[solution_.boxCombinationPos];
                int boxCenterY = y + Solution.findBoxCombinationOffsetY[solution_.boxCombinationPos];

                box[0] = GetCell(boxCenterX, boxCenterY);
                box[1] = GetCell(x, boxCenterY);
                box[2] = GetCell(boxCenterX, y);

                for (int i = 0; i < box.Length; i++)
                {
                    cellList.Add(box[i]);
                }
            }
            return cellList;
        }

        /// <summary>
        /// Asks every settled chip to check whether it should fall. Empty slots, fixed cells, cells
        /// without gravity and chips already dropping or popping are skipped.
        /// </summary>
        public void CheckAllGravity()
        {
            Cell cell;
            for (int x = 0; x < Board.width; x++)
            {
                for (int y = 0; y < Board.height; y++)
                {
                    cell = GetCell(x, y);

                    // Each test guards against a null cell, so empty slots simply fall through all
                    // three checks.
                    if (cell && cell.isFixed)
                    {
                        continue;
                    }

                    if (cell && !cell.isGravity)
                    {
                        continue;
                    }

                    // Chips already in motion or bursting are left alone, so one drop never starts
                    // twice.
                    if (cell && cell.GetChip() && !cell.GetChip().isDropping && !cell.GetChip().isPopping)
                    {
                        cell.gravityReactor.CheckDrop();
                    }
                }
            }
        }

        /// <summary>
        /// True only when no cell is swapping or rolling and no chip is dropping or popping. An
        /// empty board counts as stable.
        /// </summary>
        public bool IsStableBoard()
        {
            Cell cell;
            for (int x = 0; x < Board.width; x++)
            {
                for (int y = 0; y < Board.height; y++)
                {
                    cell = GetCell(x, y);

                    if (cell)
                    {
                        if (cell.isSwapping || cell.isRolling)
                        {
                            return false;
                        }
                    }

                    if (cell && cell.GetChip())
                    {
                        if (cell.GetChip().isDropping || cell.GetChip().isPopping)
                        {
                            return false;
                        }
                    }
                }
            }

            // Reached only after every position has been checked without finding motion.
            return true;
        }
    }
}
