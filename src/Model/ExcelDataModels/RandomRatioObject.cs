/*
 * Template row that maps table column 1 to a float ratio.
 */
using Template.TemplateData;

namespace Model.ExcelDataModels {
	public class RandomRatioObject : TemplateObject {
		//概率
		[AttributeColumnNum(1)] public float ratio;
	}
}
