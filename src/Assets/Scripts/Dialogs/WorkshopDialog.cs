/*
 * Uploads the current project folder to the Steam Workshop, either as a new item or over one of
 * the user's existing items. Show lists the existing titles in the combo and builds a form for a
 * fresh CreateUGCItem. OnUpload shows a cloned WaitDialog, and for a new item it first calls
 * CreateItem, whose callback stores the new id. Both paths then run UpdateItem, which records
 * every field on one update handle and submits it, and the submit callback replaces the wait text
 * with the outcome.
 */
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

public class WorkshopDialog : Dialog
{
	public Combobox m_ExistingItemsCombo;
	public Toggle m_ReplaceToggle;
	public Transform m_DialogRoot;
	public Text m_UploadButtonText;
	public Button m_UploadButton;
	/// <summary>
	/// Holds the values sent to Steam; it is replaced on each Show, and FillUI builds its editors
	/// under m_DialogRoot.
	/// </summary>
	FTKMaker.CreateUGCItem m_CreateItem;

	List<SteamUGCDetails_t> m_ExistingItems;
	PublishedFileId_t m_PublishedFileId;
	UGCUpdateHandle_t m_UGCUpdateHandle;

	WaitDialog m_UploadingDialog;

	public void Show(bool _replace, List<SteamUGCDetails_t> _existingItems)
	{
		m_ExistingItems = _existingItems;
		m_ExistingItemsCombo.Start();
		m_ExistingItemsCombo.Clear();
		m_ExistingItemsCombo.ListView.DataSource.BeginUpdate();
		m_ExistingItemsCombo.ListView.DataSource.Clear();
		foreach(SteamUGCDetails_t _ugc in _existingItems)
		{
			m_ExistingItemsCombo.ListView.DataSource.Add(_ugc.m_rgchTitle);
		}
		m_ExistingItemsCombo.ListView.DataSource.EndUpdate();
		// With no existing items there is nothing to replace, so the toggle and the combo are
		// hidden.
		if ( _existingItems.Count == 0 )
		{
			m_ReplaceToggle.gameObject.SetActive(false);
			m_ExistingItemsCombo.gameObject.SetActive(false);
			m_ExistingItemsCombo.ToggleButton.interactable = false;
		}
		else
		{
			m_ReplaceToggle.gameObject.SetActive(true);
			m_ExistingItemsCombo.gameObject.SetActive(true);
			m_ReplaceToggle.isOn = _replace;
			m_ExistingItemsCombo.ToggleButton.interactable
				= true;
		}
		// Overrides both branches above: the combo is usable only when _replace is true.
		m_ExistingItemsCombo.ToggleButton.interactable
			= _replace;
		UpdateButtonText();

		m_CreateItem = new FTKMaker.CreateUGCItem();
		FTKMaker.Instance.FillUI(
			m_CreateItem,
			string.Empty,
			m_DialogRoot,
			"Title"
		);

		base.Show(
			"Steam Workshop",
			string.Empty,
			new DialogActions()
				.Add("Close", Dialog.Close),
			"Close",
			null, null, true, null, new Color(0, 0, 0, 0.8f));
	}

	public void OnReplaceChangeValue(bool _en)
	{
		m_ExistingItemsCombo.ToggleButton.interactable
			= _en;
		UpdateButtonText();
	}

	/// <summary>
	/// In replace mode the button needs the combo text to match a listed title and needs a
	/// non-empty item title; in new mode it needs only the title. Update calls this every frame, so
	/// the button follows edits.
	/// </summary>
	void UpdateButtonText()
	{
		if ( m_ReplaceToggle.isOn )
		{
			m_UploadButtonText.text = "Replace";
			if ( !string.IsNullOrEmpty(m_ExistingItemsCombo.InputValue)
				 && m_ExistingItemsCombo.ListView.DataSource.Contains(m_ExistingItemsCombo.InputValue) )
			{
				m_UploadButton.interactable
					= m_CreateItem != null
						&& !string.IsNullOrEmpty(m_CreateItem.m_ItemTitle);
			}
			else
			{
				m_UploadButton.interactable
					= false;
			}
		}
		else
		{
			m_UploadButtonText.text = "Upload New";
			m_UploadButton.interactable
				= m_CreateItem != null
					&& !string.IsNullOrEmpty(m_CreateItem.m_ItemTitle);
		}
	}

	/// <summary>
	/// _i indexes m_ExistingItems directly because Show added the titles in the same order. Tags
	/// "a,b" become [a, b], and an empty tag string gives an empty list.
	/// </summary>
	public void OnReplaceSelect(int _i, string _s)
	{
		SteamUGCDetails_t _ugc = m_ExistingItems[_i];
		m_PublishedFileId = _ugc.m_nPublishedFileId;

		m_CreateItem.m_ItemTitle = _ugc.m_rgchTitle;
		m_CreateItem.m_Description = _ugc.m_rgchDescription;
		
		if ( !string.IsNullOrEmpty(_ugc.m_rgchTags) )
		{
			string[] _tags = _ugc.m_rgchTags.Split(',');
			m_CreateItem.m_Tags = FTKUtil.ArrayToList(_tags);
		}
		else
		{
			m_CreateItem.m_Tags = new List<string>();
		}
	}

