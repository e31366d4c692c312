using System.Collections.Generic;

namespace RoomDef
{
	// the rooms made so far while a dungeon is generated, with the definition each came from
	public class RoomsSoFar
	{
		public List<RoomSoFarInfo> m_Rooms = new List<RoomSoFarInfo>();

		public void Add(Base _generator, MiniHexDungeon.RoomInfo _room)
		{
			m_Rooms.Add(new RoomSoFarInfo(_generator, _room));
		}
	}
}
