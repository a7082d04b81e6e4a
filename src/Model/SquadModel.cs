/*
 * Serializable squad record: squad id, level and its soldiers.
 */
using System;

namespace Model {
	[Serializable]
	public class SquadModel {
		public int           squadId;
		public int           level;
		public SoldierModel[] soldiers;
	}
}
