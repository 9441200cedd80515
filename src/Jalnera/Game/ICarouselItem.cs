using Jalnera.Framework.Interfaces;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 轮播图子项对象
    /// </summary>
    public interface ICarouselItem : IDispose
    {
        /// <summary>
        /// 轮播停止状态
        /// </summary>
        bool IsNeedStopCarousel { get; set; }

        /// <summary>
        /// 轮播子项
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// 目标H5地址
        /// </summary>
        string TargetUrl { get; set; }

        /// <summary>
        /// 大小
        /// </summary>
        Vector2 Size { get; set; }

        /// <summary>
        /// 按钮
        /// </summary>
        Button EventBtn { get; set; }

        /// <summary>
        /// 打开回调
        /// </summary>
        Action OnOpen { get; set; }

        /// <summary>
        /// 关闭回调
        /// </summary>
        Action OnClose { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        void Init();

        /// <summary>
        /// 设置大小
        /// </summary>
        /// <param name="size"></param>
        void SetSize(Vector2 size);

        /// <summary>
        /// 显示
        /// </summary>
        void Open();

        /// <summary>
        /// 关闭
        /// </summary>
        void Close();

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="index"></param>
        /// <param name="data"></param>
        void UpdateData(int index, ICarouselData data);
    }
}
