/*
 * Template row that holds one string read from table column 1.
 */
using Template.TemplateData;
using UnityEngine;

namespace Model.ExcelDataModels
{
    public class SoldierBaseInfosObject : TemplateObject
    {
        //士兵名称
        [AttributeColumnNum(1)] public string soldierName;
    }
}
