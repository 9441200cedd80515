/*
 * Loads the settings of one shot from the children's song shot JSON in an asset bundle and caches
 * them in fields for AdmireModeCustomShotAnimation. Init takes a pooled ChildSongModelConfig and
 * reinitialises it with the shot id and the JSON. GetMessage then reads each key for that id,
 * turns ';'-separated strings into vectors and colours, and loads the mask, background Spine and
 * background sprite assets. The background assets come from the bundle of the current song, taken
 * from the EnMissions proxy. Recycling hands the pooled model back, while the cached values and
 * read-only properties stay usable afterwards.
 */
using System;
using Jalnera.Framework.ObjectPool;
using UnityEngine;
using Jalnera.Framework.Managers;
using Jalnera.Game;
public class AdmireModeCustomShotConfig : MonoBehaviour
{
    #region 字段
    /// <summary>
    /// Fetched in Init on first use and reused on later calls.
    /// </summary>
    AssetBundlesManager assetBundlesManager;
    // 镜头缩放(移动动画设置)
    private Vector3 m_ShotScale;
    // 镜头等待时间
    private float m_WaitTime;
    // 镜头变换时间
    private float m_AnimationTime;
    // 镜头起始坐标
    private Vector3 m_StartPos;
    // 镜头结束变换坐标
    private Vector3 m_EndPos;
    // 是否打开遮罩
    private bool isOpenMask;
    // 遮罩材质
    private Sprite m_MaskSprite;
    // 人物spine
    private GameObject m_Skeleton;
    // 人物缩放
    private Vector3 m_RoleScale;
    // 人物坐标
    private Vector3 m_RolePosition;
    private Vector3 m_RoleRotation = Vector3.zero; //人物旋转值
    /// <summary>
    /// Starts as true before has_role_spine is read.
    /// </summary>
    private bool hasRoleSpine = true;//是否有人物spine
    // 角色或spine种类（镜头跳动或者插入参数确定）
    private int m_AnimationType;
    // 背景纯色材质颜值
    private Color m_BgColor;
    // 是否开启镜头
    private bool isActive;
    // 背景特效
    private GameObject m_BgSpine;
    // 背景贴图
    private Sprite m_BgSprite;
    //角色创建层级判断(用于部分镜头，遮罩之上和下界面之间)
    private bool roleIsMiddle;

    private ChildSongModelConfig modelConfig;

    private ProxyEnMissions mProxyEnMissions;
    /// <summary>
    /// Looked up from DataManager on first use and cached; GetMessage reads CurSongId through it to
    /// pick the song bundle.
    /// </summary>
    public ProxyEnMissions ProxyEnMissions
    {
        get
        {
            if (mProxyEnMissions == null)
            {
                mProxyEnMissions = DataManager.Instance.GetDataProxy<ProxyEnMissions>(ProxyType.EnMissions);
            }
            return mProxyEnMissions;
        }
    }
    #endregion

    #region 方法
    // 初始化
    public void Init(string index)
    {
        if(assetBundlesManager == null)
        {
            assetBundlesManager = AssetBundlesManager.Instance;
        }
        // The whole shot table is loaded on every Init; the index selects the entry when values
        // are read.
        JSONObject json = assetBundlesManager.GetConfig("en_child_song_config/en_child_song_config.ab", "child_song_shot_config.json");
        modelConfig = Pooling<ChildSongModelConfig>.From(null);
        // int.Parse throws on an index that is not a whole number, so shot ids must be numeric
        // strings such as "12".
        modelConfig.Reinit(int.Parse(index), ref json);
        GetMessage(index);
    }



