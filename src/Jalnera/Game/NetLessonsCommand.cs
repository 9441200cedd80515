/*
 * Requests the child's study report and stores its arch_info entries in the missions proxy.
 * Execute acts only on SUB_GET_CHILD_LESSON_PRCESS and sends a GET with the child ID. The success
 * handler rebuilds the proxy's ArchInfos list and passes it to SetChildLessonReport, and the
 * failure handler does nothing.
 */
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;
using System.Collections.Generic;
using Jalnera.Applications;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏资络的命令
    /// </summary>
    public class NetLessonsCommand : Command
    {

        public const int SUB_GET_CHILD_LESSON_PRCESS = 0;
        public const int SUB_GET_LESSONS_DATA = 1;
        public const int SUB_GET_CHILD_COURSE_PROGrESS = 2;

        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);
        }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);

            KeyValueList<string, string> getParam = new KeyValueList<string, string>();
            var profileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(ApplicationProxys.Profile);
            // The other sub command codes have no case, so they send nothing.
            switch (param.SubCommand)
            {
                case SUB_GET_CHILD_LESSON_PRCESS:
                    getParam.Put("child_id", profileProxy.ChildID);
                    Singletons<NetDistributer>.Instance.SendGET("v1/parents/studyReport", ref getParam, OnGetStudyReportSuccess, OnOnGetStudyReportFailed);
                    break;
            }
        }

        private void OnOnGetStudyReportFailed(JSONObject obj)
        {
        }

        private void OnGetStudyReportSuccess(JSONObject obj)
        {
            var proxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(ApplicationProxys.EnMissions);

            List<JSONObject> archInfoJson = obj["arch_info"].list;
            List<ArchInfo> archInfos = proxyEnMissions.ArchInfos;
            // The proxy's own list is cleared and refilled in place, so the proxy keeps holding
            // the same list instance.
            if (archInfos != null)
            {
                archInfos.Clear();
            }
            foreach (var archInfoData in archInfoJson)
            {
                string archInfoString = archInfoData.ToString();
                // Each array element is serialized back to text and parsed by JsonUtility, which
                // fills only the ArchInfo fields whose names match JSON keys.
                ArchInfo archInfo = JsonUtility.FromJson<ArchInfo>(archInfoString);
                archInfos.Add(archInfo);
            }

            proxyEnMissions.SetChildLessonReport(archInfos);
        }

        public override int Name
        {
            get
            {
                return AppNetCommandNames.NetLessons;
            }
        }
    }
}
