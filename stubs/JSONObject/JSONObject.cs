// Stand-in for the global JSONObject class (a Unity asset-store JSON library that no registry serves):
// a JSON tree (null, string, number, object, array, bool) with the members src/ calls. Parsing and
// printing are handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public delegate void FieldNotFound(string name);

    public Type type = Type.NULL;
    /// <summary>Children of an array or object (for an object, parallel to keys).</summary>
    public List<JSONObject> list = new List<JSONObject>();
    /// <summary>Field names of an object.</summary>
    public List<string> keys = new List<string>();
    public string str;
    public bool b;
    /// <summary>True when the number is an integer (kept exactly in i).</summary>
    public bool useInt;
    public long i;
    private double mNumber;

    public float n { get { return useInt ? i : (float)mNumber; } }

    public float f { get { return n; } }

    public static JSONObject nullJO { get { return new JSONObject(Type.NULL); } }

    public bool IsNull { get { return type == Type.NULL; } }
    public bool IsNumber { get { return type == Type.NUMBER; } }
    public bool IsString { get { return type == Type.STRING; } }
    public bool IsBool { get { return type == Type.BOOL; } }
    public bool IsArray { get { return type == Type.ARRAY; } }
    public bool IsObject { get { return type == Type.OBJECT; } }

    /// <summary>The children of an array or object; a string's length (ActivitiesDataOperater tells an empty time by it).</summary>
    public int Count { get { return type == Type.STRING ? str.Length : list.Count; } }

    /// <summary>True for an object that exists (so "json && json.HasField(...)" reads as a null check).</summary>
    public static implicit operator bool(JSONObject o) { return !ReferenceEquals(o, null); }

    public JSONObject() { }

    public JSONObject(Type t) { type = t; }

    public JSONObject(bool v) { type = Type.BOOL; b = v; }

    public JSONObject(float v) { SetFloat(v); }

    public JSONObject(Dictionary<string, string> dic)
    {
        type = Type.OBJECT;
        foreach (var kv in dic) AddField(kv.Key, kv.Value);
    }

    public JSONObject(Dictionary<string, JSONObject> dic)
    {
        type = Type.OBJECT;
        foreach (var kv in dic) AddField(kv.Key, kv.Value);
    }

    public JSONObject(JSONObject[] objs)
    {
        type = Type.ARRAY;
        list.AddRange(objs);
    }

    /// <summary>Parses JSON text; text that is empty or not JSON gives a NULL object.
    /// maxDepth, storeExcessLevels and strict are accepted for the callers' sake: any depth is read.</summary>
    public JSONObject(string json, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        Parse(json);
    }

    public static JSONObject Create() { return new JSONObject(); }
    public static JSONObject Create(Type t) { return new JSONObject(t); }

    public static JSONObject Create(string json, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        return new JSONObject(json, maxDepth, storeExcessLevels, strict);
    }

    static JSONObject IntObject(long v)
    {
        var o = new JSONObject();
        o.SetInt(v);
        return o;
    }

    static JSONObject CreateStringObject(string v)
    {
        var o = new JSONObject();
        if (v != null) { o.type = Type.STRING; o.str = v; }
        return o;
    }

    private void SetNumber(double v) { type = Type.NUMBER; mNumber = v; i = (long)v; useInt = false; }

    // A float is kept as the decimal it prints as, so 0.1f prints as 0.1.
    private void SetFloat(float v)
    {
        SetNumber(double.Parse(v.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
    }

    private void SetInt(long v) { type = Type.NUMBER; mNumber = v; i = v; useInt = true; }

    // ---- arrays ----

    public void Add(JSONObject obj)
    {
        if (type != Type.ARRAY) { Clear(); type = Type.ARRAY; }
        // A null argument adds a NULL element in this stub, unlike the library's Add, which
        // ignores a null object. An object here is emptied before it becomes an array.
        list.Add(obj ?? nullJO);
    }

    public void Add(string v) { Add(CreateStringObject(v)); }
    public void Add(int v) { Add(IntObject(v)); }

    // ---- objects ----

    public void AddField(string name, JSONObject obj)
    {
        // In this stub an array is emptied before it becomes an object, unlike the library, which
        // keeps the array's elements under their indexes as keys. A null value is stored as a NULL
        // child, where the library skips it.
        if (type != Type.OBJECT) { Clear(); type = Type.OBJECT; }
        keys.Add(name);
        list.Add(obj ?? nullJO);
    }

    public void AddField(string name, string v) { AddField(name, CreateStringObject(v)); }
    public void AddField(string name, float v) { AddField(name, new JSONObject(v)); }
    public void AddField(string name, int v) { AddField(name, IntObject(v)); }
    public void AddField(string name, bool v) { AddField(name, new JSONObject(v)); }

    public void SetField(string name, JSONObject obj)
    {
        int k = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        if (k < 0) AddField(name, obj);
        else list[k] = obj ?? nullJO;
    }

    public void SetField(string name, int v) { SetField(name, IntObject(v)); }

    public bool HasField(string name)
    {
        return type == Type.OBJECT && keys.Contains(name);
    }

    /// <summary>The field's value, or null when there is no such field.</summary>
    public JSONObject GetField(string name)
    {
        int k = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        return k < 0 ? null : list[k];
    }

    public bool GetField(ref int field, string name, FieldNotFound fail = null)
    {
        var o = GetField(name);
        if (o != null && o.type == Type.NUMBER) { field = (int)o.i; return true; }
        fail?.Invoke(name);
        return false;
    }

    public JSONObject this[int index]
    {
        get { return index >= 0 && index < list.Count ? list[index] : null; }
    }

    public JSONObject this[string name]
    {
        get { return GetField(name); }
    }

    /// <summary>Empties the value and the children; the type stays.</summary>
    public void Clear()
    {
        // In the library, Clear also sets the type back to NULL, which this stub leaves out.
        list.Clear();
        keys.Clear();
        str = null;
        b = false;
        useInt = false;
        i = 0;
        mNumber = 0;
    }

    public JSONObject Copy()
    {
        var c = (JSONObject)MemberwiseClone();
        c.keys = new List<string>(keys);
        c.list = new List<JSONObject>(list.Count);
        foreach (var o in list) c.list.Add(o == null ? null : o.Copy());
        return c;
    }

    // ---- text ----

    private void Parse(string json)
    {
        if (string.IsNullOrEmpty(json)) return;
        try
        {
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                if (reader.Read()) Read(reader, this);
            }
        }
        catch (JsonException)
        {
            Clear();
            type = Type.NULL;
        }
    }

    // Text cut short (an object or array never closed) is not JSON either.
    private static JsonToken Next(JsonReader r)
    {
        if (!r.Read()) throw new JsonReaderException("Unexpected end of JSON text.");
        return r.TokenType;
    }

    private static void Read(JsonReader r, JSONObject o)
    {
        switch (r.TokenType)
        {
            case JsonToken.StartObject:
                o.type = Type.OBJECT;
                while (Next(r) != JsonToken.EndObject)
                {
                    string name = (string)r.Value;
                    Next(r);
                    var child = new JSONObject();
                    Read(r, child);
                    o.keys.Add(name);
                    o.list.Add(child);
                }
                break;
            case JsonToken.StartArray:
                o.type = Type.ARRAY;
                while (Next(r) != JsonToken.EndArray)
                {
                    var child = new JSONObject();
                    Read(r, child);
                    o.list.Add(child);
                }
                break;
            case JsonToken.Integer:
                if (r.Value is long l) o.SetInt(l);
                else o.SetNumber(Convert.ToDouble(r.Value, CultureInfo.InvariantCulture));
                break;
            case JsonToken.Float:
                o.SetNumber(Convert.ToDouble(r.Value, CultureInfo.InvariantCulture));
                break;
            case JsonToken.String:
                o.type = Type.STRING;
                o.str = (string)r.Value;
                break;
            case JsonToken.Boolean:
                o.type = Type.BOOL;
                o.b = (bool)r.Value;
                break;
            case JsonToken.Comment:
                if (r.Read()) Read(r, o);
                break;
            default:
                o.type = Type.NULL;
                break;
        }
    }

    string Print()
    {
        var sw = new StringWriter(CultureInfo.InvariantCulture);
        using (var w = new JsonTextWriter(sw)) Write(w, this);
        return sw.ToString();
    }

    private static void Write(JsonWriter w, JSONObject o)
    {
        if (o == null) { w.WriteNull(); return; }
        switch (o.type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int k = 0; k < o.list.Count; k++)
                {
                    w.WritePropertyName(o.keys[k]);
                    Write(w, o.list[k]);
                }
                w.WriteEndObject();
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                foreach (var c in o.list) Write(w, c);
                w.WriteEndArray();
                break;
            case Type.NUMBER:
                if (o.useInt) w.WriteValue(o.i);
                else if (double.IsNaN(o.mNumber) || double.IsInfinity(o.mNumber)) w.WriteValue(o.mNumber);
                else w.WriteRawValue(o.mNumber.ToString("R", CultureInfo.InvariantCulture)); // 5 prints as 5, not 5.0
                break;
            case Type.STRING: w.WriteValue(o.str); break;
            case Type.BOOL: w.WriteValue(o.b); break;
            default: w.WriteNull(); break;
        }
    }

    /// <summary>The JSON text, compact.</summary>
    public override string ToString() { return Print(); }
}
