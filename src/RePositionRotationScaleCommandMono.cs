/*
 * Wraps a serialized RePositionRotationScale command as a component and returns it as the
 * executor. Context-menu actions pass this transform to the command's GetData and SetData.
 */
using UnityEngine;

public class RePositionRotationScaleCommandMono : IICommand
{
	[SerializeField] RePositionRotationScale m_Command;

	public override ICommand<GameObject> GetExecutor()
	{
		return m_Command;
	}

	[ContextMenu("GetDataFromChild")]
	void GetData()
	{
		m_Command.GetData(transform);
	}

	[ContextMenu("SetDataInChild")]
	void SetData()
	{
		m_Command.SetData(transform);
	}
}
