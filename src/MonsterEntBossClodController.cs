/*
 * Holds, throws and drops a projectile clod for a parent body called papa. Take parents the clod
 * to papa and turns its collider off; while it is held, LateUpdate keeps it on the hands. Launch
 * detaches it and sends it in a straight line, and Drop, run from papa's LifeControl BeforeDeath
 * event, lets it fall. The first collision after either one damages the body it hits and calls
 * Impact, which puts the clod back under papa, inactive.
 */
using System;
using UnityEngine;

public class MonsterEntBossClodController : MonoBehaviour {

   [SerializeField]
   Rigidbody thisRB;

   [SerializeField]
   Transform papa;

   [SerializeField]
   LifeControl curLifeControl;

   /// <summary>
   /// Set by Launch and Drop and cleared by Impact. Collisions do anything only while it is true.
   /// </summary>
   bool launched;

   public bool Launched
   {
    get
    {
     return launched;
    }
   }

   [SerializeField]
   GameObject impactParticles;

   [SerializeField]
   float damage=25f;

   Quaternion randomRotation=Quaternion.identity;

   [SerializeField]
   bool damagePlayer=true;

   float velocity;

   float distance;

   bool holdClod;

   Collider thisCol;

   IOwner m_Owner;

   void Awake()
   {
    if(!thisRB)
    {
     thisRB=GetComponent<Rigidbody>();
    }

     if(curLifeControl==null)
     {
      curLifeControl=papa.GetComponent<LifeControl>();

      // This subscription is made only when the LifeControl is looked up here, not when one is
      // assigned in the Inspector.
      curLifeControl.BeforeDeath+=Drop;
     }

    m_Owner=papa==null?null:papa.GetComponent<IOwner>();

    thisCol=GetComponent<Collider>();
   }

   void LateUpdate()
   {
    if(holdClod && takeTargets.Length>0 && papa)
    {
     HuePos();
    }
   }

   Transform[] takeTargets;

   /// <summary>
   /// Places the clod at the mean of the hand positions. Rotation is a running average: it starts
   /// from the first hand's rotation times the random offset, then blends each later hand in by
   /// 1/(i+1). With two hands the result is halfway between them; a third hand pulls it a third of
   /// the way toward its own rotation.
   /// </summary>
   void HuePos()
   {
    Vector3 curPos=Vector3.zero;

    Quaternion curRot=Quaternion.identity;

    for(int i=0;i<takeTargets.Length;i++)
    {
     curPos+=takeTargets[i].position;

     if(i==0)
     {
      curRot=takeTargets[i].rotation*randomRotation;
     }
     else
     {
      curRot=Quaternion.Slerp(curRot,takeTargets[i].rotation,1f/(i+1));
     }
    }

    curPos/=takeTargets.Length;

    transform.rotation=curRot;

    transform.position=curPos;
   }

   public void Take(Transform[] hands)
   {
    if(papa)
    {
     transform.parent=papa;
    }

    takeTargets=hands;

    randomRotation=UnityEngine.Random.rotation;

    if(takeTargets.Length>0 && papa)
    {
     HuePos();
    }

    gameObject.SetActive(true);

    holdClod=true;

    if(thisCol)
    {
     thisCol.enabled=false;
    }
   }

   public void Launch(Vector3 newLaunchTarget,float speed)
   {
    // Runs on every call, even after launch, so that papa's own collider never stops the clod.
    Physics.IgnoreCollision(papa.GetComponent<Collider>(),GetComponent<Collider>());

    if(launched==false)
    {
     transform.parent=papa.parent;

     thisRB.isKinematic=false;

     thisRB.useGravity=false;

     // Speed is fixed whatever the distance: speed 10 means 10 units per second toward the target.
     // With gravity off, the path stays straight.
     thisRB.velocity=(newLaunchTarget-thisRB.position).normalized*speed;

     thisRB.angularVelocity=new Vector3(UnityEngine.Random.Range(-45f,45f),UnityEngine.Random.Range(-45f,45f),UnityEngine.Random.Range(-45f,45f));

     holdClod=false;

     launched=true;

     if(thisCol)
     {
      thisCol.enabled=true;
     }
    }
   }

   public void Drop(object sender,DeathArgs args)
   {
    if(thisCol)
    {
     thisCol.enabled=true;
    }

    transform.parent=papa.parent;

    thisRB.isKinematic=false;

    thisRB.useGravity=true;

    thisRB.velocity=Vector3.zero;

    thisRB.angularVelocity=Vector3.zero;

    holdClod=false;

    launched=true;
   }

   /// <summary>
   /// The particles are parented to papa's parent and destroyed after five seconds. The clod itself
   /// is kept for the next Take.
   /// </summary>
   void Impact()
   {
    thisRB.isKinematic=true;

    launched=false;

    if(impactParticles)
    {
     GameObject ps=(GameObject)Instantiate(impactParticles,transform.position,Quaternion.identity);

     ps.transform.parent=papa.parent;

     if(ps.activeSelf==false)
     {
      ps.SetActive(true);
     }

     Destroy(ps, 5f);
    }

    if(papa)
    {
     transform.parent=papa;

     gameObject.SetActive(false);
    }
    else
    {
     Destroy(gameObject);
    }
   }

   void OnCollisionEnter(Collision collision)
   {
    if(launched)
    {
     if(collision.rigidbody)
     {
      // With damagePlayer false, the current player object is skipped. With it true, any body that
      // has a rigidbody qualifies.
      if(damagePlayer || collision.transform!=Player.CurrentObjectPlayerControl)
      {
       ILifeControl lifeControl=collision.rigidbody.gameObject.GetComponent<ILifeControl>();

    	  if(lifeControl != null)
    	  {
			 IncomeDamageInfo tmpIDI=new IncomeDamageInfo(){InDmg = damage, ReceivedDmg = damage, Owner = m_Owner, Source = m_Owner==null?papa.gameObject:m_Owner.GameObj};

    		  lifeControl.SetDamage(tmpIDI);

    		  if(collision.rigidbody.transform==Player.CurrentObjectPlayerControl)
    		  {
    		   //playerWasHit

    		   CameraUtillity.MainShake(0.4f,0.2f);
    		  }
    	  }
       }
      }

      // Any collision while launched ends the flight, whether or not it hit a rigidbody.
      Impact();
     }
    }
   }
