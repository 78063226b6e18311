/*
 * Decides which types a formatter may create. Arrays and generic arguments are checked type by
 * type, and the type itself must come from an allowed assembly, a core collection or a short list
 * of core value types.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace TORTEZA.FileSystemItems
{
    //Binds only the types of the file system items, of the given assemblies, and plain framework values and
    //collections of them, so that a stored or received object string or reader state can't name any other type.
    public sealed class ItemTypeBinder : SerializationBinder
    {
        /// <summary>
        /// SysFile's assembly is always allowed, and the assemblies given to the constructor are
        /// added after it.
        /// </summary>
        private readonly List<Assembly> m_lstAssemblies = new List<Assembly> { typeof(SysFile).Assembly };

        public ItemTypeBinder(params Assembly[] p_arrAssemblies)
        {
            m_lstAssemblies.AddRange(p_arrAssemblies);
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // With throwOnError false, an unknown name comes back null and ends in the same
            // SerializationException as a type that is not allowed.
            Type objType = Type.GetType(typeName + ", " + assemblyName, false);
            if (null == objType || !IsAllowedType(objType))
                throw new SerializationException("Unexpected type in serialized data: " + typeName);
            return objType;
        }

        private bool IsAllowedType(Type p_objType)
        {
            // An array is judged by its element type, so int[][] comes down to int.
            if (p_objType.IsArray)
                return IsAllowedType(p_objType.GetElementType());
            if (p_objType.IsGenericType)
            {
                foreach (Type objArgType in p_objType.GetGenericArguments())
                {
                    if (!IsAllowedType(objArgType))
                        return false;
                }
                // Once every argument passes, the open definition is checked: List<SysFile> checks
                // SysFile, then List<>.
                p_objType = p_objType.GetGenericTypeDefinition();
            }
            if (m_lstAssemblies.Contains(p_objType.Assembly))
                return true;
            if (p_objType.Namespace == "System.Collections.Generic" || p_objType.Namespace == "System.Collections")
                return p_objType.Assembly == typeof(object).Assembly || p_objType.Assembly == typeof(LinkedList<>).Assembly;
            // Nullable<> is compared in its open form, which is what a closed Nullable<T> has
            // become by this step.
            return p_objType.Assembly == typeof(object).Assembly &&
                   (p_objType.IsPrimitive || p_objType.IsEnum || p_objType == typeof(string) || p_objType == typeof(object) ||
                    p_objType == typeof(decimal) || p_objType == typeof(DateTime) || p_objType == typeof(TimeSpan) ||
                    p_objType == typeof(Guid) || p_objType == typeof(Nullable<>));
        }
    }
}
