/*
 * Extends the two-button dialog with a third button from the Popup/Three prefab, which reports 3
 * through the shared int callback when pressed. Initialization chains through the two-button and
 * one-button overloads, so a single call sets all three labels and the callback.
 */
using UnityEngine;

public class CPopupThree : CPopupTwo 
{
	private const string RESOURCE_NAME = "Popup/Three";
	private const string OBJECT_NAME = "+ P3: ";

	public UILabel ButtonLabel3;
	
	public string DefaultButtonText3 = string.Empty;
	
	public new static void vOpen(string p_strHeader = "", string p_strBody = "", string p_strButton1 = "", string p_strButton2 = "", string p_strButton3 = "", Callback<int> p_cbClosed = null, bool p_fPlaySFX = false)
	{
		GameObject t_prefab = (GameObject)Instantiate(Resources.Load<GameObject>(RESOURCE_NAME),Vector3.zero,Quaternion.identity);
		CPopupThree t_sPopup = t_prefab.GetComponent<CPopupThree>();
		t_prefab.name = OBJECT_NAME + p_strHeader;
		t_sPopup.vInitialize(p_strHeader, p_strBody, p_strButton1, p_strButton2, p_strButton3, p_cbClosed, p_fPlaySFX);
	}
	
	protected void vInitialize(string p_strHeader, string p_strBody, string p_strButton1, string p_strButton2, string p_strButton3, Callback<int> p_cbClosed, bool p_fPlaySFX)
	{
		vInitialize(p_strHeader,p_strBody,p_strButton1,p_strButton2,p_cbClosed,p_fPlaySFX);
		// As with the other buttons, an empty argument keeps the inspector default text.
		ButtonLabel3.text = string.IsNullOrEmpty(p_strButton3) ? DefaultButtonText3 : p_strButton3;
	}
	
	public void vButton3()
	{
		if(m_cbClose != null)
		{
			m_cbClose.Invoke(3);
		}
		vDestroy();
	}
}
