using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Включение\выключение всех автоматов в сцене
    /// </summary>
    public class SetActiveAllAutomats : MonoBehaviour // блокировка разблокировка вообще всех автоматов
    {
        /// <summary>
        /// Applied once at start through the global switch, which ignores a state equal to the
        /// current one.
        /// </summary>
        [SerializeField] private bool m_SetActive;          // если TRUE - установит активность всех автоматов, и наоборот

        private void Start()
        {
            AutomatsWrapperStorage.SetActiveAll(m_SetActive);
        }
    }
}
