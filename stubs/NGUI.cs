// NGUI 控件的替身（stand-in）：只有脚本用到的成员。
using UnityEngine;

public class UISprite : MonoBehaviour {
    float fill = 1;
    public float fillAmount {
        get => fill;
        set => fill = Math.Clamp(value, 0f, 1f);
    }
}

public class UISlider : MonoBehaviour {
    float v = 1;
    public float value {
        get => v;
        set => v = Math.Clamp(value, 0f, 1f);
    }
}

public class UILabel : MonoBehaviour {
    public string text = "";
}

/// <summary>
/// Empty here; NGUI's UIButton holds onClick handlers and colours.
/// </summary>
public class UIButton : MonoBehaviour { }
