using Object = UnityEngine.Object;
using System;
using UnityEngine;
using UnityEngine.Rendering;

#if UNITY_EDITOR
using UnityEditor;
#endif

//自定义sortingLayer属性标志(在sortingSetting脚本中使用）
public class SortingLayerAttribute : PropertyAttribute
{
}

//游戏中的显示排序设置
public class SortingSetting : MonoBehaviour
{
    //排序图层名
    [SortingLayer] public string m_SortingLayerName;

    //是否加入排希组进行批更新
    public bool m_IsGroup;

    public Renderer m_Renderer;
    public SortingGroup m_SortingGroup;
    private int m_OldSortingOrder;

    private void Awake()
    {
        if (m_IsGroup)
            SetSortingGroup();
        else
            SetSorting();
    }


    //设置为排序组并设置排序层,用于批更新以提高效率
    public void SetSortingGroup()
    {
        m_SortingGroup = GetComponent<SortingGroup>();

        if (m_SortingGroup == null)
        {
            m_SortingGroup = gameObject.AddComponent<SortingGroup>();
            m_SortingGroup.sortingOrder = m_OldSortingOrder;
        }

        m_SortingGroup.sortingLayerName = m_SortingLayerName;

        m_OldSortingOrder = m_SortingGroup.sortingOrder;
    }


    //设置排序层
    public void SetSorting()
    {
        //如果已经是排序组，销毁掉
        m_SortingGroup = GetComponent<SortingGroup>();
        if (m_SortingGroup != null) DestroyImmediate(m_SortingGroup);

        m_Renderer = GetComponent<Renderer>();
        if (m_Renderer == null) return;

        m_Renderer.sortingLayerName = m_SortingLayerName;
    }

    public void SetDefultLayerName()
    {
        //获取渲染的各项名称

        if (!String.IsNullOrEmpty(m_SortingLayerName))
            return;

        var sortingOrder = "";
        
        m_SortingGroup = GetComponent<SortingGroup>();
        m_IsGroup = m_SortingGroup != null;
        
        if (m_IsGroup)
        {
            m_SortingGroup = GetComponent<SortingGroup>();
            if (m_SortingGroup == null) m_SortingGroup = gameObject.AddComponent<SortingGroup>();
            sortingOrder = m_SortingGroup.sortingLayerName;
        }
        else
        {
            m_Renderer = GetComponent<Renderer>();
            if (m_Renderer != null) sortingOrder = m_Renderer.sortingLayerName;
        }

        SetName(sortingOrder);
    }

    private void SetName(string _layerName)
    {
        var r_LayerName = _layerName;

        m_SortingLayerName = r_LayerName;
    }
}
