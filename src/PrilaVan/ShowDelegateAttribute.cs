using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Inspector hint on a FuncEvent field: the label it is shown under and whether the bound
    /// method must return bool. Nothing reads it at run time.
    /// </summary>
    public class ShowDelegateAttribute : PropertyAttribute
    {
        public ShowDelegateAttribute(string label, bool returnsBool)
        {
        }
    }
}
