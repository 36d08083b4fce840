using DorteRia;
using UnityEngine;

namespace DorteRiaTests
{
    // Obstacles, goals and the board's own moves after a turn, each on the level made for it.
    public class BoardRulesTests : LevelTest
    {
        [Fact]
        public void ObstaclesGiveWay()
        {
            Enter(2);                                   // boxes on the bottom row, the middle one of level 2
            World.Drag("Cell_3x2", "Cell_3x3");         // R R R over the boxes at x 1-3
            Settle();
            Assert.Equal(new[] { 3 }, Goals());
            Assert.Null(CellAt(1, 1).SlotBase as Box);
            Assert.Equal("Box1", CellAt(3, 1).SlotBase.GetComponentsInChildren<SpriteRenderer>().Last().sprite.name);

            Again(3);                                   // grass under (2,3)-(3,4), the biscuit under column 2
            Assert.NotNull(World.Find("Biscuit"));
            World.Drag("Cell_1x2", "Cell_2x2");         // R R R up column 2
            Settle();
            Assert.Equal(new[] { 2, 0 }, Goals());
            Assert.Null(World.Find("Biscuit"));
            Assert.NotNull(CellAt(3, 3).SlotCarpet);

            Again(4);                                   // spring jails on (1,3), (2,3), (4,3), (5,3)
            World.Drag("Cell_3x3", "Cell_3x4");
            Settle();
            Assert.True(Goals()[0] <= 2);
            Assert.Null(CellAt(1, 3).SlotLayered);
            Assert.Null(CellAt(2, 3).SlotLayered);
            Assert.Equal(BoardIngredient.RedChip, TypeAt(2, 3));      // a jailed chip stays when its jail breaks

            Again(5);                                   // a toy mouse over the goal row's (3,1)
            Chip mouse = ChipAt(3, 2);
            World.Drag("Cell_3x1", "Cell_4x1");
            Settle();
            Assert.Equal(new[] { 1 }, Goals());
            Assert.False(mouse.gameObject.activeInHierarchy);
            Assert.True(Heard(said, "pt_sfx_ingame_obj_diamond_down"));
        }

        [Fact]
        public void AGoalCountsDownWhenItsItemLandsAndMovesCountDownEachTurn()
        {
            Enter(1);
            string[] m = FindSwap((c, x, y) => c == BoardIngredient.RedChip ? 1 : 0);
            World.Drag(m[0], m[1]);
            World.Wait(0.5f);
            Assert.Equal(14, Moves);
            Assert.Equal(new[] { 6, 6 }, Goals());      // the items are still flying
            Transform flying = World.ActiveObjects().First(g => g.name.StartsWith("ChipRed") && g.GetComponent<Chip>() != g.GetComponentInParent<Cell>().GetChip()).transform;
            Vector3 target = World.Find("ClearCondition").transform.position;
            float before = Vector3.Distance(flying.position, target);
            World.Wait(0.2f);
            Assert.True(Vector3.Distance(flying.position, target) < before);
            Settle(1);
            Assert.True(Vector3.Distance(flying.position, target) < 1);    // landed on the counter
            Assert.True(Goals()[0] <= 3);                // three or more red chips
            Assert.Equal(6, Goals()[1]);
            Assert.True(Heard(said, "pt_sfx_ingame_get_clear_obj"));

            ClearCondition goal = World.Find("ClearCondition").GetComponent<ClearCondition>();
            goal.SetData(BoardIngredient.RedChip, 0);
            goal.SetData(BoardIngredient.RedChip, 2);    // a goal set anew after it was met shows its count
            Assert.True(goal.txtClearConditionCount.gameObject.activeSelf);
        }

        [Fact]
        public void AfterATurnConveyorsCarryRotatingSquaresTurnAndMovingCellsMove()
        {
            // Level 6: a belt round (1,2) (4,2) (4,4) (1,4); each swap on the top row leaves it alone.
            Enter(6);
            var belt = new[] { (1, 2), (2, 2), (3, 2), (4, 2), (4, 3), (4, 4), (3, 4), (2, 4), (1, 4), (1, 3) };
            Chip[] on = belt.Select(p => ChipAt(p.Item1, p.Item2)).ToArray();
            World.Drag("Cell_2x7", "Cell_2x6");
            World.Wait(1.5f);
            for (int i = 0; i < 4; i++) Assert.Same(on[i], ChipAt(belt[i + 1].Item1, belt[i + 1].Item2));

            Again(7);                                   // a clockwise 3x3 from (2,5) to (4,3); no tutorial
            Chip corner = ChipAt(2, 5), side = ChipAt(3, 5);
            World.Drag("Cell_2x7", "Cell_2x6");
            World.Wait(1.5f);
            Assert.Same(corner, ChipAt(4, 5));
            Assert.Same(side, ChipAt(4, 4));

            Again(8);                                   // the cell (5,1) shuttles one step right and back
            float x6 = World.Find("Cell_6x2").transform.position.x, y1 = World.Find("Cell_5x1").transform.position.y;
            string[] m = FindSwap((c, x, y) => y);
            World.Drag(m[0], m[1]);
            Assert.True(World.WaitUntil(() => World.Find("Cell_6x1") != null, 5));
            World.Wait(0.1f);
            Assert.Null(World.Find("Cell_5x1"));
            Assert.Equal(new Vector3(x6, y1, 0f), World.Find("Cell_6x1").transform.position);
            Assert.Same(World.Find("Cell_6x1").GetComponent<Cell>(), CellAt(6, 1));
        }

        [Fact]
        public void ABoardWithNoMoveShufflesAndIdleTimeShowsAHint()
        {
            Enter(8, closeTutorial: false);             // level 8 starts with no possible move
            Assert.NotNull(World.Find("PopupTutorial/page_06"));
            Assert.True(World.WaitUntil(() => Heard(said, "pt_sfx_ingame_block_shuffle"), 3));
            Assert.NotNull(FindSwap((c, x, y) => 0));
            World.Tap("PopupTutorial/btnClose");
            string[] m = FindSwap((c, x, y) => 0);
            World.Drag(m[0], m[1]);
            float t = 0, stableSince = 0;
            while (!World.ActiveObjects().Any(g => g.name.StartsWith("eff_hint_outline") && g.transform.parent.GetComponent<Cell>()) && t < 15)
            {
                World.Wait(Device.FRAME);
                t += Device.FRAME;
                if (!IngameManager.boardHandler.IsStableBoard()) stableSince = t;
            }
            Assert.InRange(t - stableSince, 4.9f, 5.2f);
        }
    }
}
