/*
 * Loads the test's asset bundle and copies a fixed set of named clips and sprites into ResPhase.
 * CommitAssets starts a SimpleLoader. Its Loaded handler pulls 16 sounds and then 32 sprites out
 * of the bundle in list order. Finally it calls Next on ResPhase, so the phase only moves on once
 * both lists are filled.
 */
using DG.Tweening;
using Jalnera.Framework.Loaders;
using Jalnera.Game;
using Jalnera;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.ChildrenTest_New
{
    public class ChildrenTestResReaderNew : GameSourceReader
    {
        public ChildrenTestResPhaseNew ResPhase;
        /// <summary>
        /// These names are fetched from the bundle as audio clips. ResPhase.GetAudioClip and the
        /// question components later ask for these exact strings.
        /// </summary>
        private List<string> soundNameList = new List<string>() {
            "que1",
            "que30",
            "que2",
            "que3",
            "que4",
            "que5",
            "que9",
            "que10",
            "que11",
            "que12",
            "que17",
            "que18",
            "que19",
            "que20",
            "que25",
            "que28"
        };

        /// <summary>
        /// These names are fetched as sprites. Each loaded sprite is renamed to its entry so that
        /// GetSprite can find it by this string.
        /// </summary>
        private List<string> picNameList = new List<string>() {
            "que6_1",
            "que6_2",
            "que7",
            "que8",
            "que13_1",
            "que13_2",
            "que13_3",
            "que14",
            "que15",
            "que16",
            "que21",
            "que22",
            "que23",
            "que27",
            "ans30_1",
            "ans30_2",
            "ans30_3",
            "ans3_1",
            "ans3_2",
            "ans3_3",
            "ans9_1",
            "ans9_2",
            "ans9_3",
            "ans10_1",
            "ans10_2",
            "ans10_3",
            "ans17_1",
            "ans17_2",
            "ans17_3",
            "ans26_1",
            "ans26_2",
            "ans26_3"
        };

        private SimpleLoader loader;


        protected override void CommitAssets()
        {
            // The base step runs first, then this reader starts its own bundle load.
            base.CommitAssets();

            loader = new SimpleLoader();
            loader.AddLoad(1, abName2);
            // The handler is attached before StartLoad, so it is in place whenever loading
            // completes.
            loader.OnLoaded += Loaded;

            loader.StartLoad();
        }

        private string abName = "children_test_new.ab";
        private string abName2 = "children_test_new/children_test_new.ab";

        private void Loaded(SimpleLoader obj)
        {
            AudioClip aui = null;
            for (int i = 0; i < soundNameList.Count; i++)
            {
                var sname = soundNameList[i];
                // GetAuidoClip fills aui by ref from the bundle at abName2. The same variable is
                // reused for every name, and each result is appended in list order.
                GetAuidoClip(ref aui, ref sname, abName2);
                ResPhase.soundList.Add(aui);
            }

            Sprite s = null;
            for (int i = 0; i < picNameList.Count; i++)
            {
                var sname = picNameList[i];
                GetSprite(ref s, ref sname, abName2);
                // Renaming makes the sprite's name equal the lookup key that ResPhase.GetSprite
                // compares against.
                s.name = sname;
                ResPhase.picList.Add(s);
            }
            // Next is called only after both loops have filled soundList and picList.
            ResPhase.Next(null, null);
        }
    }

}
