using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using CADDraw.Attributes;
using CADDraw.MoBan;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace CADDraw.Tool
{
	public static partial class Tools
	{
#if DUPLICATE_OF_Tools // the kept copy of WorkingEditor stands in Tool/Tools.cs
		public static Editor WorkingEditor
		{
			get
			{
				Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
				return mdiActiveDocument.Editor;
			}
		}
#endif

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LoadSettings()
		{
			string text = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15282);
            if (File.Exists(text))
            {
                List<string> list = new List<string>();
                StreamReader streamReader = new StreamReader(text, Encoding.UTF8);
                try
                {
                    for (string text2 = streamReader.ReadLine(); text2 != null; text2 = streamReader.ReadLine())
                    {
                        if (text2 != "")
                        {
                            list.Add(text2);
                        }
                    }
                    streamReader.Close();
                    streamReader.Dispose();
                }
                finally
                {
                    if (streamReader != null)
                    {
                        streamReader.Dispose();
                    }
                }
                if (list.Count > 0)
                {
                    try
                    {
                        foreach (PropertyInfo propertyInfo in EMenu.Current.GetType().GetProperties())
                        {
                            foreach (string text3 in list)
                            {
                                int num = text3.IndexOf('=');
                                if (num > 0 && propertyInfo.Name == text3.Substring(0, num))
                                {
                                    string text4 = text3.Substring(propertyInfo.Name.Length + 1);
                                    if (text4.Length <= 0)
                                    {
                                        break;
                                    }
                                    if (propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15332) || propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15346) || propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15364) || propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15380) || propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15402))
                                    {
                                        propertyInfo.SetValue(EMenu.Current, Enum.Parse(typeof(isDel), text4), null);
                                        break;
                                    }
                                    if (propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15422) || propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15452))
                                    {
                                        propertyInfo.SetValue(EMenu.Current, Enum.Parse(typeof(IsChangeColor), text4), null);
                                        break;
                                    }
                                    if (propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15478))
                                    {
                                        propertyInfo.SetValue(EMenu.Current, Enum.Parse(typeof(isShowDB), text4), null);
                                        break;
                                    }
                                    if (propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15498))
                                    {
                                        EMenu.Current.WzList = Tools.StringToList(text3.Substring(num + 1));
                                        break;
                                    }
                                    if (propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15514))
                                    {
                                        EMenu.Current.PjList = Tools.StringToList(text3.Substring(num + 1));
                                        break;
                                    }
                                    if (propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15530))
                                    {
                                        EMenu.Current.BhcList = Tools.StringToList(text3.Substring(num + 1));
                                        break;
                                    }
                                    if (propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15548))
                                    {
                                        text4 = text4.Substring(1, text4.Length - 2);
                                        string[] array = text4.Split(','.ToString().ToCharArray());
                                        int num2 = int.Parse(array[0].Split('='.ToString().ToCharArray())[1]);
                                        int num3 = int.Parse(array[1].Split('='.ToString().ToCharArray())[1]);
                                        propertyInfo.SetValue(EMenu.Current, new Size(num2, num3), null);
                                        break;
                                    }
                                    if (propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15582))
                                    {
                                        text4 = text4.Substring(1, text4.Length - 2);
                                        string[] array2 = text4.Split(','.ToString().ToCharArray());
                                        int width = int.Parse(array2[0].Split('='.ToString().ToCharArray())[1]);
                                        int height = int.Parse(array2[1].Split('='.ToString().ToCharArray())[1]);
                                        propertyInfo.SetValue(EMenu.Current, new Size(width, height), null);
                                        break;
                                    }
                                    if (propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15610))
                                    {
                                        ETextStyle_Height etextStyle_Height = new ETextStyle_Height();
                                        string[] array3 = text4.Split('+'.ToString().ToCharArray());
                                        etextStyle_Height.ZG = array3[0];
                                        if (array3.Length > 1)
                                        {
                                            etextStyle_Height.ETextStyle = array3[1];
                                        }
                                        propertyInfo.SetValue(EMenu.Current, etextStyle_Height, null);
                                        break;
                                    }
                                    bool flag4 = propertyInfo.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15618);
                                    if (!flag4)
                                    {
                                        propertyInfo.SetValue(EMenu.Current, Convert.ChangeType(text4, propertyInfo.PropertyType), null);
                                        break;
                                    }
                                    break;
                                }
                            }
                        }
                        foreach (PropertyInfo propertyInfo2 in EQiangMenu.Current.GetType().GetProperties())
                        {
                            foreach (string text5 in list)
                            {
                                int num4 = text5.IndexOf('=');
                                if (num4 > 0 && propertyInfo2.Name == text5.Substring(0, num4))
                                {
                                    string text6 = text5.Substring(propertyInfo2.Name.Length + 1);
                                    if (text6.Length <= 0)
                                    {
                                        break;
                                    }
                                    if (propertyInfo2.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15634))
                                    {
                                        EQiangMenu.Current.SpjList = Tools.StringToList(text5.Substring(num4 + 1));
                                        break;
                                    }
                                    if (propertyInfo2.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15652))
                                    {
                                        EQiangMenu.Current.LjList = Tools.StringToList(text5.Substring(num4 + 1));
                                        break;
                                    }
                                    if (propertyInfo2.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15668))
                                    {
                                        EQiangMenu.Current.XcList = Tools.StringToList(text5.Substring(num4 + 1));
                                        break;
                                    }
                                    if (propertyInfo2.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15684))
                                    {
                                        EQiangMenu.Current.SjList = Tools.StringToList(text5.Substring(num4 + 1));
                                        break;
                                    }
                                    if (propertyInfo2.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15700))
                                    {
                                        EQiangMenu.Current.QiangBiaoData = Tools.StringsToDictionary(text5.Substring(num4 + 1));
                                        break;
                                    }
                                    if (propertyInfo2.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15730))
                                    {
                                        propertyInfo2.SetValue(EQiangMenu.Current, Enum.Parse(typeof(PBTXX), text6), null);
                                        break;
                                    }
                                    if (propertyInfo2.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15744))
                                    {
                                        propertyInfo2.SetValue(EQiangMenu.Current, Enum.Parse(typeof(LJ_XSXX), text6), null);
                                        break;
                                    }
                                    propertyInfo2.SetValue(EQiangMenu.Current, Convert.ChangeType(text6, propertyInfo2.PropertyType), null);
                                    break;
                                }
                            }
                        }
                        foreach (PropertyInfo propertyInfo3 in EFaBan.Current.GetType().GetProperties())
                        {
                            foreach (string text7 in list)
                            {
                                int num5 = text7.IndexOf('=');
                                if (num5 > 0 && propertyInfo3.Name == text7.Substring(0, num5))
                                {
                                    string text8 = text7.Substring(propertyInfo3.Name.Length + 1);
                                    if (text8.Length <= 0)
                                    {
                                        break;
                                    }
                                    if (propertyInfo3.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15762) || propertyInfo3.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15776))
                                    {
                                        propertyInfo3.SetValue(EFaBan.Current, Enum.Parse(typeof(isDel), text8), null);
                                        break;
                                    }
                                    if (propertyInfo3.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15796))
                                    {
                                        propertyInfo3.SetValue(EFaBan.Current, Enum.Parse(typeof(SCCL), text8), null);
                                        break;
                                    }
                                    if (propertyInfo3.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15814))
                                    {
                                        propertyInfo3.SetValue(EFaBan.Current, Enum.Parse(typeof(IsDelWGX), text8), null);
                                        break;
                                    }
                                    if (propertyInfo3.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15840))
                                    {
                                        EFaBan.Current.ChengTaiBiaoData = Tools.StringsToDictionary(text7.Substring(num5 + 1));
                                        break;
                                    }
                                    if (propertyInfo3.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15876))
                                    {
                                        propertyInfo3.SetValue(EFaBan.Current, Enum.Parse(typeof(IsZhaKai), text8), null);
                                        break;
                                    }
                                    if (propertyInfo3.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15894))
                                    {
                                        propertyInfo3.SetValue(EFaBan.Current, Enum.Parse(typeof(Spj_ZD), text8), null);
                                        break;
                                    }
                                    if (propertyInfo3.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15910))
                                    {
                                        propertyInfo3.SetValue(EFaBan.Current, Enum.Parse(typeof(XPJJ_JK), text8), null);
                                        break;
                                    }
                                    bool flag5 = propertyInfo3.Name != D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15928) && propertyInfo3.Name != D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15946);
                                    if (flag5)
                                    {
                                        bool flag6 = propertyInfo3.Name != D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15964);
                                        if (flag6)
                                        {
                                            propertyInfo3.SetValue(EFaBan.Current, Convert.ChangeType(text8, propertyInfo3.PropertyType), null);
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        foreach (PropertyInfo propertyInfo4 in EBan.Current.GetType().GetProperties())
                        {
                            foreach (string text9 in list)
                            {
                                int num6 = text9.IndexOf('=');
                                if (num6 > 0 && propertyInfo4.Name == text9.Substring(0, num6))
                                {
                                    string text10 = text9.Substring(propertyInfo4.Name.Length + 1);
                                    if (text10.Length <= 0)
                                    {
                                        break;
                                    }
                                    if (propertyInfo4.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(15978))
                                    {
                                        propertyInfo4.SetValue(EBan.Current, Enum.Parse(typeof(BBGZ_GJ), text10), null);
                                        break;
                                    }
                                    if (propertyInfo4.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16000))
                                    {
                                        propertyInfo4.SetValue(EBan.Current, Enum.Parse(typeof(ZBGZ_GJ), text10), null);
                                        break;
                                    }
                                    if (propertyInfo4.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16022))
                                    {
                                        propertyInfo4.SetValue(EBan.Current, Enum.Parse(typeof(BLBZ_GJ), text10), null);
                                        break;
                                    }
                                    if (propertyInfo4.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16044))
                                    {
                                        propertyInfo4.SetValue(EBan.Current, Enum.Parse(typeof(HBXS_JYB), text10), null);
                                        break;
                                    }
                                    if (propertyInfo4.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16066))
                                    {
                                        propertyInfo4.SetValue(EBan.Current, Enum.Parse(typeof(DJMG_JYB), text10), null);
                                        break;
                                    }
                                    if (propertyInfo4.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16086))
                                    {
                                        propertyInfo4.SetValue(EBan.Current, Enum.Parse(typeof(YPJBZ_GJ), text10), null);
                                        break;
                                    }
                                    if (propertyInfo4.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16110))
                                    {
                                        propertyInfo4.SetValue(EBan.Current, Enum.Parse(typeof(XSFS_FBJ), text10), null);
                                        break;
                                    }
                                    if (propertyInfo4.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16130))
                                    {
                                        EBan.Current.BanTableData = Tools.StringToDictionary(text9.Substring(num6 + 1));
                                        break;
                                    }
                                    propertyInfo4.SetValue(EBan.Current, Convert.ChangeType(text10, propertyInfo4.PropertyType), null);
                                    break;
                                }
                            }
                        }
                        foreach (PropertyInfo propertyInfo5 in MuBan.Current.GetType().GetProperties())
                        {
                            foreach (string text11 in list)
                            {
                                int num7 = text11.IndexOf('=');
                                if (num7 > 0 && propertyInfo5.Name == text11.Substring(0, num7))
                                {
                                    string text12 = text11.Substring(propertyInfo5.Name.Length + 1);
                                    if (text12.Length <= 0)
                                    {
                                        break;
                                    }
                                    if (propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16158) || propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16174) || propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16192) || propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16208) || propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16228) || propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16244) || propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16256) || propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16276) || propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16294) || propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16312) || propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16330))
                                    {
                                        propertyInfo5.SetValue(MuBan.Current, Enum.Parse(typeof(Bool), text12), null);
                                        break;
                                    }
                                    if (propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16354))
                                    {
                                        propertyInfo5.SetValue(MuBan.Current, Enum.Parse(typeof(GJOption), text12), null);
                                        break;
                                    }
                                    if (propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16370))
                                    {
                                        propertyInfo5.SetValue(MuBan.Current, Enum.Parse(typeof(SCMB), text12), null);
                                        break;
                                    }
                                    if (propertyInfo5.Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16384))
                                    {
                                        propertyInfo5.SetValue(MuBan.Current, Enum.Parse(typeof(ZJZF), text12), null);
                                        break;
                                    }
                                    propertyInfo5.SetValue(MuBan.Current, Convert.ChangeType(text12, propertyInfo5.PropertyType), null);
                                    break;
                                }
                            }
                        }
                        if (EMenu.Current.WQTZZ.Length > 15)
                        {
                            string[] array4 = EMenu.Current.WQTZZ.Split(new string[]
                            {
                                D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16400),
                                D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16406)
                            }, StringSplitOptions.RemoveEmptyEntries);
                            if (array4.Length == 7)
                            {
                                for (int j = 0; j < array4.Length; j++)
                                {
                                    float num8 = Common.TextToNum(Regex.Replace(array4[j], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16412), ""));
                                    if (num8 > -5f && num8 < 8f)
                                    {
                                        EMenu.Current.WQTZZs[j] = num8;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Tools.WorkingEditor.WriteMessage(ex.Message, new object[0]);
                        MessageBox.Show(ex.Message + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16430));
                    }
                }
            }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ListStrToString(List<string> lis)
		{
			bool flag = lis.Count > 0;
			string text;
			if (flag)
			{
				string text2 = String.Join(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16454), lis);
				text = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16464) + text2 + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16472);
			}
			else
			{
				text = "";
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ListArrayToString(List<string[]> lis)
		{
			bool flag = lis.Count > 0;
			string text;
			if (flag)
			{
				List<string> list = new List<string>();
				foreach (string[] array in lis)
				{
					list.Add(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16480) + String.Join(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16488), array) + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16498));
				}
				text = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16506) + String.Join(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16512), list) + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16518);
			}
			else
			{
				text = "";
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DictionarysToString(Dictionary<string, string[]> keyValues)
		{
			string text = "";
			if (keyValues.Count > 0)
			{
				text = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16524);
				foreach (KeyValuePair<string, string[]> keyValuePair in keyValues)
				{
					text = string.Concat(new string[]
					{
						text,
						keyValuePair.Key,
						D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16532),
						String.Join(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16544), keyValuePair.Value),
						D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16554)
					});
				}
				text += D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16566);
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DictionaryToString(Dictionary<string, string> keyValues)
		{
			bool flag = keyValues.Count > 0;
			string text;
			if (flag)
			{
				List<string> list = new List<string>();
				foreach (KeyValuePair<string, string> keyValuePair in keyValues)
				{
					list.Add(keyValuePair.Key + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16576) + keyValuePair.Value);
				}
				text = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16586) + String.Join(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16594), list) + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16604);
			}
			else
			{
				text = "";
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<string> StringToList(string str)
		{
			bool flag = str.Length > 4;
			List<string> result;
			if (flag)
			{
				str = str.Substring(2, str.Length - 4);
				result = new List<string>(str.Split(new string[]
				{
					D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16612)
				}, StringSplitOptions.RemoveEmptyEntries));
			}
			else
			{
				result = new List<string>();
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<string[]> StringToListArray(string str)
		{
			List<string[]> list = new List<string[]>();
			if (str.Length > 10)
			{
				str = str.Substring(3, str.Length - 6);
				string[] array = str.Split(new string[]
				{
					D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16622)
				}, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < array.Length; i++)
				{
					string[] array2 = array[i].Split(new string[]
					{
						D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16636)
					}, StringSplitOptions.None);
					list.Add(array2);
				}
			}
			return list;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Dictionary<string, string[]> StringsToDictionary(string str)
		{
			Dictionary<string, string[]> dictionary = new Dictionary<string, string[]>();
			if (str.Length > 10)
			{
				str = str.Substring(2, str.Length - 5);
				string[] array = str.Split(new string[]
				{
					D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16646)
				}, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < array.Length; i++)
				{
					string[] array2 = array[i].Split(new string[]
					{
						D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16658)
					}, StringSplitOptions.RemoveEmptyEntries);
					if (array2.Length > 1)
					{
						string[] array3 = array2[1].Split(new string[]
						{
							D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16670)
						}, StringSplitOptions.None);
						dictionary.Add(array2[0], array3);
					}
				}
			}
			return dictionary;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Dictionary<string, string> StringToDictionary(string str)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			if (str.Length > 10)
			{
				str = str.Substring(2, str.Length - 4);
				string[] array = str.Split(new string[]
				{
					D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16680)
				}, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < array.Length; i++)
				{
					string[] array2 = array[i].Split(new string[]
					{
						D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16690)
					}, StringSplitOptions.RemoveEmptyEntries);
					if (array2.Length > 1)
					{
						dictionary.Add(array2[0], array2[1]);
					}
				}
			}
			return dictionary;
		}
	}
}
