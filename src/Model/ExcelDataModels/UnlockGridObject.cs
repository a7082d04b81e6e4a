/*
 * Template row that pairs an unlock cost with a gridIndex.
 */
using Template.TemplateData;

namespace Model.ExcelDataModels {
	public class UnlockGridObject : TemplateObject {
		//解锁费用
		[AttributeColumnNum(1)] public int baseCost;
		[AttributeColumnNum(2)] public int gridIndex;
	}
}
