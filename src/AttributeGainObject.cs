/// <summary>
/// 属性增益配置表的一行
/// </summary>
public class AttributeGainObject : Template.TemplateData.TemplateObject
{
    /// <summary>
    /// Squad category code of the row; Global divides it by 100 and subtracts 1 to pick the buff
    /// slot and icon.
    /// </summary>
    [Template.TemplateData.AttributeColumnNum(1)]
    public int soldier;

    [Template.TemplateData.AttributeColumnNum(2)]
    public string attribute;

    [Template.TemplateData.AttributeColumnNum(3)]
    public float realGain;

    /// <summary>
    /// Displayed gain; Global multiplies it by 100 for the percent text.
    /// </summary>
    [Template.TemplateData.AttributeColumnNum(4)]
    public float showGain;
}
