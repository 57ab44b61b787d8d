/*
 * Holds a pool name and a flag; it has no logic of its own.
 */
namespace SG
{
    using UnityEngine;

    [DisallowMultipleComponent, AddComponentMenu("")]
    public class PoolObject : MonoBehaviour
    {
        public string poolName;
        public bool isPooled;
    }
}
