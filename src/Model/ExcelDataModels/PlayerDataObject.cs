/*
 * Template row that maps table column 1 to an int.
 */
using Template.TemplateData;
using UnityEngine;

namespace Model.ExcelDataModels
{
    public class PlayerDataObject : TemplateObject
    {
        //初始金币
        [AttributeColumnNum(1)] public int initCoins;
    }
}
