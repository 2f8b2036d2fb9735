/*
 * Shows Icon while PlayerSave reports a load in progress, hides it shortly after the load
 * finishes, and also opens ErrorWindow when a non-empty error string is passed.
 */
using UnityEngine;

public class PlayerSave_Loading : MonoBehaviour
{
    public GameObject Icon;
    public GameObject ErrorWindow;

	void OnEnable()
    {
        if (Icon) Icon.SetActive(false);
		PlayerSave.OnLoadBegin += new LoadingBegin(this.ShowIcon);
		PlayerSave.OnLoadFinish += new LoadingFinished(this.HideIcon);
    }

	void OnDisable()
    {
        if (Icon) Icon.SetActive(false);
		// Removal with a fresh delegate works because delegates compare equal by target and
		// method.
		PlayerSave.OnLoadBegin -= new LoadingBegin(this.ShowIcon);
		PlayerSave.OnLoadFinish -= new LoadingFinished(this.HideIcon);
    }

    public void ShowIcon()
    {
        // Cancels a pending hide, so a load starting within the delay keeps the icon visible.
        this.CancelInvoke();
        if (Icon) Icon.SetActive(true);
    }

    public void HideIcon(string error)
    {
        if (string.IsNullOrEmpty(error))
        {
            this.Invoke("InvokedHide", 0.02f);
            return;
        }
        this.Invoke("InvokedHide", 0.02f);
		if(ErrorWindow) ErrorWindow.SetActive(true);
    }

    void InvokedHide()
    {
        if (Icon) Icon.SetActive(false);
    }

}
