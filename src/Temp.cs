/*
 * Each frame it checks for the J key and, when pressed, sets the app FSM component's state to
 * CHOOSE.
 */
using UnityEngine;
using Jalnera.Game;

public class Temp : MonoBehaviour {
    void Start () {
    }
    // Update is called once per frame
    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.J))
        {
            FinessECS.SearchComponent<AppFSMComponent>("appFSM").StateName = AppStateManager.StateName.CHOOSE;
        }
    }
}
