// Stand-in for PlayMaker's ArrayMaker add-on (PlayMakerArrayListProxy, PlayMakerHashTableProxy): a named ArrayList / Hashtable on a GameObject.
using System.Collections;
using UnityEngine;

public class PlayMakerArrayListProxy : MonoBehaviour
{
	public string referenceName = string.Empty;
	public ArrayList _arrayList = new ArrayList();

	public ArrayList arrayList { get { return _arrayList; } }
}

public class PlayMakerHashTableProxy : MonoBehaviour
{
	public string referenceName = string.Empty;
	public Hashtable _hashTable = new Hashtable();

	public Hashtable hashTable { get { return _hashTable; } }
}
