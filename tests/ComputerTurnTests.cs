/*
 * Plays levels through TestGame and checks what the NPCs do on the computer's turn after each hero
 * move. This covers swimming and turning, tile mates spread out or drowning, a catch bringing back
 * the check-point, and the step-by-step states of the plunger, the bomber boy and the emitters.
 * Every hero move goes through Moves as one key and then two seconds of waiting, so the whole turn
 * has played out before any check. Places, Badge and State turn the current pool's objects into
 * strings, so the outcome of a turn is compared as one ordered array.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static TestGame;

public class ComputerTurnTests
{
    [Fact]
    public void SwimmersMoveAndTurnAtLinesCornersBordersAndStaticNPCsWhileWaitersCountDown()
    {
        using (var game = PlayLevel(1, 2))
        {
            // One move right in level 1-2 brings four lilos together on (6,5), each showing a wait
            // of 2, while the fifth lilo is sent back to (6,4).
            Moves(game, "RightArrow");
            Assert.Equal(new[]
            {
                "NPCStaticPrefab (4,2) Up", "NPCBreastStrokePrefab (2,6) Left", "NPCBackStrokePrefab (4,3) Left", "NPCLiloPrefab (3,5) Left",
                "NPCLiloPrefab (6,5) Up", "NPCLiloPrefab (6,5) Up", "NPCLiloPrefab (6,5) Up", "NPCLiloPrefab (6,5) Up",
                "NPCLiloPrefab (6,4) Up" // turned back at the line
            }, Places());
            // Badges line up with the Places order because both enumerate the same Npcs list.
            Assert.Equal(new[] { "", "", "", "", "2", "2", "2", "2", "" }, Npcs.Select(Badge));

            Moves(game, "LeftArrow", "RightArrow");
            Assert.Contains("NPCBreastStrokePrefab (1,5) Down", Places()); // turned at the corner (1,6)
        }

        // In level 1-4 a breast stroker turns back when the static NPC blocks its way.
        using (var game = PlayLevel(1, 4))
        {
            Moves(game, "DownArrow", "UpArrow");
            Assert.Contains("NPCBreastStrokePrefab (2,4) Left", Places()); // turned back at the static NPC (4,4)
            Moves(game, "DownArrow");
            Assert.Equal(new[]
            {
                "NPCBreastStrokePrefab (1,4) Left", "NPCStaticPrefab (4,4) Up", "NPCBackStrokePrefab (6,4) Right", "NPC1x2OnKayakPrefab (6,5) Left"
            }, Places());
        }
    }

    [Fact]
    public void TileMatesAreRearrangedCrowdsAndPreysDrownAndFrontalCrashesBounceBack()
    {
        using (var game = PlayLevel(1, 2))
        {
            Moves(game, "RightArrow");
            // The waiters are the four lilos sharing a tile: each gets its own visual offset and a
            // scale below 1, so all four stay visible.
            NPCController[] waiting = Npcs.Where(n => n.Item.SkipXTurns > 0).ToArray();
            Assert.Equal(4, waiting.Select(n => n.Item.VisualPositionOffset).Distinct().Count());
            Assert.All(waiting, n => Assert.True(n.SpritesTransform.localScale.x < 1f));

            Moves(game, "LeftArrow"); // a fifth lilo joins the four: all drown
            // Only four NPCs are left, so all the stacked lilos are gone.
            Assert.Equal(new[] { "NPCStaticPrefab (4,2) Up", "NPCBreastStrokePrefab (1,6) Left", "NPCBackStrokePrefab (3,3) Left", "NPCLiloPrefab (2,5) Left" }, Places());

            Moves(game, "RightArrow"); // the breast stroke lands on the lilo
            Assert.Equal(new[] { "NPCStaticPrefab (4,2) Up", "NPCBreastStrokePrefab (1,5) Down", "NPCBackStrokePrefab (2,3) Left" }, Places());

            Moves(game, "LeftArrow");
            // Half a second into the turn the bounce is still under way; the extra two seconds
            // then let both swimmers drown, leaving only the static NPC.
            game.Run("key RightArrow", "wait 0.5"); // head-on at (1,4)-(1,3): both bounce back, then drown
            Assert.True(Npcs[1].GlobalTransform.localPosition.y < 4f && Npcs[2].GlobalTransform.localPosition.y > 3f);
            game.Run("wait 2");
            Assert.Equal(new[] { "NPCStaticPrefab (4,2) Up" }, Places());
        }
    }

    [Fact]
    public void AnNPCReachingTheHeroRestartsTheLevelOrRestoresTheCheckPointSavedOnArrival()
    {
        // In level 1-3, five moves bring the hero into the plunger's reach.
        using (var game = PlayLevel(1, 3))
        {
            Moves(game, "RightArrow", "RightArrow", "UpArrow", "UpArrow", "RightArrow"); // the plunger catches the hero
            game.Run("wait 1");
            // Two "Loaded scene GameScene" lines mean the level was loaded again after the catch;
            // six seconds later the hero is back on its start tile (1,3).
            Assert.Equal(2, Regex.Matches(game.Log, "Loaded scene GameScene").Count);
            game.Run("wait 6");
            Assert.Equal("(1,3)", Manager.HeroController.CurrentCoordinates.ToString());

            // to pool 2 and back: the check-point of pool 1
            Moves(game, "RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow");
            // Four seconds let the portal move finish; LeftArrow then goes back to pool 1, where a
            // check-point is saved on arrival.
            game.Run("wait 4", "key LeftArrow", "wait 6");
            // The snapshot is taken right after that arrival, so it should equal what a later
            // catch restores.
            string[] saved = State();
            Assert.Equal("NPCPlungerPrefab (2,5) Right", Places().Single());

            Moves(game, "LeftArrow", "DownArrow", "LeftArrow"); // picks the bottle
            Moves(game, "UpArrow", "UpArrow", "RightArrow", "UpArrow"); // the plunger, back, catches the hero
            game.Run("wait 5");
            // Everything State covers matches the snapshot again, including the move count and the
            // goals, so picking up the bottle is undone.
            Assert.Equal(saved, State());

            Moves(game, "LeftArrow"); // play goes on
            // The restored plunger moves on from (2,5) to (4,5) on the next turn.
            Assert.Equal("NPCPlungerPrefab (4,5) Right", Places().Single());
        }
    }

    [Fact]
    public void ThePlungerWaitsPlungesSwimsAndGetsOut()
    {
        using (var game = PlayLevel(1, 3))
        {
            // After this first move, each loop pass plays a right and a left move, so the hero
            // goes back and forth while the plunger advances two turns per entry.
            Moves(game, "RightArrow");
            var places = new List<string>();
            for (int i = 0; i < 9; i++)
            {
                Moves(game, "RightArrow", "LeftArrow");
                // The badge is appended to the place, so "Left2" means facing left with 2 turns
                // still to wait.
                places.Add(Places().Single() + Badge(Npcs[0]));
            }
            // 2 moves a turn after its 3rd; back from (6,5), it swims down at the corner (1,5) from its 6th move
            Assert.Equal(new[]
            {
                "NPCPlungerPrefab (1,5) Right", "NPCPlungerPrefab (4,5) Right", "NPCPlungerPrefab (6,5) Left2",
                "NPCPlungerPrefab (6,5) Left", "NPCPlungerPrefab (4,5) Left", "NPCPlungerPrefab (1,5) Left",
                "NPCPlungerPrefab (1,3) Down", "NPCPlungerPrefab (1,1) Down", "NPCPlungerPrefab (1,0) Up1"
            }, places);
        }
    }

    [Fact]
    public void TheBomberBoyJumpsBombsThreeWavesAndSwimsBack()
    {
        using (var game = PlayLevel(1, 3))
        {
            // Five moves right and four seconds of waiting take the hero into pool 2, where the
            // bomber boy is the first NPC.
            Moves(game, "RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow");
            game.Run("wait 4");
            var places = new List<string>();
            foreach (string key in new[] { "RightArrow", "UpArrow", "DownArrow", "UpArrow", "DownArrow", "UpArrow" })
            {
                Moves(game, key);
                places.Add(Places()[0] + Badge(Npcs[0]));
                // After the fourth move, three waves sit on (11,2) in pool 2's floating objects,
                // heading up, right and left.
                if (places.Count == 4)
                {
                    Assert.Equal(new[] { "(11,2) Up", "(11,2) Right", "(11,2) Left" },
                        Manager.FloatingObjectControllers[2].Where(o => o.name == "MomoBomberBoyWavePrefab").Select(o => o.CurrentCoordinates + " " + o.CurrentDirection));
                }
            }
            // The badge counts down 2, 1, then none while the bomber boy waits at (11,0). It then
            // stands at (11,2), swims down to (11,1), and waits again at (11,0) with 3.
            Assert.Equal(new[]
            {
                "NPCBomberBoyPrefab (11,0) Up2", "NPCBomberBoyPrefab (11,0) Up1", "NPCBomberBoyPrefab (11,0) Up",
                "NPCBomberBoyPrefab (11,2) Up", "NPCBomberBoyPrefab (11,1) Down", "NPCBomberBoyPrefab (11,0) Up3"
            }, places);
        }
    }

    [Theory]
    [InlineData(2, "UpArrow", "DownArrow", new[]
    {
        "EmitterRicochetManPrefab MovingMolusRicochetStonePrefab: WillEmit WaitingForDepop PreparingToEmit1 WillEmit WaitingForDepop",
        "EmitterBoomerangManPrefab MovingMolusBoomerangPrefab: WillEmit WaitingForDepop WaitingForDepop WaitingForDepop Stopped",
        "EmitterDraughtPrefab MovingMolusDraughtPrefab: WillEmit Stopped Stopped Stopped Stopped"
    })]
    [InlineData(4, "UpArrow", "DownArrow", new[]
    {
        "EmitterFishPrefab MovingMolusFishPrefab: WillEmit PreparingToEmit2 PreparingToEmit1 WillEmit PreparingToEmit2",
        "EmitterFisherManPrefab MovingMolusHookPrefab: WillEmit WaitingForDepop WaitingForDepop WaitingForDepop WaitingForDepop"
    })]
    public void EachEmitterEmitsItsMovingMolusAndAgainAsItsLoopingModeSays(int chapter, string key1, string key2, string[] expected)
    {
        using (var game = PlayLevel(chapter, 1))
        {
            // The emitters are the NPCs carrying an NPCEmitterBehaviour in their children.
            NPCController[] emitters = Npcs.Where(n => n.GetComponentInChildren<NPCEmitterBehaviour>() != null).ToArray();
            var states = emitters.ToDictionary(n => n, n => "");
            string[] emitted = null;
            for (int turn = 1; turn <= 5; turn++)
            {
                // Odd turns press key1 and even turns key2, so the hero moves up and down and the
                // level plays on for five turns.
                Moves(game, turn % 2 == 1 ? key1 : key2);
                if (turn == 2)
                {
                    // The emitted object is read at turn 2, after each emitter has registered what
                    // it sends out.
                    emitted = emitters.Select(n => n.GetRegisteredEmittedIfAny().name).ToArray();
                }
                foreach (NPCController emitter in emitters)
                {
                    // Each turn appends the emitter state joined to its badge, so
                    // "PreparingToEmit2" means the PreparingToEmit state with 2 turns left.
                    states[emitter] += " " + emitter.GetComponentInChildren<NPCEmitterBehaviour>().EmitterState + Badge(emitter);
                }
            }
            // Emitted names are matched to emitters by index, so both arrays must keep the order
            // of emitters.
            Assert.Equal(expected, emitters.Select((n, i) => n.name + " " + emitted[i] + ":" + states[n]));
        }
    }



    #region Helpers

    private static List<NPCController> Npcs
    {
        // This is the live NPC list of whichever pool is current, so after a portal or a drowning
        // it shows the new set.
        get { return Manager.NPCControllers[Manager.CurrentPoolId]; }
    }

    private static void Moves(TestGame game, params string[] keys)
    {
        foreach (string key in keys)
        {
            // Two seconds covers the hero's move and the computer's turn that follows it.
            game.Run("key " + key, "wait 2");
        }
    }

    private static string[] Places()
    {
        // Each entry is name, coordinates and direction, in pool order, so a test can compare a
        // whole turn as one array.
        return Npcs.Select(n => n.name + " " + n.CurrentCoordinates + " " + n.CurrentDirection).ToArray();
    }

    // The turns left to wait on the badge, if shown
    private static string Badge(NPCController npc)
    {
        TextMesh text = npc.GetComponentInChildren<TextMesh>();
        // An NPC with no TextMesh in its children gives "", the same as a hidden badge.
        return text != null ? text.text : "";
    }

    // What a check-point restores: the hero, the NPCs, the floating objects, the goals and the moves count
    private static string[] State()
    {
        // The arrays are compared element by element, so the order set here must match: hero
        // first, then the move count, the NPCs, the floating objects and the goals.
        return new[] { Manager.HeroController.CurrentCoordinates.ToString(), Label("NbMovesText") }
            .Concat(Places())
            .Concat(Manager.FloatingObjectControllers[Manager.CurrentPoolId].Select(o => o.name + " " + o.CurrentCoordinates))
            .Concat(Manager.Level.Goals.Select(g => g.UniqueId + " " + g.GoalCompletion))
            .ToArray();
    }

    #endregion
}
