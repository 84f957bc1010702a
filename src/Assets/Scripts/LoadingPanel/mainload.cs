using UnityEngine;
using GlobalScripts;

//启动主菜单
public class mainload : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // This scene only forwards straight to the MainMenu scene.
        Application.LoadLevel("MainMenu");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
