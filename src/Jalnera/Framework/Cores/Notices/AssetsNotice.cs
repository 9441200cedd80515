/*
 * Carries an asset path or load ID in Value and a commit flag in a pooled bool notice, and sends
 * it to the resource controller. LoadAB, LoadABConfig and StartLoad differ only in the subcommand
 * they pass to Call. Each of them returns the notice to the pool after sending unless
 * isReleaseNotice is false, so by default the caller must not touch the instance afterwards. The
 * constructor runs Reinit, so a fresh instance already holds a bool notice.
 */
using System.Runtime.CompilerServices;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Framework.Cores.Notices
{
    public class AssetsNotice: CommonValueNotice<string>
    {
        CommonValueNotice<bool> mGetBoolNotice;

        public AssetsNotice()
        {
            string target = string.Empty;
            Reinit(ref target, false);
        }

        public void Reinit(ref string assetPath, bool isCommit)
        {
            // Each Reinit takes a bool notice from the pool. Revert hands it back and nulls the
            // field.
            mGetBoolNotice = Pooling<CommonValueNotice<bool>>.From();
            mGetBoolNotice.Value = isCommit;
            Value = assetPath;
        }

        public override void Revert()
        {
            base.Revert();
            Pooling<CommonValueNotice<bool>>.To(mGetBoolNotice);
            mGetBoolNotice = null;
        }

        /// <summary>
        /// The path is passed by ref but only read here.
        /// </summary>
        public void LoadAB(ref string assetPath, bool isCommit, bool isReleaseNotice = true)
        {
            Reinit(ref assetPath, isCommit);
            // Call stores the subcommand and sends the notice as a command, so the flag and path
            // must be set before it.
            Call(Consts.CONTROLLER_RESOURCE, CoreConsts.COMMAND_RESOURCE, ResourceCommand.SUB_LOAD_RES);
            if (isReleaseNotice)
                Pooling<AssetsNotice>.To(this);
        }

        public void LoadABConfig(ref string assetPath, bool isCommit, bool isReleaseNotice = true)
        {
            Reinit(ref assetPath, isCommit);
            Call(Consts.CONTROLLER_RESOURCE, CoreConsts.COMMAND_RESOURCE, ResourceCommand.SUB_LOAD_CONFIG);
            if (isReleaseNotice)
                Pooling<AssetsNotice>.To(this);
        }

        public void StartLoad(string loadID, bool isReleaseNotice = true)
        {
            // Only the ID changes here. IsCommit keeps whatever the last Reinit set.
            Value = loadID;
            Call(Consts.CONTROLLER_RESOURCE, CoreConsts.COMMAND_RESOURCE, ResourceCommand.SUB_COMMIT_LOAD);
            if (isReleaseNotice)
                Pooling<AssetsNotice>.To(this);
        }

        public bool IsCommit
        {
            // Reads the pooled bool notice, which is null after Revert, so this throws
            // NullReferenceException on a reverted instance.
            get { return mGetBoolNotice.Value; }
        }
    }
}
