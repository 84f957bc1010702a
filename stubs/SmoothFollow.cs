// Unity 标准资源 SmoothFollow 的替身（stand-in）：启用时每帧把摄像机带到目标的位置和朝向。
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
    public Transform target;

    /// <summary>
    /// Copies the target pose at once; Unity's SmoothFollow damps toward it in LateUpdate.
    /// </summary>
    void Update() {
        transform.position = target.position;
        transform.rotation = target.rotation;
    }
}
