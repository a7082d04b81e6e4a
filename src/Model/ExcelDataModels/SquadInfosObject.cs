/*
 * Table row of one squad at one level: id, level, a soldier count, nine soldier slot columns, a
 * colour index and a name.
 */
using Template.TemplateData;
using UnityEngine;

namespace Model.ExcelDataModels {
	public class SquadInfosObject : TemplateObject {
		[AttributeColumnNum(1)] public int squadId;
		//等级
		[AttributeColumnNum(2)] public int level;
		[AttributeColumnNum(3)] public int solderNum;
		[AttributeColumnNum(4)] public int soldier_01;
		[AttributeColumnNum(5)] public int soldier_02;
		[AttributeColumnNum(6)] public int soldier_03;
		[AttributeColumnNum(7)] public int soldier_04;
		[AttributeColumnNum(8)] public int soldier_05;
		[AttributeColumnNum(9)] public int soldier_06;
		[AttributeColumnNum(10)] public int soldier_07;
		[AttributeColumnNum(11)] public int soldier_08;
		[AttributeColumnNum(12)] public int soldier_09;
		[AttributeColumnNum(13)] public int colorIndex;
		[AttributeColumnNum(14)] public string squadName;

		/// <summary>
		/// Builds a new array on every call, so callers may change it freely; it always has nine
		/// entries in slot order, whatever solderNum says.
		/// </summary>
		public int[] GetSoldiers() {
			return new int[] {
				soldier_01,soldier_02,soldier_03,soldier_04,soldier_05,soldier_06,soldier_07,soldier_08,soldier_09
			};
		}
	}
}
