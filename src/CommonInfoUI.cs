using System;
using UnityEngine.UI;

/// <summary>
/// A message dialog: a title, a description, and yes and no buttons that run their actions and
/// close it; the no button shows only when a no action is given.
/// </summary>
public class CommonInfoUI : SeniaUIBase
{
    public Text textTitle;
    public Text textDescription;
    public Button NoBtn;

    private Action onYes;
    private Action onNo;

    public void Setup(string title, string description = null, Action yes = null, Action no = null)
    {
        textTitle.text = title;
        textDescription.text = description;
        onYes = yes;
        onNo = no;
        NoBtn.gameObject.SetActive(no != null);
    }

    public void OnClickYes()
    {
        if (onYes != null)
        {
            onYes();
        }
        OnClickCloseBtn();
    }

    public void OnClickNo()
    {
        if (onNo != null)
        {
            onNo();
        }
        OnClickCloseBtn();
    }
}
