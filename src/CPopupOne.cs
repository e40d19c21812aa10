/*
 * Adds a single labelled button to the base dialog, loaded from the Popup/One prefab. Pressing the
 * button invokes the close callback with 1 and destroys the dialog, while cancelling still reports
 * -1.
 */
using UnityEngine;

public class CPopupOne : CPopup 
{
	private const string RESOURCE_NAME = "Popup/One";
	private const string OBJECT_NAME = "+ P1: ";

	public UILabel Button1Label;
	
	public string DefaultButtonText = string.Empty;
	
	public new static void vOpen(string p_strHeader = "", string p_strBody = "", string p_strButton = "", Callback<int> p_cbClosed = null, bool p_fPlaySFX = false)
	{
		GameObject t_prefab = (GameObject)Instantiate(Resources.Load<GameObject>(RESOURCE_NAME),Vector3.zero,Quaternion.identity);
		CPopupOne t_sPopup = t_prefab.GetComponent<CPopupOne>();
		t_prefab.name = OBJECT_NAME + p_strHeader;
		t_sPopup.vInitialize(p_strHeader, p_strBody, p_strButton, p_cbClosed, p_fPlaySFX);
	}
	
	protected void vInitialize(string p_strHeader, string p_strBody, string p_strButton1, Callback<int> p_cbClosed, bool p_fPlaySFX)
	{
		// This calls the base four-argument overload, which stores the int callback used by this
		// button and by the buttons of the subclasses.
		vInitialize(p_strHeader,p_strBody,p_cbClosed,p_fPlaySFX);
		Button1Label.text = string.IsNullOrEmpty(p_strButton1) ? DefaultButtonText : p_strButton1;
	}
	
	public void vButton1()
	{
		if(m_cbClose != null)
		{
			m_cbClose.Invoke(1);
		}
		vDestroy();
	}
}
