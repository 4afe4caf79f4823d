// Stand-in for the Unity engine's script attributes: HideInInspector, SerializeField, RequireComponent.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_type;

        /// <summary>
        /// Only the one-type form exists here, while Unity's also takes two or three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_type = requiredComponent; }
    }
}
