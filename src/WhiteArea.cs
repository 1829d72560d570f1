/*
 * Gives static access to a single highlight Animator. The first instance's Animator is kept in a
 * static field. Show sets the Running trigger and Hide clears the Running bool. Calls made before
 * any Awake do nothing.
 */
using UnityEngine;
/// <summary>
/// 显示白色高亮区域，挂载在HeighLight/White_HighLight上
/// </summary>
[DisallowMultipleComponent]
public class WhiteArea : MonoBehaviour {
    private static Animator WhiteAreaAnimator;
    void Awake()
    {
        if (WhiteAreaAnimator==null)
        {
            WhiteAreaAnimator = GetComponent<Animator>();
        }
    }
    void OnEnable()
    {
        // Every enable resets the highlight to off.
        Hide();
    }
    public static void Show()
    {
        if (WhiteAreaAnimator == null)
        {
            return;
        }
        WhiteAreaAnimator.SetTrigger("Running");
    }
    public static void Hide()
    {
        if (WhiteAreaAnimator == null)
        {
            return;
        }
        WhiteAreaAnimator.SetBool("Running", false);
    }
}
