/*
 * Fills the attached LoopScrollRect with cells from index 0 at scene start.
 */
namespace SG
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(LoopScrollRect))]
    [DisallowMultipleComponent]
    public class InitOnStart : MonoBehaviour
    {
        void Start()
        {
            GetComponent<LoopScrollRect>().RefillCells(0);
        }
    }
}
