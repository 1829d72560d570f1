/*
 * Pops a character selection dialog in and out by scale. The gray backdrop snaps between zero and
 * full scale, while the content parent tweens over 0.3 seconds with a back easing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectCharacterDialog : MonoBehaviour
{
    public GameObject scaleUIParent;
    public GameObject grayBg;

    void Awake()
    {
        // Zero scale makes the dialog start hidden without deactivating it.
        grayBg.transform.localScale = Vector3.zero;
        scaleUIParent.transform.localScale = Vector3.zero;
    }

    void Start()
    {

    }

    public bool visible { get; set; }

    public void Show()
    {
        GridLayoutGroup pGridLayoutGroup = GetComponentInChildren<GridLayoutGroup>();
        if (pGridLayoutGroup != null)
        {
            // Each call moves the child grid 1000 units further right, and repeated calls add up.
            pGridLayoutGroup.transform.localPosition = pGridLayoutGroup.transform.localPosition + Vector3.right * 1000f;
        }


        visible = true;

        grayBg.transform.localScale = Vector3.one;

        iTween.ScaleTo(scaleUIParent, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
    }

    public void Hide()
    {
        visible = false;

        grayBg.transform.localScale = Vector3.zero;
        iTween.ScaleTo(scaleUIParent, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
    }
}
