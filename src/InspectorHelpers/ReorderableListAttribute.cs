using System;
using UnityEngine;

namespace InspectorHelpers
{
    /// <summary>
    /// Marks an array to be drawn as a reorderable list in the inspector; LabelsEnumType names
    /// the elements after that enum's values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableListAttribute : PropertyAttribute
    {
        public Type LabelsEnumType { get; set; }
    }
}
