/*
 * Checks the static RoomManager mapping in both directions. LocationToRoom gives a cell's room
 * number, or INVALID_ROOM for a cell outside every room, and RoomToPositions lists a room's cells,
 * which the second test maps back through LocationToRoom for rooms 0 to 21.
 */
using com.ixvoto.gameplay;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RoomManagerTests
    {
        [Fact]
        public void CellsMapToTheirRoomAndCorridorsToNone()
        {
            Assert.Equal(0, RoomManager.LocationToRoom(new Vector3Int(1, 0, 1)));
            Assert.Equal(9, RoomManager.LocationToRoom(new Vector3Int(17, 0, 7)));
            Assert.Equal(21, RoomManager.LocationToRoom(new Vector3Int(24, 0, 17)));
            // Cells 0,0 and 12,3 lie in no room, so both give INVALID_ROOM.
            Assert.Equal(RoomManager.INVALID_ROOM, RoomManager.LocationToRoom(new Vector3Int(0, 0, 0)));
            Assert.Equal(RoomManager.INVALID_ROOM, RoomManager.LocationToRoom(new Vector3Int(12, 0, 3)));
        }

        [Fact]
        public void EachRoomsCellsLieInThatRoom()
        {
            for (int room = 0; room <= 21; room++)
            {
                Vector3Int[] cells = RoomManager.RoomToPositions(room);
                Assert.NotEmpty(cells);
                Assert.All(cells, cell => Assert.Equal(room, RoomManager.LocationToRoom(cell)));
            }
            // Room 22 is past the last room, so its cell list is empty.
            Assert.Empty(RoomManager.RoomToPositions(22));
        }
    }
}
