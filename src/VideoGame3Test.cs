using Jalnera.Framework.UI;
using UnityEngine;

public class VideoGame3Test : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Pressing J opens the review page, so the page can be tested without the lesson flow.
        if (Input.GetKeyDown(KeyCode.J))
        {
            var arg = new VideoGame3PageUIArg();
            UIService<UIManager>.Instance.OpenUI(this, arg);
        }
    }
}
