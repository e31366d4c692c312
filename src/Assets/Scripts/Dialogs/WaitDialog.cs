/*
 * Adds nothing to Dialog; WorkshopDialog clones one to show upload progress.
 */
using UIWidgets;
using UnityEngine;

public class WaitDialog : Dialog
{
}
