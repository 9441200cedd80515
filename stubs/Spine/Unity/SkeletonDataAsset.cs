// Stand-in for Spine's Spine.Unity.SkeletonDataAsset and Spine.Unity.AtlasAsset (the Spine runtime is
// not on this machine): the assets of a skeleton. The data comes from the skeleton JSON the asset holds;
// with none, it is an empty SkeletonData that learns the animations asked of it (see SkeletonData).
using Spine;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets = new AtlasAsset[0];
        public TextAsset skeletonJSON;
        SkeletonData mData;

        internal SkeletonData GetSkeletonData()
        {
            if (mData == null)
            {
                mData = skeletonJSON != null && !string.IsNullOrEmpty(skeletonJSON.text)
                    ? SkeletonData.FromJson(name, skeletonJSON.text)
                    : new SkeletonData { name = name };
            }
            return mData;
        }
    }

    public class AtlasAsset : ScriptableObject
    {
        public TextAsset atlasFile;
        public Material[] materials = new Material[0];
        Atlas mAtlas;

        public Atlas GetAtlas()
        {
            if (mAtlas == null) mAtlas = new Atlas(atlasFile != null ? atlasFile.text : null);
            return mAtlas;
        }
    }
}
