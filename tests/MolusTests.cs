using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// Floating objects and moluses, played on the shipped levels (1-3 objects, 1-4 bag/target/equipment, 1-5 ball, 2-1/3-1/4-1 moving).
public class MolusTests
{
    [Fact]
    public void SwimmingOverFloatingObjectsPicksThemUp()
    {
        using (var game = PlayLevel(1, 3))
        {
            game.Run("key DownArrow", "wait 1.5", "key DownArrow", "wait 1.5", "key RightArrow", "wait 2");
            // index 1 is pool 1; both objects are still there after the duck is first reached
            Assert.Equal(new[] { "Obj_Duck", "Obj_Bottle" }, Manager.FloatingObjectControllers[1].Select(o => o.Item.SpriteName));

            game.Run("key RightArrow", "wait 1.5", "key RightArrow", "wait 2");
            Assert.Equal(new[] { "Obj_Bottle" }, Manager.FloatingObjectControllers[1].Select(o => o.Item.SpriteName));
        }
    }

    [Fact]
    public void BagMolusesGoIntoTheBagUntilItIsFull()
    {
        using (var game = PlayLevel(1, 4))
        {
            // an empty slot at the start: refused
            game.Run("click [Empty Bag Slot]");
            // the click must not raise an exception
            Assert.DoesNotContain("Exception", game.Log);
            game.Run(Moves("UpArrow", "RightArrow", "RightArrow"));
            // slots fill in pickup order
            Assert.Equal(new[] { "Molus_TargetFreeze", "Molus_TargetPermaFreeze", "Molus_DipNet" }, Slots().Select(s => s.MolusImage.sprite.name));

            // the fourth molus finds the bag full
            game.Run("key RightArrow", "wait 0.8");
            Assert.Equal("BagIsFull", GameObject.Find("SpriteOverall(Clone)").GetComponent<SpriteRenderer>().sprite.name);
            Assert.DoesNotContain(Manager.FloatingObjectControllers[1], o => o.Item.SpriteName == "Molus_WaterGun");
            Assert.DoesNotContain(Slots(), s => s.MolusImage.sprite.name == "Molus_WaterGun");
            // the water gun left behind is not kept in the pool
            game.Run("wait 3");
            Assert.Null(GameObject.Find("MolusTargetWaterGunPrefab"));
        }
    }

    [Fact]
    public void BagMolusesAreChosenByKeysRewiredOrTheirSlotAndCancelled()
    {
        using (var game = PlayLevel(1, 4))
        {
            game.Run(Moves("UpArrow", "RightArrow", "RightArrow"));

            // the dip net (a square of radius 1), then back to the selection, the perma freeze (a circle of radius 2)
            game.Run("button Select", "key DownArrow", "key DownArrow", "key Space", "wait 0.5");
            // 8 is the 3x3 square around the hero less its own tile
            Assert.Equal(8, View.TargetableTiles.Count);
            game.Run("key Escape", "wait 0.5", "key UpArrow", "button Use", "wait 0.5");
            // 12 is every tile within 2 steps less the hero's own
            Assert.Equal(12, View.TargetableTiles.Count);
            // Cancel returns to the selection and Escape leaves it, so nothing stays targeted
            game.Run("button Cancel", "wait 0.5", "key Escape", "wait 0.5");
            Assert.Empty(View.TargetableTiles);

            // its slot, clicked again: cancelled; the bag keeps its moluses and the hero still moves
            game.Run("click Molus_TargetFreeze Button", "wait 0.5");
            Assert.Equal(24, View.TargetableTiles.Count);
            game.Run("click Molus_TargetFreeze Button", "wait 0.5");
            Assert.Empty(View.TargetableTiles);
            Assert.Equal(3, Slots().Count(s => !s.IsEmpty));
            game.Run(Moves("RightArrow"));
            Assert.Equal("(4,3)", Hero.CurrentCoordinates.ToString());
            // after the selection, the slots' backgrounds turn again on the player's turn
            float angle = Slots()[0].BackgroundImageTransform.localEulerAngles.z;
            game.Run("wait 0.5");
            Assert.NotEqual(angle, Slots()[0].BackgroundImageTransform.localEulerAngles.z);
        }
    }

