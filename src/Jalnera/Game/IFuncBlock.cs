/*
 * Base class for a UI block. Init indexes the serialized templates and icons by object name, then
 * calls the subclass's InitItem to build the entries and SortItem to position them. Callers then
 * find entries by index or by key name. Init clears the serialized arrays, so it can run only
 * once: a second call would throw on m_Templates.Length. Until Init runs, m_Entries is null.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public abstract class IFuncBlock : MonoBehaviour   //复杂类型的小功能块
    {
        //功能块的相关属性
        [SerializeField]
        protected Text m_FuncName;             //控件名称
        [SerializeField]
        private Sprite[] m_Icons;              //存储的图片数组   
        [SerializeField]
        private IItemEntry[] m_Templates;     //存储的模板数组

        public bool IsVisable                //获取或设置当前控件的显示状态
        {
            // Reads activeSelf, so this can be true while an inactive parent still hides the
            // block.
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public Transform Parent     //设置父物体
        {
            set { transform.SetParent(value); }
        }

        public RectTransform RectTran       //UI控件，获取自身的RectTransform
        {
            // Null if the object has a plain Transform rather than a RectTransform.
            get { return transform as RectTransform; }
        }

        public Vector2 Position2D           //二维位置， 获取或设置控件的anchoredPosition
        {
            get { return RectTran.anchoredPosition; }
            set { RectTran.anchoredPosition = value; }
        }

        public string BlockKeyName { get; set; } //唯一索引

        public string BlockName { get { return m_FuncName.text; } set { m_FuncName.text = value; } } 

        protected float mBlockWidth;         //控件的宽度，即子类中最长的宽度
        protected float mBlockHeight;        //控件的高度

        protected IList<IItemEntry> m_Entries;  //作为子类物体的总容器

        protected IDictionary<string, Sprite> mIconDic; //Icon的键值表或字典
        protected IDictionary<string, IItemEntry> mTemplateDic; //子模板的键值表或字典

        public virtual float BlockHeight {get { return mBlockHeight; } }
        public virtual float BlockWidth {get { return mBlockWidth; } }

        protected abstract void InitItem(IParentConfig config, int startId, int endId, float offset);

       
        protected abstract void SortItem(float offset);

        public void Identity()//归一化
        {
            transform.localScale = Vector3.one;
            transform.rotation = Quaternion.identity;
            RectTran.anchoredPosition = Vector2.zero;
        }

        public List<IItemEntry> GetEntryList()
        {
            // Returns null if m_Entries is not a List; CommonBlock assigns a List.
            return m_Entries as List<IItemEntry>;
        }

        public T GetEntry<T>(int index ,bool isSpecial = false)  where T : IItemEntry
        {
            // Only the upper bound is checked, so the index must not be negative. The cast throws
            // if the entry is not of type T.
            if (m_Entries != null && index < m_Entries.Count)
                return (T)m_Entries[index];
            else
                return null;
        }

        public IItemEntry GetEntry(string  itemName)
        {
            if(string.IsNullOrEmpty(itemName))
            {
                return null;
            }
            if(m_Entries!=null)
            {
                for (int i = 0; i < m_Entries.Count; i++)
                {
                    // A linear scan that returns the first entry whose key name matches.
                    if (m_Entries[i].ItemKeyName == itemName)
                        return m_Entries[i];
                }
            }
            return null;
        }

        public virtual void Dispose()
        {
        }

        public void Init(IParentConfig config, int itemStart, int itemEnd, float offset)//初始化网格和模板
        {
            //初始化模板
            mTemplateDic = new Dictionary<string, IItemEntry>();
            mIconDic = new Dictionary<string, Sprite>();

            for (int i = 0; i < m_Templates.Length; i++)
            {
                // If two templates share a name, the later one overwrites the earlier one; the
                // same holds for icons.
                mTemplateDic[m_Templates[i].name] = m_Templates[i];
            }

            for (int i = 0; i < m_Icons.Length; i++)
            {
                mIconDic[m_Icons[i].name] = m_Icons[i];
            }

            // The dictionaries keep the references, so the arrays are no longer needed.
            m_Templates = null;
            m_Icons = null;
            //初始化数据

            InitItem(config, itemStart ,itemEnd ,offset);
            // Must follow InitItem, because it reads the entries and heights that InitItem builds.
            SortItem(offset);
        }

    }
}
