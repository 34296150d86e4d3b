/*
 * Registers monsters from a ZombieMainSpawner on the same object with the gold behaviour. Awake
 * deactivates the whole object when GoldMonstersController.GetUsingGold is false or no gold
 * behaviour is returned. Otherwise it subscribes to the spawner's event. Each spawned object that
 * has both a LifeControl and a RenderersContainer gets its LifeControl registered.
 */
using ZombieSpawner;
using PrilaVan;
using UnityEngine;

public class GoldMonstersSpawner : MonoBehaviour
{
    private class ColorHashes
    {
        public readonly static int ColorHash;
        public readonly static int AddColorHash;

        static ColorHashes()
        {
            ColorHash = Shader.PropertyToID("_Color");
            AddColorHash = Shader.PropertyToID("_AddColor");
        }
    }

    private IGoldMonster goldMonster;

    private ZombieMainSpawner boxSpawner;

    [SerializeField]
    private Color m_Color = new Color32(144, 144, 144, 255);

    [SerializeField]
    private Color m_AddColor = new Color32(223, 163, 0, 255);

    private void Awake()
    {
        if (!GoldMonstersController.GetUsingGold())
        {
            // Deactivating the GameObject also stops every other component on it, including the
            // spawner.
            gameObject.SetActive(false);
            return;
        }

        goldMonster = GoldMonstersController.GetGoldBehaviour();
        if (goldMonster == null)
        {
            gameObject.SetActive(false);
            return;
        }

        boxSpawner = GetComponent<ZombieMainSpawner>();
        if (boxSpawner != null)
        {
            boxSpawner.THISISSPAAAAAAAAWN += OnSpawn;
        }
    }

    private void OnSpawn(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        LifeControl life = obj.GetComponent<LifeControl>();
        RenderersContainer rend = obj.GetComponent<RenderersContainer>();

        if (life == null || rend == null)
        {
            return;
        }

        goldMonster.RegisterGold(life);
    }
}
