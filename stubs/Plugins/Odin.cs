// Stand-in for the Odin Inspector plug-in (Sirenix.OdinInspector): inspector layout attributes,
// which do nothing here, and SerializedScriptableObject, a plain ScriptableObject.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>Groups members under a foldout of this name in the inspector.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        public string GroupName;
        public FoldoutGroupAttribute(string groupName) { GroupName = groupName; }
    }

    /// <summary>Draws a list or array as a table in the inspector.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class TableListAttribute : Attribute { }

    /// <summary>A ScriptableObject that Odin serialises (dictionaries and the like in the editor).</summary>
    public abstract class SerializedScriptableObject : UnityEngine.ScriptableObject { }
}
