/*
 * Holds one config table as a JSON object whose keys are row ids and answers typed lookups by row
 * id and field. Each lookup reads the row into mJSONTemp, takes the field or a default, and clears
 * mJSONTemp again. A missing row or field gives 0, false, an empty string or null instead of
 * throwing, and most lookups return that default when no table is loaded. SetSource stores a copy
 * of the given JSON, and Revert or Dispose clear it.
 */
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalnera.Game
{
    public class ModelConfigBase : ModelBase
    {
        public string tabelName;

        // 临时 JSON 数据
        JSONObject mJSONTemp;

        /// <summary>
        /// Sets the id first, then stores a copy of source; this override does not read "id" the
        /// way the base SetSource does.
        /// </summary>
        public void Reinit(int id, ref JSONObject source)
        {
            mID = id;
            SetSource(ref source);
        }

        /// <summary>
        /// Resets the id to -1 through the base, then clears and drops the table data and the table
        /// name.
        /// </summary>
        public override void Revert()
        {
            base.Revert();
            if (Source != null)
            {
                Source.Clear();
            }
            Source = null;
            mJSONTemp = null;
            tabelName = string.Empty;
        }

        public override void SetSource(ref JSONObject source)
        {
            if (source == null)
            {
                DebugUtils.LogInColor("error: ", tabelName, " is null.");
                Source = null;
                return;
            }
            // A null source is logged and leaves the table empty.
            Source = source.Copy();
        }

        public override void Dispose()
        {
            base.Dispose();
            Revert();
        }

        /// <summary>
        /// Splits a string field on spliter and appends the parts; for example, "1;2;3" adds "1",
        /// "2" and "3". A missing field gives an empty string, which adds one empty entry.
        /// </summary>
        public void GetValue(ref List<string> list, string id, string field, char spliter = ';')
        {
            if (list == null)
            {
                list = new List<string>();
            }
            string cn = string.Empty;
            GetValue(ref cn, id, field);
            string[] temp = cn.Split(spliter);
            for (int i = temp.Length, j = 0; j < i; j++)
            {
                list.Add(temp[j]);
            }

        }
        /// <summary>
        /// Reads a JSON array field and appends each element's string value; the bool parameter
        /// only selects this overload.
        /// </summary>
        public void GetValue(ref List<string> list, string id, string field, bool _bool)
        {
            if (list == null)
            {
                list = new List<string>();
            }
            JSONObject json = null;
            GetValue(ref json, id, field);
            List<JSONObject> temp = json.list;
            for (int i = temp.Count, j = 0; j < i; j++)
            {
                list.Add(temp[j].str);
            }
        }

        /// <summary>
        /// Returns true and sets list to the row's "lis" array when present; otherwise list is left
        /// as passed and false is returned. Unlike the other lookups, this one does not check
        /// Source for null.
        /// </summary>
        public bool GetValue(ref List<JSONObject> list, string id)
        {
            bool result = false;
            mJSONTemp = Source[id];
            if (mJSONTemp != null && mJSONTemp.HasField("lis"))
            {
                if (list == null)
                {
                    list = new List<JSONObject>();
                }
                list = mJSONTemp["lis"].list;
                result = true;
            }
            mJSONTemp = null;
            return result;
        }

        public int GetValue(ref int result, string id, string field)
        {
            float temp = 0f;
            // Truncates the float value toward zero; for example, 3.9 gives 3.
            result = (int)GetValue(ref temp, id, field); ;

            return result;
        }

        public float GetValue(ref float result, string id, string field)
        {
            if (Source == null)
            {
                return 0f;
            }

            mJSONTemp = Source[id];
            result = mJSONTemp != null && mJSONTemp.HasField(field) ? mJSONTemp[field].n : 0f;
            mJSONTemp = null;
            return result;
        }

        public string GetValue(ref string result, string id, string field)
        {
            if (Source == null)
            {
                return string.Empty;
            }
            mJSONTemp = Source[id];
            result = mJSONTemp != null && mJSONTemp.HasField(field) ? mJSONTemp[field].str : string.Empty;
            mJSONTemp = null;
            return result;
        }

        public bool GetValue(ref bool result, string id, string field)
        {
            if (Source == null)
            {
                return false;
            }
            mJSONTemp = Source[id];
            result = mJSONTemp != null && mJSONTemp.HasField(field) ? mJSONTemp[field].b : false;
            mJSONTemp = null;
            return result;
        }

        /// <summary>
        /// Both JSONObject overloads return copies, so callers can change the result without
        /// touching the table.
        /// </summary>
        public JSONObject GetValue(ref JSONObject result, string id)
        {
            if (Source == null)
            {
                return null;
            }
            mJSONTemp = Source[id];
            result = mJSONTemp != null ? mJSONTemp.Copy() : null;
            mJSONTemp = null;
            return result;
        }

        public JSONObject GetValue(ref JSONObject result, string id, string field)
        {
            if (Source == null)
            {
                return null;
            }
            mJSONTemp = Source[id];
            result = mJSONTemp != null && mJSONTemp.HasField(field) ? mJSONTemp[field].Copy() : null;
            mJSONTemp = null;
            return result;
        }

        public bool HasData(string id)
        {
            return Source[id] != null;
        }
        
        public JSONObject Source { get; private set; }
    }
}
