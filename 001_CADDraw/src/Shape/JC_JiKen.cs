/*
 * Derives the geometry of a pit wall for drawing and the matching rebar lengths. Each quantity is
 * held as a pair, one value per side, indexed 0 and 1. The constructor reads its own string
 * arguments and the global EFaBan.Current settings, and fills in defaults for anything that is
 * left blank. It then derives the slope angle and the height from each other, along with the edge
 * widths. InitBasedOnBJ can run again later to refresh the values that depend on the slope bar.
 * XiePoGangJinChangDu reads all of this state and writes one side's result back into 斜坡钢筋结果.
 */
using CADDraw.Tool;
using CADDraw.Attributes;
using System;
using System.Text.RegularExpressions;

namespace CADDraw.Shape
{
    public class JC_JiKen
    {
        /// <summary>
        /// 横向墙的的宽2面
        /// </summary>
        internal int[] DangQian墙宽_上_下 = new[] { 600, 600 };

        internal int[] WallLength = new[] { 1500, 1500 };
        internal int wall_height模板高 = 50;

        internal int[] biancheng宽_N = new[] { 50, 50 };

        internal int[] biancheng厚 = new[] { 100, 50 };

        internal string[] biancheng钢筋 = new[] { "50", "50" };

        /// <summary>
        /// 拔模角度
        /// </summary>
        internal int[] PaMo_JiaoDu = new[] { 90, 90 };
        /// <summary>
        /// 墙高与水平投影比值
        /// </summary>
        internal double[] wallHeight_BiLi = new double[2];
        /// <summary>
        /// Holds the slope length per unit of horizontal run, which is 1/cos(90 - angle). It stays
        /// at 1 unless the side's height is greater than 10.
        /// </summary>
        internal double[] SpPart_BiLi = { 1, 1 };
        internal double XP_BiLi = 1;

        internal int KouBu;
        internal string DingBuGangJin_XY = "";
        /// <summary>
        /// 面上锚固钢筋长度
        /// </summary>
        internal GangJinS MS_MGJ_CD;
        /// <summary>
        /// 底面锚固钢筋长度
        /// </summary>
        internal GangJinS DM_MGJ_CD;

        internal GangJinS ZJ_MGJ_CD;
        /// <summary>
        /// 实体斜坡角钢筋长度
        /// </summary>
        internal GangJinS XieJiao_MGJ_CD;
        internal bool 斜坡Fill;

        internal int 最小截面 = 50;
        internal double 扣筋长度;
        internal string 斜坡钢筋;
        internal string[] 斜坡钢筋结果 = new[] { "", "" };

