using UnityEngine;

//雷达系统--战斗中由 GameManager 开启，菜单中关闭
public class RadarSystem : MonoBehaviour
{
}
