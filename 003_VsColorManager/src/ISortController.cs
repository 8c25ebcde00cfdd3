/*
 * Contract that lets sortable columns register and asks for a sort by a column.
 */
namespace VsColorManager
{
    public interface ISortController
    {
        void Register(ISortColumn column);

        void Sort(ISortColumn column);
    }
}
