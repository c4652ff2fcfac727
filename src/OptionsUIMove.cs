using UnityEngine;

public class OptionsUIMove : Singleton<OptionsUIMove>
{
	public Vector3 DLCTrans;

	public Vector3 NODLCTrans;

	public OptionsUIMove ()
	{
	}

	/// <summary>
	/// Call after Data.DLCStatus changes, or the panel keeps its old position.
	/// </summary>
	public void MovePos ()
	{
		base.transform.localPosition = (Data.DLCStatus ? DLCTrans : NODLCTrans);
	}
}
