/*
 * Reads values from string-keyed dictionaries and converts them to a requested type T. Every
 * lookup ends in ConvertToType, which turns a string into a long first and then narrows it to the
 * requested numeric type with System.Convert before the final cast. Lookups in object dictionaries
 * throw CustomException when the key is missing, while the string-dictionary lookup uses an empty
 * string instead.
 */
using System.Collections.Generic;

public static class DataGetter
{
    public static void DataSet<T>(ref T member, Dictionary<string, object> data, string key)
    {
        // The member is left unchanged when the key is absent, and this check avoids the throw in
        // GetDictDataToObj.
        if(data.ContainsKey(key))
        {
            member = GetDictData<T>(data, key);
        }
    }

    public static T GetDictData<T>(Dictionary<string, object> dict, string key, bool isZeroCast = false)
    {
        object obj = GetDictDataToObj(dict, key);
        return ConvertToType<T>(obj, isZeroCast);
    }

    static object GetDictDataToObj(Dictionary<string, object> dict, string key)
    {
        if (dict.ContainsKey(key))
            return dict[key];
        else
            throw new CustomException("does not contains key : "+key);
    }

    public static T ConvertToType<T>(object obj, bool isZeroCast)
    {
        // With isZeroCast, a null value gives default(T), for example 0 for int.
        if (obj == null && isZeroCast == true)
            return default(T);

        System.Type fullTypeName = typeof(T);
        if (typeof(string) == fullTypeName)
        {
            return (T)(object)obj.ToString();
        }

        // A non-empty string is parsed as long first, so "42" asked for as int becomes 42L and
        // then 42 through ToInt32. An empty string gives default(T).
        if (obj is string)
        {
            if(string.IsNullOrEmpty((string)obj) == true)
                return default(T);
            else
                obj = long.Parse((string)obj);
        }

        // Only the types listed here are converted. For any other T the value is cast as it is, so
        // a boxed value must already be exactly that type.
        if (typeof(int) == fullTypeName)
            obj = System.Convert.ToInt32(obj);
        else if (typeof(uint) == fullTypeName)
            obj = System.Convert.ToUInt32(obj);
        else if (typeof(short) == fullTypeName)
            obj = System.Convert.ToInt16(obj);
        else if (typeof(ushort) == fullTypeName)
            obj = System.Convert.ToUInt16(obj);
        else if (typeof(long) == fullTypeName)
            obj = System.Convert.ToInt64(obj);
        else if (typeof(ulong) == fullTypeName)
            obj = System.Convert.ToUInt64(obj);
        else if (typeof(float) == fullTypeName)
            obj = System.Convert.ToSingle(obj);
        else if (typeof(double) == fullTypeName)
            obj = System.Convert.ToDouble(obj);
        else if (typeof(byte) == fullTypeName)
            obj = System.Convert.ToByte(obj);
        else if (typeof(sbyte) == fullTypeName)
            obj = System.Convert.ToSByte(obj);
        

        return (T)obj;
    }

    public static T GetStringDictData<T>(Dictionary<string, string> dict, string key)
    {
        // A missing key becomes an empty string here, so the call returns default(T) for a numeric
        // T and "" for string.
        return ConvertToType<T>(GetStringDictDataToObj(dict, key), true);
    }

    static string GetStringDictDataToObj(Dictionary<string, string> dict, string key)
    {
        return dict.ContainsKey(key) ? dict[key] : string.Empty;
    }

    public static int GetDictDataIntZ(Dictionary<string, object> dict, string key)
    {
        // A null value gives 0 here, but a missing key still throws.
        return ConvertToType<int>(GetDictDataToObj(dict, key), true);
    }
}
