/*
 * Two serializable holders, each pairing a start point with an end point: one as Transforms and
 * one as Vector3 positions. Fields set in the inspector or a constructor are read only through
 * get-only properties. The parameterless constructors give null Transforms or TransUtil.V3Zero
 * vectors.
 */
using UnityEngine;

namespace StartEndPairs{

	[System.Serializable] public sealed class StartEndTRPair
	{
		[SerializeField] private Transform m_startPointTR;
		[SerializeField] private Transform m_endPointTR;

		public StartEndTRPair()
		{
			m_startPointTR = null;
			m_endPointTR = null;
		}
		public StartEndTRPair(Transform startTR, Transform endTR)
		{
			m_startPointTR = startTR;
			m_endPointTR = endTR;
		}

		public Transform StartPointTR{	get { return m_startPointTR; }	}
		public Transform EndPointTR{	get { return m_endPointTR; }	}
	}

	[System.Serializable] public sealed class StartEndV3Pair
	{
		[SerializeField] private Vector3 m_startPointV3;
		[SerializeField] private Vector3 m_endPointV3;

		public StartEndV3Pair()
		{
			m_startPointV3 = TransUtil.V3Zero;
			m_endPointV3 = TransUtil.V3Zero;
		}
		public StartEndV3Pair(Vector3 startV3, Vector3 endV3)
		{
			m_startPointV3 = startV3;
			m_endPointV3 = endV3;
		}

		public Vector3 StartPointV3{	get { return m_startPointV3; }	}
		public Vector3 EndPointV3{	get { return m_endPointV3; }	}
	}
}
