/*
 * Serializable daily task entries, with progress, wrapped in an array holder.
 */
using System;

namespace Model {
	[Serializable]
	public class DailyTaskItemModel {
		public int   describe;
		public string taskTitle;
		public float number;
		public int   others;
		public int   rewards;
		public float process;
	}

	[Serializable]
	public class DailyTaskModel {
		public DailyTaskItemModel[] tasks;
	}
}
