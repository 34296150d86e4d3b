using System;
using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Автоматы: автомат помощи, банкомат, автомат с оружием (общие методы включения\выключения)
    /// </summary>
    public class AutomatsWrapperStorage : MonoSingleton<AutomatsWrapperStorage>    // автоматы (списки), общий интерфейс и реализация включения\выключения 
    {
        public enum AutomatsType
        {
            Aid,
            Bankomat,
            Weapon
        }

        public const string AidShopsActivityKey = "AidShopsActivityKey";

        private SpecialObjectsStorage m_Storage;        

        private bool m_AidActiveBlockCondition;             // результат условия остановки

        /// <summary>
        /// One optional block condition per automat type, indexed by the enum value, so its size
        /// follows the enum.
        /// </summary>
        public Func<bool>[] BlockActiveConditions = new Func<bool>[Enum.GetValues(typeof(AutomatsType)).Length];

        static public void SetActiveAll(bool state)     // вкл\выкл для всех автоматов, что бы это не было - блокировка или разблокировка
        {
            if (MonoSingleton<AutomatsWrapperStorage>.Can)
                MonoSingleton<AutomatsWrapperStorage>.m_I.InnerSetActiveAll(state);
        }

        static public void SetActiveType(bool state, AutomatsType type )  // вкл\выкл конкретного типа
        {
            if (MonoSingleton<AutomatsWrapperStorage>.Can)
                MonoSingleton<AutomatsWrapperStorage>.m_I.InnerSetActiveType(state, (int)type, true);
        }

        private bool m_CurrentStateForAll = true;

        private void InnerSetActiveType(bool state, int type, bool withBlockConditions = true)
        {
            // в случае, если state = true, и есть условие блокировки, то действие блокируется
            if (!withBlockConditions || (withBlockConditions && (BlockActiveConditions[type]==null || !BlockActiveConditions[type].AndFuncInvoke() )) )
                SetStateByStartPartName(state, m_IDs[type]);
        }

        private void InnerSetActiveAll(bool state)          // разлочить (или локнуть) все автоматы 
        {
            // A repeated call with the same state is ignored, so only changes walk through all
            // types.
            if (m_CurrentStateForAll == state)
                return;

            int len = Enum.GetValues(typeof(AutomatsType)).Length;

            for (int i = len - 1; i >= 0; i--)
                InnerSetActiveType(state, i); // в случае, если state = true, и есть условие блокировки, то действие блокируется

            m_CurrentStateForAll = state;            
        }

        /// <summary>
        /// Prefixes of object keys in the storage, in enum order: Aid, Bankomat, Weapon.
        /// </summary>
        private string[] m_IDs = { "A_", "B_", "W_" }; // идентификаторы

        private void SetStateByStartPartName(bool state, string id)  // базовое включение\выключение автоматов по id
        {
            // Before Start assigns the storage nothing is switched.
            if (m_Storage == null || id == string.Empty) // если нету id, то что-то нету
                return;

            GameObject[] buff = m_Storage.Public_GetObjectsByStartPartOfKey(id); // берем все объекты для id

            for (int i = 0; i < buff.Length; i++)  // включаем \ выключаем
                buff[i].SetActive(state);
        }

        private void Start()
        {
            m_Storage = MonoSingleton<SpecialObjectsStorage>.I;

            // Aid automats get a block condition reading the value set by the aid activity event.
            BlockActiveConditions[(int)AutomatsType.Aid] += AidActiveBlockCondition;  // устанавливаем условия для автоматов помощи

            GlobalRegisteredEvents.Register(AidShopsActivityKey, SetActiveAids, 0, false);
        }

        private void SetActiveAids(int state)
        {
            // Event value 0 blocks aid automats; any other value unblocks them.
            m_AidActiveBlockCondition = (state == 0);

            // Aids are switched directly only while all automats are on; when everything is off,
            // unblocking waits for the next global switch-on.
            if (m_CurrentStateForAll)                                                // можно только выключить - только если ситуация блокировки
                InnerSetActiveType(!(state == 0), (int)AutomatsType.Aid, false);     //  ситуация разлочки будет обработать при общей разлочке
        }

        private bool AidActiveBlockCondition()  // условие активности автоматов помощи
        {
            return m_AidActiveBlockCondition;
        }   
    }
}
