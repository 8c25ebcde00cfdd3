/*
 * Comparer with a Preprocess step that receives a whole collection before sorting.
 */
using System.Collections;

namespace VsColorManager
{
    public interface IPreprocessComparer : IComparer
    {
        void Preprocess(IEnumerable collection);
    }
}
