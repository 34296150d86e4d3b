/*
 * Adds to the keyed pool a per-key list of the objects it has handed out. Get takes an object
 * through the base TryGet and appends it to the list for its key. Return gives an object back to
 * the base pool only after Remove finds it in that list, so objects that were never handed out, or
 * were already returned, are refused. GetActiveElems exposes the lists themselves inside a new
 * dictionary.
 */
using System.Collections.Generic;

namespace ZombieSpawner {
    /// <summary>
    /// Пулл с возможностью проверки Get активных объектов 
    /// </summary>
    public class ObjectPoolByKeyWithActive<U, T> : ObjectsPoolByKey<U, T> where T : class {
        protected Dictionary<U, List<T>> m_ActiveElems;

        public ObjectPoolByKeyWithActive(FactoryMethod<U, T> _factory, int capacity, IEqualityComparer<U> compare) : base(_factory, capacity, compare) {
            // Dictionary rejects a negative capacity, so it is clamped to 0; the comparer also
            // passed to the base decides key equality here.
            m_ActiveElems = new Dictionary<U, List<T>>(capacity < 0 ? 0 : capacity, compare);
        }
        /// <summary>
        /// Очистить всё
        /// </summary>
        public override void Clear() {
            base.Clear();
            m_ActiveElems.Clear();
        }
        /// <summary>
        /// Очистить пулл по ключу
        /// </summary>
        /// <param name="key"></param>
        public override void Clear(U key) {
            base.Clear(key);

            List<T> items;

            // The list object is kept and emptied, so lists already taken from GetActiveElems also
            // become empty.
            if (m_ActiveElems.TryGetValue(key, out items))
                items.Clear();
        }
        public override bool Return(U key, T elem) {
            bool success = false;

            if (Remove(key, elem))
                success = base.Return(key, elem);

            return success;
        }
        /// <summary>
        /// Удаляет объект из активного массива
        /// </summary>
        public bool Remove(U key, T elem) {
            if (elem == null) return false;

            List<T> items;

            if (!m_ActiveElems.TryGetValue(key, out items)) return false;

            // Compares by reference, searching from the end and removing only the last matching
            // copy; an object appended twice needs two Removes.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i] == elem)
                {
                    items.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Возвращает все активные элементы
        /// </summary>
        public Dictionary<U, List<T>> GetActiveElems() {

            Dictionary<U, List<T>> returned = new Dictionary<U, List<T>>();

            foreach (var item in m_ActiveElems)
            {
                returned.Add(item.Key, item.Value);
            }

            return returned;
        }
        public bool Get(U key, out T elem) {
            bool get = TryGet(key, out elem);

            if (!m_ActiveElems.ContainsKey(key))
                m_ActiveElems.Add(key, new List<T>() { elem });
            else
                m_ActiveElems[key].Add(elem);

            return get;
        }

    }
}
