/*
 * These are the scene-side counterparts of the packets. Each container holds editor-placed
 * transforms for one mission layout, builds its matching packet through GetPacket, and can then
 * destroy those transforms. DestroyContainerTransforms removes a transform's parent object when
 * that parent is not the given untouchable parent, and otherwise removes only the transform's own
 * object, using DestroyImmediate.
 */
using System;
using UnityEngine;

namespace DailyMission
{
    /// <summary>
    /// Класс контейнер. Такой класс хранит информацию о расположении элементов на сцене миссии.
    /// т.е. идет простановка  транстформов в необходимые места, каждый из них является элементом.
    /// затем расстановка элементов упаковывается в пакет.
    /// </summary>
    public abstract class PositionContainer
    {
        /// <summary>
        /// Null by default. Every packet constructor reads its Length, so it must be assigned
        /// before GetPacket is called.
        /// </summary>
        public Transform[] ZombieSpawnPoints = null;

        /// <summary>
        /// Each cast throws InvalidCastException when the instance is a different subclass; the
        /// packet Pack methods rely on the matching one.
        /// </summary>
        public GrandmaPositionsContainer ToGrandma() { return (GrandmaPositionsContainer)this; }
        public MechanicPositionsContainer ToMechanic() { return (MechanicPositionsContainer)this; }
        public CreeperPositionsContainer ToCreeper() { return (CreeperPositionsContainer)this; }

        public abstract Packet GetPacket();

        public abstract void DestroyContainerTransforms(Transform untouchableParent);

        protected void DestroySpawnPoints(Transform untouchableParent)
        {
            // Nothing is destroyed when there are no spawn points.
            if (ZombieSpawnPoints == null || ZombieSpawnPoints.Length == 0) return;
            // Destroying a shared parent also destroys its other children, which Unity then
            // reports as equal to null, so the null check skips them.
            for (int i = ZombieSpawnPoints.Length - 1; i >= 0; i--)
            {
                if (ZombieSpawnPoints[i] == null) continue;
                // For example, a spawn point under a SpawnPoints group created by unpacking
                // removes the whole group, while a point placed directly under the untouchable
                // parent removes only itself.
                if (ZombieSpawnPoints[i].parent != untouchableParent)
                    GameObject.DestroyImmediate(ZombieSpawnPoints[i].parent.gameObject);
                else
                    GameObject.DestroyImmediate(ZombieSpawnPoints[i].gameObject);
            }
        }
    }

    [Serializable]
    public class GrandmaPositionsContainer : PositionContainer
    {
        public Transform Trash;
        public Transform CarPoint;

        /// <summary>
        /// Builds a fresh packet from the current transform positions each time it is called.
        /// </summary>
        public override Packet GetPacket()
        {
            return new PacketGrandma(this);
        }

        public override void DestroyContainerTransforms(Transform untouchableParent)
        {
            // After Unpack, Trash and CarPoint share one GrandmaPoint parent, so destroying
            // Trash's parent also destroys CarPoint, and the next check then sees it as null.
            if (Trash != null)
            {
                if (Trash.parent != untouchableParent)
                    GameObject.DestroyImmediate(Trash.parent.gameObject);
                else
                    GameObject.DestroyImmediate(Trash.gameObject);
            }

            if (CarPoint != null)
            {
                if (CarPoint.parent != untouchableParent)
                    GameObject.DestroyImmediate(CarPoint.parent.gameObject);
                else
                    GameObject.DestroyImmediate(CarPoint.gameObject);
            }

            DestroySpawnPoints(untouchableParent);
        }
    }

    [Serializable]
    public class MechanicPositionsContainer : PositionContainer
    {
        public Transform Portal;

        public override Packet GetPacket()
        {
            return new PacketMechanic(this);
        }

        public override void DestroyContainerTransforms(Transform untouchableParent)
        {
            // Removes the portal's MechanicPoint group, or only the portal when it sits directly
            // under the untouchable parent.
            if (Portal != null)
            {
                if (Portal.parent != untouchableParent)
                    GameObject.DestroyImmediate(Portal.parent.gameObject);
                else
                    GameObject.DestroyImmediate(Portal.gameObject);
            }

            DestroySpawnPoints(untouchableParent);
        }
    }

    [Serializable]
    public class CreeperPositionsContainer : PositionContainer
    {
        public Transform CarPoint;
        public Transform TPInPoint;
        public Transform TPOutPoint;

        public override Packet GetPacket()
        {
            return new PacketCreeper(this);
        }

        public override void DestroyContainerTransforms(Transform untouchableParent)
        {
            // The three points share one BomberPoint parent after Unpack, so the first destroy
            // removes them all, and the later null checks skip the destroyed points.
            if (CarPoint != null)
            {
                if (CarPoint.parent != untouchableParent)
                    GameObject.DestroyImmediate(CarPoint.parent.gameObject);
                else
                    GameObject.DestroyImmediate(CarPoint.gameObject);
            }

            if (TPInPoint != null)
            {
                if (TPInPoint.parent != untouchableParent)
                    GameObject.DestroyImmediate(TPInPoint.parent.gameObject);
                else
                    GameObject.DestroyImmediate(TPInPoint.gameObject);
            }

            if (TPOutPoint != null)
            {
                if (TPOutPoint.parent != untouchableParent)
                    GameObject.DestroyImmediate(TPOutPoint.parent.gameObject);
                else
                    GameObject.DestroyImmediate(TPOutPoint.gameObject);
            }

            DestroySpawnPoints(untouchableParent);
        }
    }
}
