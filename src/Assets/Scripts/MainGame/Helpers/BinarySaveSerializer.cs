using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

// SaveGameHelper's Binary format (BinaryFormatter is gone): every instance field, public or private (auto-property backing fields
// included), of [Serializable] classes and structs, primitives, strings, enums, arrays, List<T> and null. Fields are written with
// their name, so a field added or removed later keeps its default or is skipped. Objects are rebuilt through their parameterless
// constructor when there is one, without any constructor otherwise.
public static class BinarySaveSerializer
{
    #region Private members

    private const string MAGIC = "SaveGameBinary1";
    private const int MAX_DEPTH = 32;
    private const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    #endregion



    #region Public methods

    public static byte[] Serialize<T>(T data)
    {
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            writer.Write(MAGIC);
            writer.Write(typeof(T).FullName);
            WriteValue(writer, data, typeof(T), 0);
            writer.Flush();
            return stream.ToArray();
        }
    }

    // Throws on data that is not a T saved by Serialize
    public static T Deserialize<T>(byte[] bytes)
    {
        using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
        {
            if (reader.ReadString() != MAGIC || reader.ReadString() != typeof(T).FullName)
            {
                throw new InvalidDataException("not a saved " + typeof(T).Name);
            }
            return (T)ReadValue(reader, typeof(T), 0);
        }
    }

    #endregion



    #region Writing

    private static void WriteValue(BinaryWriter writer, object value, Type type, int depth)
    {
        if (depth > MAX_DEPTH)
        {
            throw new NotSupportedException("too deep (cycle?) at " + type.Name);
        }

        Type nullableType = Nullable.GetUnderlyingType(type);
        if (!type.IsValueType || nullableType != null)
        {
            writer.Write(value != null);
            if (value == null)
            {
                return;
            }
            type = nullableType ?? type;
        }

        if (type.IsEnum)
        {
            writer.Write(Convert.ToInt64(value));
            return;
        }

        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Boolean: writer.Write((bool)value); return;
            case TypeCode.Char: writer.Write((ushort)(char)value); return;
            case TypeCode.SByte: writer.Write((sbyte)value); return;
            case TypeCode.Byte: writer.Write((byte)value); return;
            case TypeCode.Int16: writer.Write((short)value); return;
            case TypeCode.UInt16: writer.Write((ushort)value); return;
            case TypeCode.Int32: writer.Write((int)value); return;
            case TypeCode.UInt32: writer.Write((uint)value); return;
            case TypeCode.Int64: writer.Write((long)value); return;
            case TypeCode.UInt64: writer.Write((ulong)value); return;
            case TypeCode.Single: writer.Write((float)value); return;
            case TypeCode.Double: writer.Write((double)value); return;
            case TypeCode.Decimal: writer.Write((decimal)value); return;
            case TypeCode.DateTime: writer.Write(((DateTime)value).ToBinary()); return;
            case TypeCode.String: writer.Write((string)value); return;
        }

        Type elementType = GetElementType(type);
        if (elementType != null)
        {
            IList list = (IList)value;
            writer.Write(list.Count);
            foreach (object element in list)
            {
                WriteValue(writer, element, elementType, depth + 1);
            }
            return;
        }

        if (value.GetType() != type)
        {
            throw new NotSupportedException(value.GetType().Name + " saved as a " + type.Name);
        }

        List<FieldInfo> fields = GetFields(type);
        writer.Write(fields.Count);
        foreach (FieldInfo field in fields)
        {
            using (MemoryStream fieldStream = new MemoryStream())
            using (BinaryWriter fieldWriter = new BinaryWriter(fieldStream))
            {
                WriteValue(fieldWriter, field.GetValue(value), field.FieldType, depth + 1);
                fieldWriter.Flush();
                writer.Write(GetFieldKey(type, field));
                writer.Write((int)fieldStream.Length);
                writer.Write(fieldStream.ToArray());
            }
        }
    }

    #endregion



    #region Reading

    private static object ReadValue(BinaryReader reader, Type type, int depth)
    {
        if (depth > MAX_DEPTH)
        {
            throw new InvalidDataException("too deep at " + type.Name);
        }

        Type nullableType = Nullable.GetUnderlyingType(type);
        if (!type.IsValueType || nullableType != null)
        {
            if (!reader.ReadBoolean())
            {
                return null;
            }
            type = nullableType ?? type;
        }

        if (type.IsEnum)
        {
            return Enum.ToObject(type, reader.ReadInt64());
        }

        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Boolean: return reader.ReadBoolean();
            case TypeCode.Char: return (char)reader.ReadUInt16();
            case TypeCode.SByte: return reader.ReadSByte();
            case TypeCode.Byte: return reader.ReadByte();
            case TypeCode.Int16: return reader.ReadInt16();
            case TypeCode.UInt16: return reader.ReadUInt16();
            case TypeCode.Int32: return reader.ReadInt32();
            case TypeCode.UInt32: return reader.ReadUInt32();
            case TypeCode.Int64: return reader.ReadInt64();
            case TypeCode.UInt64: return reader.ReadUInt64();
            case TypeCode.Single: return reader.ReadSingle();
            case TypeCode.Double: return reader.ReadDouble();
            case TypeCode.Decimal: return reader.ReadDecimal();
            case TypeCode.DateTime: return DateTime.FromBinary(reader.ReadInt64());
            case TypeCode.String: return reader.ReadString();
        }

        Type elementType = GetElementType(type);
        if (elementType != null)
        {
            int count = reader.ReadInt32();
            IList list = type.IsArray ? Array.CreateInstance(elementType, count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < count; i++)
            {
                object element = ReadValue(reader, elementType, depth + 1);
                if (type.IsArray)
                {
                    list[i] = element;
                }
                else
                {
                    list.Add(element);
                }
            }
            return list;
        }

        object obj = CreateInstance(type);
        Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>();
        foreach (FieldInfo field in GetFields(type))
        {
            fields[GetFieldKey(type, field)] = field;
        }

        int nbFields = reader.ReadInt32();
        for (int i = 0; i < nbFields; i++)
        {
            string key = reader.ReadString();
            byte[] fieldBytes = reader.ReadBytes(reader.ReadInt32());
            FieldInfo field;
            if (fields.TryGetValue(key, out field))
            {
                using (BinaryReader fieldReader = new BinaryReader(new MemoryStream(fieldBytes)))
                {
                    field.SetValue(obj, ReadValue(fieldReader, field.FieldType, depth + 1));
                }
            }
        }
        return obj;
    }

    private static object CreateInstance(Type type)
    {
        if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
        {
            return Activator.CreateInstance(type, true);
        }
        return RuntimeHelpers.GetUninitializedObject(type);
    }

    #endregion



    #region Types

    // Element type of an array or a List<T>, null for anything else
    private static Type GetElementType(Type type)
    {
        if (type.IsArray)
        {
            if (type.GetArrayRank() != 1)
            {
                throw new NotSupportedException("multidimensional array " + type.Name);
            }
            return type.GetElementType();
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return type.GetGenericArguments()[0];
        }
        return null;
    }

    // Instance fields of the type and its bases, but [NonSerialized] ones; only [Serializable] classes (structs always)
    private static List<FieldInfo> GetFields(Type type)
    {
        if (!type.IsValueType && !type.IsDefined(typeof(SerializableAttribute), false))
        {
            throw new NotSupportedException(type.Name + " is not [Serializable]");
        }

        List<FieldInfo> fields = new List<FieldInfo>();
        for (Type declaringType = type; declaringType != null && declaringType != typeof(object); declaringType = declaringType.BaseType)
        {
            foreach (FieldInfo field in declaringType.GetFields(FIELD_FLAGS))
            {
                if (!field.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    fields.Add(field);
                }
            }
        }
        return fields;
    }

    // Fields of a base class are named after it, so that same-named private fields don't collide
    private static string GetFieldKey(Type type, FieldInfo field)
    {
        return field.DeclaringType == type ? field.Name : field.DeclaringType.Name + "." + field.Name;
    }

    #endregion
}