    /// <summary>
    /// 获取信息
    /// </summary>
    /// <param name="index">配置ID</param>
    private void GetMessage(string index)
    {
        string shotScale = string.Empty;
        string startPos = string.Empty;
        string endPos = string.Empty;
        string mask = string.Empty;
        string roleScale = string.Empty;
        string rolePosition = string.Empty;
        string roleRotation = string.Empty;
        string bgColor = string.Empty;//背景颜色
        string assetBGSpine = string.Empty;//背景spine
        string bgSpriteName = string.Empty;//背景贴图

        // Each key is read for this id into a local string or straight into a field. A string
        // value only replaces its field when ChangeVector3 finds exactly three parts.
        modelConfig.GetValue(ref shotScale, index, "shot_scale");
        ChangeVector3(ref m_ShotScale, shotScale);//镜头比例
        modelConfig.GetValue(ref m_AnimationTime, index, "animation_time");
        modelConfig.GetValue(ref startPos, index, "start_pos_str");//起始位置
        ChangeVector3(ref m_StartPos, startPos);
        modelConfig.GetValue(ref endPos, index, "end_pos_str");
        ChangeVector3(ref m_EndPos, endPos);//结束位置
        modelConfig.GetValue(ref isOpenMask, index, "is_open_mask");//遮罩是否开启
        modelConfig.GetValue(ref mask, index, "mask_sprit_str");//蒙版参数组合字符串
        // Mask sprites come from the shared children's song UI bundle. An empty name leaves any
        // mask sprite from an earlier Init in place.
        if (!string.IsNullOrEmpty(mask))
            m_MaskSprite = assetBundlesManager.GetAsset<Sprite>("en_game_ui/ui_children_song.ab", mask);//图片
        modelConfig.GetValue(ref roleScale, index, "role_scale_str");
        ChangeVector3(ref m_RoleScale, roleScale);//人物大小缩放
        modelConfig.GetValue(ref rolePosition, index, "role_position_str");
        ChangeVector3(ref m_RolePosition, rolePosition);//人物坐标
        modelConfig.GetValue( ref roleRotation, index, "role_rotation_str");
        if (roleRotation != null)
        {
            ChangeVector3(ref m_RoleRotation, roleRotation);//人物旋转值
        }
        modelConfig.GetValue(ref m_AnimationType, index, "animation_type");//镜头动效类型
        modelConfig.GetValue(ref bgColor, index, "bg_color");//背景颜色
        // bg_color is written in 0–255 channels, and the Color overload of ChangeVector3 divides
        // each by 255.
        ChangeVector3(ref m_BgColor, bgColor);
        modelConfig.GetValue(ref assetBGSpine, index, "bg_spine_name");//spine名字
        // The bundle name is built from CurSongId, so the background Spine and sprite come from
        // whichever song is current when Init runs.
        string abName = "en_children_songs/song_".Append(ProxyEnMissions.CurSongId.ToString(), ".ab");
        if (!string.IsNullOrEmpty(assetBGSpine))
        {
            m_BgSpine = assetBundlesManager.GetAsset<GameObject>(abName, assetBGSpine);
        }

        modelConfig.GetValue(ref bgSpriteName, index, "bg_image_name");//背景贴图名字
        if (!string.IsNullOrEmpty(bgSpriteName))
        {
            m_BgSprite = assetBundlesManager.GetAsset<Sprite>(abName, bgSpriteName);
        }
        modelConfig.GetValue(ref hasRoleSpine, index, "has_role_spine");
        modelConfig.GetValue(ref roleIsMiddle, index, "role_Is_Middle");
        modelConfig.GetValue(ref isActive, index, "is_active");
    }

    /// <summary>
    /// 回收
    /// </summary>
    public void Recycling()
    {
        // Returns the pooled model to the pool. Call it only after Init, since GetMessage reads
        // through modelConfig.
        Pooling<ChildSongModelConfig>.To(modelConfig);
    }
    /// <summary>
    /// string转Vector3
    /// </summary>
    /// <param name="vector">转化对象</param>
    /// <param name="vectorStr">转化对象的string类型</param>
    /// <returns>转化后的对象</returns>
    private Vector3 ChangeVector3(ref Vector3 vector, string vectorStr)
    {
        // Example: "1;0.5;1" gives (1, 0.5, 1). "1;2" splits into two parts and leaves vector
        // unchanged, while a part float.Parse cannot read throws.
        string[] vectorDepostion = vectorStr.Split(';');
        if (vectorDepostion.Length == 3)
        {
            vector = new Vector3(float.Parse(vectorDepostion[0]), float.Parse(vectorDepostion[1]), float.Parse(vectorDepostion[2]));
        }
        return vector;
    }
    private Color ChangeVector3(ref Color vector, string vectorStr)
    {
        string[] vectorDepostion = vectorStr.Split(';');
        if (vectorDepostion.Length == 3)
        {
            // Example: "255;128;0" gives about (1, 0.5, 0) with alpha 1, because the
            // three-argument Color constructor sets alpha to 1.
            vector = new Color(float.Parse(vectorDepostion[0]) / 255, float.Parse(vectorDepostion[1]) / 255, float.Parse(vectorDepostion[2]) / 255);
        }
        return vector;
    }
    #endregion
    #region Get
    /// <summary>
    /// The properties are read-only, so values change only through Init.
    /// </summary>
    public Vector3 ShotScale { get => m_ShotScale; }
    public float WaitTime { get => m_WaitTime; }
    public float AnimationTime { get => m_AnimationTime; }
    public Vector3 StartPos { get => m_StartPos; }
    public Vector3 EndPos { get => m_EndPos; }
    public bool IsOpenMask { get => isOpenMask; }
    public Sprite MaskSprite { get => m_MaskSprite; }
    public GameObject Skeleton { get => m_Skeleton; }
    public Vector3 RolePosition { get => m_RolePosition; }
    public Vector3 RoleRotation { get => m_RoleRotation; }
    public Vector3 RoleScale { get => m_RoleScale; }
    public bool HasRoleSpine => hasRoleSpine;
    public int AnimationType { get => m_AnimationType; }
    public Color BgColor { get => m_BgColor; }
    public bool IsActive { get => isActive; }
    public GameObject BgSpine { get => m_BgSpine; }
    public Sprite BgSprite { get => m_BgSprite; }
    public bool RoleIsMiddle { get => roleIsMiddle; }
    #endregion
}
