/*
 * Shows a dialog built from the Popup/None resource prefab, fills its header and body labels, and
 * optionally plays an open sound. vOpen and Open both instantiate the prefab at the origin and
 * initialize it, and Open also returns the component. Pressing Escape cancels the dialog, which
 * reports -1 to any stored close callback and then destroys the GameObject.
 */
using UnityEngine;

public class CPopup : CBaseComponent 
{
	private const string RESOURCE_NAME = "Popup/None";
	private const string OBJECT_NAME = "+ P0: ";

	public AudioClip OpenSound;
	public UILabel HeaderLabel;
	public UILabel BodyLabel;
	
	public string DefaultHeaderText = string.Empty;
	public string DefaultBodyText = string.Empty;

	/// <summary>
	/// The button subclasses share this callback and invoke it with their button number. The base
	/// open methods pass null, so only subclass dialogs report through it.
	/// </summary>
	protected Callback<int> m_cbClose;
	
	public static void vOpen(string p_strHeader = "", string p_strBody = "", bool p_fPlaySFX = false)
	{
		GameObject t_prefab = (GameObject)Instantiate(Resources.Load<GameObject>(RESOURCE_NAME),Vector3.zero,Quaternion.identity);
		CPopup t_sPopup = t_prefab.GetComponent<CPopup>();
		t_prefab.name = OBJECT_NAME + p_strHeader;
		t_sPopup.vInitialize(p_strHeader, p_strBody, null, p_fPlaySFX);
	}
	
	public static CPopup Open(string p_strHeader = "", string p_strBody = "", bool p_fPlaySFX = false)
	{
		GameObject t_prefab = (GameObject)Instantiate(Resources.Load<GameObject>(RESOURCE_NAME),Vector3.zero,Quaternion.identity);
		CPopup t_sPopup = t_prefab.GetComponent<CPopup>();
		t_prefab.name = OBJECT_NAME + p_strHeader;
		t_sPopup.vInitialize(p_strHeader, p_strBody, null, p_fPlaySFX);
		return t_sPopup;
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			vCancel();
		}
	}
	
	protected void vDestroy()
	{
		NGUITools.Destroy(_gameobject);
	}
		
	protected void vInitialize(string p_strHeader, string p_strBody, Callback<int> p_cbClosed, bool p_fPlaySFX)
	{
		if(p_fPlaySFX)
		{
			AudioSource.PlayClipAtPoint(OpenSound,_transform.position,CGlobals.SFXVolume);
		}
		// A null or empty argument falls back to the inspector default, so callers pass "" to keep
		// the prefab's text.
		HeaderLabel.text = string.IsNullOrEmpty(p_strHeader) ? DefaultHeaderText : p_strHeader;
		BodyLabel.text = string.IsNullOrEmpty(p_strBody) ? DefaultBodyText : p_strBody;
		m_cbClose = p_cbClosed;
	}
	
	public virtual void vCancel()
	{
		if (m_cbClose != null)
		{
			m_cbClose.Invoke(-1);
		}
		vDestroy();
	}
	//Class: CPopup
}
