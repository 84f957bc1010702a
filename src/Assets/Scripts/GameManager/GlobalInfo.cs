/*
 * Static flags and the current level number shared by the menu and battle scripts. Static fields
 * keep their values across scene loads, but not between runs of the app.
 */
using UnityEngine;

namespace GlobalScripts
{
 /// <summary>
 /// 用来存储一些全局变量
 /// </summary>
    public static class GlobalInfo
    {
        public static bool cameraFlag;
        public static bool cameraTrans;
        public static bool isStartlauch;
        /// <summary>
        /// The 1-based current level, set from the level button in the menu and advanced by
        /// GameManager on victory.
        /// </summary>
        public static int levelnumber;
        public static bool isPause;
        public static bool istankshell;
        public static bool isMultishell;
        public static bool isstart;
        public static bool isLeftArrow;
        public static bool isRightArrow;
        public static bool isSound = true;
        public static bool isMusic = true;
        public static bool isReadbolt = true;
    }
}
