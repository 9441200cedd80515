/*
 * Keeps a two-level lookup of view processes: a collection name leads to an InfosMapper, and a
 * process name within it leads to a ViewProcessUIInfo whose viewProcess is entered or exited on
 * request. Add and remove requests edit the outer collection. Enter and exit requests look up one
 * entry, then write an error line conditioned on the lookup failing, plus a log line. Start
 * creates the collection, and Purge reclaims it.
 */
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.IOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.Data;

namespace Jalnera.Game
{
    [ContainerInitPriority(5)]
    public class ViewProcessContainer : ContainerIOC
    {

        #region Field
        /// <summary>
        /// Keys under which senders pass arguments; each appoint reads and releases its own key.
        /// </summary>
        private string mViewProcessExitMethod = "ExitViewProcess";
        private string mViewProcessEnterMethod = "EnterViewProcess";
        private string mAddViewProcessMapperMethod = "AddViewProcessMapper";
        private KeyValueList<string, InfosMapper<string, ViewProcessUIInfo>> mViewProcessMpper;
        #endregion

        #region ContainerIOC
        protected override void Purge()
        {
            base.Purge();
            Utils.Reclaim(ref mViewProcessMpper, true, true);
        }

        public override void Start()
        {
            base.Start();
            mViewProcessMpper =
                new KeyValueList<string, InfosMapper<string, ViewProcessUIInfo>>();
        }

        public override void Finish()
        {
            base.Finish();
            SetAppoint<INotice>(this, AddViewProcessMapper);
            SetAppoint<INotice>(this, RemoveViewProcessMapper);
            SetAppoint<INotice>(this, EnterViewProcess);
            SetAppoint<INotice>(this, ExitViewProcess);
        }

        private void ExitViewProcess(ref INotice target) {

            // The collection name is read first and the process name second under one key, so
            // senders must supply them in that order.
            string ab = MethodParmsExtensions.GetVar(mViewProcessExitMethod, (string)null);
            string pn = MethodParmsExtensions.GetVar(mViewProcessExitMethod, (string)null);
            MethodParmsExtensions.ReleaseVars(mViewProcessExitMethod);

            // GetInfo is called directly on what GetValue returns; the null check below covers
            // only the info and its viewProcess.
            var viewProcess = mViewProcessMpper
                        .GetValue(ab, false)
                        .GetInfo(pn);
            bool valid = viewProcess != null && viewProcess.viewProcess != null;
            if(valid)viewProcess.viewProcess.ExitView();
            // !valid is the condition for the error line, while the log line after it is passed no
            // condition.
            Singletons<Tester>.Instance.Log(-1,!valid, new[] { GExtension.Append("error: View process is not exist when exiting. name is "
                , new[] { ab, " process name is ", pn }) });
            Singletons<Tester>.Instance.Log(-1, new[] { GExtension.Append("log: View process exiting. collection name is "
                , new[] { ab, " process name is ", pn }) });
        }

        private void EnterViewProcess(ref INotice target) {
            // Same lookup as ExitViewProcess, but it calls EnterView.
            string ab = MethodParmsExtensions.GetVar(mViewProcessEnterMethod, (string)null);
            string pn = MethodParmsExtensions.GetVar(mViewProcessEnterMethod, (string)null);
            MethodParmsExtensions.ReleaseVars(mViewProcessEnterMethod);

            var viewProcess = mViewProcessMpper
                        .GetValue(ab, false)
                        .GetInfo(pn);
            bool valid = viewProcess != null && viewProcess.viewProcess != null;
            if (valid) viewProcess.viewProcess.EnterView();
            Singletons<Tester>.Instance.Log(-1, !valid, new[] { GExtension.Append("error: View process is not exist when entering. collection name is "
                , new[] { ab, " process name is ", pn }) });
            Singletons<Tester>.Instance.Log(-1, new[] { GExtension.Append("log: View process entering. collection name is "
                , new[] { ab, " process name is ", pn }) });
        }

        private void AddViewProcessMapper<I>(ref I target) {
            string ab = MethodParmsExtensions.GetVar(mAddViewProcessMapperMethod, (string)null);
            // A null mapper is still stored under ab and reported through the error log.
            var viewProcess = MethodParmsExtensions.GetVar(mAddViewProcessMapperMethod, (InfosMapper<string, ViewProcessUIInfo>)null);
            MethodParmsExtensions.ReleaseVars(mAddViewProcessMapperMethod);

            mViewProcessMpper[ab] = viewProcess;
            Singletons<Tester>.Instance.Log(-1, viewProcess == null,
                "error: Topic entrances widget's view prcess mapper is null.");
        }

        private void RemoveViewProcessMapper(ref INotice target) {
            // The name is read under the AddViewProcessMapper key, so remove requests must be sent
            // under that key.
            string ab = MethodParmsExtensions.GetVar(mAddViewProcessMapperMethod, (string)null);
            MethodParmsExtensions.ReleaseVars(mAddViewProcessMapperMethod);
            if (mViewProcessMpper != null) mViewProcessMpper.Remove(ab);
            Singletons<Tester>.Instance.Log(-1, mViewProcessMpper != null && !mViewProcessMpper.IsContainsKey(ab),
                "error: View process UI info is null or collection is empty.");
        }
        #endregion

        #region System
        public string EntitasSystemName
        {
            get { return "ViewProcessSystem"; }
        }

        #endregion
    }
}
