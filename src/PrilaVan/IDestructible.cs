using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// A prop that can be broken and later revived at its starting position.
    /// </summary>
    public interface IDestructible
    {
        Vector3 StartPosition { get; }
        void Revive();
    }
}
