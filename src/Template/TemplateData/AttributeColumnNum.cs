/*
 * Attribute for fields that stores a column number, which is read back through col.
 */
using System;

namespace Template.TemplateData
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AttributeColumnNum:Attribute
    {
        private int _col;

        public int col
        {
            get { return this._col; }
        }

        public AttributeColumnNum(int col)
        {
            this._col = col;
        }
    }
}
