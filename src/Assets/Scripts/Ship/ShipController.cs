using UnityEngine;

//舰船控制
public class ShipController : MonoBehaviour
{
    //船体血量 0--1，开始满血
    public float myhealthbar = 1;
}