        /// <summary>
        /// 基坑构造
        /// </summary>
        /// <param name="KS"></param>
        /// <param name="PD"></param>
        /// <param name="PK"></param>
        /// <param name="PJ"></param>
        public JC_JiKen(string KS, string PD, string PK, string PJ)
        {

            // These reads assume the EFaBan.Current settings strings are non-null. The ZJ_MGJ_CD
            // bar is only built when SPJ_JK is longer than 4 characters; otherwise it stays null.
            MS_MGJ_CD = new GangJinS(EFaBan.Current.JBZJ_FB_X);
            DM_MGJ_CD = new GangJinS(EFaBan.Current.JBZJ_FB_Y);
            if(EFaBan.Current.SPJ_JK.Length > 4)
            {
                ZJ_MGJ_CD = new GangJinS(EFaBan.Current.SPJ_JK);
            }
            
            XieJiao_MGJ_CD = new Shape.GangJinS(PJ);
           
            // A single value such as "1500" is used for both sides. A pair such as "1500,1200"
            // sets each side separately. The same rule applies to the width, thickness and rebar
            // strings below.
            if (KS.Length > 0)
            {
                var k_seg = KS.Split(',');
                WallLength[0] = int.Parse(k_seg[0]);
                if (k_seg.Length > 1)
                {
                    WallLength[1] = int.Parse(k_seg[1]);
                }
                else
                {
                    WallLength[1] = WallLength[0];
                }

            }
            if (EFaBan.Current.BHou_JK.Length > 0)
            {
                var k_seg = EFaBan.Current.BHou_JK.Split(',');
                DangQian墙宽_上_下[0] = int.Parse(k_seg[0]);
                if (k_seg.Length > 1)
                {
                    DangQian墙宽_上_下[1] = int.Parse(k_seg[1]);
                }
                else
                {
                    DangQian墙宽_上_下[1] = DangQian墙宽_上_下[0];
                }

            }
            // The first branch needs a pair of 1 to 3 digit numbers. Otherwise, the first 1 to 3
            // digit run found is used for both sides. A string with no nonzero digit keeps the
            // default of 100 and 50.
            if (Regex.IsMatch(EFaBan.Current.BHC_JK, "[0-9]{1,3},[0-9]{1,3}"))
            {
                var m = Regex.Match(EFaBan.Current.BHC_JK, "([0-9]{1,3}),([0-9]{1,3})");
                biancheng厚[0] = int.Parse(m.Groups[1].Value);
                biancheng厚[1] = int.Parse(m.Groups[2].Value);
            }
            else if (Regex.IsMatch(EFaBan.Current.BHC_JK, "[1-9]+"))
            {
                var m = Regex.Match(EFaBan.Current.BHC_JK, "[0-9]{1,3}").Value;
                biancheng厚[0] = int.Parse(m);
                biancheng厚[1] = biancheng厚[0];
            }

            if (EFaBan.Current.BHC_FB.Length > 0)
            {
                var k_seg = EFaBan.Current.BHC_FB.Split(',');
                biancheng钢筋[0] = k_seg[0];
                if (k_seg.Length > 1)
                {
                    biancheng钢筋[1] = k_seg[1];
                }
                else
                {
                    biancheng钢筋[1] = biancheng钢筋[0];
                }

            }

            // Angle input PD wins over height input PK. A one-character PD is ignored, as is a PK
            // of two characters or fewer.
            if (PD.Length > 1)
            {
                var k_seg = PD.Split(',');

                PaMo_JiaoDu[0] = int.Parse(k_seg[0]);
                if (k_seg.Length > 1)
                {
                    PaMo_JiaoDu[1] = int.Parse(k_seg[1]);
                }
                else
                {
                    PaMo_JiaoDu[1] = PaMo_JiaoDu[0];
                }

                // Height is length / tan(angle). For example, 1500 at 45° gives 1500.
                wallHeight_BiLi[0] = Tools.ceiling(WallLength[0] / Math.Tan(PaMo_JiaoDu[0] * Math.PI / 180d), 0);
                wallHeight_BiLi[1] = Tools.ceiling(WallLength[1] / Math.Tan(PaMo_JiaoDu[1] * Math.PI / 180d), 0);
            }
            else if (PK.Length > 2)
            {
                var k_seg = PK.Split(',');
                wallHeight_BiLi[0] = int.Parse(k_seg[0]);
                if (k_seg.Length > 1)
                {
                    wallHeight_BiLi[1] = int.Parse(k_seg[1]);
                }
                else
                {
                    wallHeight_BiLi[1] = wallHeight_BiLi[0];

                }

                // This converts back from height to angle with 90 - atan(height / length). For
                // example, a height of 1500 over a length of 1500 gives 45.
                PaMo_JiaoDu[0] = Tools.ceiling(90 - Math.Atan(wallHeight_BiLi[0] / WallLength[0]) / Math.PI * 180, 0);
                PaMo_JiaoDu[1] = Tools.ceiling(90 - Math.Atan(wallHeight_BiLi[1] / WallLength[1]) / Math.PI * 180, 0);
            }

            if (Regex.IsMatch(biancheng钢筋[0], "[1-9]+"))
            {
                // The template height comes from the first rebar expression, with "d" replaced by
                // the slope bar diameter. It is only evaluated when that string contains a digit
                // from 1 to 9.
                wall_height模板高 = Tools.ceiling(Tools.CalcByJs(biancheng钢筋[0].Replace("d", XieJiao_MGJ_CD.zj1.ToString())), 0);
            }
            for (int i = 0; i < 2; i++)
            {

                if (wallHeight_BiLi[i] > 10)
                {
                    SpPart_BiLi[i] = WallLength[i] / Math.Cos((90 - PaMo_JiaoDu[i]) * Math.PI / 180d) / WallLength[i];
                }

                // A vertical side uses the template height directly. A sloped side stretches it
                // along the slope, then subtracts the inner thickness times height / length. With
                // a height of 50 at 45°, that is 50 × 1.414 − 50 × 1 ≈ 20.7 before rounding.
                if(PaMo_JiaoDu[i] == 90)
                {
                    biancheng宽_N[i] = wall_height模板高;
                }
                else 
                {
                    var bili =  wallHeight_BiLi[i] / WallLength[i];
                    biancheng宽_N[i] = Tools.ceiling(wall_height模板高 * SpPart_BiLi[i] - biancheng厚[1] * bili, 0);
                }
            }
            斜坡钢筋 = EFaBan.Current.La_JK;
            DingBuGangJin_XY = EFaBan.Current.SPZD_JK;
            KouBu = EFaBan.Current.KB_JK;
            斜坡Fill = EFaBan.Current.XPJJ_JK == XPJJ_JK.按投影;
            InitBasedOnBJ(null);
        }

