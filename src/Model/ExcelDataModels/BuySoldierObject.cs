/*
 * Template row that maps table column 1 to an int.
 */
using Template.TemplateData;

namespace Model.ExcelDataModels {
	public class BuySoldierObject : TemplateObject {
		//价格
		[AttributeColumnNum(1)] public int price;
	}
}