    [Fact]
    public void AThrownMolusHitsTheTileChosenByClickOrCursorAndCountsItsUses()
    {
        using (var game = PlayLevel(1, 4))
        {
            // the ball: its tiles light up with the swimmer and the objects on them; Escape aborts
            game.Run("key UpArrow", "wait 1.5", "key Space", "wait 0.5");
            // the first NPC of pool 1
            NPCController swimmer = Manager.NPCControllers[1][0];
            Assert.Equal("(3,4)", swimmer.CurrentCoordinates.ToString());
            Assert.Equal(24, View.TargetableTiles.Count);
            // the targets on highlighted tiles are drawn translucent
            Assert.True(swimmer.MainSpriteRenderer.color.a < 1f);
            Assert.True(Manager.FloatingObjectControllers[1].First(o => o.Item.SpriteName == "Molus_DipNet").SpriteRenderer.color.a < 1f);
            game.Run("key Escape", "wait 0.5");
            Assert.Empty(View.TargetableTiles);

            // clicked on the swimmer's tile (through the camera ray): frozen for 3 turns, the ball is used up
            Vector3 tile = Camera.main.WorldToScreenPoint(new Vector3(3, 4, 0));
            game.Run("key Space", "wait 0.5", "tap " + tile.x + " " + tile.y, "wait 2");
            Assert.Equal(3, swimmer.Item.SkipXTurnsMolusEffectOffset);
            Assert.True(Slots()[0].IsEmpty);
            // the frozen swimmer turns goal 1041 to WillSucceed
            Assert.Equal(GoalCompletionEnum.WillSucceed, Goal(1041));

            // the water gun (3 uses) with the cursor on the pool board: dumped, 2 uses left
            game.Run(Moves("RightArrow", "RightArrow", "RightArrow"));
            // the badge shows uses left as a roman numeral
            Assert.Equal("III", Slots()[2].BadgeText.text);
            // Space opens the bag, down twice reaches the water gun, Space takes it, right moves
            // the cursor onto the board, Space throws
            game.Run("key Space", "key DownArrow", "key DownArrow", "key Space", "wait 0.5", "key RightArrow", "key Space", "wait 2");
            Assert.DoesNotContain(Manager.FloatingObjectControllers[1], o => o.Item.SpriteName == "Molus_PoolBoard");
            Assert.Equal("II", Slots()[2].BadgeText.text);
        }
    }

    [Fact]
    public void EffectMolusesFreezeOrSpeedTheHeroAndShowItsTurnsLeft()
    {
        using (var game = PlayLevel(1, 4))
        {
            game.Run("key RightArrow", "wait 1.5", "key DownArrow", "wait 0.5");
            Assert.Equal("Molus_2Moves", GameObject.Find("EffectiveMolusImage").GetComponent<Image>().sprite.name);
            // the badge shows the effect's 3 turns
            Assert.Equal("3", Label("EffectiveMolusBadgeText"));
            game.Run("wait 1.5");
            // the effect applies on the next turn, with 2 moves per turn
            Assert.Equal(2, Hero.Item.NbMovesPerTurn);

            // every other turn: the hero swims one tile onto it, then skips its next turn
            game.Run("key RightArrow", "wait 0.5");
            Assert.Equal("(3,1)", Hero.CurrentCoordinates.ToString());
            Assert.IsType<MolusEffectAlternateFreezeBehaviour>(Hero.ActiveMolusEffect);
            Assert.Equal(1, Hero.Item.SkipXTurnsMolusEffectOffset);

            // once, then 3 turns: the badge counts down, the panel goes when it ends
            game.Run("wait 3", "key RightArrow", "wait 0.5");
            Assert.Equal(1, Hero.ActiveMolusEffect.LastForXTurns);
            game.Run("wait 2.5");
            Assert.Null(Hero.ActiveMolusEffect);
            game.Run("key RightArrow", "wait 0.5");
            Assert.Equal(3, Hero.Item.SkipXTurnsMolusEffectOffset);
            // polled, since the badge and panel update over several frames
            WaitFor(game, () => Label("EffectiveMolusBadgeText") == "2");
            WaitFor(game, () => GameObject.Find("EffectiveMolusOnHeroPanel").GetComponent<CanvasGroup>().alpha == 0f);
            Assert.Null(Hero.ActiveMolusEffect);

            // forever: the level restarts
            game.Run("key RightArrow", "wait 6");
            // 3 parts mean two loads, so the level restarted once
            Assert.Equal(3, game.Log.Split("Loaded scene GameScene").Length);
        }
    }

    [Fact]
    public void EquipmentMolusesChangeTheHerosSizeOnTheirTiles()
    {
        using (var game = PlayLevel(1, 4))
        {
            game.Run(Moves("RightArrow", "RightArrow", "RightArrow", "UpArrow", "RightArrow"));
            Assert.Equal("Hero1x2OnPoolBoardPrefab", Hero.Prefab.name);
            // a 1x2 body lists its two tiles in order
            Assert.Equal("(5,3)(6,3)", string.Concat(Hero.GetCurrentOccupiedTiles()));
            game.Run(Moves("RightArrow"));
            Assert.Equal("Hero1x2OnKayakPrefab", Hero.Prefab.name);
            Assert.Equal("(7,3)(8,3)", string.Concat(Hero.GetCurrentOccupiedTiles()));

            // the noodle, met on the kayak, for 3 turns
            game.Run(Moves("DownArrow", "DownArrow", "LeftArrow"));
            Assert.Equal("(7,1)(8,1)", string.Concat(Hero.GetCurrentOccupiedTiles()));
            Assert.Equal("3", Label("EffectiveMolusBadgeText"));
            game.Run(Moves("UpArrow", "DownArrow", "UpArrow"));
            Assert.Equal("Hero1x2OnKayakPrefab", Hero.Prefab.name);
        }
    }

