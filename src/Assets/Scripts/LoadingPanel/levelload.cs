using UnityEngine;
using GlobalScripts;


//开启关卡
public class levelload : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // This scene only forwards to BattleField, which reads GlobalInfo.levelnumber.
        Application.LoadLevel("BattleField");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
