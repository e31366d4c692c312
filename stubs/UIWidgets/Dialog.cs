// Stand-in for UIWidgets (Dialog): a window with a title, a message and a Button per action; an action returning true hides it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UIWidgets
{
	public class Dialog : MonoBehaviour
	{
		[SerializeField]
		Text titleText;
		[SerializeField]
		Text contentText;
		[SerializeField]
		Transform buttonsContainer;
		[SerializeField]
		InputField pathInput;

		// A new dialog from this one as template, beside it.
		public Dialog Clone()
		{
			return Instantiate(this, transform.parent);
		}

		// Position, icon and the modal backdrop only draw; nothing here draws.
		public void Show(string title = null, string message = null, DialogActions buttons = null, string focusButton = null,
			Vector3? position = null, Sprite icon = null, bool modal = false, Sprite modalSprite = null, Color? modalColor = null)
		{
			titleText = Part(titleText, "Title");
			contentText = Part(contentText, "Message");
			titleText.text = title ?? string.Empty;
			contentText.text = message ?? string.Empty;

			if (buttonsContainer == null)
			{
				GameObject g = new GameObject("Buttons");
				g.transform.SetParent(transform, false);
				buttonsContainer = g.transform;
			}
			while (buttonsContainer.childCount > 0)
			{
				Transform old = buttonsContainer.GetChild(0);
				old.SetParent(null);
				Destroy(old.gameObject);
			}
			if (buttons != null)
			{
				foreach (KeyValuePair<string, Func<bool>> action in buttons)
				{
					GameObject g = new GameObject(action.Key);
					g.transform.SetParent(buttonsContainer, false);
					Button button = g.AddComponent<Button>();
					Part(null, "Text", g.transform).text = action.Key;
					Func<bool> run = action.Value;
					button.onClick.AddListener(() => { if (run == null || run()) Hide(); });
				}
			}
			gameObject.SetActive(true);
		}

		Text Part(Text text, string name, Transform parent = null)
		{
			if (text != null)
				return text;
			GameObject g = new GameObject(name);
			g.transform.SetParent(parent ?? transform, false);
			return g.AddComponent<Text>();
		}

		// For the file and folder dialogs: the path typed or picked, handed on when it names what exists.
		internal void ShowPathChoice(string title, string path, Func<string, bool> exists, Action<string> onSelect)
		{
			if (pathInput == null)
			{
				GameObject g = new GameObject("Path");
				g.transform.SetParent(transform, false);
				pathInput = g.AddComponent<InputField>();
			}
			pathInput.text = path ?? string.Empty;
			InputField input = pathInput;
			Show(title, path, new DialogActions()
				.Add("Select", () =>
				{
					if (!exists(input.text))
						return false;
					onSelect(input.text);
					return true;
				})
				.Add("Cancel", Close));
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public static bool Close()
		{
			return true;
		}
	}
}
