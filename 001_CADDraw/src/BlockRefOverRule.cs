using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace CADDraw
{
    /// <summary>
    /// 钢筋模型另存为单文件时候自动打散
    /// </summary>
    public class BlockRefOverRule : ObjectOverrule
    {

        [System.Runtime.InteropServices.DllImport("User32", EntryPoint = "GetAsyncKeyState")]
        public static extern short GetAsyncKeyState(int vKey);


        public override DBObject DeepClone(DBObject dbObject, DBObject ownerObject, IdMapping idMap, bool isPrimary)
        {
            int keyState = GetAsyncKeyState(17);
            // 检查块是否附加了RegAppName 且没按着CTRL
            if (dbObject.GetXDataForApplication(AutoDraw.AppName).AsArray() != null && (keyState & 32769) <= 0)
            {
                //调用基方法进行复制
                var bref = base.DeepClone(dbObject, ownerObject, idMap, isPrimary) as BlockReference;
                //将块转换为静态块
                bref.ConvertToStaticBlock();
                return bref;
            }
            //调用基方法进行复制
            return base.DeepClone(dbObject, ownerObject, idMap, isPrimary);
        }
    }

}
