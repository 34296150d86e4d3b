/*
 * Holds traffic-light data and runs the light cycles. Each TSTrafficLight copies its serialized
 * phases and controlled points into a TrafficLightInfo on Awake and adds it to a static list. On
 * Start it resolves the point references through TSMainManager.Instance, binds its renderer, and
 * removes itself. TSTrafficLightController takes that list in its own Start and, each frame, steps
 * every light through its phases. Red phases, and yellow ones when enabled, reserve the controlled
 * points under the light's ID, green clears them, and the current phase is written to a shader
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Runtime.CompilerServices;
#pragma warning disable 108
namespace TrafficLightSpace
{
	/// <summary>
	/// One phase of a light's cycle: its colour and how long it lasts before the controller moves
	/// on.
	/// </summary>
	[Serializable]
	public class TSLight
	{
		public TrafficLightType lightType;

		public float lightTime = 20f;
	}

	/// <summary>
	/// Addresses either a lane point (connector -1) or a point on one of that lane's connectors;
	/// Init resolves the indices into lane2, connector2 and point2 for the controller.
	/// </summary>
	[Serializable]
	public class TSPointReference
	{
		public int lane;

		public int connector;

		public int point;

		public TSLaneInfo lane2;

		public TSLaneConnector connector2;

		/// <summary>
		/// The controller tests this field, not connector, to decide whether to touch connector2,
		/// yet connector2 is set only when connector is not -1.
		/// </summary>
		public int isConnector;

		public TSPoints point2;

		public void Init( TSMainManager m )
		{
			lane2 = m.lanes[lane];
			if (connector == -1) {
				point2 = lane2.points[point];
				return;
			}
			connector2 = lane2.connectors[connector];
			point2 = connector2.points[point];
		}
	}

	/// <summary>
	/// Per-light runtime state shared by TSTrafficLight and the controller: the phase index, the
	/// remaining time, the phase shown and the points it governs.
	/// </summary>
	[Serializable]
	public class TrafficLightInfo
	{
        [HideInInspector]
        public VisualTrafficLight View;

        [HideInInspector]
        public int CountLights;

        [HideInInspector]
        public int CountPointsNormalLight;

        /// <summary>
        /// When false, yellow phases leave the points as the previous phase set them.
        /// </summary>
        public bool yellowLightsStopTraffic = true;

        [HideInInspector]
        public float curTimer;

        [HideInInspector]
        public int lightToPlay;

        /// <summary>
        /// Written into reservationID by red phases and reset to 0 by green; Awake sets it from the
        /// GameObject's instance ID.
        /// </summary>
        [HideInInspector]
        public int trafficLightID;

        [HideInInspector]
        public TrafficLightType CurLightType;

        public TSLight[] lights;
        public TSPointReference[] pointsNormalLight;
	}

	public class VisualTrafficLight
    {
        private const string ShaderPropertyName = "_TypeColor";
        public Material material;

        /// <summary>
        /// Looked up once for all instances; the static flag stops later Init calls from repeating
        /// the lookup.
        /// </summary>
        public static int idProperty = 0;
        private static bool initProperty = false;

        public byte EnabledRenderer;
        public OptimizeOnDistance.RenderData Data;

        /// <summary>
        /// Data must already be assigned, as TSTrafficLight.Start does before calling this.
        /// </summary>
        public void Init()
        {
            if (initProperty == false)
            {
                initProperty = true;
                idProperty = Shader.PropertyToID(ShaderPropertyName);
            }
            material = Data.Renderer.material;
            EnabledRenderer = Data.isRenderer;
        }
	}

	[Serializable]
	public sealed class TSTrafficLight : MonoBehaviour
	{
        /// <summary>
        /// Gathers every light's info between the scene's Awake calls and the controller's Start,
        /// which takes it and sets it to null.
        /// </summary>
        public static List<TrafficLightInfo> list = null;
		public TSMainManager manager;

		public OptimizeOnDistance.RenderOnDistance Renderer;
		public TrafficLightInfo info;
		[SerializeField]
		public List<TSLight> lights = new List<TSLight>();
		public List<TSPointReference> pointsNormalLight = new List<TSPointReference>();

        private static bool initList = false;

		/// <summary>
		/// Unity runs every Awake of objects loaded with the scene before any Start, so all scene
		/// lights are in the list by the time the controller reads it.
		/// </summary>
		private void Awake()
		{
			info.trafficLightID = gameObject.GetInstanceID();
            info.View = new VisualTrafficLight();

            info.lights = lights.ToArray();
			info.pointsNormalLight = pointsNormalLight.ToArray();

			info.CountLights = info.lights.Length;
			info.CountPointsNormalLight = info.pointsNormalLight.Length;

			info.lightToPlay = 0;
            info.CurLightType = TrafficLightType.NoLights;

            if (initList == false) {
                list = new List<TrafficLightInfo>();
                initList = true;
            }
            list.Add(info);
        }

        private void OnDestroy()
        {
            // Reset here so the next light to wake begins a new list.
            initList = false;
        }

        /// <summary>
        /// Without a RenderOnDistance component, render data is built from this object's own
        /// Renderer and marked visible. The component then destroys itself, while its info stays
        /// referenced by the list.
        /// </summary>
        private void Start()
        {
            Renderer = GetComponent<OptimizeOnDistance.RenderOnDistance>();
            if (Renderer != null)
            {
                info.View.Data = Renderer.data;
            }
            else
            {
                info.View.Data = new OptimizeOnDistance.RenderData();
                info.View.Data.Renderer = GetComponent<Renderer>();
                info.View.Data.GO = info.View.Data.Renderer.gameObject;
                info.View.Data.isRenderer = 1;
            }
            for (int i = 0; i < info.CountPointsNormalLight; i++)
			{
				info.pointsNormalLight[i].Init( TSMainManager.Instance);
			}
            info.View.Init();

            Destroy(this);
		}

		/// <summary>
		/// Appends a phase by rebuilding info.lights with one more entry and keeps CountLights in
		/// step; the local list hides the static one.
		/// </summary>
		public void AddLight( TrafficLightType type, float time )
		{
			List<TSLight> list = new List<TSLight>(info.lights);
            
			list.Add(new TSLight
			{
				lightType = type,
				lightTime = time
			});
			info.lights = list.ToArray();
			info.CountLights = info.lights.Length;
		}
	}

    public sealed class TSTrafficLightController : MonoBehaviour
    {
        private TrafficLightInfo[] Lights;

        private TrafficLightInfo tli;
        private TSLight tsl;

        private int count;

        /// <summary>
        /// Takes the collected infos and clears the static list, so this controller drives only the
        /// lights registered before its Start.
        /// </summary>
        private void Start()
        {
            Lights = TSTrafficLight.list.ToArray();
            TSTrafficLight.list = null;
            count = Lights.Length;
        }

        /// <summary>
        /// Each light runs on its own: when its timer is out, it applies the phase at lightToPlay,
        /// advances the index and loads that phase's time. CurLightType starts as NoLights, so the
        /// first phase always applies. A light whose last and first phases are both red, such as
        /// east's 56 and 28, does not reapply anything across the wrap and stays red for 84. Each
        /// light needs at least one phase.
        /// </summary>
        private void Update()
        {
            for (int i = 0; i < count; i++)
            {
                tli = Lights[i];
                if (tli.curTimer <= 0f)
                {
                    tsl = tli.lights[tli.lightToPlay];
                    if (tli.CurLightType != tsl.lightType)
                    {
                        tli.CurLightType = tsl.lightType;
                        if (tli.CurLightType == TrafficLightType.Green)
                        {
                            for (int j = 0; j < tli.CountPointsNormalLight; j++)
                            {
                                TSPointReference pointReference = tli.pointsNormalLight[j];
                                // Green frees the points; connector points also lose the light's
                                // hold on their connector.
                                if (pointReference.isConnector == -1)
                                {
                                    pointReference.point2.reservationID = 0;
                                }
                                else
                                {
                                    pointReference.point2.reservationID = 0;
                                    pointReference.connector2.connectorReservedByTrafficLight = false;
                                }
                            }
                        }
                        else if (tli.CurLightType == TrafficLightType.Red)
                        {
                            // Red, and yellow when yellowLightsStopTraffic is set, reserve every
                            // point under the light's ID; connector points also mark their
                            // connector as held and clear the car recorded as reserving the point.
                            for (int k = 0; k < tli.CountPointsNormalLight; k++)
                            {
                                TSPointReference pointReference = tli.pointsNormalLight[k];
                                pointReference.point2.reservationID = tli.trafficLightID;
                                if (pointReference.isConnector != -1)
                                {
                                    pointReference.connector2.connectorReservedByTrafficLight = true;
                                    pointReference.point2.carwhoReserved = null;
                                }
                            }
                        }
                        else if (tli.yellowLightsStopTraffic)
                        {
                            for (int l = 0; l < tli.CountPointsNormalLight; l++)
                            {
                                TSPointReference pointReference = tli.pointsNormalLight[l];
                                pointReference.point2.reservationID = tli.trafficLightID;
                                if (pointReference.isConnector != -1)
                                {
                                    pointReference.connector2.connectorReservedByTrafficLight = true;
                                    pointReference.point2.carwhoReserved = null;
                                }
                            }
                        }
                        // Keeps the cached renderer flag in step with the render data, and writes
                        // the phase to the shader, as its enum value, only while the renderer is
                        // on.
                        if (tli.View.EnabledRenderer != tli.View.Data.isRenderer)
                        {
                            tli.View.EnabledRenderer = tli.View.Data.isRenderer;
                        }
                        if (tli.View.EnabledRenderer == 1)
                        {
                            tli.View.material.SetInt(VisualTrafficLight.idProperty, (int)tli.CurLightType);
                        }
                    }
                    // Wraps to the first phase after the last: with 4 phases, index 3 goes back to
                    // 0.
                    tli.lightToPlay = ((tli.lightToPlay + 1 == tli.CountLights) ? 0 : (tli.lightToPlay + 1));
                    tli.curTimer = tsl.lightTime;
                }
                else
                {
                    tli.curTimer -= TimeManager.TimeDeltaTime;
                }
            }
        }
    }
}
