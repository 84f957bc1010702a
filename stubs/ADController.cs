// 广告与平台服务 ADController 的替身（stand-in）：不展示任何内容，只记录请求；退出走 Application.Quit。
using UnityEngine;

public class ADController {
    public static ADController instance = new ADController();

    //插屏广告
    public void ShowChaPing() {
        Debug.Log("ADController: ShowChaPing");
    }
    //客服
    public void KeFu() {
        Debug.Log("ADController: KeFu");
    }
    //隐私
    public void YinSi() {
        Debug.Log("ADController: YinSi");
    }
    //平台退出
    public void Quit() {
        Application.Quit();
    }
}
