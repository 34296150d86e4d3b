/*
 * Prepares a renderer for distance-based culling. At Start it builds RenderData holding the
 * renderer, position, squared draw distance and static flag, and registers it with
 * DisableRenderOnDistance; OnDestroy unregisters it. A Rigidbody on the object or a parent makes
 * it non-static, and non-static data keeps the transform so its position can be followed.
 * RenderOnDistance2 takes its renderer from children.
 */
namespace OptimizeOnDistance {
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	
	// Не забудь, что он существует и что нужно очищать все разметки из дочерних и самого объекта; Совет кодеру - никогда не используй компонент при КАСКАДЕ объектов или очищай разметки у дочерних объектов.
	public class RenderOnDistance : MonoBehaviour {
		#region RenderDistance
		/// <summary>
		/// Limits for the squared distance; 2,000,000 is about 1414 units, and the default equals a
		/// Dist of 100.
		/// </summary>
		public const float MaxRenderSqrDistance = 2000000f;
		public const float MinRenderSqrDistance = -1f;
		public const float DefaultRenderSqrDistance = 100f * 100f;
		
		[Tooltip("Если на объекте или его наследниках есть Rigidbody, то Static будет false")]
		public bool IsStatic = true;

		[Header("Тыкни правой кнопкой, есть функция измнения в общем скрипте")]
		public bool DontRegister;

		public bool AdditionalRendersFromChilds;
		
		public float Dist = 100.0f;	

		private static Vector3 targetPos;
		private Vector3 tmpV3;
		private Transform TF;

		[NonSerialized]
		public RenderData data;
		
		#endregion
	
		#region Inner
		
		[HideInInspector, SerializeField]
		private Rigidbody m_RB;
		
		[ContextMenu("GetRenderersFromChilds")]
		void GetRenderers() {
			if (this.data == null) {
				Debug.LogError("Data is null");
				return;
			}
			List<Renderer> rends = new List<Renderer>(this.GetComponentsInChildren<Renderer>(true));
			if (rends.Count == 0) return;
			if (data.Renderer == null) {
				data.Renderer = rends[0];
				rends.RemoveAt(0);
			}
			data.SetAdditionalRenderers(rends.ToArray());
		}
		
		[ContextMenu("ClearAllChilds")]
		void ClearAllChilds() {
			var comps = this.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < comps.Length; i++) {
				var all = comps[i].gameObject.GetComponentsInChildren<RenderOnDistance>(true);
				for (int j = 0; j < all.Length; j++) {
					if ( Application.isPlaying ) {
						Destroy( all[j] );
					} else {
						DestroyImmediate( all[j] );
					}
				}
			}
		}
		#endregion

		public void CopyFromData(RenderData _data) {
			// A negative squared distance leaves Dist unchanged; 2500 gives Dist 50.
			if (_data.SqrDistance >= 0) {
				this.Dist = (float)Math.Sqrt(_data.SqrDistance);
			}
			this.AdditionalRendersFromChilds = _data.AdditionalRendersFromChilds;
			this.IsStatic = _data.IsStatic;
		}
		
		public void Clone(RenderOnDistance _data) {
			this.Dist = _data.Dist;
			this.AdditionalRendersFromChilds = _data.AdditionalRendersFromChilds;
			this.IsStatic = _data.IsStatic;
		}

		
		void GetStatic() {
			// The Rigidbody lookup is cached; the flag is only ever switched from static to
			// non-static, never back.
			if (m_RB == null) {
				m_RB = this.GetComponent<Rigidbody>();
				if (m_RB == null) m_RB = this.GetComponentInParent<Rigidbody>();
			}
			
			if (IsStatic && m_RB != null)
				IsStatic = false;
		}

		[ExecuteInEditMode]
		void Awake()
		{
			GetStatic();
			TF = transform;
		}

		void Start() {
			Init();
		}

		/// <summary>
		/// Registration runs only when DontRegister is false; with it true the component removes
		/// itself without registering anything.
		/// </summary>
		private void Init() {
			
			if (DontRegister) {
				Destroy( this );
				return;
			}
			
			data = GetRenderData();

			// Null means no renderer was found, and GetRenderData has already destroyed this
			// component.
			if (data == null) {
				Destroy( this );
				return;
			}
			
			// Static data keeps only StaticPosition; only moving objects hand over their
			// transform.
			if (!IsStatic)
				data.tf = TF;

			DisableRenderOnDistance.Register(data, true);
		}

		void OnDestroy() {
			DisableRenderOnDistance.Register(data, false);
		}

		// Сервисные методы, которые переопределяются в наследниках. Эти методы у каждого класса наследника разные.
		public virtual Renderer GetRender() {
			return GetComponent<Renderer>();
		}
		

		// Ну и собственно сам метод генерации данных для оптимизации рендера.
		public RenderData GetRenderData() {
			// Existing data is reused and refilled rather than replaced.
			if (data == null) data = new RenderData();
			
			data.GO = this.gameObject;
			data.Renderer = GetRender();
			
			if (AdditionalRendersFromChilds) {
				GetRenderers();
			}
			
			if (!data.Renderer) {
				if (data.GO != null) {
					Debug.LogError($"Destroy={data.GO}");	
				}
				if (Application.isPlaying) {
					Destroy(this);
				} else {
					DestroyImmediate(this);
				}
				
				return null;
			}
			
			data.StaticPosition = this.transform.position;
			
			GetStatic();
			
			data.IsStatic = IsStatic;
			data.AdditionalRendersFromChilds = AdditionalRendersFromChilds;
			
			// Dist 150 gives 22500; Dist 2000 gives 4,000,000, which is clamped to 2,000,000.
			data.SqrDistance = Mathf.Clamp(Dist*Dist, MinRenderSqrDistance, MaxRenderSqrDistance);
			data.CurSqrDist = data.SqrDistance;

			// A Dist of 0 gives 0, so the data starts disabled and marked as not rendering.
			data.enabled = data.SqrDistance > 0;
			data.isRenderer = (byte) (data.SqrDistance > 0 ? 1 : 0);

			return data;
		}
		
		void Update2() {
			targetPos = Player.CurrentObjectPlayerControl.position;
			tmpV3 = TF.position;
			if ((targetPos.x-tmpV3.x)*(targetPos.x-tmpV3.x) + (targetPos.y-tmpV3.y)*(targetPos.y-tmpV3.y) + (targetPos.z-tmpV3.z)*(targetPos.z-tmpV3.z) > data.SqrDistance) {
				if (data.isRenderer == 1) {
					data.Renderer.enabled = false;
					data.isRenderer = 0;
				}
			} else {
				if (data.isRenderer == 0) {
					data.Renderer.enabled = true;
					data.isRenderer = 1;
				}
			}
		}
	}
	
	public class RenderOnDistance2 : RenderOnDistance {
		/// <summary>
		/// Searches children including inactive ones; the object itself is checked first.
		/// </summary>
		public override Renderer GetRender() => 
			GetComponentInChildren<Renderer>(true);
	}
}
