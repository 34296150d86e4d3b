/*
 * Kills the monster it sits on when a vehicle's rigidbody enters its trigger faster than
 * maxVehicleSpeed, by applying 999 damage owned by the vehicle to its LifeControl. Without a
 * LifeControl, the component disables itself in Awake.
 */
using PrilaVan;
using UnityEngine;


public class MonsterDeadFromCarTrigger : MonoBehaviour
{
    private LifeControl curLC;
    private VehicleInfo objVeh;
    private IncomeDamageInfo damageInfo;
    public float maxVehicleSpeed = 20;

    void Awake()
    {
        curLC = GetComponent<LifeControl>();
        if (!curLC)
        {
            this.enabled = false;
            return;
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.attachedRigidbody != null)
        {
            objVeh = col.attachedRigidbody.GetComponent<VehicleInfo>();

            if (objVeh != null)
            {
                // maxVehicleSpeed is in km/h: dividing its square by 3.6 twice gives (m/s)², so 20
                // becomes about 30.9 to compare with sqrMagnitude. A negative value makes the
                // threshold negative, so any vehicle contact kills.
                if (col.attachedRigidbody.velocity.sqrMagnitude > maxVehicleSpeed * maxVehicleSpeed / 3.6f / 3.6f * (maxVehicleSpeed < 0 ? -1 : 1))
                {
                    this.damageInfo = default(IncomeDamageInfo);
                    this.damageInfo.Owner = objVeh.GetComponent<IOwner>();
                    this.damageInfo.InDmg = damageInfo.ReceivedDmg = 999;
                    this.damageInfo.Source = objVeh.gameObject;
                    curLC.SetDamage(this.damageInfo);
                }
            }
        }
    }
}
