using UnityEngine;

/// <summary>
/// Empty component; attaching it has no effect.
/// </summary>
public class HttpSender : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
