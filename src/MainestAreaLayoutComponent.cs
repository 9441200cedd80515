/*
 * Sets the grid spacing of the main screen's message area once, on Awake, from the screen's
 * width-to-height ratio. Ratios of 2 or more get the wide spacing, and lower ratios get the narrow
 * spacing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 在主界面的消息提示内不同比例的屏幕实现不同UI的间距
/// </summary>
public class MainestAreaLayoutComponent : MonoBehaviour
{
    [SerializeField]
    private Vector2    m_MinSpacing;
    [SerializeField]
    private Vector2    m_MaxSpacing;
    
    [SerializeField]
    private GridLayoutGroup m_GridLayoutGroup;

    private int screenWidth;
    private int screenHeight;

    private void Awake()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        CheckNormalScreenWidth();
    }

    /// <summary>
    /// 检查正常比例的屏幕情况
    /// </summary>
    private void CheckNormalScreenWidth()
    {
        // Both sides are int, so the division drops the fraction before the float conversion.
        // 2400x1080 gives 2 and takes the max spacing, while 1920x1080 gives 1 and reaches
        // CheckAbnormalScreenWidth, which sets the min spacing.
        float percentage = screenWidth / screenHeight;

        if(percentage >= 2f)
        {
            m_GridLayoutGroup.spacing = m_MaxSpacing;
        }
        else if (percentage >= 1.7f)
        {
            m_GridLayoutGroup.spacing = m_MinSpacing;
        }

        CheckAbnormalScreenWidth(percentage);
    }

    /// <summary>
    /// 检查异常的屏幕比例
    /// </summary>
    private void CheckAbnormalScreenWidth(float k)
    {
        if (k < 1.7) 
        {
            m_GridLayoutGroup.spacing = m_MinSpacing;
        }
    }

}
