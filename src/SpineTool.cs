/*
 * Changes Spine skeleton appearance through one lazily created instance. Two overloads build a
 * region attachment, one from a Unity sprite and one from a named atlas region, add it to the skin
 * under the slot found by name, then apply the skin and reset to the setup pose. The third
 * overload switches to a skin already in the skeleton.
 */
using UnityEngine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using Spine;

public class SpineTool
{
    private static SpineTool instance;

    public static SpineTool Instance
    {
        get
        {
            if (instance == null) instance = new SpineTool();
            return instance;
        }
    }

    //动态加载图片换装
    public void DressUp(Skeleton skeleton, Skin skin, Sprite sprite, string slotName, string attachmentName)
    {
        var AttachmentRegion =
            AttachmentRegionExtensions.ToRegionAttachmentPMAClone(sprite, Shader.Find("Spine/Skeleton"));

        AttachmentRegion.SetPositionOffset(Vector3.zero);
        // The sprite attachment is rotated 270 degrees with unit scale and zero offset.
        // UpdateOffset must follow these changes for them to take effect.
        AttachmentRegion.SetRotation(270);
        AttachmentRegion.SetScale(1, 1);
        AttachmentRegion.UpdateOffset();
        var slotIndexToPutAttachmentInto = skeleton.FindSlotIndex(slotName);
        skin.AddAttachment(slotIndexToPutAttachmentInto, attachmentName, AttachmentRegion);
        skeleton.SetSkin(skin);
        // Resetting to the setup pose makes slots show the attachments of the newly applied skin.
        skeleton.SetToSetupPose();
        Resources.UnloadUnusedAssets();
    }

    //spine自带tooltools
    public void DressUp(Skeleton skeleton, Skin skin, AtlasAsset atlasAsset, string spriteName, string slotName,
        string attachmentName)
    {
        var AttachmentRegion = atlasAsset.GetAtlas().FindRegion(spriteName)
            .ToRegionAttachment("new hand");
        AttachmentRegion.SetPositionOffset(Vector3.zero);
        // Atlas regions are used without the 270-degree turn that sprites get.
        AttachmentRegion.Rotation = 0f;
        AttachmentRegion.UpdateOffset();
        var slotIndexToPutAttachmentInto = skeleton.FindSlotIndex(slotName);
        skin.AddAttachment(slotIndexToPutAttachmentInto, attachmentName, AttachmentRegion);
        skeleton.SetSkin(skin);
        skeleton.SetToSetupPose();
        Resources.UnloadUnusedAssets();
    }

    //切换spine中存在的Skin
    public void DressUp(Skeleton skeleton, string skinName)
    {
        skeleton.SetSkin(skinName);
    }
}
