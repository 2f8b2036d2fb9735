/*
 * Mirrors the loading indicator for PlayerSave's save events: Icon shows when a save begins and
 * hides after a delay when it finishes, with ErrorWindow opened on a non-empty error.
 */
using UnityEngine;

public class PlayerSave_Saving : MonoBehaviour
{
	public GameObject Icon;
	public GameObject ErrorWindow;
	
	void OnEnable()
	{
		if (Icon) Icon.SetActive(false);
		PlayerSave.OnSaveBegin += new SavingBegin(this.ShowIcon);
		PlayerSave.OnSaveFinish += new SavingFinished(this.HideIcon);
	}
	void OnDisable()
	{
		if (Icon) Icon.SetActive(false);
		PlayerSave.OnSaveBegin -= new SavingBegin(this.ShowIcon);
		PlayerSave.OnSaveFinish -= new SavingFinished(this.HideIcon);
	}

    public void ShowIcon()
    {
        // Stops any InvokedHide still pending from an earlier save.
        this.CancelInvoke();
        if (Icon) Icon.SetActive(true);
    }

	public void HideIcon(string error)
	{
        if (string.IsNullOrEmpty(error))
        {
            // A successful save hides after 0.1 s, longer than the 0.02 s used on error.
            this.Invoke("InvokedHide", 0.1f);
            return;
        }
        this.Invoke("InvokedHide", 0.02f); 
        if (ErrorWindow) ErrorWindow.SetActive(true);
	}

    void InvokedHide()
    {
        if (Icon) Icon.SetActive(false);
    }

}
