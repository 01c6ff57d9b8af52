/*
 * Writing and reading walk the same type tree in the same order, and the bytes hold no names or
 * type tags, so a save reads back only while its classes keep the same fields in the same order.
 * Each value of a reference type (strings, lists, classes) is preceded by a presence flag, while
 * value types aren't. Serialize and Deserialize wrap the recursive WriteValue and ReadValue in a
 * memory stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

// SaveGameHelper's Binary format (BinaryFormatter is gone): every instance field, public or private (auto-property backing
// fields included), of the saved class and of the classes it holds, in declaration order; the values are booleans, ints,
// floats, strings, enums, List<T>, classes and null. Objects are rebuilt without running a constructor.
public static class BinarySaveSerializer
{
    #region Private members

    private const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    #endregion



    #region Public methods

    public static byte[] Serialize<T>(T data)
    {
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            WriteValue(writer, data, typeof(T));
            writer.Flush();
            return stream.ToArray();
        }
    }

    public static T Deserialize<T>(byte[] bytes)
    {
        using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
        {
            return (T)ReadValue(reader, typeof(T));
        }
    }

    #endregion



    #region Private methods

    /// <summary>
    /// For example, a class holding an int 5 and a null string is written as true (object present),
    /// 5 in four bytes, then false (string absent).
    /// </summary>
    private static void WriteValue(BinaryWriter writer, object value, Type type)
    {
        if (!type.IsValueType)
        {
            writer.Write(value != null);
            if (value == null)
            {
                return;
            }
        }

        if (type.IsEnum)
        {
            // Enums are stored as their Int32 value and read back through Enum.ToObject.
            writer.Write(Convert.ToInt32(value));
        }
        else if (type == typeof(bool))
        {
            writer.Write((bool)value);
        }
        else if (type == typeof(int))
        {
            writer.Write((int)value);
        }
        else if (type == typeof(float))
        {
            writer.Write((float)value);
        }
        else if (type == typeof(string))
        {
            // BinaryWriter writes the string's length before its bytes, which is what ReadString
            // expects.
            writer.Write((string)value);
        }
        else if (value is IList list)
        {
            // The count comes first, then each element written as the declared type's first
            // generic argument, with its own presence flag when that argument is a reference type.
            writer.Write(list.Count);
            foreach (object element in list)
            {
                WriteValue(writer, element, type.GetGenericArguments()[0]);
            }
        }
        else
        {
            // Any other type is written as its fields, recursively, using the declared field
            // types, so an instance held in a field of a base type is written as that base type
            // only.
            foreach (FieldInfo field in type.GetFields(FIELD_FLAGS))
            {
                WriteValue(writer, field.GetValue(value), field.FieldType);
            }
        }
    }

    private static object ReadValue(BinaryReader reader, Type type)
    {
        // Reads the presence flag that WriteValue puts before every reference type.
        if (!type.IsValueType && !reader.ReadBoolean())
        {
            return null;
        }

        if (type.IsEnum)
        {
            return Enum.ToObject(type, reader.ReadInt32());
        }
        if (type == typeof(bool))
        {
            return reader.ReadBoolean();
        }
        if (type == typeof(int))
        {
            return reader.ReadInt32();
        }
        if (type == typeof(float))
        {
            return reader.ReadSingle();
        }
        if (type == typeof(string))
        {
            return reader.ReadString();
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            // Activator builds the empty list, which then gets the count and the elements in the
            // order they were written.
            IList list = (IList)Activator.CreateInstance(type);
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                list.Add(ReadValue(reader, type.GetGenericArguments()[0]));
            }
            return list;
        }

        // No constructor runs, so field initializers are skipped too: every field, private backing
        // fields included, takes its value from the bytes.
        object obj = RuntimeHelpers.GetUninitializedObject(type);
        foreach (FieldInfo field in type.GetFields(FIELD_FLAGS))
        {
            field.SetValue(obj, ReadValue(reader, field.FieldType));
        }
        return obj;
    }

    #endregion
}
