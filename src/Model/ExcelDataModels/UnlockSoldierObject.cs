/*
 * Template row that holds one squadId read from table column 1.
 */
using Template.TemplateData;

namespace Model.ExcelDataModels {
	public class UnlockSoldierObject : TemplateObject {
		[AttributeColumnNum(1)] public int squadId;
	}
}
