/*
 * Serializable list of levels, each an index with a field string.
 */
using System;

namespace Model {
	[Serializable]
	public class LevelModels {
		public LevelModel[] levels;
	}

	[Serializable]
	public class LevelModel {
		public int    levelIndex;
		public string field;
	}
}
