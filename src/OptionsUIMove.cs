/*
 * Places this object at one of two local positions depending on the DLC flag.
 */
using UnityEngine;

public class OptionsUIMove : Singleton<OptionsUIMove>
{
	public Vector3 DLCTrans;

	public Vector3 NODLCTrans;

	public void MovePos ()
	{
		transform.localPosition = (Data.DLCStatus ? DLCTrans : NODLCTrans);
	}
}
