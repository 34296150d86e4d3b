/*
 * Builds the phase schedules for a group of three or four traffic lights placed as child objects,
 * writing a cyclic green, yellow and red list into each child's TSTrafficLight.lights.
 * CreateLogicLights picks the layout by child count. Every schedule in a group has the same total
 * length, and the opening red phases are staggered, so the approaches turn green one after
 * another. Each child must carry a TSTrafficLight, and TSTrafficLight.Awake later copies these
 * lists into its runtime info.
 */
using System.Linq;
using UnityEngine;
using TrafficLightSpace;


public class TSTrafficLightGroupManager : MonoBehaviour
{
	/// <summary>
	/// Length of every green phase, and the base from which the red lengths are built.
	/// </summary>
	public float greenLightTime = 25f;

	/// <summary>
	/// Length of every yellow phase; yellow is shown both before and after each green.
	/// </summary>
	public float yellowLightTime = 3f;

	/// <summary>
	/// Only groups of exactly three or four children get schedules; any other count leaves the
	/// lights unchanged.
	/// </summary>
	public void CreateLogicLights(){

		int countChildren = transform.childCount;

		if( countChildren == 3 ){

			ThreeLightState();
		}else if( countChildren == 4 ){

			QuadroLightState();
		}
	}

	/// <summary>
	/// The component removes itself as soon as it wakes, so CreateLogicLights has effect only on an
	/// instance that has not yet been destroyed.
	/// </summary>
	private void Awake(){

		Destroy( this );
	}

	/// <summary>
	/// Children 0 to 3 are taken in order as north, east, south and west. Each cycle lasts 4g + 5y,
	/// which is 115 with the defaults 25 and 3, so the four lights stay aligned.
	/// </summary>
	private void QuadroLightState()
	{


		TSTrafficLight lightNorth = transform.GetChild( 0).GetComponent<TSTrafficLight>();
		TSTrafficLight lightEast  = transform.GetChild( 1).GetComponent<TSTrafficLight>();
		TSTrafficLight lightSouth = transform.GetChild( 2).GetComponent<TSTrafficLight>();
		TSTrafficLight lightWest  = transform.GetChild( 3).GetComponent<TSTrafficLight>();

		// North opens green at time 0 and stays green until 25.
		TSLight[] northLights = new TSLight[] { new TSLight(), new TSLight(), new TSLight(), new TSLight() };
		northLights[0].lightType = TrafficLightType.Green;
		northLights[0].lightTime = greenLightTime;
		northLights[1].lightType = TrafficLightType.Yellow;
		northLights[1].lightTime = yellowLightTime;
		northLights[2].lightType = TrafficLightType.Red;
		// This red covers the other three greens plus their yellows: 3 × (25 + 3) = 84.
		northLights[2].lightTime = 3f * (greenLightTime + yellowLightTime);
		northLights[3].lightType = TrafficLightType.Yellow;
		northLights[3].lightTime = yellowLightTime;

		lightNorth.lights = northLights.ToList();

		// East waits red through north's green and yellow (28), shows yellow, and turns green at
		// 31.
		TSLight[] eastLights = new TSLight[] { new TSLight(), new TSLight(), new TSLight(), new TSLight(), new TSLight() };
		eastLights[0].lightType = TrafficLightType.Red;
		eastLights[0].lightTime = greenLightTime + yellowLightTime;
		eastLights[1].lightType = TrafficLightType.Yellow;
		eastLights[1].lightTime = yellowLightTime;
		eastLights[2].lightType = TrafficLightType.Green;
		eastLights[2].lightTime = greenLightTime;
		eastLights[3].lightType = TrafficLightType.Yellow;
		eastLights[3].lightTime = yellowLightTime;
		eastLights[4].lightType = TrafficLightType.Red;
		// The trailing red of 2 × 28 = 56 brings east's cycle to 115, so it stays in step with
		// north.
		eastLights[4].lightTime = 2f * (greenLightTime + yellowLightTime);

		lightEast.lights = eastLights.ToList();

		// South waits 56, shows yellow, and is green from 59 to 84.
		TSLight[] southLights = new TSLight[] { new TSLight(), new TSLight(), new TSLight(), new TSLight(), new TSLight() };
		southLights[0].lightType = TrafficLightType.Red;
		southLights[0].lightTime = 2f * (greenLightTime + yellowLightTime);
		southLights[1].lightType = TrafficLightType.Yellow;
		southLights[1].lightTime = yellowLightTime;
		southLights[2].lightType = TrafficLightType.Green;
		southLights[2].lightTime = greenLightTime;
		southLights[3].lightType = TrafficLightType.Yellow;
		southLights[3].lightTime = yellowLightTime;
		southLights[4].lightType = TrafficLightType.Red;
		southLights[4].lightTime = greenLightTime + yellowLightTime;

		lightSouth.lights = southLights.ToList();

		// West waits 84, shows yellow, and is green from 87 to 112.
		TSLight[] westLights = new TSLight[] { new TSLight(), new TSLight(), new TSLight(), new TSLight() };
		westLights[0].lightType = TrafficLightType.Red;
		westLights[0].lightTime = 3f * (greenLightTime + yellowLightTime);
		westLights[1].lightType = TrafficLightType.Yellow;
		westLights[1].lightTime = yellowLightTime;
		westLights[2].lightType = TrafficLightType.Green;
		westLights[2].lightTime = greenLightTime;
		westLights[3].lightType = TrafficLightType.Yellow;
		westLights[3].lightTime = yellowLightTime;

		lightWest.lights = westLights.ToList();
	}

