/*
 * Wraps a JSONObject so it can be kept in an object pool. Each constructor forwards its argument
 * to the matching JSONObject constructor. Revert clears the held object in place, Dispose clears
 * it and drops it, and Reinit builds a fresh empty one only when Dispose has dropped it. JSONData
 * returns whatever instance is currently held.
 */
using Jalnera.Framework.Interfaces;
using System;

/// <summary>
/// JSON类使用对象池数据结构，用于复用该对象
/// </summary>
public class JSONObjectReuse:IPoolItem
{
    
    private JSONObject mJSON;

    public JSONObjectReuse()
    {
        mJSON = new JSONObject();
    }

    public JSONObjectReuse(JSONObject.Type t)
    {
        mJSON = new JSONObject(t);
    }

    public JSONObjectReuse(bool b)
    {
        mJSON = new JSONObject(b);
    }

    public JSONObjectReuse(float f)
    {
        mJSON = new JSONObject(f);
    }

    public JSONObjectReuse(System.Collections.Generic.Dictionary<string,string> dic)
    {
        mJSON = new JSONObject(dic);
    }

    public JSONObjectReuse(System.Collections.Generic.Dictionary<string,JSONObject> dic)
    {
        mJSON = new JSONObject(dic);
    }

    public JSONObjectReuse(JSONObject[] objs)
    {
        mJSON = new JSONObject(objs);
    }

    public void Reinit()
    {
        if (mJSON == null)
        {
            mJSON = new JSONObject();
        }
    }

    public void Revert()
    {
        if (mJSON != null)
        {
            mJSON.Clear();
        }
    }

    public void Dispose()
    {
        Revert();
        // From here on JSONData returns null until Reinit is called.
        mJSON = null;
    }

    public JSONObject JSONData
    {
        get
        {
            return mJSON;
        }
    }
}
