// What SortBianHao sorts by: an object's number (编号).
namespace CADDraw.Control
{
    public interface IBianHao
    {
        string BaiHao { get; }
    }
}
