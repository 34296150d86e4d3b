/*
 * Draws the predicted arc of the player's current traced weapon with a LineRenderer. It places a
 * decal where the arc first meets the layer mask. Each frame it steps a projectile from the
 * weapon's trace position under gravity, casting a line only every few steps. It clears the line
 * and hides the decal once tracing stops. The weapon is swapped through the inventory slot events
 * subscribed in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class TracerController : MonoBehaviour {

	[SerializeField]
	GameObject m_tracedWeapon;
	ITracedWeapon m_weapon;

	[SerializeField]
	LineRenderer m_Line;

	[Header("Draw line")]
	[SerializeField]
	int m_drawStepsMaxCount = 9;
	[SerializeField]
	float m_drawTimeStep = 0.25f;
	[SerializeField]
	int m_castEveryDrawPoints = 3;

	[Header("Hit decal")]
	[SerializeField]
	Transform m_hitTr;
	
	Vector3 m_gravity = Physics.gravity;

	[Header("Ray cast")]
	[SerializeField]
	LayerMask m_layerMask;
	
	Vector3 m_gravStep;

	void Awake() {
		// Gravity is folded into one velocity change per draw step, so m_drawTimeStep must be set
		// before Awake.
		m_gravStep = m_gravity * m_drawTimeStep;
	}

	void Start() {
		Player.Info.Inventory.Slots.OnAddObjectInSlots += ChangeWeapon;
		Player.Info.Inventory.Slots.OnRemoveObjectInSlots += RemoveWeapon;
	}

	void ChangeWeapon(GameObject weapon) {
		if (weapon == null) {
			m_weapon = null;
			return;
		}
		m_weapon = weapon.GetComponent<ITracedWeapon>();
	}

	void RemoveWeapon() {
		m_weapon = null;

	}

	void OnChangeCurrentWeapon(WeaponsKinds kind) {
		Debug.LogError("ON CHANGE CURRENT (" + System.Enum.GetName(typeof(WeaponsKinds), kind) + ")");
	}

	[ContextMenu("get interface")]
	public void Init() {
		m_weapon = m_tracedWeapon.GetComponent<ITracedWeapon>();
	}

	Vector3 cast1, cast2;
	Vector3 vel, velStep;

	RaycastHit hit;

	bool activeHit;

	Vector3 hitPos;
	Quaternion hitRot;

	TraceArgs trArgs;
	bool needTrace;
	bool isTraced;

	List<Vector3> buffer = new List<Vector3>(10);
	List<Vector3> m_points = new List<Vector3>(100);
	void Update() {
		if (m_weapon != null) {
			trArgs = m_weapon.GetTraceArgs();
			needTrace = trArgs.need;
		} else {
			needTrace = false;
		}
		

		if (needTrace) {
			isTraced = true;
			cast1 = trArgs.pos;
			cast2 = cast1;

			m_points.Add(cast1);

			vel = trArgs.dir * trArgs.vel;
			buffer.Clear();
			for (int i = 0; i < m_drawStepsMaxCount; i++) {
				vel += m_gravStep;
				velStep = vel * m_drawTimeStep;
				cast2 += velStep;

				// Casts only on steps where i + 1 is a multiple of m_castEveryDrawPoints, and on
				// the last step. Other points wait in buffer until a cast clears their segment.
				// With 9 steps and every 3, casts happen at i = 2, 5 and 8.
				if (i <= 0 || ((i + 1) % m_castEveryDrawPoints) != 0) {
					if (i != m_drawStepsMaxCount - 1) {
						buffer.Add(cast2);
						continue;
					}
				}

				if (Physics.Linecast(cast1, cast2, out hit, m_layerMask)) {
					// A hit on an early cast adds the segment's midpoint as an extra point;
					// setting i to the step count ends the loop.
					if (i < m_castEveryDrawPoints + 1) {
						m_points.Add((cast1 + hit.point) * 0.5f);
					}
					m_points.Add(hit.point);
					i = m_drawStepsMaxCount;

					activeHit = true;
					// The decal sits 0.1 units off the surface and faces into it.
					hitPos = hit.point + hit.normal * 0.1f;
					hitRot = Quaternion.LookRotation(-hit.normal);
				} else {
					buffer.Add(cast2);
					m_points.AddRange(buffer);
					buffer.Clear();
					cast1 = cast2;

					activeHit = false;
				}
			}

			m_Line.positionCount = m_points.Count;

			m_Line.SetPositions(m_points.ToArray());
			m_points.Clear();

			if (activeHit) {
				if (!m_hitTr.gameObject.activeSelf) {
					m_hitTr.gameObject.SetActive(true);
				}

				m_hitTr.position = hitPos;
				m_hitTr.rotation = hitRot;
			} else{
				if (m_hitTr.gameObject.activeSelf) {
					m_hitTr.gameObject.SetActive(false);
				}
			}
		} else if (isTraced) {
			isTraced = false;

			m_Line.positionCount = 0;
			if (m_hitTr.gameObject.activeSelf)
				m_hitTr.gameObject.SetActive(false);

		}
	}

}
