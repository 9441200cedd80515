/*
 * Shows one advertisement in a carousel. UpdateData stores the incoming data as AdvertiseData,
 * sets the picture and fires its time-counter callback. Open fires its click callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public sealed class AdvertiseItem : CarouselItem
    {

        [SerializeField]
        private Image m_Pic;

        private AdvertiseData mData;

        public override void Open()
        {
            base.Open();
            // Reads the mData stored by the latest UpdateData, so UpdateData must have run before
            // Open.
            mData.ClickCallback?.Invoke();
        }

        public override void UpdateData(int index, ICarouselData data)
        {
            base.UpdateData(index, data);
            mData = data as AdvertiseData;
            m_Pic.sprite = mData.Picture;
            mData.TimeCounterCallback?.Invoke();
        }
    }

    public sealed class AdvertiseData : ICarouselData
    {
        public int PicIndex;
        public UnityEngine.Events.UnityAction TimeCounterCallback;
        public UnityEngine.Events.UnityAction ClickCallback;
        public Sprite Picture;
    }
}
