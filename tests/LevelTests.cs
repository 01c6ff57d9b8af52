/*
 * Checks level data without playing a level. A shipped map is read through TmxController into a
 * Level, with its pools, water, items, characters, hero, portals and goals. A missing map is
 * reported in the log. TiledItem footprints and positions follow its direction on the tile grid,
 * and direction comparison in GameDataHelper is inverted by TransformDirection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void LoadsAShippedMapIntoItsLevelAndLogsAMissingOne()
    {
        using (var game = new TestGame().Run("wait 3"))
        {
            TmxController tmx = GameObject.FindGameObjectWithTag("Global Controllers").GetComponent<TmxController>();
            // The map is loaded by a coroutine, so the 0.1 s wait lets it finish before
            // LoadCurrentLevel builds the Level from it.
            tmx.StartCoroutine(tmx.DoWaitLoadTmxMap(1, 3));
            game.Run("wait 0.1");
            Level level = tmx.LoadCurrentLevel();

            // The pool ids are sorted before comparing, so the order of the pools does not matter.
            Assert.Equal(new[] { 1, 2 }, level.Pools.Select(p => p.Id).OrderBy(id => id));
            // Pool 1's water grid has a tile at (3,3) but none at (9,3), which shows that cells
            // outside the pool stay null.
            Assert.NotNull(level.GetPool(1).Water[3, 3]);
            Assert.Null(level.GetPool(1).Water[9, 3]);
            Assert.Equal(3, level.GetPool(1).Items.OfType<PoolObject>().Count());
            Assert.Equal(new[] { "NPCPlungerPrefab" }, level.GetPool(1).Characters.Select(c => c.Entity.Prefab.name));
            Assert.Equal(2, level.GetPool(2).Characters.Count);
            Assert.Equal(new TileCoordinates(1, 3), level.Hero.Coordinates);
            Assert.Equal(DirectionEnum.Right, level.Hero.Direction);
            // The ladder is the single portal whose destination id is 0. The other two portals
            // lead to a pool.
            Portal ladder = level.Portals.Single(p => p.DestinationId == 0);
            Assert.Equal(2, ladder.PoolId);
            Assert.Equal(2, level.Portals.Count(p => p.DestinationId != 0));
            // the goals are the chapter's goal list line, the swim-out one first
            Assert.Equal(UserDataManager.GetLevelMission(1, 3).GetGoalMissions().Keys, level.Goals.Select(g => g.UniqueId));
            Assert.True(level.Goals[0].IsSwimOutOnly());

            // Chapter 9, level 9 has no map file, so the load logs an error naming the file.
            tmx.StartCoroutine(tmx.DoWaitLoadTmxMap(9, 9));
            game.Run("wait 0.1");
            Assert.Contains("Can't read", game.Log);
            Assert.Contains("9-9.tmx", game.Log);
        }
    }

    [Fact]
    public void MultiTileBodiesTurnWithTheirDirectionOnTheTileGrid()
    {
        // The board is 1 by 2 tiles, sits at (2,3) and faces Up.
        var board = new TiledItem(null, "Board", new TileCoordinates(2, 3), 1, 2, DirectionEnum.Up, false);
        Assert.Equal(new[] { new TileCoordinates(2, 3), new TileCoordinates(2, 4) }, board.GetOccupiedTiles());
        // Facing up it covers (2,3) and (2,4), so its position is their midpoint, y 3.5.
        Assert.Equal(new Vector3(2f, 3.5f, 0f), board.GetPositionFromTiledItem());

        board.Direction = DirectionEnum.Left;
        Assert.Equal(new[] { new TileCoordinates(2, 3), new TileCoordinates(3, 3) }, board.GetOccupiedTiles());
        // Turned Left, the same board covers (2,3) and (3,3), and its centre moves to x 2.5 at y
        // 3.
        Assert.Equal(new Vector3(2.5f, 3f, 0f), board.GetPositionFromTiledItem());
        // TransformCoordinates steps one tile in the given direction, so Left from (2,3) gives
        // (1,3).
        Assert.Equal(new TileCoordinates(1, 3), GameDataHelper.TransformCoordinates(board.Coordinates, DirectionEnum.Left));
    }

    [Fact]
    public void ComparingTwoDirectionsGivesTheTurnFromTheFirstToTheSecond()
    {
        var directions = new[] { DirectionEnum.Up, DirectionEnum.Right, DirectionEnum.Down, DirectionEnum.Left };
        foreach (DirectionEnum from in directions)
        {
            foreach (DirectionEnum to in directions)
            {
                // For all 16 pairs, applying the comparison of from and to back onto from must
                // give to.
                Assert.Equal(to, GameDataHelper.TransformDirection(from, GameDataHelper.CompareDirection(from, to)));
            }
        }
        Assert.Equal(DirectionComparisonEnum.ClockWise, GameDataHelper.CompareDirection(DirectionEnum.Up, DirectionEnum.Right));
        Assert.Equal(DirectionComparisonEnum.Reverse, GameDataHelper.CompareDirection(DirectionEnum.Left, DirectionEnum.Right));
    }
}