        /// <summary>
        /// If a bar is passed in, its values are copied into XieJiao_MGJ_CD first. The minimum
        /// section and the bend-bar length are then recomputed from that bar.
        /// </summary>
        internal void InitBasedOnBJ(GangJinS pj = null)
        {
            if(pj != null)
            {
                pj.CopyTo(XieJiao_MGJ_CD);
            }
            最小截面 = Tools.QiBuJu(EFaBan.Current.QBJ_FB,XieJiao_MGJ_CD.jj1);
            // This evaluates the longer of the two rebar expressions, and a tie picks index 1.
            扣筋长度 = Tools.CalcByJs(biancheng钢筋[biancheng钢筋[0].Length > biancheng钢筋[1].Length ? 0 : 1].Replace("d", XieJiao_MGJ_CD.zj1.ToString()));
        }

        /// <summary>
        /// Builds the slope-bar text for side zy. The text starts with the angle. It then holds
        /// either ",total length" when ks1 is null, or "/"-separated lengths from ks1. A top-bar
        /// length is appended last when it is positive.
        /// </summary>
        public string XiePoGangJinChangDu(int zy,double[] ks1)
        {
            float T1 ;
            if (DingBuGangJin_XY != "n")
            {
                T1 = Tools.CalcByJs(DingBuGangJin_XY.Replace("d", XieJiao_MGJ_CD.zj1.ToString()));
            }
            else
            {
                // The value −1 marks "n", meaning no top bar was given. A length may still be
                // derived for it below.
                T1 = -1;
            }

            var T2 = Tools.CalcByJs(斜坡钢筋.Replace("d", XieJiao_MGJ_CD.zj1.ToString()));
            if(XieJiao_MGJ_CD.zj1 > 25)
            {
                // Bars thicker than 25 get their length raised by 10%.
                T2 = T2 * 1.1f;
            }
            double lijiao_babi;
            if (PaMo_JiaoDu[zy] == 90)
            {
                lijiao_babi = 1;
            }
            else
            {
                lijiao_babi = WallLength[zy] / Math.Cos((90 - PaMo_JiaoDu[zy]) * Math.PI / 180d) / WallLength[zy];
            }

            // This is the clear width between the two edge thicknesses. With the defaults it is
            // 600 − 100 − 50 = 450.
            var d = DangQian墙宽_上_下[zy] - biancheng厚[0] - biancheng厚[1];
            // For a vertical side this is 50 / tan(45°) = 50. Together with the clear width of 450
            // and a ratio of 1, the span comes to 500.
            var X = biancheng厚[1] / Math.Tan((90 - PaMo_JiaoDu[zy] / 2) * Math.PI / 180d);
            var 全长 = Math.Min(T2,d * lijiao_babi + X);

            // When no top bar was given and the slope bar overruns the span, the surplus becomes
            // the top bar, with a floor of 100. For example, T2 = 800 and a span of 450 give 350.
            if (T1 == -1 &&  T2 - (d * lijiao_babi + X)> 0)
            {
                T1 = Math.Max(Tools.ceiling(T2 - d * lijiao_babi, 10),100);
            }
            var zgonchang = "" + PaMo_JiaoDu[zy];
            if (ks1==null)
            {
                var DIS = WallLength[zy] * lijiao_babi - X;
                zgonchang += "," + Tools.ceiling(全长 + DIS, 10);
            }
            else
            {
                var DIS2 = (ks1[0] + 50) * lijiao_babi;
                // The second ks1 length also adds the difference between this side's length and
                // the shorter side's length. It is only emitted when ks1[1] is nonzero.
                var DIS1 = (ks1[1] + 50 + (WallLength[zy] - Math.Min(WallLength[0],WallLength[1])) ) * lijiao_babi ;
                if (ks1[1] != 0)
                {
                    zgonchang += "/" + Tools.ceiling(全长 + DIS2, 10) + "/" + Tools.ceiling(全长 + DIS1, 10);
                }
                else
                {
                    zgonchang += "/" + Tools.ceiling(全长 + DIS2, 10);
                }
            }
            if (T1 > 0)
            {
                zgonchang += "/" + Tools.ceiling(T1, 10);
            }

            // The result is cached per side, and the same text is returned to the caller.
            斜坡钢筋结果[zy] = zgonchang  ;

            return zgonchang;
        }
    }
}
