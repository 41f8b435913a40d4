/*
 * Finds hero paths and reachable cells by passing a set of start cells and CollisionTest's hero
 * blocking arrays to BFSearch. The start set is normally just the hero's rounded position. When
 * that cell holds a stairway, each of its eight horizontal neighbours that is also a stairway is
 * added, so the whole stairway acts as one starting area.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
	public class HeroMovement : Mirror.NetworkBehaviour
	{
		public Queue<Vector3Int> GetPathToCell(Vector3Int destination)
		{
			Vector3Int[] startPositions = GetSourceMovementPositions();
			return BFSearch.GeneratePathToPosition(
				startPositions,
				destination,
				CollisionTest.HERO_DISALLOW_MOVEMENT_PASS_ARRAY, 
				CollisionTest.HERO_DISALLOW_MOVEMENT_THROUGH_ARRAY
			);
		}

		/// <summary>
		/// Unlike GetPathToCell, this also passes the END array, which lets BFSearch apply its own
		/// filter to destination cells as it collects tiles within allowedSteps.
		/// </summary>
		public Vector3Int[] GetAllowedMovementDestinations(int allowedSteps)
		{
			Vector3Int[] startPositions = GetSourceMovementPositions();
			return BFSearch.CollectReachableTiles(
				startPositions,
				allowedSteps,
				CollisionTest.HERO_DISALLOW_MOVEMENT_PASS_ARRAY, 
				CollisionTest.HERO_DISALLOW_MOVEMENT_END_ARRAY, 
				CollisionTest.HERO_DISALLOW_MOVEMENT_THROUGH_ARRAY
			);
		}

		private Vector3Int[] GetSourceMovementPositions() 
		{
			//get surrounding cells
			Vector3Int[] surroundingCells = new Vector3Int[]
			{
				new Vector3Int(0, 0, 1),
				new Vector3Int(0, 0, -1),
				new Vector3Int(1, 0, 0),
				new Vector3Int(-1, 0, 0),
				new Vector3Int(-1, 0, -1),
				new Vector3Int(-1, 0, 1),
				new Vector3Int(1, 0, -1),
				new Vector3Int(1, 0, 1),
			};

			//for stairways, allow movement adjacent to stairway
			List<Vector3Int> startPositions = new List<Vector3Int>()
			{
				Vector3Int.RoundToInt(transform.position),
			};

			// Only the hero's own cell decides whether to widen the start set. Example: a hero at
			// (3,0,4) on a stairway whose neighbour (4,0,4) is also a stairway starts from both
			// cells.
			if (IsStairwayTile(startPositions[0]))
			{
				foreach (var diff in surroundingCells)
				{
					if (IsStairwayTile(startPositions[0] + diff)) 
					{
						startPositions.Add(startPositions[0] + diff);
					}
				}
			}

			return startPositions.ToArray();
		}

		private bool IsStairwayTile(Vector3Int pos)
		{
			return CollisionTest.CellContains(pos, "Stairway");
		}
	}
}
