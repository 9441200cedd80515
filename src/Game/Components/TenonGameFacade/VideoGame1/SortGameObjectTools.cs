/*
 * Fills the gap between objects a and b with num evenly spaced copies of a, placed at z 0 under
 * a's parent; b itself is not copied.
 */
using UnityEngine;

using DG.Tweening;
namespace Game.Components.TenonGameFacade.VideoGame1
{
    public class SortGameObjectTools:MonoBehaviour
    {
        public GameObject a =null;
        public GameObject b = null;

        public int num = 5;
        public void SortGo()
        {
            float aX = a.transform.position.x;
            float aY = a.transform.position.y;

            float bX = b.transform.position.x;
            float bY = b.transform.position.y;

            //计算两点差值
            float x =aX-bX;
            float y =aY-bY;

            for (int i=0;i<num;i++)
            {
                GameObject temp;
                temp = GameObject.Instantiate(a);
                temp.name = a.name;
                // The step is the difference divided by num+1, so with num 5 the copies sit at 1/6
                // through 5/6 of the way from a to b.
                temp.transform.position = new Vector3(aX-x/(num+1)*(i+1),aY-y/(num+1)*(i+1),0f);
                temp.transform.parent = a.transform.parent;
            }
        }
    }
}
