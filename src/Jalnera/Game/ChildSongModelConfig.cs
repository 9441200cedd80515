/*
 * Reads a JSON array field for an id through the base GetValue and appends each element's float
 * value to the given list. The list is created when null, and existing entries are kept.
 */
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game{
    public class ChildSongModelConfig: ModelConfigBase{
        public void GetValue(ref List<float> list, string id, string field, bool _bool){
            if(list == null){
                list = new List<float>();
            }
            JSONObject fi = null;
            this.GetValue(ref fi, id, field);
            List<JSONObject> li = fi.list;
            var l = li.Count;
            for (var i = 0; i < l; i++){
                list.Add(li[i].f);
            }
        }
    }
}
