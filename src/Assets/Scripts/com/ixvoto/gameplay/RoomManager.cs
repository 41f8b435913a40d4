/*
 * Maps grid cells to numbered rooms and back, then uses that mapping to decide whether a hero
 * shares a room or hallway with any enemy. LocationToRoom tests hard-coded x/z rectangles, ignores
 * y, and returns INVALID_ROOM for any cell outside them. SharesRoomOrHallwayWithEnemy treats that
 * value as hallway. RoomToPositions lists the same rectangles at y = 0, so the two methods must be
 * edited together, or a cell listed for one room will map back to a different id.
 * SharesRoomOrHallwayWithEnemy rounds world positions to cells and compares room ids; in a hallway
 * it also requires a clear path from CollisionTest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mirror;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement.eventcreators;

namespace com.ixvoto.gameplay
{
    /// <summary>
    /// Utility class that links room to Vecto3Int positions as well as
    /// other room functions.
    /// </summary>
    public static class RoomManager
    {
        // constant for invalid room
        public const int INVALID_ROOM = -1;

        /// <summary>
        /// Given the position as a Vector3Int, return the room id.
        /// </summary>
        /// <param name="position">position.</param>
        /// <returns>the corresponding room id.</returns>
        public static int LocationToRoom(Vector3Int position)
        {
            // room 0
            if (position.x >= 1 && position.x <= 4 && position.z >= 1
                && position.z <= 4)
            {
                // The range checks run from top to bottom and the first rectangle containing the
                // cell wins. Bounds are inclusive at both ends, so (4,0,4) lands in room 0 while
                // (5,0,4) falls through to room 1.
                return 0;
            }
            // room 1
            else if (position.x >= 5 && position.x <= 8 && position.z >= 1
                && position.z <= 5)
            {
                // Room 1 reaches z = 5 while room 0 stops at z = 4; the row z = 5 for x 1..4 goes
                // to room 3 instead.
                return 1;
            }
            // room 2
            else if (position.x >= 9 && position.x <= 11 && position.z >= 1
                && position.z <= 5)
            {
                return 2;
            }
            // room 3
            else if (position.x >= 1 && position.x <= 4 && position.z >= 5
                && position.z <= 8)
            {
                return 3;
            }
            // room 4
            else if (position.x >= 5 && position.x <= 6 && position.z >= 6
                && position.z <= 8)
            {
                return 4;
            }
            // room 5
            else if (position.x >= 7 && position.x <= 8 && position.z >= 6
                && position.z <= 8)
            {
                return 5;
            }
            // room 6
            else if (position.x >= 14 && position.x <= 17 && position.z >= 1
                && position.z <= 5)
            {
                return 6;
            }
            // room 7
            else if (position.x >= 18 && position.x <= 20 && position.z >= 1
                && position.z <= 4)
            {
                return 7;
            }
            // room 8
            else if (position.x >= 21 && position.x <= 24 && position.z >= 1
                && position.z <= 4)
            {
                return 8;
            }
            // room 9
            else if (position.x >= 18 && position.x <= 20 && position.z >= 5
                && position.z <= 5)
            {
                // Room 9 is L-shaped and needs two tests. This one covers the single row z = 5 for
                // x 18..20, and the next covers x 17..20 for z 6..8. The cell (17,0,5) was already
                // claimed by room 6 above.
                return 9;
            }
            else if (position.x >= 17 && position.x <= 20 && position.z >= 6
                && position.z <= 8)
            {
                // This is the second part of room 9, so both branches must return the same id.
                // RoomToPositions builds room 9 from the same two rectangles.
                return 9;
            }
            // room 10
            else if (position.x >= 21 && position.x <= 24 && position.z >= 5
                && position.z <= 8)
            {
                return 10;
            }
            // room 11
            else if (position.x >= 10 && position.x <= 15 && position.z >= 7
                && position.z <= 11)
            {
                // Room 11 is the largest rectangle at 6 by 5 cells. Cells such as (12,0,3) or
                // (9,0,8) match no test at all and fall through to INVALID_ROOM, which callers
                // treat as hallway.
                return 11;
            }
            // room 12
            else if (position.x >= 1 && position.x <= 4 && position.z >= 10
                && position.z <= 14)
            {
                return 12;
            }
            // room 13
            else if (position.x >= 5 && position.x <= 8 && position.z >= 10
                && position.z <= 14)
            {
                return 13;
            }
            // room 14
            else if (position.x >= 1 && position.x <= 4 && position.z >= 15
                && position.z <= 17)
            {
                return 14;
            }
            // room 15
            else if (position.x >= 5 && position.x <= 8 && position.z >= 15
                && position.z <= 17)
            {
                return 15;
            }
            // room 16
            else if (position.x >= 9 && position.x <= 11 && position.z >= 13
                && position.z <= 17)
            {
                return 16;
            }
            // room 17
            else if (position.x >= 14 && position.x <= 16 && position.z >= 13
                && position.z <= 17)
            {
                return 17;
            }
            // room 18
            else if (position.x >= 17 && position.x <= 20 && position.z >= 10
                && position.z <= 13)
            {
                return 18;
            }
            // room 19
            else if (position.x >= 21 && position.x <= 24 && position.z >= 10
                && position.z <= 13)
            {
                return 19;
            }
            // room 20
            else if (position.x >= 17 && position.x <= 20 && position.z >= 14
                && position.z <= 17)
            {
                return 20;
            }
            // room 21
            else if (position.x >= 21 && position.x <= 24 && position.z >= 14
                && position.z <= 17)
            {
                return 21;
            }
            // return -1 by default 
            return INVALID_ROOM; 
        }

        /// <summary>
        /// Given the room, return the positions.
        /// </summary>
        public static Vector3Int[] RoomToPositions(int roomId)
        {
            // Ids outside 0..21 give an empty array rather than null, so callers can iterate the
            // result without a null check.
            if (roomId < 0 || roomId > 21)
            {
                // invalid room id
                return new Vector3Int[] { };
            }
            // Only the block whose id equals roomId adds cells. Each block adds its rectangle in
            // x-major order, with z varying fastest.
            List<Vector3Int> answer = new List<Vector3Int>();
            // room 0
            if (roomId == 0)
            {
                // Room 0 covers x 1..4 by z 1..4, giving 16 cells: (1,0,1), (1,0,2) and so on up
                // to (4,0,4).
                for (int i = 1; i <= 4; i++)
                {
                    for (int j = 1; j <= 4; j++)
                    {
                        // y is fixed at 0. Each listed cell still maps back to this room through
                        // LocationToRoom, which ignores y and uses the same rectangle.
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 1
            if (roomId == 1)
            {
                for (int i = 5; i <= 8; i++)
                {
                    for (int j = 1; j <= 5; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 2
            if (roomId == 2)
            {
                for (int i = 9; i <= 11; i++)
                {
                    for (int j = 1; j <= 5; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 3
            if (roomId == 3)
            {
                for (int i = 1; i <= 4; i++)
                {
                    for (int j = 5; j <= 8; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 4
            if (roomId == 4)
            {
                for (int i = 5; i <= 6; i++)
                {
                    for (int j = 6; j <= 8; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 5
            if (roomId == 5)
            {
                for (int i = 7; i <= 8; i++)
                {
                    for (int j = 6; j <= 8; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }

            // room 6
            if (roomId == 6)
            {
                for (int i = 14; i <= 17; i++)
                {
                    for (int j = 1; j <= 5; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 7
            if (roomId == 7)
            {
                for (int i = 18; i <= 20; i++)
                {
                    for (int j = 1; j <= 4; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 8
            if (roomId == 8)
            {
                for (int i = 21; i <= 24; i++)
                {
                    for (int j = 1; j <= 4; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 9
            if (roomId == 9)
            {
                // Room 9 is assembled from two rectangles to mirror the two branches in
                // LocationToRoom. This first one is the row z = 5 for x 18..20, which is 3 cells.
                for (int i = 18; i <= 20; i++)
                {
                    for (int j = 5; j <= 5; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
                // The second rectangle is x 17..20 by z 6..8, which is 12 cells, for 15 cells in
                // total.
                for (int i = 17; i <= 20; i++)
                {
                    for (int j = 6; j <= 8; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 10
            if (roomId == 10)
            {
                for (int i = 21; i <= 24; i++)
                {
                    for (int j = 5; j <= 8; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 11
            if (roomId == 11)
            {
                // Room 11 yields 6 × 5 = 30 cells, the longest list this method returns.
                for (int i = 10; i <= 15; i++)
                {
                    for (int j = 7; j <= 11; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 12
            if (roomId == 12)
            {
                for (int i = 1; i <= 4; i++)
                {
                    for (int j = 10; j <= 14; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 13
            if (roomId == 13)
            {
                for (int i = 5; i <= 8; i++)
                {
                    for (int j = 10; j <= 14; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 14
            if (roomId == 14)
            {
                for (int i = 1; i <= 4; i++)
                {
                    for (int j = 15; j <= 17; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 15
            if (roomId == 15)
            {
                for (int i = 5; i <= 8; i++)
                {
                    for (int j = 15; j <= 17; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 16
            if (roomId == 16)
            {
                for (int i = 9; i <= 11; i++)
                {
                    for (int j = 13; j <= 17; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 17
            if (roomId == 17)
            {
                for (int i = 14; i <= 16; i++)
                {
                    for (int j = 13; j <= 17; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 18
            if (roomId == 18)
            {
                for (int i = 17; i <= 20; i++)
                {
                    for (int j = 10; j <= 13; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 19
            if (roomId == 19)
            {
                for (int i = 21; i <= 24; i++)
                {
                    for (int j = 10; j <= 13; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 20
            if (roomId == 20)
            {
                for (int i = 17; i <= 20; i++)
                {
                    for (int j = 14; j <= 17; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // room 21
            if (roomId == 21)
            {
                for (int i = 21; i <= 24; i++)
                {
                    for (int j = 14; j <= 17; j++)
                    {
                        answer.Add(new Vector3Int(i, 0, j));
                    }
                }
            }
            // A new list is built on every call, so callers may change the returned array without
            // affecting later results.
            return answer.ToArray();
        }

        /// <summary>
        /// Returns true if the enemy shares a room or hallway with the hero.
        /// </summary>
        public static bool SharesRoomOrHallwayWithEnemy(GameObject heroObject)
        {
            // RoundToInt snaps the world position to the nearest cell. A hero at (4.6, 0, 2.2)
            // becomes (5,0,2), which is room 1 rather than room 0.
            Vector3Int heroPosition = Vector3Int.RoundToInt(heroObject.transform.position);
            // INVALID_ROOM here means the hero stands on a cell outside every rectangle; the
            // branch below handles that case as hallway.
            int heroRoom = RoomManager.LocationToRoom(heroPosition);
            // hero is in the hallway
            if (heroRoom == INVALID_ROOM)
            {
                // FindObjectsOfType scans the scene for active EnemyActor components on every
                // call. If none are found, the loop is skipped and the method returns false.
                EnemyActor[] enemies = UnityEngine.Object.FindObjectsOfType<EnemyActor>();
                foreach (EnemyActor enemyActor in enemies)
                {
                    // Enemies are rounded the same way as the hero, so both are compared on the
                    // same cell grid.
                    Vector3Int enemyPosition = Vector3Int.RoundToInt(enemyActor.transform.position);
                    int enemyRoom = RoomManager.LocationToRoom(enemyPosition);
                    // Every hallway cell shares INVALID_ROOM, so a match on id alone would pair
                    // enemies in distant corridors. Only enemies whose path from the hero does not
                    // intersect the hero visibility obstructions count.
                    if (enemyRoom == heroRoom && !CollisionTest.PathIntersects(heroPosition, enemyPosition, CollisionTest.HERO_VISIBILITY_OBSTRUCTIONS_ARRAY))
                    {
                        // The first qualifying enemy ends the search, and the remaining enemies
                        // are not checked.
                        return true;
                    }

                }
            }
            // hero is in a room
            else
            {
                EnemyActor[] enemies = UnityEngine.Object.FindObjectsOfType<EnemyActor>();
                foreach (EnemyActor enemyActor in enemies)
                {
                    Vector3Int enemyPosition = Vector3Int.RoundToInt(enemyActor.transform.position);
                    int enemyRoom = RoomManager.LocationToRoom(enemyPosition);
                    // Inside a room no obstruction test is made. Any enemy whose rounded cell lies
                    // in the same room counts, even if objects stand between them.
                    if (enemyRoom == heroRoom)
                    {
                        return true;
                    }

                }
            }
            // This is reached when no enemy qualifies, including when there are no enemies at all.
            return false;
        }
    }
}
