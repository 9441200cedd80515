/*
 * Exercises two plug-in paths. One is a Spine animation page that hides itself and raises
 * UIManager's close event after each Open. The other is a ModelConfigBase table that reads typed
 * fields from JSON keyed by row id. The constructor resets the test world so each test begins
 * empty.
 */
using System.Collections.Generic;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using Spine.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Plug-ins through the project's classes: a Spine page, a config table read from JSON.</summary>
    public class PluginTests
    {
        public PluginTests()
        {
            TestWorld.Reset();
        }

        [Fact]
        public void SpinePageClosesWhenItsAnimationCompletesEachTimeItOpens()
        {
            SceneSetup.UIRoot();
            var go = new GameObject("PlaySpineAnimationPage", typeof(RectTransform));
            go.SetActive(false);
            var page = go.AddComponent<PlaySpineAnimationPage>();
            page.tmpSpine = SceneSetup.Child(go, "Spine").AddComponent<SkeletonAnimation>();
            var closed = new List<string>();
            UIService<UIManager>.Instance.UICloseEvent.AddListener(closed.Add);

            // The page is opened twice, and each time it must still be active at 0.9 s and
            // inactive by 1.1 s, so closing has to happen on every open and not only the first.
            for (int i = 0; i < 2; i++)
            {
                page.Open();
                StandInHost.RunSeconds(0.9f);
                Assert.True(go.activeSelf);
                StandInHost.RunSeconds(0.2f);
                Assert.False(go.activeSelf);
            }
            // Each close reports the page's name once, so two opens give exactly two entries.
            Assert.Equal(new[] { "PlaySpineAnimationPage", "PlaySpineAnimationPage" }, closed);
        }

        [Fact]
        public void ConfigTableReadsTypedValuesFromItsJson()
        {
            JSONObject json = JSONObject.Create(
                "{\"1\":{\"target_name\":\"btn_start\",\"next_visible\":true,\"trigger_notice\":2048,\"scale\":0.5,"
                + "\"words\":\"cat;dog\",\"lis\":[{\"id\":7},{\"id\":8}]},\"2\":{\"dialog\":\"guide_2\"}}");
            ModelConfigBase table = Pooling<ModelConfigBase>.From();
            table.tabelName = "guide_steps";
            table.Reinit(10, ref json);
            // Clearing the source after Reinit checks that the reads below still succeed once this
            // JSONObject is emptied.
            json.Clear();

            string target = null, missing = "x";
            bool next = false;
            int notice = 0;
            float scale = 0;
            List<string> words = null;
            List<JSONObject> items = null;
            table.GetValue(ref target, "1", "target_name");
            table.GetValue(ref next, "1", "next_visible");
            table.GetValue(ref notice, "1", "trigger_notice");
            table.GetValue(ref scale, "1", "scale");
            // The string "cat;dog" comes back as the list ["cat", "dog"], split on the semicolon.
            table.GetValue(ref words, "1", "words");
            // Row "2" has no target_name, and the expected result is "" rather than the starting
            // "x", so a missing field overwrites the ref with an empty string.
            table.GetValue(ref missing, "2", "target_name");
            Assert.Equal(("btn_start", true, 2048, 0.5f, ""), (target, next, notice, scale, missing));
            Assert.Equal(new[] { "cat", "dog" }, words);
            // Called with no field name, the call returns true and fills items with the row's
            // object list, whose second entry has id 8.
            Assert.True(table.GetValue(ref items, "1"));
            Assert.Equal(8, (int)items[1]["id"].n);
            // ID is the 10 passed to Reinit; HasData is true for the existing row "2" and false
            // for the absent row "3".
            Assert.Equal((10, true, false), (table.ID, table.HasData("2"), table.HasData("3")));
        }
    }
}