    [Fact]
    public void MovingMolusesMoveHitCrashAndDepopByTheirRules()
    {
        using (var game = PlayLevel(3, 1))
        {
            // the jellyfish goes diagonally, the sea wave 1 then 2 tiles, the crab up the beach
            game.Run("key LeftArrow", "wait 3");
            // in pool list order: jellyfish, sea wave, crab
            Assert.Equal(new[] { "(4,4)", "(5,3)", "(5,2)" }, Manager.FloatingObjectControllers[1].Select(o => o.CurrentCoordinates.ToString()));

            // the jellyfish freezes the static swimmer, the emitted crab and sea wave meet head-on in column 7,
            // the sea wave leaves at the beach, the crab after 3 moves out of the pool
            NPCController swimmer = Manager.NPCControllers[1].Single(n => n.name == "NPCStaticPrefab");
            game.Run("key RightArrow", "wait 3");
            Assert.IsType<MolusEffectFreezeBehaviour>(swimmer.ActiveMolusEffect);
            game.Run("key LeftArrow", "wait 3", "key RightArrow", "wait 3");
            Assert.Equal(new[] { "MovingMolusCrabPrefab" }, Manager.FloatingObjectControllers[1].Select(o => o.Item.SpriteName));
            // the crab's remaining turns, until it leaves the pool
            for (int i = 0; i < 4; i++)
            {
                game.Run("key LeftArrow", "wait 3", "key RightArrow", "wait 3");
            }
            Assert.DoesNotContain(Manager.FloatingObjectControllers[1], o => o.Item.SpriteName == "MovingMolusCrabPrefab");
        }
    }

    [Fact]
    public void AMovingMolusHitsTheHeroAndTheLandedHookIsThrownByHim()
    {
        using (var game = PlayLevel(2, 1))
        {
            game.Run("key UpArrow", "wait 3", "key UpArrow");
            WaitFor(game, () => Hero.ActiveMolusEffect is MolusEffectFreezeBehaviour);
            Assert.Equal("(1,3)", Hero.CurrentCoordinates.ToString());
        }

        using (var game = PlayLevel(4, 1))
        {
            game.Run("key RightArrow", "wait 3", "key RightArrow", "wait 3", "key RightArrow", "wait 3", "key RightArrow", "wait 3");
            PoolObjectController hook = Manager.FloatingObjectControllers[1].Single(o => o.Item.SpriteName == "Molus_Hook");
            // once landed, the hook no longer moves by itself
            Assert.False(hook.HasMoveableAIBehaviour);
            Assert.Equal("(6,2)", hook.CurrentCoordinates.ToString());

            game.Run("key DownArrow", "wait 3", "key RightArrow", "wait 1");
            Assert.Equal(new[] { "(6,0)", "(6,1)", "(6,3)", "(6,4)" }, View.TargetableTiles.Select(t => t.ToString()));
            // met in the pool, it can't be put back
            game.Run("key Escape", "wait 0.5");
            // Escape does not cancel, so the 4 targets stay
            Assert.Equal(4, View.TargetableTiles.Count);
            game.Run("key UpArrow", "key Space", "wait 2");
            // after the throw nothing is targeted
            Assert.Null(View.TargetableTiles.FirstOrDefault());
        }
    }

    #region Helpers

    private static void WaitFor(TestGame game, System.Func<bool> condition)
    {
        // polls every 0.1 s for at most 10 s, then asserts so a timeout fails the test
        for (int i = 0; i < 100 && !condition(); i++)
        {
            game.Run("wait 0.1");
        }
        Assert.True(condition());
    }

    private static GameView View
    {
        // looked up on each use, so the view of a reloaded scene is found
        get { return Object.FindObjectOfType<GameView>(); }
    }

    private static BagItemController[] Slots()
    {
        return GameObject.Find("BagSlots").GetComponentsInChildren<BagItemController>();
    }

    private static GoalCompletionEnum Goal(int uniqueId)
    {
        return Manager.Level.Goals.Single(g => g.UniqueId == uniqueId).GoalCompletion;
    }
    #endregion
}
