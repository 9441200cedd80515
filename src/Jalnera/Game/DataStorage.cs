/*
 * Holds serializable local data for the device and the player, plus a cache of resource versions.
 * ResVersionCachesInfo keeps four collections: key to version, resource name to key, key to app
 * version, and the private resource keys managed by app version. CommitCacheValue flattens them
 * into a ResVersionCachesValue, and Sync loads such a value back. UpdateResVersionCache applies
 * one resource notice, either dropping a key from every collection or recording a changed version.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    //-------------------------------------------
    //Json
    //-------------------------------------------
    #region Json
    [System.Serializable]
    public class DeviceLocalDataInfo
    {
        public bool is_login; //Full-Game [Login - Main - Lesson(Logic)]
        public bool is_children_song_welcome_played;
        public bool has_allowed_microphone;
        public bool has_allowed_camera;
        public bool has_open_evaluating_window;
        public bool has_agree_privacy;
    }

    [System.Serializable]
    public class PlayerLocalDataInfo
    {
        public float sound_vol = 0.5f;
        public float music_vol = 0.5f;
        public int evaluation_level = -1; //评测等级
        public int lesson_level_selected = 1;

        //迭代记录新增
        //保存第一课程逻辑相关数据，避免从进入app开始一直获取不到第一课程数
        public string account_id;                   //账号ID
        public string client_account_id;            //账号本地id
        public string user_id;                      //账号的userId
        public string child_id;                     //alluser->wawa_list为该账号绑定的娃娃的ID
        public string client_child_id;              //客户端默认娃娃id
        public string nickname;                     //娃娃的昵称  信息表的string类型需要转换
        public string head;                         //display_photoid 展示的照片ID，0则为默认头像
        //新加字段
        public string gender;                       //性别
        public string birthday;                     //生日
        public string user_age;                     //年龄
        public string phone_number;                 //手机号
        public string access_token;                 //登录授权
        public string refresh_token;                //登录授权刷新token直接获取新的登录授权
        public string password;                     //对应account里面的password和手机验证码

        public bool is_evaluating;
        public bool is_evaluatiing_result_showed;
        public bool is_evaluating_prompted;

        public int lesson_id_learnd;
        public int level_prev_learnd = 1;
        public int days_prev_learnd;
        public bool is_today_learnd;

        public string login_channel;                    //账号的登大陸或者海外デフォルトはLoginTypeChina

        /// <summary>
        /// Order matters: days_prev_learnd takes the previous lesson_id_learnd before that field is
        /// overwritten below.
        /// </summary>
        public void SetLearndInfo(LearndOverviewInfo info)
        {
            MissionData mission = info.GetMissionDataFromInfo();
            this.days_prev_learnd = this.lesson_id_learnd;
            // Only is_finish equal to 1 counts as learned today.
            this.is_today_learnd = (1 == info.is_finish);
            this.level_prev_learnd = mission.level;
            //这里保存的是我们本地可点击的课程ID
            this.lesson_id_learnd = mission.GetMainLessonIDInt();
        }

        public void CheckInfoPatch()
        {
        }
    }
    #endregion 

    /// <summary>
    /// Json
    /// </summary>
    [System.Serializable]
    public class ResVersionCachesInfo
    {   
        public ResVersionCachesValue CommitCacheValue()
        {
            // keys and values are scratch lists shared by both helpers, and each helper reassigns
            // them.
            var info = new ResVersionCachesValue();
            info.Init(PrivsResKeys);
            List<string> keys = null; List<string> values = null;
            SetVersions(ref keys, ref values, ref info);
            SetResNames(ref keys, ref values, ref info);

            return info;
        }

        void SetVersions(ref List<string> keys, ref List<string> values, ref ResVersionCachesValue result)
        {
            // Keys and Values are read by position, so entry i of each list describes the same
            // cache entry.
            keys = VersionCacheMap.Keys;
            values = VersionCacheMap.Values;

            VersionCache info;
            string k; string v;
            var left = keys.Count;
            for (int i = 0; i < left; ++i)
            {
                k = keys[i];

                // An entry gets an empty appVer when no app version is recorded for its key.
                v = AppVersionMapper.IsContainsKey(k) ? AppVersionMapper[k] : string.Empty;
                if (!string.IsNullOrEmpty(v))
                {
                    AppVersionMapper[k] = v;
                }
                info = new VersionCache
                {
                    k = keys[i],
                    ver = values[i],
                    appVer = v
                };
                result.versions.Add(info);
            }
        }

        void SetResNames(ref List<string> keys, ref List<string> values, ref ResVersionCachesValue result)
        {
            keys = VersionResNameCacheMap.Keys;
            values = VersionResNameCacheMap.Values;

            VersionResName pair;
            var left = keys.Count;
            for (int i = 0; i < left; ++i)
            {
                pair = new VersionResName
                {
                    k = keys[i],
                    v = values[i],
                };
                result.resNames.Add(pair);
            }
        }

        public void Sync(ref ResVersionCachesValue content)
        {
            // Private keys are replaced with a copy. Map entries are overlaid, so keys absent from
            // content keep their current values.
            PrivsResKeys = new List<string>(content.privResKeys);
            string k;
            VersionCache pair;
            var vCaches = content.versions;
            var left = vCaches.Count;
            for (int i = 0; i < left; ++i)
            {
                pair = vCaches[i];
                k = pair.k;
                VersionCacheMap[k] = pair.ver;
                AppVersionMapper[k] = pair.appVer;
            }

            VersionResName pair2;
            var versResNamesList = content.resNames;
            left = versResNamesList.Count;
            for (int i = 0; i < left; ++i)
            {
                pair2 = versResNamesList[i];
                VersionResNameCacheMap[pair2.k] = pair2.v;
            }
            // content is cleaned only after its data has been copied in.
            content.Clean();
        }

        public void ResetCachedPrivRes()
        {
            PrivsResKeys.Clear();
            VersionCacheMap.Clear(false);
            VersionResNameCacheMap.Clear(false);
            AppVersionMapper.Clear(false);
        }

        public void UpdateResVersionCache(ref ResourceInfoNotice notice)
        {
            var resName = notice.resName;
            var key = notice.versionCacheKey;
            var newv = notice.versionWillCache;
            // A key with no cached version compares as "0", the default of GetResVersionFromLocal.
            var oldv = GetResVersionFromLocal(key, out _);
            if (notice.IsResetResInfoCache)
            {
                // A reset removes the key from the version, app-version and private collections,
                // and resName from the name map.
                VersionCacheMap.Remove(key);
                VersionResNameCacheMap.Remove(resName);
                AppVersionMapper.Remove(key);
                RemovePrivRes(ref key);
            }
            else
            {
                // Only a changed version is recorded. Cached "2" with new "3" stores "3", maps
                // resName to the key and marks it private. An equal version changes nothing,
                // including the app version.
                if (oldv != newv)
                {
                    VersionCacheMap[key] = newv;
                    VersionResNameCacheMap[resName] = key;
                    AddResToPriv(ref key);
                    if (!string.IsNullOrEmpty(notice.appVersion))
                    {
                        // The stored app version stays unless the notice brings a non-empty one.
                        AppVersionMapper[key] = notice.appVersion;
                    }
                }
            }
        }
        /// PrivRes -- 私有资源  记录哪些资源被app管理
        public bool HasPrivRes(string resKey)
        {
            // Linear search over the private keys.
            bool r = PrivsResKeys.IndexOf(resKey) >= 0;
            return r;
        }
        /// 1 无需返回, 0 已移除
        public int RemovePrivRes(ref string resKey)
        {
            int statu = 1;
            if (null != PrivsResKeys)
            {
                var index = PrivsResKeys.IndexOf(resKey);
                if (0 <= index)
                {
                    statu = 0;

                    PrivsResKeys.Remove(resKey);
                }
            }
            return statu;
        }

        public void AddResToPriv(ref string resKey)
        {
            if (null != PrivsResKeys)
            {
                // Each key is added at most once.
                if (!PrivsResKeys.Contains(resKey))
                {
                    PrivsResKeys.Add(resKey);
                }
            }
        }

        /// <summary>
        /// Status is 1, with an empty string, when no app version is recorded for the key.
        /// </summary>
        public string GetAppVersionForRes(string versionCacheKey, out int statu)
        {
            statu = 0;
            string v;
            if (AppVersionMapper.IsContainsKey(versionCacheKey))
            {
                v = AppVersionMapper[versionCacheKey];
            }
            else
            {
                statu = 1;//need change
                v = string.Empty;
            }
            return v;
        }

        /// <summary>
        /// Status is 0 when the key is cached; otherwise status is 1 and defaultVersion is
        /// returned.
        /// </summary>
        public string GetResVersionFromLocal(string dirKey, out int statu, string defaultVersion = "0")
        {
            statu = 0;
            string rv = defaultVersion; ;
            if (VersionCacheMap.IsContainsKey(dirKey))
            {
                rv = VersionCacheMap[dirKey];
            }
            else
            {
                statu = 1;
            }
            return rv;
        }

        /// TOOL -- 私有资源
        #region Cached Resource

        List<string> PrivsResKeys                                   //需要通过检查app版本来管理的业务逻辑资源
        {
            get; set;
        } = new List<string>();

        KeyValueList<string, string> AppVersionMapper              //资源key-对应业务app版本
        {
            get;
        } = new KeyValueList<string, string>();

        public KeyValueList<string, string> VersionCacheMap         //全业务的资源key-version
        {
            get;
        } = new KeyValueList<string, string>();

        public KeyValueList<string, string> VersionResNameCacheMap  //资源名称-对应key
        {
            get;
        } = new KeyValueList<string, string>();
        #endregion
    }
}
