using UnityEngine;

//船体血量为0时由 GameManager 开启--把船移出战斗
public class DestroyShip : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        //俯视角时主摄像机挂在船下，先把它留在场景里
        Camera.main.transform.parent = null;
        // The camera is unparented first, because a camera still under the ship would go inactive
        // with it.
        gameObject.SetActive(false);
    }
}
