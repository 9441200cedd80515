using System;
using UnityEngine;

/// <summary>
/// The two brick sprites BrickTransfer uses for one video game theme.
/// </summary>
[Serializable]
public class BrickTheme
{
    /// <summary>
    /// Theme id in text form, e.g. "1".
    /// </summary>
    public string themeId;

    public Sprite brick_1_spr;

    public Sprite brick_2_spr;
}
