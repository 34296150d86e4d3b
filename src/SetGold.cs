/*
 * SetGoldCommandMono exposes a serialized SetGold as its command executor. On Execute, SetGold
 * fetches the gold behaviour from GoldMonstersController the first time. When gold may spawn, it
 * registers the target's LifeControl with that behaviour. Execute returns false when no behaviour
 * exists or the target lacks a RenderersContainer or LifeControl, and true otherwise.
 */
using PrilaVan;
using System;
using UnityEngine;

public class SetGoldCommandMono : IICommand
{
	[SerializeField]
	private SetGold m_Command;

	public override ICommand<GameObject> GetExecutor ()
	{
		return m_Command;
	}
}

[Serializable]
public class SetGold : ICommand<GameObject>
{
	private IGoldMonster m_GoldBehaviour;

	private class ColorHashes
	{
		public static readonly int ColorHash;
		public static readonly int AddColorHash;

		static ColorHashes()
		{
			// The shader property IDs are computed once, in the static constructor, the first time
			// ColorHashes is touched.
			ColorHash = Shader.PropertyToID("_Color");
			AddColorHash = Shader.PropertyToID("_AddColor");
		}
	}


	public bool Execute(GameObject go)
	{
		// A behaviour is cached only once one is found. A null result returns false and is looked
		// up again on the next call.
		if(m_GoldBehaviour == null)
		{
			m_GoldBehaviour = GoldMonstersController.GetGoldBehaviour();
			if(m_GoldBehaviour == null)
				return false;
		}

		// When no gold may spawn, the command still reports success and nothing is registered.
		if(!m_GoldBehaviour.CanSpawnGold())
			return true;

		RenderersContainer renderersContainer = go.GetComponent<RenderersContainer>();
		LifeControl lifeControl = go.GetComponent<LifeControl>();
		if(renderersContainer == null || lifeControl == null)
			return false;

		m_GoldBehaviour.RegisterGold(lifeControl);

		return true;
	}
}
