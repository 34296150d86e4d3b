/*
 * A mission step in which the player must buy an aid kit. On start it switches to fists, disables
 * the trigger zones under W_GRANDPA and A_GRANDPA, closes GrandpaGate, shows a tooltip and starts
 * the mission. Entering m_TriggerZone opens the aid shop tutorial, and buying an AidKit sets the
 * flag that AidTutorial_Condition returns. On completion the tooltip is hidden, the W_GRANDPA zone
 * is enabled again and the gate reopens.
 */
using UnityEngine;
using PrilaVan;
using Doors;

namespace Tutorial
{
	/// <summary>
	/// Сцена 11: посетить магазин аптечек и купить аптечку
	/// </summary>
	public class GameScene11 : IMission
	{
		[SerializeField]
		private TriggerZone		m_TriggerZone;

		private bool			m_AidCondition;
		private GameObject		m_AmmomatGrandpa;

		private void Start()
		{
			InitScene();
		}

		private void OnDisable()
		{
			// OnBuyAid may already have removed this handler; removing it again does nothing.
			m_TriggerZone.Enter -= OnEnterTrigger;

			AidShopController.OnBuyPackage -= OnBuyAid;
		}
		
		private void InitScene()
		{
			//Оружие
			MonoSingleton<PlayerController>.I.PlayerTarget.Inventory.Weapons.SetCurrentWeapon(WeaponsKinds.Fists);

			m_TriggerZone.Enter += OnEnterTrigger;

			AidShopController.OnBuyPackage += OnBuyAid;
			OnCompleteMission += OnEnd;

			string text = StaticData.RUL ? "КУПИ АПТЕЧКУ В АВТОМАТЕ" : "BUY A FIRST AID KIT IN THE VENGING MACHINE";
			ShowTooltip(true, text);

			GameObject grandpaShop = SpecialObjectsStorage.GetObject("W_GRANDPA");
			if (grandpaShop != null)
			{
				// The search includes inactive children. This object is kept so OnEnd can enable
				// it again, while the A_GRANDPA zone below is not re-enabled in this class.
				m_AmmomatGrandpa = grandpaShop.GetComponentInChildren<TriggerZone>(true).gameObject;

				if (m_AmmomatGrandpa != null)
					m_AmmomatGrandpa.SetActive(false);
			}

			GameObject grandpaHouse = SpecialObjectsStorage.GetObject("A_GRANDPA");
			if (grandpaHouse != null)
			{
				GameObject grandpaImpactGo = grandpaHouse.GetComponentInChildren<TriggerZone>(true).gameObject;

				if (grandpaImpactGo != null)
					grandpaImpactGo.SetActive(false);
			}
			
			WorldDoorController.CloseDoor("GrandpaGate", true);

			MonoSingleton<CutsceneControl>.I.PrepareToGameScene();

			StartMission();
		}

		private void OnEnd(bool state)
		{
			ShowTooltip(false, null);

			if (m_AmmomatGrandpa != null)
				m_AmmomatGrandpa.SetActive(true);

			WorldDoorController.OpenDoor("GrandpaGate", true);
		}

		private void OnEnterTrigger()
		{
			//Показ подсказки поиска аптечки
			MonoSingleton<AidShopController>.I.ShowTutorial();
		}

		private void OnBuyAid(TypePackage type, int power)
		{
			// Other package types leave the flag unset and keep the subscription.
			if (type == TypePackage.AidKit)
			{
				m_AidCondition = true;
				AidShopController.OnBuyPackage -= OnBuyAid;
			}
		}

		public bool AidTutorial_Condition()
		{
			return m_AidCondition;
		}

		private void Update()
		{
			if (IsMissionEnd == true)
				return;

			//Текущий вэйпоинт не активен, происходит действие с ним
			if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
			{
				SimpleWaypoint curTarget = GetCurrentTarget();
				if (curTarget != null)
				{
					curTarget.Check(null);
				}
			}
		}
	}
}
