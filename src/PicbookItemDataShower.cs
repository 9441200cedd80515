/*
 * Holds a picture-book card's two cover images and its lock mask. PicbookItem.UpdateData pushes
 * the sprites and toggles the mask by lock state. GetTopImage supplies the top sprite for the
 * header when the book opens. Dispose drops the image references.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Game;

[Serializable]
public class PicbookItemDataShower : Jalnera.Framework.Interfaces.IDispose
{

    [SerializeField] private Image m_TrueTopImage;
    [SerializeField] private Image m_TrueBottomImage;

    [SerializeField] private Image m_LockMask;

    /// <summary>
    /// The data is passed by ref but only read: the top image gets fengmianHuan and the bottom gets
    /// fengmianNohuan.
    /// </summary>
    public void UpDateDatas(ref PicbookItemRes _itemRes)
    {
        m_TrueTopImage.sprite = _itemRes.fengmianHuan;
        m_TrueBottomImage.sprite = _itemRes.fengmianNohuan;
    }

    public Sprite GetTopImage()
    {
        return m_TrueTopImage.sprite;
    }

    public void HideLockMask()
    {
        m_LockMask.Visible(false);
    }

    public void ShowLockMask()
    {
        m_LockMask.Visible(true);
    }

    public void Dispose()
    {
        m_TrueTopImage = null;
        m_TrueBottomImage = null;
        m_LockMask = null;
    }
}
