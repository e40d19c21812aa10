/*
 * Extends the one-button dialog with a second button from the Popup/Two prefab. Pressing that
 * button reports 2 through the shared int callback and destroys the dialog. Its vInitialize
 * overload first runs the one-button setup, which sets the header, body, first label and callback.
 */
using UnityEngine;

public class CPopupTwo : CPopupOne 
{
	private const string RESOURCE_NAME = "Popup/Two";
	private const string OBJECT_NAME = "+ P2: ";

	public UILabel ButtonLabel2;
	
	public string DefaultButtonText2 = string.Empty;
	
	public new static void vOpen(string p_strHeader = "", string p_strBody = "", string p_strButton1 = "", string p_strButton2 = "", Callback<int> p_cbClosed = null, bool p_fPlaySFX = false)
	{
		// Each subclass hides vOpen with new and loads its own prefab, so this code relies on that
		// prefab carrying a CPopupTwo component.
		GameObject t_prefab = (GameObject)Instantiate(Resources.Load<GameObject>(RESOURCE_NAME),Vector3.zero,Quaternion.identity);
		CPopupTwo t_sPopup = t_prefab.GetComponent<CPopupTwo>();
		t_prefab.name = OBJECT_NAME + p_strHeader;
		t_sPopup.vInitialize(p_strHeader, p_strBody, p_strButton1, p_strButton2, p_cbClosed, p_fPlaySFX);
	}
	
	protected void vInitialize(string p_strHeader, string p_strBody, string p_strButton1, string p_strButton2, Callback<int> p_cbClosed, bool p_fPlaySFX)
	{
		vInitialize(p_strHeader,p_strBody,p_strButton1,p_cbClosed,p_fPlaySFX);
		ButtonLabel2.text = string.IsNullOrEmpty(p_strButton2) ? DefaultButtonText2 : p_strButton2;
	}
	
	public void vButton2()
	{
		if(m_cbClose != null)
		{
			m_cbClose.Invoke(2);
		}
		vDestroy();
	}
	//Class: CPopupTwo
}
