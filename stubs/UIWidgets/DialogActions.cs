// Stand-in for UIWidgets (DialogActions): the buttons of a dialog in order, each a name and an action that returns true to close.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UIWidgets
{
	public class DialogActions : IEnumerable<KeyValuePair<string, Func<bool>>>
	{
		List<KeyValuePair<string, Func<bool>>> m_Actions = new List<KeyValuePair<string, Func<bool>>>();

		public DialogActions Add(string name, Func<bool> action)
		{
			m_Actions.Add(new KeyValuePair<string, Func<bool>>(name, action));
			return this;
		}

		public IEnumerator<KeyValuePair<string, Func<bool>>> GetEnumerator()
		{
			return m_Actions.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_Actions.GetEnumerator();
		}
	}
}
