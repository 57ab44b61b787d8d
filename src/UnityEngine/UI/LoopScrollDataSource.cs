/*
 * Fills a cell transform for a given index. The index source sends "ScrollCellIndex" with the
 * index, which the ScrollIndexCallback cells handle. The array source sends "ScrollCellContent"
 * with that array element.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public abstract class LoopScrollDataSource
    {
        public abstract void ProvideData(Transform transform, int idx);
    }

    public class LoopScrollSendIndexSource : LoopScrollDataSource
    {
        public static readonly LoopScrollSendIndexSource Instance = new LoopScrollSendIndexSource();

        /// <summary>
        /// The private constructor leaves Instance as the only object of this type.
        /// </summary>
        LoopScrollSendIndexSource() { }

        public override void ProvideData(Transform transform, int idx)
        {
            transform.SendMessage("ScrollCellIndex", idx);
        }
    }

    public class LoopScrollArraySource<T> : LoopScrollDataSource
    {
        T[] objectsToFill;
        public LoopScrollArraySource(T[] objectsToFill)
        {
            this.objectsToFill = objectsToFill;
        }
        public override void ProvideData(Transform transform, int idx)
        {
            // idx must be within the array's bounds.
            transform.SendMessage("ScrollCellContent", objectsToFill[idx]);
        }
    }
}
