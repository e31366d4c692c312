// Stand-in for Steamworks.NET (SteamUGC): the Steam Workshop of this machine, a folder per published item under
// <FTK_HOME>/steam/workshop/<id> (item.json with its details, content/ with the uploaded folder, its preview images); items made,
// updated and submitted, the user's published items queried; each answer comes through its CallResult on RunCallbacks. The user is
// subscribed to every item of the folder, installed in its content/ once uploaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUGC
	{
		class Item
		{
			public ulong Id;
			public uint Owner, App;
			public string Title = string.Empty, Description = string.Empty, Language, Tags = string.Empty, Preview;
			public int Visibility;
			public DateTime Created, Updated;
			public List<string> Previews = new List<string>();
		}

		class Update { public Item Item; public string Content, Preview; public List<string> Previews; }
		class Query { public uint Account, App, Page; public List<Item> Results = new List<Item>(); }

		const int ResultsPerPage = 50;
		static readonly Dictionary<ulong, Update> s_Updates = new Dictionary<ulong, Update>();
		static readonly Dictionary<ulong, Query> s_Queries = new Dictionary<ulong, Query>();
		static ulong s_LastHandle;

		static SteamUGC() { UnityHost.Resetting += delegate { s_Updates.Clear(); s_Queries.Clear(); }; }

		static string ItemFolder(ulong id) { return Path.Combine(SteamAPI.Folder("workshop"), id.ToString()); }

		static Item Load(ulong id)
		{
			string f = Path.Combine(ItemFolder(id), "item.json");
			return File.Exists(f) ? JsonConvert.DeserializeObject<Item>(File.ReadAllText(f)) : null;
		}

		static IEnumerable<Item> All()
		{
			ulong id;
			foreach (string d in Directory.GetDirectories(SteamAPI.Folder("workshop")))
			{
				Item item = ulong.TryParse(Path.GetFileName(d), out id) ? Load(id) : null;
				if (item != null) yield return item;
			}
		}

		static uint Account { get { return SteamUser.GetSteamID().GetAccountID().m_AccountID; } }

		public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
		{
			if (!SteamAPI.Initialized) return SteamAPICall_t.Invalid;
			Item item = new Item { Owner = Account, App = nConsumerAppId.m_AppId, Created = DateTime.UtcNow };
			item.Id = All().Select(i => i.Id).DefaultIfEmpty(0UL).Max() + 1;
			item.Updated = item.Created;
			Directory.CreateDirectory(ItemFolder(item.Id));
			File.WriteAllText(Path.Combine(ItemFolder(item.Id), "item.json"), JsonConvert.SerializeObject(item, Formatting.Indented));
			return SteamDispatch.Call(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = new PublishedFileId_t(item.Id) });
		}

		public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
		{
			if (!SteamAPI.Initialized) return UGCUpdateHandle_t.Invalid;
			Item item = Load(nPublishedFileID.m_PublishedFileId) ?? new Item { Id = nPublishedFileID.m_PublishedFileId };
			s_Updates[++s_LastHandle] = new Update { Item = item, Previews = new List<string>(item.Previews.Select(p => Path.Combine(ItemFolder(item.Id), p))) };
			return new UGCUpdateHandle_t(s_LastHandle);
		}

		// The change to the update of that handle; false for an unknown handle.
		static bool Change(UGCUpdateHandle_t handle, Action<Update> change)
		{
			Update u;
			if (!s_Updates.TryGetValue(handle.m_UGCUpdateHandle, out u)) return false;
			change(u);
			return true;
		}

		public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) { return Change(handle, u => u.Item.Title = pchTitle ?? string.Empty); }
		public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) { return Change(handle, u => u.Item.Description = pchDescription ?? string.Empty); }
		public static bool SetItemUpdateLanguage(UGCUpdateHandle_t handle, string pchLanguage) { return Change(handle, u => u.Item.Language = pchLanguage); }
		// The game passes its own visibility enum (same values as ERemoteStoragePublishedFileVisibility).
		public static bool SetItemVisibility(UGCUpdateHandle_t handle, Enum eVisibility) { return Change(handle, u => u.Item.Visibility = Convert.ToInt32(eVisibility)); }
		public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) { return Change(updateHandle, u => u.Item.Tags = string.Join(",", pTags)); }
		public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) { return Change(handle, u => u.Content = pszContentFolder); }
		public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) { return Change(handle, u => u.Preview = pszPreviewFile); }
		public static bool AddItemPreviewFile(UGCUpdateHandle_t handle, string pszPreviewFile, EItemPreviewType type) { return Change(handle, u => u.Previews.Add(pszPreviewFile)); }

		public static bool UpdateItemPreviewFile(UGCUpdateHandle_t handle, uint index, string pszPreviewFile)
		{
			Update u;
			if (!s_Updates.TryGetValue(handle.m_UGCUpdateHandle, out u) || index >= u.Previews.Count) return false;
			u.Previews[(int)index] = pszPreviewFile;
			return true;
		}

		// Uploads the update: the item's details, its content folder and preview images copied into the item's folder.
		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
		{
			Update u;
			if (!s_Updates.TryGetValue(handle.m_UGCUpdateHandle, out u)) return SteamAPICall_t.Invalid;
			s_Updates.Remove(handle.m_UGCUpdateHandle);
			Item item = u.Item;
			string folder = ItemFolder(item.Id);
			EResult result = EResult.k_EResultOK;
			if (Load(item.Id) == null || (u.Content != null && !Directory.Exists(u.Content))) result = EResult.k_EResultFileNotFound;
			else if (item.Owner != Account) result = EResult.k_EResultAccessDenied;
			else
			{
				if (u.Content != null)
				{
					string content = Path.Combine(folder, "content");
					if (Directory.Exists(content)) Directory.Delete(content, true);
					foreach (string f in Directory.GetFiles(u.Content, "*", SearchOption.AllDirectories))
					{
						string to = Path.Combine(content, Path.GetRelativePath(u.Content, f));
						Directory.CreateDirectory(Path.GetDirectoryName(to));
						File.Copy(f, to);
					}
				}
				if (u.Preview != null && File.Exists(u.Preview))
				{
					item.Preview = "preview" + Path.GetExtension(u.Preview);
					File.Copy(u.Preview, Path.Combine(folder, item.Preview), true);
				}
				List<string> previews = new List<string>();
				for (int i = 0; i < u.Previews.Count; i++)
				{
					string name = "preview_" + i + Path.GetExtension(u.Previews[i]);
					if (Path.GetFullPath(u.Previews[i]) != Path.GetFullPath(Path.Combine(folder, name))) File.Copy(u.Previews[i], Path.Combine(folder, name), true);
					previews.Add(name);
				}
				item.Previews = previews;
				item.Updated = DateTime.UtcNow;
				File.WriteAllText(Path.Combine(folder, "item.json"), JsonConvert.SerializeObject(item, Formatting.Indented));
			}
			return SteamDispatch.Call(new SubmitItemUpdateResult_t { m_eResult = result });
		}

		public static uint GetNumSubscribedItems()
		{
			return SteamAPI.Initialized ? (uint)All().Count() : 0;
		}

		public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
		{
			if (!SteamAPI.Initialized) return 0;
			uint n = 0;
			foreach (Item i in All().OrderBy(i => i.Id))
			{
				if (n >= cMaxEntries || n >= pvecPublishedFileID.Length) break;
				pvecPublishedFileID[n++] = new PublishedFileId_t(i.Id);
			}
			return n;
		}

		// An item is installed once its content was uploaded: its folder, the size of its files and the time of its last update.
		public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
		{
			punSizeOnDisk = 0;
			pchFolder = null;
			punTimeStamp = 0;
			Item item = SteamAPI.Initialized ? Load(nPublishedFileID.m_PublishedFileId) : null;
			string content = Path.Combine(ItemFolder(nPublishedFileID.m_PublishedFileId), "content");
			if (item == null || !Directory.Exists(content)) return false;
			punSizeOnDisk = (ulong)Directory.GetFiles(content, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length);
			pchFolder = content;
			punTimeStamp = (uint)(item.Updated - DateTime.UnixEpoch).TotalSeconds;
			return true;
		}

		public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType,
			EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
		{
			if (!SteamAPI.Initialized || unPage == 0) return UGCQueryHandle_t.Invalid;
			s_Queries[++s_LastHandle] = new Query { Account = unAccountID.m_AccountID, App = nConsumerAppID.m_AppId, Page = unPage };
			return new UGCQueryHandle_t(s_LastHandle);
		}

		// The user's published items of the app, newest first, a page of them.
		public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
		{
			Query q;
			if (!s_Queries.TryGetValue(handle.m_UGCQueryHandle, out q)) return SteamAPICall_t.Invalid;
			q.Results = All().Where(i => i.Owner == q.Account && i.App == q.App).OrderByDescending(i => i.Created).ThenByDescending(i => i.Id)
				.Skip((int)(q.Page - 1) * ResultsPerPage).Take(ResultsPerPage).ToList();
			return SteamDispatch.Call(new SteamUGCQueryCompleted_t { m_handle = handle, m_eResult = EResult.k_EResultOK, m_unNumResultsReturned = (uint)q.Results.Count });
		}

		public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
		{
			pDetails = new SteamUGCDetails_t();
			Query q;
			if (!s_Queries.TryGetValue(handle.m_UGCQueryHandle, out q) || index >= q.Results.Count) return false;
			Item i = q.Results[(int)index];
			pDetails = new SteamUGCDetails_t { m_nPublishedFileId = new PublishedFileId_t(i.Id), m_eResult = EResult.k_EResultOK, m_rgchTitle = i.Title, m_rgchDescription = i.Description, m_rgchTags = i.Tags };
			return true;
		}
	}
}
