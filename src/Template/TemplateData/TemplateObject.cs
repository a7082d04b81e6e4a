/*
 * Base template record: id is tagged column 0, and subclasses may override PatchUp.
 */
namespace Template.TemplateData
{
    public class TemplateObject
    {
        [AttributeColumnNum(0)]
        public int id;

        public virtual void PatchUp()
        {

        }
    }
}
