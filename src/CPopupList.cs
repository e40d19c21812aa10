/*
 * Extends the base dialog with clickable text options laid out in an NGUI grid, and reports the
 * choice through a string callback. Choosing an option sends that option's label text, and
 * cancelling sends an empty string before the base cancel runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPopupList : CPopup
{
	private const string RESOURCE_NAME = "Popup/List";
	private const string OBJECT_NAME = "+ PL: ";

	public UIWidget OptionPrefab;
	public UIGrid OptionTable;
	
	/// <summary>
	/// This callback is separate from the base int callback, which stays null here, so the base
	/// cancel only destroys the dialog.
	/// </summary>
	private Callback<string> m_cbClosed;
	
	public new static void vOpen(string p_strHeader = "", string p_strBody = "", List<string> p_lstOptions = null, Callback<string> p_cbClosed = null, bool p_fPlaySFX = false)
	{
		GameObject t_prefab = (GameObject)Instantiate(Resources.Load<GameObject>(RESOURCE_NAME),Vector3.zero,Quaternion.identity);
		CPopupList t_sPopup = t_prefab.GetComponent<CPopupList>();
		t_prefab.name = OBJECT_NAME + p_strHeader;
		t_sPopup.vInitialize(p_strHeader, p_strBody, p_lstOptions, p_cbClosed, p_fPlaySFX);
	}
	
	protected void vInitialize(string p_strHeader, string p_strBody, List<string> p_lstOptions, Callback<string> p_cbClosed, bool p_fPlaySFX)
	{
		vInitialize(p_strHeader,p_strBody,null,p_fPlaySFX);

		if(p_lstOptions != null)
		{
			for(int idx=0; idx<p_lstOptions.Count; idx++)
			{
				// Null or empty options are skipped and never produce a row.
				if(string.IsNullOrEmpty(p_lstOptions[idx])) continue;
				GameObject t_go = NGUITools.AddChild(OptionTable.gameObject,OptionPrefab.gameObject);
				// Each copy is activated explicitly, so it shows even when the template it was
				// cloned from is inactive.
				t_go.SetActive(true);
				t_go.name = p_lstOptions[idx];
				UILabel t_textLabel = t_go.GetComponentInChildren<UILabel>();
				t_textLabel.text = p_lstOptions[idx];			
			}
		}

		OptionTable.Reposition();
		m_cbClosed = p_cbClosed;
	}
	
	public override void vCancel()
	{
		if (m_cbClosed != null)
		{
			m_cbClosed.Invoke(string.Empty);
		}
		base.vCancel();
	}
	
	public void vSelectOption()
	{
		// This method expects to be called from an NGUI event trigger, and it reports the text of
		// the clicked widget's child label.
		UIWidget t_widget = UIEventTrigger.current.GetComponent<UIWidget>();
		UILabel t_textLabel = t_widget.GetComponentInChildren<UILabel>();
		string t_strSelectedText = t_textLabel.text;

		if(m_cbClosed != null)
		{
			m_cbClosed.Invoke(t_strSelectedText);
		}
		
		vDestroy();
	}
}
