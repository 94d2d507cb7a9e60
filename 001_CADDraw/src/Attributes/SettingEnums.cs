// The choices of the settings classes (EMenu, EBan, EFaBan, EQiangMenu) that the property grids show and
// Tools.LoadSettings reads back by name. Members are the ones the code names; where a branch of the code is
// taken for "the other choice", that choice is named too.
namespace CADDraw.Attributes
{
    public enum isDel { 是, 否 }

    // 显示模板深化 (EMenu.ShowMBSH): the formwork tools' ribbon tab shown or not (AutoDraw.EJAddRibbon).
    public enum BS_MBSHToolShowEnum { 固定显示, 不显示 }

    public enum IsChangeColor { 不改变, 循环色, 当前色 }

    public enum isShowDB { 不显示, 分解显示 }

    public enum XSFS_FBJ { 文字框, 长向拉通, 短向拉通 }

    public enum PBTXX { 无, 单侧上接, 单侧插筋与上接, 双侧插筋, 双侧上接, 双侧插筋与上接 }

    public enum LJ_XSXX { 只显示配筋, 上接, 下插, 上接与下插 }

    public enum IsDelWGX { 不删除, 删除 }

    public enum IsZhaKai { 不炸开, 炸开 }

    public enum SCCL { 合并, 不合并 }

    public enum WGMS { 规格, 自定义 }

    public enum BuJinQiDian { 中心均分, 起点开始 }

    public enum XPJJ_JK { 按斜坡, 按投影 }

    public enum Spj_ZD { 在外, 在内 }

    public enum DuPJB { 不读配筋表, 读配筋表 }

    public enum BBGZ_GJ { 标注到支座中, 标注到支座边 }

    public enum ZBGZ_GJ { 标注到支座中, 标注到支座边 }

    public enum YPJBZ_GJ { 保留, 删除 }

    public enum HBXS_JYB { L型, U型 }

    public enum DJMG_JYB { 按锚固长度, 按板底筋 }

    // Only Tools.LoadSettings names it (for a setting EBan no longer has).
    public enum BLBZ_GJ { }
}
