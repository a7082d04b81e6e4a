/*
 * Task table row that maps columns 1 to 6 onto six fields; DailyTaskItemModel carries the same
 * describe, number, others and rewards fields.
 */
using Template.TemplateData;
using UnityEngine;

namespace Model.ExcelDataModels {
	public class TaskInfosObject : TemplateObject {
		[AttributeColumnNum(1)] public int describe;
		[AttributeColumnNum(2)] public float number;
		[AttributeColumnNum(3)] public int type;
		[AttributeColumnNum(4)] public int difficulty;
		[AttributeColumnNum(5)] public int others;
		[AttributeColumnNum(6)] public int rewards;
	}
}
