/*
 * Static helpers that build car effect objects through AddGO. Fire and smoke set their prefab name
 * on the parameters first, while wheel effects use whatever name the caller already put in dp.
 */
using UnityEngine;

namespace VEHICLES.VisualEffects
{
	public class CarVisualEffectController : VisualEffectController
	{
		public const string fire = "CarEngineFire";
		public const string smoke = "CarEngineSmoke";
		public const string wheelSlipAsphalt = "wheelSlipAsphalt";
		public const string wheelSlipSand = "wheelSlipSand";

		public static GameObject AddWheelEffect(DefaultParameters dp)
		{
			return AddGO(dp);
		}

		public static GameObject AddFire(DefaultParameters dp, bool useDmg = false)
		{
			dp.namePrefab = fire;
			var go = AddGO(dp);
			return go;
		}

		public static GameObject AddSmoke(DefaultParameters dp)
		{
			dp.namePrefab = smoke;
			return AddGO(dp);
		}
	}
}
