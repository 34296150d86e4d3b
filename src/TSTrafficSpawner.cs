/*
 * Keeps a pool of traffic vehicles around the player. Init creates the pool in DeactiveObjs.
 * Update works on two countdowns: one returns active vehicles that are too far from the player to
 * the pool, and the other places pooled vehicles on free lane points lying in a ring around the
 * player. NewCheckNearLanes gathers the candidate points, and AddCar consumes one candidate per
 * placement: it reserves lane points, sets up navigation and AI state, and seats at least one
 * person. Vehicles move only between ActiveObjs and DeactiveObjs, while AllVehs keeps every pooled
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TSTrafficSpawner : MonoBehaviour
{
	/// <summary>
	/// Cap on active vehicles; Init also divides it among the prefabs to size the pool.
	/// </summary>
	public int MaxObjects = 10;

    /// <summary>
    /// A spawn candidate: the lane and point indices together with the lane and point objects they
    /// refer to.
    /// </summary>
    public struct PointsIndex
    {
        public int lane;
        public int point;

        public TSLaneInfo lane2;
        public TSPoints point2;
    }

#pragma warning disable

	public TSMainManager manager;

	/// <summary>
	/// Holds the first instance to wake; any later instance destroys itself in Awake.
	/// </summary>
	public static TSTrafficSpawner I;

	private TSTrafficAI AI;

	private TSNavigation nav;

	private int countTypeVehs;

	public float MinRadiusSpawn = 30f;

	public float MaxRadiusSpawn = 40f;

	/// <summary>
	/// Multiplies the squared despawn radius, so with RadiusDespawn 85 a vehicle is dropped beyond
	/// about 93.1 units (85² × 1.2 = 8670).
	/// </summary>
	public const float IncreaseDespawn = 1.2f;

	public float RadiusDespawn = 85f;

	public float DespawnTime = 1f;

	/// <summary>
	/// Counts down in Update; on reaching zero the distance check runs and the countdown restarts
	/// at DespawnTime.
	/// </summary>
	private float despawnTimer = 1f;

	public float SpawnTime = 10f;

	/// <summary>
	/// Starts at zero, so the first Update already tries to spawn.
	/// </summary>
	private float spawnTimer;

	public bool IsSpawningOnDistance = true;

	public bool IsDespawningOnDistance = true;

	public bool IsMultiTimer = true;

	public float respawnUpSideDownTime = 2f;

	/// <summary>
	/// These squared radii are set in Init, so the distance tests avoid square roots.
	/// </summary>
	private float sqrLowDist;

	private float sqrHighDist;

	private float sqrDespawnDist;

	private float increaseSqrDespawnDist;

	/// <summary>
	/// Rebuilt by NewCheckNearLanes before each spawn batch, with countPossiblePoints tracking its
	/// size.
	/// </summary>
	private List<PointsIndex> possiblePoints = new List<PointsIndex>();

	private int countPossiblePoints;

	private List<GroundVehicle> ActiveObjs = new List<GroundVehicle>();

	private int countActiveObjs;

	private List<GroundVehicle> DeactiveObjs = new List<GroundVehicle>();

	[HideInInspector]
	public List<GroundVehicle> AllVehs = new List<GroundVehicle>();

	private int countDeactiveObjs;

	private GroundVehicle t_obj;

	private Vector3 tmpV3;

	private Vector3 prevTargPos;
	/// <summary>
	/// The player's position, read at the start of each Update; both the spawn ring and the despawn
	/// distance are measured from it.
	/// </summary>
	private Vector3 targetPos;

	/// <summary>
	/// Tries to place a pooled vehicle at a random candidate and returns whether it is now driving.
	/// Every false return before the transform is set leaves the vehicle where it was.
	/// </summary>
	private bool AddCar(GroundVehicle vehicle)
	{
		if( countPossiblePoints == 0 || possiblePoints.Count == 0 )
		{
			return false;
		}
		// Take random point on road
		int randomIndex = UnityEngine.Random.Range( 0, countPossiblePoints);

		PointsIndex candidate = possiblePoints[randomIndex];
		int startPoint = candidate.point;
		int lane = candidate.lane;

		// Get lane
		TSLaneInfo info = candidate.lane2;
        if (info.points.Length < 2)
        {
            return false;
        }

		// Validate length required
		float validLength = (startPoint > 0) ? ( (info.points[startPoint-1].distanceToNextPoint - info.points[startPoint].distanceToNextPoint) ) : 0f;
		int coveredPoints = 0;
		AI = vehicle.AI;
		nav = vehicle.Navigation;
		float mustDepth = AI.carDepth;
		TSPoints lanePoint;

		while (( validLength < mustDepth))
		{
			if( startPoint + coveredPoints >= info.CountPoints-1) { return false; } // exit from cycle, go to finish/exit of the function

			lanePoint = info.points[startPoint + coveredPoints];
			if( lanePoint.reservationID != 0 ) { return false; } // point which car move to free, but some car block this point now
			validLength += lanePoint.distanceToNextPoint;
			coveredPoints++;
		}

		// Validate depends Others Colliders

		int nextIndex = startPoint + coveredPoints / 2 + 1;
		int curIndex = startPoint + coveredPoints / 2;

		// Both indices are clamped into the lane's point array.
		if( nextIndex >= info.points.Length ) {
			nextIndex = info.points.Length - 1;
		} else if( nextIndex < 0 ) {
			nextIndex = 0;
		}

		if( curIndex >= info.points.Length )
		{
			curIndex = info.points.Length - 1;
		}else if( curIndex < 0) { curIndex = 0; }

		Quaternion RotForOverlap;
        Vector3 posOverlap;
        if (info.points.Length == 0) {
            RotForOverlap = TransUtil.RotZero;
            posOverlap = TransUtil.V3Zero;
        }
        else {
            RotForOverlap = Quaternion.LookRotation( info.points[nextIndex].point - info.points[curIndex].point );
			// try to avoid overlap
			posOverlap = manager.lanes[lane].points[curIndex].point - (TransUtil.V3Up*0.1f) - RotForOverlap*TransUtil.V3Forward;
        }
        // A box with half-size 8 on each axis is tested against layer 29 only; any collider inside
        // it cancels the spawn.
        Collider[] LastOverlapped = Physics.OverlapBox ( posOverlap, new Vector3(8f,8f,8f), TransUtil.RotZero, 1 << 29 );
		if( LastOverlapped.Length > 0 ) { return false; }

		// Validated and Set transform
		AI.Rigid.velocity = TransUtil.V3Zero;
		AI.Rigid.angularVelocity = TransUtil.V3Zero;
		vehicle.TF.position = posOverlap;
		vehicle.TF.rotation = RotForOverlap;
		AI.enabled = true;
		nav.enabled = true;
		vehicle.AI.CarIOData.reverseGear = false;
		vehicle.AI.CarIOData.repairNow = true;
		vehicle.linkToController.SetInput(vehicle.AI.CarIOData);

		// Reserves coveredPoints+1 points, one beyond the walked stretch, and queues them so the
		// navigator can release them later.
		for( int i = 0; i <= coveredPoints; i++ )
		{
			lanePoint = info.points[startPoint + i];
			lanePoint.reservationID = nav.myID;
			TSNavigation.TSReservedPoints reserved = new TSNavigation.TSReservedPoints
			{
				point = lanePoint, connector=null
			};
			nav.reservedPoints.Enqueue( reserved );
		}

		// Navigation targets the last reserved point while the car counts as being at startPoint;
		// lastWaypoints refers to the same array.
		nav.currentWaypoint = startPoint + coveredPoints;
		nav.currentLane = lane;
		nav.currentWaypointOnCar = startPoint;
		nav.previousWaypointSteer = startPoint;
		nav.waypoints = info.points;
		nav.lastWaypoints = nav.waypoints;
		nav.currentMaxSpeed = manager.lanes[lane].maxSpeed;
		AI.brakeSpeeds.Clear();
		AI.currentConnector = null;
		AI.lane = 0;
		AI.previousWaypointCurve = startPoint + coveredPoints;
		AI.currenPoint = nav.lastWaypoints[AI.previousWaypointCurve];
		AI.nextPathIndex = 0;
		AI.segDistance = 0f;
		AI.SetMode( TSTrafficAI.AIMode.Traffic);
		nav.SetDefault();

	    // Adds this car's share of the lane, (carDepth + 3) / totalDistance; a depth of 4.5 on a
	    // 150-unit lane adds 0.05. NewCheckNearLanes stops offering a lane once this sum exceeds
	    // its trafficDensity.
	    TSLaneInfo laneInfo = nav.lanes[ nav.currentLane];
	    float totalDist = nav.lanes[ nav.currentLane].totalDistance;
	    laneInfo.totalOcupation += (totalDist != 0f) ? (AI.carDepth + 3f) / totalDist : 0f;
        AI.Enable(true);
        vehicle.Details.ChangeRandomColor();
        // The used candidate is removed so the rest of this batch picks other points.
        possiblePoints.RemoveAt(randomIndex);
		countPossiblePoints--;

		if (vehicle.VehicleType == CategoryVehicle.MOTORCYCLE)
		{
			vehicle.RB.constraints = RigidbodyConstraints.FreezeRotationZ;
		}

		// Add Human

		GameObject humanObj;

		// At least one person must be seated: failing to get one on the first pass releases the
		// reserved points, disables the AI and fails the spawn. With probability one half, exit
		// becomes true and a second pass seats one more person. That pass resets exit, so the loop
		// runs twice at most, and a failure on the second pass is ignored.
		bool exit = false;
		do {

			if( PeopleForCarController.Instance.GetObject( out humanObj ) ) {
				humanObj.GetComponent<WalkerController>().enabled = false;
				humanObj.GetComponent<VisualGetInCar>().ForceSeatInVehicle( vehicle.GetComponent<VehicleInfo>() );
			} else if( !exit ) {
				vehicle.Navigation.UnreserveAll( true );
				vehicle.AI.Enable( false );
				return false;
			}

			// 50 persents for push into driver seat
			if( !exit ) {
				if( UnityEngine.Random.value < 0.5f ) {

					exit = true;

				}
			} else { exit = false; }
		}while( exit );

		return true;
	}

	/// <summary>
	/// AfterDeath handler registered in CreateVehicle; the sender must be a component on the
	/// vehicle's object.
	/// </summary>
	public void DespawnVehicle( object go, DeathArgs args )
	{
		DespawnVehicle( (go as MonoBehaviour).GetComponent<GroundVehicle>() );
	}

	/// <summary>
	/// Only a vehicle currently in ActiveObjs goes back to the pool, so repeated calls never add it
	/// twice. Unlike ActiveAllCars, this leaves the GameObject active.
	/// </summary>
	public void DespawnVehicle( GroundVehicle veh )
	{
		bool removed = ActiveObjs.Remove( veh );
		if( removed )
		{
			veh.Navigation.UnreserveAll( true );
			veh.AI.Enable(false);
			veh.AI.forcedRespawn = false;
			DeactiveObjs.Add( veh );
		}
	}

	/// <summary>
	/// Instantiates the prefab, hands it the manager's lane array, gives its AI a fresh brake list
	/// and subscribes DespawnVehicle to its death event; the vehicle starts disabled.
	/// </summary>
	private GroundVehicle CreateVehicle( GameObject prefab )
	{
		GameObject instance = GameObject.Instantiate<GameObject>(prefab);
		GroundVehicle vehicle = instance.GetComponent<GroundVehicle>();
		vehicle.Navigation.lanes = this.manager.lanes;
		vehicle.AI.brakeSpeeds = new List<TSTrafficAI.TSBrakeSpeeds>();
		vehicle.AI.Enable(false);
		vehicle.LifeControl.AfterDeath += this.DespawnVehicle;
		return vehicle;
	}

	/// <summary>
	/// Each prefab gets MaxObjects / prefab count copies, with a minimum of one. For example, 10
	/// over 3 prefabs gives 3 each (9 in total), while 10 over 20 prefabs gives 1 each (20 in
	/// total); Update still caps active vehicles at MaxObjects. With no prefabs, the spawner
	/// disables itself.
	/// </summary>
	private void Init()
	{
		GameObject[] prefabs = VehiclesMiscStaticData.GetPrefabsUsedInTraffic();
		countTypeVehs = prefabs == null ? 0 : prefabs.Length;
		if( countTypeVehs == 0 )
		{
			EditorDebugError.AnyError( GetType(), "CountVehs is null", false );
			enabled = false;
			return;
		}
		sqrLowDist = MinRadiusSpawn * MinRadiusSpawn;
		sqrHighDist = MaxRadiusSpawn * MaxRadiusSpawn;
		sqrDespawnDist = RadiusDespawn * RadiusDespawn;
		increaseSqrDespawnDist = sqrDespawnDist*IncreaseDespawn;

		int CountEachType = MaxObjects / countTypeVehs;
		if( CountEachType <= 0 ) { CountEachType = 1; }
		for( int i = 0; i < prefabs.Length; i++ )
		{
			for( int e = 0; e < CountEachType; e++ )
			{
				DeactiveObjs.Add( CreateVehicle(prefabs[i]) );
			}
		}
		AllVehs.AddRange( DeactiveObjs );
	}

    /// <summary>
    /// Collects free lane points whose squared distance from the player lies strictly between the
    /// two squared radii (900 and 1600 with the defaults).
    /// </summary>
    private void NewCheckNearLanes()
    {
        possiblePoints.Clear();
        countPossiblePoints = 0;

        TSLaneInfo lane;
        TSPoints lanePoint;

        for (int i = manager.CountLanes - 1; i >= 0; i--)
        {
            lane = manager.lanes[i];
            // Lanes with fewer than four points are skipped so that pointIndex + 3 stays in range;
            // lanes already above their traffic density get no new cars.
            if (lane.CountPoints < 4 || lane.totalOcupation > lane.trafficDensity ) { continue; }
            for (int pointIndex = 1; pointIndex < lane.CountPoints-3; pointIndex++)
            {
                lanePoint = lane.points[pointIndex];
                bool is_taken = (lanePoint.reservationID != 0);
                int nextIndex = pointIndex;
                // If one of the next three points is reserved, pointIndex jumps to the farthest
                // such point and the loop's increment resumes just past it. For example, from 5
                // with only 7 reserved, the scan continues at 8.
                if ( lane.points[pointIndex + 3].reservationID != 0) { nextIndex = pointIndex + 3; }
                else if ( lane.points[nextIndex + 2].reservationID != 0) { nextIndex = pointIndex + 2; }
                else if ( lane.points[nextIndex + 1].reservationID != 0) { nextIndex = pointIndex + 1; }

                pointIndex = nextIndex;
                if( is_taken ) { continue; }

                float sqrDistance = TransUtil.SqrDistanceVector3( targetPos, lanePoint.point );
                if (sqrDistance > sqrLowDist && sqrDistance < sqrHighDist)
                {
                    PointsIndex candidate = new PointsIndex
                    {
                        lane2 = lane, point2 = lanePoint, lane = i, point = pointIndex
                    };
                    possiblePoints.Add(candidate);
                    countPossiblePoints++;
                }
            }
        }
    }

	/// <summary>
	/// Because enabled also gates Update, passing false stops both spawning and despawning. Turning
	/// off returns active vehicles to the pool and deactivates their objects; with force false,
	/// vehicles flagged forcedRespawn stay active. The list is walked backward so that RemoveAt
	/// does not shift entries not yet visited.
	/// </summary>
	public void ActiveAllCars( bool state, bool force = true )
	{
		enabled = state;
		if( state == false )
		{
			for( int v = ActiveObjs.Count - 1; v >= 0; v-- )
			{
				t_obj = ActiveObjs[v];
				if( (force == false) && t_obj.AI.forcedRespawn )
				{
					continue;
				}
				t_obj.Navigation.UnreserveAll(true);
				t_obj.AI.Enable(false);
				t_obj.AI.forcedRespawn = false;
				t_obj.GO.SetActive(false);
				ActiveObjs.RemoveAt( v );
				DeactiveObjs.Add( t_obj );
			}
		}
	}

	private void Awake()
	{
		if ( I == null) { I = this; }
		else
        {
            EditorDebugError.DublicateScript( GetType(), I.gameObject, gameObject, false );
			Destroy( this );
		}
	}

	private void Start()
	{
		Init();
	}

	private void OnDisable()
	{
	}

	private void Update()
	{
		targetPos = MonoSingleton<PlayerController>.I.PlayerTarget.TF.position;

		float timerScale = 1f;
		despawnTimer *= timerScale;
		if (despawnTimer <= 0f)
		{
            despawnTimer = DespawnTime;
            if (IsDespawningOnDistance)
            {
                // Walked backward so RemoveAt leaves the unvisited indices intact; entries whose
                // vehicle or object has been destroyed are dropped without being pooled.
                for (int v = ActiveObjs.Count - 1; v >= 0; v--)
                {
                    t_obj = ActiveObjs[v];
                    if ( t_obj == null || t_obj.GO == null)
                    {
                        ActiveObjs.RemoveAt(v);
                        continue;
                    }
                    tmpV3 = t_obj.TF.position;
                    // Vehicles flagged forcedRespawn are never despawned by distance.
                    if ( (t_obj.AI.forcedRespawn == false) && TransUtil.SqrDistanceVector3(tmpV3, targetPos) > increaseSqrDespawnDist)
                    {
                        ActiveObjs.RemoveAt(v);
                        DeactiveObjs.Add(t_obj);
                        t_obj.AI.NavigateToWaypoints.UnreserveAll(true);
                        t_obj.AI.Enable(false);
                        t_obj.AI.forcedRespawn = false;
                        t_obj.linkToController.Reset1(t_obj.linkToController.GetOutput().canControl, false);
                        t_obj.Details.KickAllPassengers(true, false);
                    }
                }
            }
		} else
		{
			despawnTimer -= TimeManager.TimeDeltaTime;
		}

		spawnTimer *= timerScale;
		if (spawnTimer <= 0f)
		{
			spawnTimer = SpawnTime;
			countActiveObjs = ActiveObjs.Count;
			if( IsSpawningOnDistance && countActiveObjs < MaxObjects )
			{
				countDeactiveObjs = DeactiveObjs.Count;
                NewCheckNearLanes();

                if (countPossiblePoints == 0) { return; }

				// Attempts per batch equal the smaller of free slots and pooled vehicles: with
				// MaxObjects 10, 7 active and 5 pooled, that gives 3. A failed AddCar still uses
				// up an attempt, and the loop stops early once candidates run out.
				int countCanSpawnVehsAtFrame = MaxObjects < countActiveObjs ? 0 : MaxObjects - countActiveObjs;
				int count = countDeactiveObjs > countCanSpawnVehsAtFrame ? countCanSpawnVehsAtFrame : countDeactiveObjs;
                int ind = 0;

                for ( int s = count - 1; s >= 0 && countPossiblePoints > 0; s--)
                {
                    ind = UnityEngine.Random.Range(0, DeactiveObjs.Count);
                    t_obj = DeactiveObjs[ind];

                    if (AddCar(t_obj))
                    {
                        ActiveObjs.Add(t_obj);
                        DeactiveObjs.RemoveAt(ind);
                        countCanSpawnVehsAtFrame--;
                    } else {
						ind++;
					}
                }
                countPossiblePoints = 0;
			}
		} else {
			spawnTimer -= TimeManager.TimeDeltaTime;
		}
	}
}
