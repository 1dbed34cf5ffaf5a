/*
 * Attribute that holds the label strings given where it is applied.
 */
using System;

namespace Helpers.EditorHelper.Attributes
{
    public class LabelAttribute : Attribute
    {
        public readonly string[] Labels;

        public LabelAttribute(params string[] labels)
        {
            Labels = labels;
        }
    }
}
