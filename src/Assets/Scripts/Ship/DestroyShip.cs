using UnityEngine;

//船体血量为0时由 GameManager 开启--把船移出战斗
public class DestroyShip : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
    }
}
