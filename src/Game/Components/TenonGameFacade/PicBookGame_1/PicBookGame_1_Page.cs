/*
 * Holds several question layouts for one physical page and routes calls to one of them. CloseType
 * loads a layout while keeping it hidden, and ShowType makes a layout the active one. SetPageUp,
 * the click calls and the answer calls go to the layout picked by the last ShowType.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
    public class PicBookGame_1_Page : MonoBehaviour
    {
        public SpriteRenderer bg;
        public TextMesh text;
        private IPicBookGame_1_Page_Type currePageType;
        private IPicBookGame_1_Page_Type currePageTypeDown;
        public List<PicBookGame_1_PageTypeBase> pageTypeList;
        /// <summary>
        /// Type numbers are 1-based, so type 2 uses pageTypeList[1]. Every layout is deactivated
        /// before the chosen one is turned on.
        /// </summary>
        public void ShowType(PicGame1Data data)
        {
            int index = data.type - 1;
            currePageType = (IPicBookGame_1_Page_Type)pageTypeList[index];
            for (int i = 0; i < pageTypeList.Count; i++)
            {
                pageTypeList[i].gameObject.SetActive(false);
            }
            pageTypeList[index].gameObject.SetActive(true);
        }

        public void SetPageUp()
        {
            currePageType.SetPageUp(null);
        }
        /// <summary>
        /// The layout is filled through SetPageDown, which also deactivates it, so the page shows
        /// nothing until ShowType is called.
        /// </summary>
        public void CloseType(PicGame1Data data)
        {
            int index = data.type - 1;
            currePageTypeDown = (IPicBookGame_1_Page_Type)pageTypeList[index];
            for (int i = 0; i < pageTypeList.Count; i++)
            {
                pageTypeList[i].gameObject.SetActive(false);
            }
           
            currePageTypeDown.SetPageDown(data);
        }

        public void ClickGameGo(GameObject go)
        {
            currePageType.ClickAns(go);
        }

        public void ShowRightAns()
        {
            currePageType.ShowRightAns();
        }
        
    }
}
