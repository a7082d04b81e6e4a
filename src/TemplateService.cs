/*
 * Loads CSV data tables into memory and serves their rows by id. Parse reads each row type once.
 * It skips the header, splits each line on commas and builds row objects by reflection, filling
 * each public field from the column given by its AttributeColumnNum. Get and GetAll read the
 * cached tables and log an error for a type that was never parsed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using TemplateData = Template.TemplateData;
using UnityEngine;

public class TemplateService
{
    private static TemplateService _instance;
    public static TemplateService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TemplateService();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Maps each row type to its rows, keyed by the row's id.
    /// </summary>
    private Dictionary<Type, Dictionary<int, TemplateData.TemplateObject>> _tables = new Dictionary<Type, Dictionary<int, TemplateData.TemplateObject>>();

    private TemplateService()
    {
    }


    /// <summary>
    /// 根据id从对应表获取一行数据
    /// </summary>
    public T Get<T>(int id) where T : TemplateData.TemplateObject
    {
        Dictionary<int, TemplateData.TemplateObject> table;
        if (_tables.TryGetValue(typeof(T), out table))
        {
            if (table.ContainsKey(id))
            {
                return table[id] as T;
            }
            Debug.LogError(id);
            Debug.LogError("No data of this section ==>  " + typeof(T) + "    " + id);
            // A missing id is logged and returns null, so callers must check the result.
            return default(T);
        }
        Debug.LogError("The data is not loaded yet ==>  " + typeof(T));
        return default(T);
    }
    public Dictionary<int,T> GetAll<T>()where T:TemplateData.TemplateObject,new()
    {
        
        if (_tables.ContainsKey(typeof(T)))
        { 
            // Adding or removing entries in the result leaves the cached table unchanged. The row
            // objects themselves are shared.
            Dictionary<int,T> result = new Dictionary<int, T>();
            foreach (int key in _tables[typeof(T)].Keys)
            {
                result.Add(key,_tables[typeof(T)][key] as T);
            }
            return result;
        }
        Debug.LogError("The data is not loaded yet ==>  " + typeof(T));
        return null;
    }

    /// <summary>
    /// 解析数据
    /// </summary>
    public void Parse<T>(byte[] data) where T : TemplateData.TemplateObject, new()
    {
        // Once a type has been parsed, later data for that type is ignored.
        if (_tables.ContainsKey(typeof(T)))
        {
            return;
        }

        Dictionary<int, TemplateData.TemplateObject> table = new Dictionary<int, TemplateData.TemplateObject>();
        MemoryStream memoryStream = new MemoryStream(data);
        StreamReader reader = new StreamReader(memoryStream);

        string lineStr = reader.ReadLine();//第一行是列名跳过
        lineStr = reader.ReadLine();
        // Reading stops at the first empty line, or at a line whose trimmed length is 1 or less,
        // so rows after it are never read.
        while (!string.IsNullOrEmpty(lineStr) && lineStr.Trim().Length > 1)//如果这行没有内容，意味着这张表没数据了
        {
            string[] data_line = lineStr.Split(',');

            T newTableObj = this.ParseTableRow<T>(data_line);//用data_line内的数据初始化脚本并返回
            // A duplicate id makes Dictionary.Add throw, and the table for T is then never stored.
            table.Add(newTableObj.id, newTableObj);

            lineStr = reader.ReadLine();
        }
        memoryStream.Close();
        reader.Close();

        _tables.Add(typeof(T), table);
    }


    /// <summary>
    /// 根据列去生成具体的类型
    /// </summary>
    private T ParseTableRow<T>(string[] data) where T : TemplateData.TemplateObject, new()
    {
        T newTableObj = new T();//初始化脚本对象
        //遍历脚本的所有属性
        FieldInfo[] fieldInfos = newTableObj.GetType().GetFields();
        foreach (FieldInfo fieldinfo in fieldInfos)
        {
            //得到属性的特性
            TemplateData.AttributeColumnNum attrColumu = (TemplateData.AttributeColumnNum)fieldinfo.GetCustomAttribute(typeof(TemplateData.AttributeColumnNum));
            // Every public field needs an AttributeColumnNum, and that column index must exist in
            // the split line.
            fieldinfo.SetValue(newTableObj, GetParsedValue(fieldinfo.FieldType, data[attrColumu.col]));
        }

        //让脚本自己做一些额外操作
        newTableObj.PatchUp();
        return newTableObj;
    }

    /// <summary>
    /// 得到成员变量转换之后的值
    /// </summary>
    private object GetParsedValue(Type filedType, string value)
    {
        if (filedType == typeof(int))
        {
            // An empty cell becomes -1 for both int and float fields. Any other field type gets
            // the raw cell string.
            return string.IsNullOrEmpty(value) ? -1 : int.Parse(value);
        }
        else if (filedType == typeof(float))
        {
            if (string.IsNullOrEmpty(value) ) return -1;
            if (!value.Contains("%")) return float.Parse(value, CultureInfo.InvariantCulture);
            value = value.Replace('%', ' ');
            // Percent cells are divided by 100: "25%" becomes "25 ", trims to 25 and yields 0.25.
            return float.Parse(value.Trim(), CultureInfo.InvariantCulture) / 100f;
        }
        return value;
    }
}
