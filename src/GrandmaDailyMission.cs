/*
 * A MonoBehaviour whose Start is empty, so it adds no behavior.
 */
using DailyMission;
using UnityEngine;

public class GrandmaDailyMission : MonoBehaviour
{

	void Start()
	{

	}
}
