/*
 * A dismissable panel: its confirm button destroys its own GameObject.
 */
using UnityEngine;

public class Rule : MonoBehaviour 
{

    void OnClickSure()
    {
        Destroy(gameObject);
    }

}
