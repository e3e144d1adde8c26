/*
 * Deep-copies an object graph by reflection. DeepClone starts Copy with a dictionary keyed on
 * reference identity, so a shared object or a cycle maps to one copy. Copy returns immutable
 * values, reflection members and WPF DispatcherObject instances unchanged, and it turns delegates
 * into null. It clones arrays with Array.Clone and other objects with MemberwiseClone. CopyArray
 * and CopyFields then replace each reference held in that shallow clone with its deep copy.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SeviceLayer
{
    /// <summary>
    /// 深拷贝：逐字段复制整个对象图（与按 [Serializable] 序列化再反序列化相同：
    /// 不经过属性的 setter，[NonSerialized] 字段和事件订阅者不复制）
    /// </summary>
    public static class ObjectCopierExtensions
    {
        private static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static T DeepClone<T>(this T source)
        {
            if (source == null)
                return default(T);
            // The comparer matches by reference, not by an overridden Equals, so two equal but
            // distinct objects get two separate copies.
            return (T)Copy(source, new Dictionary<object, object>(new ReferenceComparer()));
        }

        private static object Copy(object source, Dictionary<object, object> copies)
        {
            if (source == null)
                return null;
            var type = source.GetType();
            if (IsImmutable(type))
                return source;
            // Delegate fields, including event backing fields, end up null in the copy instead of
            // pointing at the source's subscribers.
            if (source is Delegate)
                return null;
            if (source is MemberInfo || IsDispatcherObject(type))
                return source;
            if (copies.TryGetValue(source, out var done))
                return done;

            if (type.IsArray)
            {
                var array = (Array)source;
                var copyArray = (Array)array.Clone();
                // The copy is registered before its elements are walked, so an array that contains
                // itself resolves to this copy and the recursion ends.
                copies[source] = copyArray;
                // Arrays of immutable elements need only Array.Clone; any other array is walked
                // element by element.
                if (!IsImmutable(type.GetElementType()))
                {
                    // index is one shared buffer. Each recursion level of CopyArray fills one
                    // dimension, starting from that dimension's lower bound, and the element is
                    // read once the last dimension is set.
                    var index = new int[array.Rank];
                    CopyArray(array, copyArray, 0, index, copies);
                }
                return copyArray;
            }

            // MemberwiseClone is protected on object, so it is called through reflection; it
            // allocates the clone without running any constructor.
            var copy = _memberwiseClone.Invoke(source, null);
            // Registering before CopyFields lets a field that points back to the source get this
            // copy instead of starting an endless recursion.
            copies[source] = copy;
            CopyFields(copy, type, copies);
            return copy;
        }

        private static void CopyArray(Array source, Array target, int dimension, int[] index, Dictionary<object, object> copies)
        {
            for (int i = source.GetLowerBound(dimension); i <= source.GetUpperBound(dimension); i++)
            {
                index[dimension] = i;
                if (dimension + 1 < source.Rank)
                    CopyArray(source, target, dimension + 1, index, copies);
                else
                    target.SetValue(Copy(source.GetValue(index), copies), index);
            }
        }

        private static void CopyFields(object copy, Type type, Dictionary<object, object> copies)
        {
            // DeclaredOnly returns only the fields of t itself, so the loop climbs the base types
            // to reach private fields declared in base classes.
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsImmutable(field.FieldType))
                        continue;
                    // Fields marked NonSerialized are reset to their type's default value instead
                    // of keeping the shallow-cloned value.
                    if (field.IsNotSerialized)
                    {
                        field.SetValue(copy, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                        continue;
                    }
                    var value = field.GetValue(copy);
                    if (value == null)
                        continue;
                    // A struct field is already a copy, but its reference fields still point into
                    // the source graph. GetValue returns a boxed copy, CopyFields fixes that box
                    // in place, and SetValue writes it back.
                    if (field.FieldType.IsValueType)
                    {
                        // 结构体里的引用字段：在装箱副本上复制后写回
                        CopyFields(value, value.GetType(), copies);
                        field.SetValue(copy, value);
                    }
                    else
                    {
                        field.SetValue(copy, Copy(value, copies));
                    }
                }
            }
        }

        private static bool IsImmutable(Type type)
        {
            // A nullable of an immutable type also counts as immutable, so an int? field keeps the
            // value MemberwiseClone gave it.
            return type.IsPrimitive || type.IsEnum || type.IsPointer || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid)
                || (Nullable.GetUnderlyingType(type) != null && IsImmutable(Nullable.GetUnderlyingType(type)));
        }

        /// <summary>
        /// 界面对象（WPF DispatcherObject）不复制，保留原引用
        /// </summary>
        private static bool IsDispatcherObject(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                // Compares by full type name, so this class needs no reference to the WPF
                // assemblies.
                if (t.FullName == "System.Windows.Threading.DispatcherObject")
                    return true;
            }
            return false;
        }

        private class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
