/*
 * A UI widget that adds nothing to UIWidget: its Start and Update methods are empty.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

public class MaskPage : UIWidget
{
    void Start()
    {

    }

    void Update()
    {

    }
}
