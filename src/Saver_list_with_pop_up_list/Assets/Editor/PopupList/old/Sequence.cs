/*
 * Runs a list of SequenceElement entries one after another as a Unity coroutine, waiting on each
 * element's optional delay and duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Sequence
{
	public SequenceElement[] elementArray;
	public string name = "NewSequence";
	public bool isPlaying = false;
	public bool foldOut;
	
	public Sequence() : this("NewSequence") {}
	
	public Sequence(string n)
    {
        name = n;
        elementArray = new SequenceElement[0];
	}
	
	public IEnumerator Play()
	{
		// isPlaying blocks a second concurrent run; the extra call only logs a warning.
		if (!isPlaying)
		{
			isPlaying = true;

			foreach (SequenceElement element in elementArray)
			{
				// Disabled elements, and ones still flagged as playing, are skipped without any
				// wait.
				if (element.isPlaying || !element.enabled) continue;

				element.isPlaying = true;

				if (element.waitDelay && element.delay > 0) { yield return new WaitForSeconds(element.delay); }
				element.Play();

				if (element.waitDuration  && element.duration > 0) { yield return new WaitForSeconds(element.duration); }
				element.isPlaying = false;
			}
			
			isPlaying = false;
		}
		else
		{
			Debug.LogWarning(name + " is already playing.");
		}
	}

}
