/*
 * After each frame's updates, places this object at the player's controlled object and gives it
 * the free-look camera's rotation.
 */
using UnityEngine;

public class AudioListenerController : MonoBehaviour 
{
	Transform selfTransform;
	public static AudioListenerController I;
	void Awake ()
	{
		selfTransform = transform;
		I = this;
	}
	
	void LateUpdate () 
	{
		selfTransform.position = Player.CurrentObjectPlayerControl.position;
		selfTransform.rotation = FreeLookCam.I.thisTrans.rotation;
	}
}
