using System;
using System.Reflection;

/// <summary>
/// Sets private serialized fields, the way loading a scene or an asset would.
/// </summary>
public static class Serialized
{
    const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static FieldInfo Field(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo f = type.GetField(name, kFlags);
            if (f != null) return f;
        }
        throw new ArgumentException("No field " + name);
    }

    public static T Set<T>(T target, string name, object value)
    {
        Field(target.GetType(), name).SetValue(target, value);
        return target;
    }

    /// <summary>
    /// Builds an array of a private serializable type nested in owner, each element from name/value
    /// pairs.
    /// </summary>
    public static Array Array(Type owner, string typeName, params object[][] elements)
    {
        Type type = owner.GetNestedType(typeName, BindingFlags.Public | BindingFlags.NonPublic);
        Array result = System.Array.CreateInstance(type, elements.Length);
        for (int i = 0; i < elements.Length; i++)
        {
            object element = Activator.CreateInstance(type);
            for (int j = 0; j < elements[i].Length; j += 2)
                Field(type, (string)elements[i][j]).SetValue(element, elements[i][j + 1]);
            result.SetValue(element, i);
        }
        return result;
    }
}