	public void OnUpload()
	{
		m_UploadingDialog = (WaitDialog)FTKMaker.Instance.m_WaitDialog.Clone();
		m_UploadingDialog.Show("Steam Workshop", "Uploading...", null, null, null, null, true);

		if ( m_ReplaceToggle.isOn )
		{
			UpdateItem();
		}
		else
		{
			// OnCreateItemResult runs when the async CreateItem call completes, then continues
			// with UpdateItem on the new id.
			CallResult<CreateItemResult_t> _result = CallResult<CreateItemResult_t>.Create(OnCreateItemResult);

			SteamAPICall_t _handle = SteamUGC.CreateItem(
				SteamUtils.GetAppID(),
				EWorkshopFileType.k_EWorkshopFileTypeFirst
			);
			_result.Set(_handle, null);
		}
	}

	void OnCreateItemResult(
		CreateItemResult_t pCallback,
		bool bIOFailure)
	{
		Debug.Log("Create New");

		m_PublishedFileId = pCallback.m_nPublishedFileId;
		UpdateItem();
	}

	void UpdateItem()
	{
		// The setters below only record changes on this handle; SubmitItemUpdate sends them
		// together.
		m_UGCUpdateHandle = SteamUGC.StartItemUpdate(
			SteamUtils.GetAppID(),
			m_PublishedFileId
		);

		Debug.Log("Upload " + m_CreateItem.m_ItemTitle);
		bool _result = false;
		_result = SteamUGC.SetItemTitle(
			m_UGCUpdateHandle,
			m_CreateItem.m_ItemTitle
		);
		
		if ( !string.IsNullOrEmpty(m_CreateItem.m_Description))
		{
			_result = SteamUGC.SetItemDescription(
				m_UGCUpdateHandle,
				m_CreateItem.m_Description
			);
		}
		
		_result = SteamUGC.SetItemUpdateLanguage(
			m_UGCUpdateHandle,
			"english"
		);
		
		_result = SteamUGC.SetItemVisibility(
			m_UGCUpdateHandle,
			m_CreateItem.m_Visibility
		);
		
		if ( null != m_CreateItem.m_Tags )
		{
			_result = SteamUGC.SetItemTags(
				m_UGCUpdateHandle,
				m_CreateItem.m_Tags
			);
		}
		
		// The whole last-opened project folder is uploaded as the item's content.
		_result = SteamUGC.SetItemContent(
			m_UGCUpdateHandle,
			FTKMaker.Instance.m_LastOpenPath
		);

		string _image = GameDefManager.GetModImageFile(
			FTKMaker.Instance.m_LastOpenPath,
			GameDefinition.PREVIEW_IMAGE
		);
		// A found preview image becomes the main preview and is also added as an extra image
		// preview.
		if ( !string.IsNullOrEmpty(_image) )
		{
			_result = SteamUGC.SetItemPreview(
				m_UGCUpdateHandle,
				_image
			);
			_result = SteamUGC.AddItemPreviewFile(
				m_UGCUpdateHandle,
				_image,
				EItemPreviewType.k_EItemPreviewType_Image
			);

			_result = SteamUGC.UpdateItemPreviewFile(
				m_UGCUpdateHandle,
				0,
				_image
			);
		}
		
		SteamAPICall_t _handle = SteamUGC.SubmitItemUpdate(
			m_UGCUpdateHandle,
			string.Empty
		);
		CallResult<SubmitItemUpdateResult_t> _result2 = CallResult<SubmitItemUpdateResult_t>.Create(OnSubmitItemUpdateResult);

		_result2.Set(_handle, null);
	}

	void OnSubmitItemUpdateResult(
		SubmitItemUpdateResult_t pCallback,
		bool bIOFailure)
	{
		Debug.Log("Submit Complete");

		m_UploadingDialog.Hide();

		string _msg = "Upload Complete";
		if ( pCallback.m_eResult != EResult.k_EResultOK )
		{
			_msg = "Error: " + pCallback.m_eResult;
		}
		// The same wait dialog is shown again with a Close action and the result, e.g. "Error:
		// k_EResultTimeout".
		m_UploadingDialog.Show(
			"Steam Workshop",
			_msg,
			new DialogActions()
				.Add("Close", ()=>{ Dialog.Close(); return true; })
		);
	}

	/// <summary>
	/// Destroys the form FillUI built, so the next Show starts from an empty root.
	/// </summary>
	void OnDisable()
	{
		foreach( Transform _child in this.m_DialogRoot )
		{
			Destroy(_child.gameObject );
		}
	}

	public void Update()
	{
		UpdateButtonText();
	}
}
