/*
 * Loads word card asset bundles for one category and turns each word id into a card holding a
 * picture sprite, a name sprite and an audio clip. Category word lists come from GetClassifyWord,
 * either from a data table or from fixed simulated lists, and a category id picks its list by
 * position, where id 1 is Keys[0]. CommitLoadWordCardAssets fills cardResources with the loaded
 * category and announces its clips. GetTypeLoadedCardList builds a category for a callback and
 * caches the last one. GetSprite and GetAuidoClip read through mABsMarg, which only the two load
 * methods set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using Jalnera.Framework;

public class GameWordCardResReader : Singletons<GameWordCardResReader>
{
    /// <summary>
    /// Holds at most one category, the one from the latest LoadedCard, which clears the list before
    /// adding.
    /// </summary>
    [SerializeField]
    private List<ClassifyInfoResource> m_CardResources = new List<ClassifyInfoResource>();

    private SimpleLoader loader = null;
    private AssetBundlesManager mABsMarg = null;
    private int m_TypeID = 0;
    /// <summary>
    /// One-based category id that LoadedCard uses as Keys[m_LoadID - 1].
    /// </summary>
    private int m_LoadID = 1;
    private ClassifyType m_currentType;
    private ProxyEnMissions proxyEnMissions;
    /// <summary>
    /// Completion for the pending commit; LoadedCard calls it and then clears it.
    /// </summary>
    private Action m_Completion;

    public void CommitLoadWordCardAssets(int id, Action completion)
    {
        mABsMarg = Singletons<AssetBundlesManager>.Instance;
        System.Text.StringBuilder sbd = null;
        loader = new SimpleLoader() {IsAutoRelease = true};
        // The bundle path repeats the prefix and id around a slash and ends in .ab; abSingleName
        // uses the prefix and id only once.
        string abName = "word_card_type_".Append(ref sbd, id.ToString(), "/", "word_card_type_", id.ToString(), ".ab");
        string abSingleName = "word_card_type_".Append(id.ToString()).Append(".ab");
        m_LoadID = id;
        m_Completion = completion;
        // The handler unsubscribes itself on its first call, so each commit triggers LoadedCard at
        // most once.
        Action<SimpleLoader> handler = null;
        handler = obj =>
        {
            obj.OnLoaded -= handler;
            // The fields are set again here because a later commit may have overwritten them
            // before this load finished, and LoadedCard reads the id and completion from these
            // fields.
            m_LoadID = id;
            m_Completion = completion;
            LoadedCard(obj);
        };
        loader.OnLoaded += handler;
        loader.AddABUpdate(abName, abSingleName, true, true);
    }

    private void LoadedCard(SimpleLoader obj)
    {
        loader.OnLoaded -= LoadedCard;
        System.Text.StringBuilder sbd = null;
        // Maps category names to lists of word ids; the whole lookup is rebuilt on every load.
        KeyValueList<string, List<string>> dic = GetClassifyWord();
        int indexClassfies = dic.Keys.Count;//分类种类
        m_CardResources.Clear();
        ClassifyInfoResource classifyRes = new ClassifyInfoResource();
        List<CardItemData> croList = new List<CardItemData>();
        string abName = "word_card_type_".Append(ref sbd, m_LoadID.ToString()).Append(ref sbd,"/", "word_card_type_", m_LoadID.ToString(), ".ab");
        List<AudioClip> activeAudios = new List<AudioClip>();
        // The id must lie between 1 and the number of categories; for example, m_LoadID 2 reads
        // the list under Keys[1].
        for (int i = 0; i < dic[dic.Keys[m_LoadID-1]].Count; i++)//遍历每一类下面的卡片
        {
            CardItemData detail = new CardItemData();
            Sprite texture = null;
            Sprite tmpName = null;
            AudioClip tmpAudio = null;
            // Each word id yields three asset names in the same bundle: the prefixes ws_pic_,
            // ws_name_ and ws_chd_sq_ joined to the id.
            string subAssetName = "ws_pic_".Append(ref sbd, dic[dic.Keys[m_LoadID-1]][i]);
            GetSprite(ref texture, ref subAssetName, abName);
            subAssetName = "ws_name_".Append(ref sbd, dic[dic.Keys[m_LoadID-1]][i]);
            GetSprite(ref tmpName, ref subAssetName, abName);
            subAssetName = "ws_chd_sq_".Append(ref sbd, dic[dic.Keys[m_LoadID-1]][i]);
            GetAuidoClip(ref tmpAudio, ref subAssetName, abName);
            detail.cardWordName = dic[dic.Keys[m_LoadID-1]][i];
            detail.cardTexture = texture;
            detail.cardWord = tmpName;
            detail.cardWordAudio = tmpAudio;
            croList.Add(detail);
            // Clips are collected in card order so that the notice below carries them all at once.
            activeAudios.Add(tmpAudio);
        }
        // The collected clips are sent under the name ActiveAudioList to the ISoundNotice receiver
        // named SoundNotice.
        MethodParmsExtensions.VarEnd<ISoundNotice>(MethodParmsExtensions.Var("ActiveAudioList", activeAudios), "SoundNotice", null, false);
        classifyRes.classifyList = croList;
        // The enum value is the numeric id, so id 3 maps to the ClassifyType member whose value is
        // 3.
        classifyRes.classifyType = (ClassifyType)Enum.ToObject(typeof (ClassifyType), m_LoadID);
        m_CardResources.Add(classifyRes);

        // Clearing after the call makes the completion fire once per commit.
        if (m_Completion != null)
        {
            m_Completion();
            m_Completion = null;
        }
    }

    public List<ClassifyInfoResource> cardResources => m_CardResources;

    /// <summary>
    /// Last category built by GetTypeLoadedCardList; only this one is cached.
    /// </summary>
    private ClassifyInfoResource m_CurrentData;
    public void GetTypeLoadedCardList(int id, Action<ClassifyInfoResource> completion)
    {
        // A repeat request for the cached category is answered at once without loading; completion
        // is invoked directly here, so it must be non-null.
        if (m_CurrentData != null && m_CurrentData.classifyType == (ClassifyType)Enum.ToObject(typeof(ClassifyType), id))
        {
            completion(m_CurrentData);
            return;
        }
        mABsMarg = Singletons<AssetBundlesManager>.Instance;
        System.Text.StringBuilder sbd = null;
        loader = new SimpleLoader { IsAutoRelease = true };
        string abName = "word_card_type_".Append(ref sbd,id.ToString(),"/","word_card_type_",id.ToString(),".ab");//AB包名
        // Unlike the commit path, this uses AddLoad and StartLoad and neither fills cardResources
        // nor sends the audio notice.
        loader.AddLoad(1,abName);
        m_LoadID = id;
        // The callback uses the id passed in, so a later call that changes m_LoadID does not
        // change what this callback builds.
        Action<SimpleLoader> action = obj => {
            KeyValueList<string, List<string>> dic = GetClassifyWord();
            ClassifyInfoResource classifyRes = new ClassifyInfoResource();
            List<CardItemData> croList = new List<CardItemData>();
            // The lambda captures the id argument, so it indexes Keys[id - 1] even if m_LoadID has
            // changed since.
            for (int i = 0; i < dic[dic.Keys[id-1]].Count; i++)
            {
                CardItemData detail = new CardItemData();
                Sprite texture = null;
                Sprite tmpName = null;
                AudioClip tmpAudio = null;
                string subAssetName = "ws_pic_".Append(ref sbd, dic[dic.Keys[id-1]][i]);
                GetSprite(ref texture, ref subAssetName, abName);
                subAssetName = "ws_name_".Append(ref sbd, dic[dic.Keys[id-1]][i]);
                GetSprite(ref tmpName, ref subAssetName, abName);
                subAssetName = "ws_chd_sq_".Append(ref sbd, dic[dic.Keys[id-1]][i]);
                GetAuidoClip(ref tmpAudio, ref subAssetName, abName);
                detail.cardWordName = dic[dic.Keys[id-1]][i];
                detail.cardTexture = texture;
                detail.cardWord = tmpName;
                detail.cardWordAudio = tmpAudio;
                croList.Add(detail);
            }

            classifyRes.classifyList = croList;
            classifyRes.classifyType = (ClassifyType)Enum.ToObject(typeof(ClassifyType), id);
            // The new result replaces the cache, so asking for another category drops the previous
            // one.
            m_CurrentData = classifyRes;
            classifyRes = null;
            if (completion != null)
            {
                completion(m_CurrentData);
            }
        };
        loader.OnLoaded += action;
        loader.StartLoad();
    }

    public ClassifyType currentType { get => m_currentType; set => m_currentType = value; }

    /// <summary>
    /// The sprite covers the whole texture, from (0,0) to its width and height, with its pivot at
    /// the centre.
    /// </summary>
    public void GetSprite(ref Sprite sprite,ref string subAssetName,string abName = "")
    {
        var m_tex = mABsMarg.GetAsset<Texture2D>(abName,subAssetName);
        sprite = Sprite.Create(m_tex, new Rect(0,0,m_tex.width, m_tex.height), new Vector2(0.5f,0.5f));
    }

    public void GetAuidoClip(ref AudioClip audioClip,ref string subAssetName,string abName = "")
    {
        var m_audio = mABsMarg.GetAsset<AudioClip>(abName,subAssetName);
        audioClip = m_audio;
    }

    /// <summary>
    /// 初始化各种词卡文字
    /// </summary>
    public void InitAllWordCardData()
    {
        // Copies the category lists into a Dictionary for the modules data proxy; when
        // GetClassifyWord returns nothing, an empty dictionary is passed.
        KeyValueList<string, List<string>> classfyDic = GetClassifyWord();
        ProxyModulesData proxyWordCardData = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA);
        Dictionary<string, List<string>> tmpDic = new Dictionary<string, List<string>>();
        for (int i = 0; i < classfyDic.Keys.Count; i++)
        {
            tmpDic.Add(classfyDic.Keys[i], classfyDic[classfyDic.Keys[i]]);
        }
        proxyWordCardData.SetAllWordCardData(tmpDic);
    }

    /// <summary>
    /// 获取分类种类
    /// </summary>
    public KeyValueList<string, List<string>> GetClassifyWord()
    {
        // The result stays empty when the setting component, its client config or the word table
        // is missing.
        KeyValueList<string, List<string>> _resDic = new KeyValueList<string, List<string>>();
        GameSettingComponent gameSettingComponent = ComponentSingletons.Get<GameSettingComponent>(CoreConsts.COMP_SETTING);
        if (gameSettingComponent != null && gameSettingComponent.clientConfig != null)
        {
            //走读取数据川
            if (!gameSettingComponent.clientConfig.isSimulateWord)
            {
                proxyEnMissions = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                var gameWordinfoModelConfigBase = proxyEnMissions.GetTabelModel(Consts.TABLE_EN_WORD_CLASSIFY);
                if (gameWordinfoModelConfigBase != null)
                {
                    string keyStr = string.Empty;
                    List<JSONObject> jsonList = null;
                    List<string> keys = gameWordinfoModelConfigBase.Source.keys;
                    for (int k = 0; k < keys.Count; k++)
                    {
                        keyStr = keys[k];
                        // GetValue fills jsonList with the entries under this key, so each table
                        // key becomes one category.
                        gameWordinfoModelConfigBase.GetValue(ref jsonList, keyStr);
                        int length = jsonList.Count;
                        List<string> allWord = new List<string>();
                        for (int i = 0; i < length; i++)
                        {
                            // Entries are numbers, and their float value is turned into text, so
                            // 101 becomes "101".
                            allWord.Add(jsonList[i].f.ToString());
                        }

                        _resDic.Put(keyStr, allWord);
                    }
                }
            }
            //走模拟值
            else
            {
                // These fixed lists are used when isSimulateWord is set; they put ten categories
                // of numeric word ids, giving category ids 1 to 10.
                _resDic.Put("动物",new List<string>{"100","102","103","109","115","116","117","118"
                    ,"119","120","121","122","123","124","126","128","129","130","132"
                    ,"136","138","139","142","155","158","160","161","166","170","175"});
                _resDic.Put("水果",new List<string>{"101","110","140","143","149","150"});
                _resDic.Put("人物",new List<string>{"106","112","127","147","151","157"});
                _resDic.Put("食品",new List<string>{"104","111","133","134","146","174"});
                _resDic.Put("五官",new List<string>{"188","190","191","195","201","202"});
                _resDic.Put("颜色",new List<string>{"173","181","182","199","200","210"});
                _resDic.Put("数字",new List<string>{"176","189","194","196","207","209"});
                _resDic.Put("生活物品",new List<string>{"107","108","114","125","135","137","152","154","162","163","164","171","172"});
                _resDic.Put("服装",new List<string>{"113","131","145","167","187","197"});
                _resDic.Put("其他",new List<string>{"105","141","144","148","153","156","159","165","168","177"});
            }
        }
        return _resDic;
    }
}
