// Stand-in for the NGUI widget library: the widgets the screens name, holding what they show.
// Nothing is drawn; a button press is the host calling the handler, or SendMessage("OnClick").
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
    public float fillAmount = 1f;
}

public class UIButton : MonoBehaviour
{
    public string normalSprite = "";
}

/// <summary>Plays its click sound on a press while enabled; no sound is heard here.</summary>
public class UIPlaySound : MonoBehaviour { }

public class UIPanel : MonoBehaviour { }

public class UIScrollView : MonoBehaviour
{
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
    }
}