	/// <summary>
	/// Three-way version of the same pattern: each cycle is 3g + 4y = 87 with the defaults, and the
	/// greens start at 0, 31 and 59.
	/// </summary>
	private void ThreeLightState()
	{
		TSTrafficLight lightRoad1 = transform.GetChild( 0).GetComponent<TSTrafficLight>();
		TSTrafficLight lightRoad2 = transform.GetChild( 1).GetComponent<TSTrafficLight>();
		TSTrafficLight lightRoad3 = transform.GetChild( 2).GetComponent<TSTrafficLight>();

		TSLight[] lights = new TSLight[] { new TSLight(), new TSLight(), new TSLight(), new TSLight() };
		lights[0].lightType = TrafficLightType.Green;
		lights[0].lightTime = greenLightTime;
		lights[1].lightType = TrafficLightType.Yellow;
		lights[1].lightTime = yellowLightTime;
		lights[2].lightType = TrafficLightType.Red;
		// Red covers the other two greens and their yellows: 2 × (25 + 3) = 56.
		lights[2].lightTime = greenLightTime + greenLightTime + yellowLightTime + yellowLightTime;
		lights[3].lightType = TrafficLightType.Yellow;
		lights[3].lightTime = yellowLightTime;

		lightRoad1.lights = lights.ToList();

		// Road 2 waits 28 and shows yellow, so it turns green at 31.
		TSLight[] lights2 = new TSLight[] { new TSLight(), new TSLight(), new TSLight(), new TSLight(), new TSLight() };
		lights2[0].lightType = TrafficLightType.Red;
		lights2[0].lightTime = greenLightTime + yellowLightTime;
		lights2[1].lightType = TrafficLightType.Yellow;
		lights2[1].lightTime = yellowLightTime;
		lights2[2].lightType = TrafficLightType.Green;
		lights2[2].lightTime = greenLightTime;
		lights2[3].lightType = TrafficLightType.Yellow;
		lights2[3].lightTime = yellowLightTime;
		lights2[4].lightType = TrafficLightType.Red;
		lights2[4].lightTime = greenLightTime + yellowLightTime;

		lightRoad2.lights = lights2.ToList();

		// Road 3 waits 56 and shows yellow, so it turns green at 59.
		TSLight[] lights3 = new TSLight[] { new TSLight(), new TSLight(), new TSLight(), new TSLight() };
		lights3[0].lightType = TrafficLightType.Red;
		lights3[0].lightTime = greenLightTime + greenLightTime + yellowLightTime + yellowLightTime;
		lights3[1].lightType = TrafficLightType.Yellow;
		lights3[1].lightTime = yellowLightTime;
		lights3[2].lightType = TrafficLightType.Green;
		lights3[2].lightTime = greenLightTime;
		lights3[3].lightType = TrafficLightType.Yellow;
		lights3[3].lightTime = yellowLightTime;

		lightRoad3.lights = lights3.ToList();
	}
}
