using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Game;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Cache many functions extension to object
/// </summary>
public static class ApplicationExtensions
{
    /// <summary>
    /// Returns defaultValue only when the key is absent; a present non-numeric field still yields
    /// its n value.
    /// </summary>
    public static float TryAndGetNumber(this JSONObject target, string key, float defaultValue = 0.0f)
    {
        JSONObject field = target.GetField(key);
        if (field == null)
        {
            return defaultValue;
        }
        return field.n;
    }
    /// <summary>
    /// Shared empty array passed to mean no specific IDs; it must never be written to.
    /// </summary>
    private static readonly int[] emptyIntArray = new int[0]; // avoid garbage, fast

    /// <summary>
    /// For this method, target must be entitas.
    /// This will find this uiname entitas currently has the show components 
    /// </summary>
    /// <param name="target"></param>
    /// <param name="component"></param>
    /// <returns>Removed components</returns>
    public static IEntitasComponent[] RemoveUI(this GameObject target, params int[] component)
    {
        return FinessECS.RemoveComponent(target, component);
    }

    /// <summary>
    /// For this method, target must be entitas.
    /// This will find this uiname entitas currently has the show components 
    /// </summary>
    /// <param name="target"></param>
    /// <returns>Removed components</returns>
    public static IEntitasComponent[] RemoveAllUI(this GameObject target)
    {
        // Passes no IDs; whatever RemoveComponent does with an empty ID list decides what gets
        // removed.
        return FinessECS.RemoveComponent(target, emptyIntArray);
    }

    public static void AlphaFadeTo(this string target, float a)
    {
        UIAlphaFader uiAlphaFader = FinessECS.FindComponent<UIAlphaFader>(target);
        if (uiAlphaFader != null)
        {
            uiAlphaFader.A = a;
            uiAlphaFader.Vaild = true;
        }
    }

    /// <summary>
    /// The tween is not linked to target, so it keeps running if target is destroyed.
    /// </summary>
    public static void ImageFadeTo(this MonoBehaviour target, Image image, float alpha, float duration, Action callback = null, Ease ease = Ease.OutSine)
    {
        Tweener t = image.DOFade(alpha, duration).SetEase(ease);
        if (callback != null)
        {
            t.onComplete = () => callback();
        }
    }


    /// <summary>
    /// 获取数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <returns></returns>
    public static T GetDataProxy<T>(this int target) where T : IProxy
    {
        return Singletons<DataManager>.Instance.GetDataProxy<T>(target);
    }

    /// <summary>
    /// 获取数据: 按类型查找已有的数据代理
    /// </summary>
    public static T GetDataProxy<T>() where T : IProxy
    {
        return Singletons<DataManager>.Instance.GetDataProxy<T>();
    }



    /// <summary>
    /// 通知消息到所有观察者
    /// </summary>
    /// <param name="target"></param>
    /// <param name="noticeName"></param>
    public static void Notify(this IProxy target, int noticeName)
    {
        // int.MaxValue means no notice and sends nothing.
        if (noticeName == int.MaxValue)
        {
            return;
        }
        var n = IOCExtensions.Resolve<INotice>("Notice", "");
        n.SetNoticeName(noticeName);

        ((ISubject)target).Notify(n);

        // The notice is returned to the "Notice" store after notifying, so observers must not keep
        // it.
        IOCExtensions.Store<INotice>("Notice", n as IPoolItem);
    }

    /// <summary>
    /// 通知数据变化
    /// 会先访问binderNames，然后分别和传入的参数按顺序进行绑定，广而告之
    /// </summary>
    /// <param name="target"></param>
    /// <param name="values"></param>
    public static void DataChanged(this IProxy target, params string[] values)
    {
        if (target is IBinderNames binderNames)
        {
            DataBinderNotice refNotice = Pooling<DataBinderNotice>.From();
            //设置发出通知内容
            refNotice.SetNoticeName(-8000);
            string[] names = binderNames.BinderNames;
            // Names and values pair by position; extra entries on either side are ignored.
            int fewSize = Mathf.Min(names.Length, values.Length);
            for (int i = 0; i < fewSize; i++)
            {

                // Null or empty values skip their binder, so a blank value cannot mean clear.
                if (values[i].IsNullOrEmpty())
                {
                    continue;
                }

                //设置发出通知对应的数据
                refNotice.binderName = names[i];
                // One pooled notice is reused for each binder in turn, so observers must read it
                // during the call only.
                refNotice.SetValue(values[i]);
                //发出通知
                ((ISubject)target).Notify(refNotice);
            }
            //还回发出通知
            Pooling<DataBinderNotice>.To(refNotice);
        }
    }
    /// <summary>
    /// 修改数据
    /// </summary>
    /// <param name="target"></param>
    /// <param name="binderName"></param>
    /// <param name="value"></param>
    public static void ChangeDataByBinderName(this IProxy target, string binderName, string value = "")
    {
        // Only names present in BinderNames are sent; unknown or empty names are silently dropped.
        if (target is IBinderNames && !binderName.IsNullOrEmpty() && new List<string>((target as IBinderNames).BinderNames).IndexOf(binderName) != -1)
        {
            DataBinderNotice refNotice = Pooling<DataBinderNotice>.From();
            //设置发出通知内容
            refNotice.SetNoticeName(-8000);

            //设置发出通知对应的数据
            refNotice.binderName = binderName;
            // Unlike DataChanged, an empty value is sent here.
            refNotice.SetValue(value);
            //发出通知
            ((ISubject)target).Notify(refNotice);
            //还回发出通知
            Pooling<DataBinderNotice>.To(refNotice);
        }
    }
}
