/*
 * Backs the wall-calculation palette's parameter editing. Click handlers store a choice in the
 * shared `option` field and queue an AutoCAD command with `SendStringToExecute`, so the command
 * reads `option`, `gridItem` and `ItemValue` only after the handler returns. The commands either
 * prompt for text and write it into `EQiangMenu.Current`, or select drawing entities tagged with
 * `AutoDraw.AppName` xdata, rebuild their shape objects with the new value and commit. Two
 * handlers derive the `LJ_ShangJie` string directly from the current settings instead. Each path
 * ends by refreshing the palette, and one also queues ReBuild.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CADDraw.Shape;
using CADDraw.Attributes;
using CADDraw.Tool;
using System.Collections.Generic;

namespace CADDraw
{
	public partial class QiangJiSuan : UserControl
	{
		/// <summary>
		/// The trailing space in the command string acts as Enter, so the queued command starts
		/// once the document is idle.
		/// </summary>
		private void ShuRu_Click(object a, EventArgs b)
		{
			Tools.WorkingDocument.SendStringToExecute("CollectText ", false, false, false);
		}


		private void ShuRu2_Click(object a, EventArgs b)
		{
			Tools.WorkingDocument.SendStringToExecute("CollectText ", false, false, false);
		}

		/// <summary>
		/// Selection is filtered on DXF code 0 to the `DBText` class, so only single-line text can
		/// be picked.
		/// </summary>
		[Autodesk.AutoCAD.Runtime.CommandMethod("CollectText")]
		public void CollectText()
		{
			string text = "\n选择要合并的文字:";
			// For versions below 25 the prompt is also handed to `Tools.BoBao_`, in addition to
			// being the selection message.
			if (EMenu.Current.CADversion < 25)
			{
				Tools.BoBao_(text);
			}
			PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
			promptSelectionOptions.MessageForAdding = text;
			PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, new SelectionFilter(new TypedValue[]
			{
				new TypedValue(0, RXClass.GetClass(typeof(DBText)).DxfName)
			}));
			if (selection.Status == PromptStatus.OK)
			{
				if (selection.Value.Count != 0)
				{
					// The transaction is only read through and is disposed without a commit,
					// because nothing in the drawing changes.
					Transaction transaction = Tools.WorkingTransaction();
					try
					{
						string text2 = "";
						for (int i = 0; i < selection.Value.Count; i++)
						{
							ObjectId objectId = selection.Value[i].ObjectId;
							DBText dbtext = objectId.GetObject(OpenMode.ForRead, false) as DBText;
							// Strings are joined in selection order with a leading space, e.g. "A"
							// and "B" give " A B", which the `Trim` below turns into "A B".
							text2 = text2 + " " + dbtext.TextString;
						}
						text2 = text2.Trim();
						// The label decides the target field, and "上接" is tested first. If neither
						// marker is present nothing is stored, but the palette still refreshes.
						if (gridItem.Label.Contains("上接"))
						{
							EQiangMenu.Current.LJ_ShangJie = text2.Replace("upper part", "");
						}
						else
						{
							if (gridItem.Label.Contains("下插"))
							{
								EQiangMenu.Current.LJ_XiaCha = text2.Replace("Undercut part", "");
							}
						}
						Palettes.main_QiangJiSuan.RefreshProperty();
					}
					finally
					{
						if (transaction != null)
						{
							transaction.Dispose();
						}
					}
				}
			}
		}
		private void ShangJie_Click(object a, EventArgs b)
		{
			// The "(2)" suffix sends `XiuLiJinShuJu` down its text-prompt branch instead of the
			// entity-selection branch.
			option = "上接(2)";
			Tools.WorkingDocument.SendStringToExecute("XiuLiJinShuJu ", false, false, false);
		}
		private void XiaCha_Click(object a, EventArgs b)
		{
			option = "下插(2)";
			Tools.WorkingDocument.SendStringToExecute("XiuLiJinShuJu ", false, false, false);
		}

		private void CaiLiao_Click(object a, EventArgs b)
		{
			// These options carry no "(2)", so `XiuLiJinShuJu` asks for a selection of entities.
			// If no label matches, `option` keeps whatever value it held before.
			if (gridItem.Label.Contains("concrete strength"))
			{
				option = "Concrete strength";
			}
			else
			{
				if (gridItem.Label.Contains("steel type"))
				{
					option = "Steel type";
				}
				else
				{
					if (gridItem.Label.Contains("Reinforcement constant"))
					{
						option = "Reinforcement constant";
					}
				}
			}
			Tools.WorkingDocument.SendStringToExecute("XiuLiJinShuJu ", false, false, false);
		}
		private void BaoHuCeng_Click(object a, EventArgs b)
		{
			if (gridItem.Label.Contains("From the top"))
			{
				option = "Protective layer from top";
			}
			else
			{
				if (gridItem.Label.Contains("Gcommission"))
				{
					option = "Gcommission from bottom";
				}
				else
				{
					// Any label matching neither test falls through to the bottom protective
					// layer.
					option = "Protective layer from bottom";
				}
			}
			Tools.WorkingDocument.SendStringToExecute("XiuLiJinShuJu ", false, false, false);
		}
		private void JiaoJie_Click(object a, EventArgs b)
		{
			option = "下插(2)";
			Tools.WorkingDocument.SendStringToExecute("XiuLiJinShuJu ", false, false, false);
		}

		/// <summary>
		/// Runs in two modes chosen by `option`. Values containing "(2)" prompt for a string. Any
		/// other value edits selected entities using `ItemValue`.
		/// </summary>
		[Autodesk.AutoCAD.Runtime.CommandMethod("XiuLiJinShuJu")]
		public void XiuLiJinShuJu()
		{
			if (option.Contains("(2)"))
			{
				PromptStringOptions promptStringOptions = new PromptStringOptions("\n修改立筋参数[" + option + "]:");
				// `ItemValue` is offered as the default, so pressing Enter re-submits the current
				// palette value.
				promptStringOptions.DefaultValue = ItemValue;
				string stringResult = Tools.WorkingEditor.GetString(promptStringOptions).StringResult;
				if (option == "下插(2)")
				{
					// A result is kept only if it is longer than 2 characters both before and
					// after `SJXCStrFilter`. Mode 1 is used for the 下插 field and mode 2 for the 上接
					// field. Other "(2)" options store nothing and only refresh.
					if (stringResult.Length > 2)
					{
						stringResult = XCconvert.SJXCStrFilter(stringResult, 1);
						if (stringResult.Length > 2)
						{
							EQiangMenu.Current.LJ_XiaCha = stringResult;
						}
					}
				}
				else
				{
					if (option == "上接(2)")
					{
						if (stringResult.Length > 2)
						{
							stringResult = XCconvert.SJXCStrFilter(stringResult, 2);
							if (stringResult.Length > 2)
							{
								EQiangMenu.Current.LJ_ShangJie = stringResult;
							}
						}
					}
				}
				Palettes.main_QiangJiSuan.RefreshProperty();
			}
			else
			{
				string text = "\n选择要修改的立筋:";
				if (EMenu.Current.CADversion < 25)
				{
					Tools.BoBao_(text);
				}
				PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
				promptSelectionOptions.MessageForAdding = text;
				PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, Tools.SelFilter("Fast lock,undercut sport"));
				if (selection.Status == PromptStatus.OK)
				{
					Transaction transaction = Tools.WorkingTransaction();
					try
					{
						SelectionSet value = selection.Value;
						for (int i = 0; i < value.Count; i++)
						{
							DBObject @object = transaction.GetObject(value[i].ObjectId, OpenMode.ForWrite);
							ResultBuffer xdataForApplication = @object.GetXDataForApplication(AutoDraw.AppName);
							// Only `Line` entities whose xdata has type code 4 at index 1 are
							// turned into `Q_LiJin`. Everything else in the selection is skipped.
							if (@object is Line && xdataForApplication != null && (short)xdataForApplication.AsArray()[1].Value == 4)
							{
								Q_LiJin q_LiJin = new Q_LiJin(@object as Line, xdataForApplication.AsArray());
								// Only the first branch matching `option` applies. `flag12`
								// records a real change, so unchanged entities are not
								// regenerated.
								bool flag12 = false;
								if (option == "上接(2)" && q_LiJin.ShangJie != ItemValue)
								{
									q_LiJin.ShangJie = ItemValue;
									flag12 = true;
								}
								else
								{
									if (option == "下插(2)" && q_LiJin.XiaCha != ItemValue)
									{
										q_LiJin.XiaCha = ItemValue;
										flag12 = true;
									}
									else
									{
										if (option == " protective layer (2)" && q_LiJin.Qbj != ItemValue)
										{
											q_LiJin.Qbj = ItemValue;
											flag12 = true;
										}
										else
										{
											if (option == "punching allowance (2)" && ItemValue.Length > 4)
											{
												// Only the text before the first comma of
												// `ItemValue` is stored into `PJ`.
												string text2 = ItemValue.Split(new char[]
												{
													','
												})[0];
												if (q_LiJin.QiMoDistance.ToString() + "," + q_LiJin.JtrDistance.ToString() != text2)
												{
													q_LiJin.PJ = text2;
													flag12 = true;
												}
											}
											else
											{
												if (option == "thickness(2)" && q_LiJin.XCCD.ToString() != ItemValue)
												{
													// The pattern accepts digits only, so values with
													// signs or decimals leave `XCCD` untouched.
													if (Regex.IsMatch(ItemValue, "^[0-9]*$"))
													{
														q_LiJin.XCCD = int.Parse(ItemValue);
														flag12 = true;
													}
												}
												else
												{
													if (option == "penetration depth (2)" && q_LiJin.Jtcd != ItemValue)
													{
														q_LiJin.Jtcd = ItemValue;
														flag12 = true;
													}
												}
											}
										}
									}
								}
								if (flag12)
								{
									// `GetLiJin(-1)` regenerates the entity from the changed
									// properties while it is still open for write in this
									// transaction.
									q_LiJin.GetLiJin(-1);
								}
							}
						}
						transaction.Commit();
					}
					finally
					{
						if (transaction != null)
						{
							transaction.Dispose();
						}
					}
					// ReBuild is queued only after the commit, so it sees the updated entities.
					Tools.WorkingDocument.SendStringToExecute("ReBuild ", false, false, false);
				}
			}
		}

		/// <summary>
		/// Builds `LJ_ShangJie` from floor height plus the `LJ_JTCD` expression, with "L" textually
		/// replaced by the first bar size `zj1`. `ParseJieJin` must return at least one entry,
		/// because `list[0]` decides the format.
		/// </summary>
		private void CalcShangJie_Click(object a, EventArgs b)
		{
			GangJinS gangJinS = new GangJinS(EQiangMenu.Current.LJ_LiJin);
			List<Q_LiJin> list = new Q_LiJin().ParseJieJin(EQiangMenu.Current.LJ_XiaCha, false);
			int num = Tools.ceiling(EQiangMenu.Current.SPJ_CengGao + (float)Tools.CalcByJs(EQiangMenu.Current.LJ_JTCD.Replace("L", gangJinS.zj1.ToString())) + 2f, 10);
			EQiangMenu current = EQiangMenu.Current;
			string text;
			if (list[0].JiaoJinType != "0° corner joint")
			{
				text = "";
			}
			else
			{
				text = "-";
			}
			string str = text;
			int num2 = num;
			string str2 = num2.ToString();
			string str3;
			if (list[0].JiaoJinType != "0° corner joint")
			{
				str3 = "";
			}
			else
			{
				str3 = "+";
			}
			// With a 0° corner joint the value is wrapped as "-n+". Otherwise it is the bare
			// number "n".
			current.LJ_ShangJie = str + str2 + str3;
			// A second bar size appends a second length. 0° corner joints join with ";-…+", e.g.
			// "-a+;-b+", while other joints join with "+", e.g. "a+b".
			if (gangJinS.zj2 > 0)
			{
				int num3 = Tools.ceiling(EQiangMenu.Current.SPJ_CengGao + (float)Tools.CalcByJs(EQiangMenu.Current.LJ_JTCD.Replace("L", gangJinS.zj2.ToString())) + 2f, 10);
				EQiangMenu current2 = EQiangMenu.Current;
				string str4 = current2.LJ_ShangJie;
				string str5;
				if (list[0].JiaoJinType != "0° corner joint")
				{
					str5 = "+";
				}
				else
				{
					str5 = ";-";
				}
				string str6 = str4 + str5;
				num2 = num3;
				string str7 = str6 + num2.ToString();
				string str8;
				if (list[0].JiaoJinType != "0° corner joint")
				{
					str8 = "";
				}
				else
				{
					str8 = "+";
				}
				current2.LJ_ShangJie = str7 + str8;
			}
			Palettes.main_QiangJiSuan.RefreshProperty();
		}

		/// <summary>
		/// Derives `LJ_ShangJie` from the parsed `LJ_XiaCha` entries. Each entry's `Jscd` minus
		/// `LJ_XiaChaCD` is subtracted from floor height, with 50 removed and the `LJ_JTCD` length
		/// added. A "/" followed by `12*zj1+2`, passed through `Tools.ceiling`, is appended.
		/// </summary>
		private void CalcShangJieByXiaCha_Click(object a, EventArgs b)
		{
			GangJinS gangJinS = new GangJinS(EQiangMenu.Current.LJ_LiJin);
			int spj_CengGao = EQiangMenu.Current.SPJ_CengGao;
			string lj_JTCD = EQiangMenu.Current.LJ_JTCD;
			// `int.Parse` throws if `LJ_XiaChaCD` is not a plain integer.
			int num = int.Parse(EQiangMenu.Current.LJ_XiaChaCD);
			List<Q_LiJin> list = new Q_LiJin().ParseJieJin(EQiangMenu.Current.LJ_XiaCha, false);
			// Both slots start from the first entry, so a single entry still gives a usable second
			// value.
			int[] array = new int[]
			{
				list[0].Jscd - num,
				list[0].Jscd - num
			};
			if (list.Count > 1)
			{
				array[1] = list[1].Jscd - num;
			}
			int num2 = Tools.ceiling(12f * gangJinS.zj1 + 2f, 10);
			float num3 = (float)Tools.CalcByJs(lj_JTCD.Replace("L", gangJinS.zj1.ToString())) + 2f;
			string text;
			if (list[0].JiaoJinType != "0° corner joint")
			{
				text = "";
			}
			else
			{
				text = "-";
			}
			string str = text;
			EQiangMenu current = EQiangMenu.Current;
			string str2 = str;
			int num4 = Tools.ceiling((float)spj_CengGao - (float)array[0] - 50f + num3, 10);
			current.LJ_ShangJie = str2 + num4.ToString() + "/" + num2.ToString();
			// A second bar size appends a part joined with "+", reusing the first entry's sign
			// prefix. Without one, a second parsed entry is appended directly with its own prefix
			// and no separator.
			if (gangJinS.zj2 > 0)
			{
				EQiangMenu current2 = EQiangMenu.Current;
				EQiangMenu current3 = current2;
				string[] array2 = new string[6];
				array2[0] = current2.LJ_ShangJie;
				array2[1] = "+";
				array2[2] = str;
				string[] array3 = array2;
				int num5 = 3;
				num4 = Tools.ceiling((float)spj_CengGao - (float)array[1] - 50f + (float)Tools.CalcByJs(lj_JTCD.Replace("L", gangJinS.zj2.ToString())) + 2f, 10);
				array3[num5] = num4.ToString();
				array2[4] = "/";
				string[] array4 = array2;
				int num6 = 5;
				num4 = Tools.ceiling((float)(12 * gangJinS.zj2) + 2f, 10);
				array4[num6] = num4.ToString();
				current3.LJ_ShangJie = string.Concat(array2);
			}
			else
			{
				if (list.Count > 1)
				{
					EQiangMenu current4 = EQiangMenu.Current;
					EQiangMenu current5 = current4;
					string[] array5 = new string[5];
					array5[0] = current4.LJ_ShangJie;
					string[] array6 = array5;
					int num7 = 1;
					string text2;
					if (list[1].JiaoJinType != "0° corner joint")
					{
						text2 = "";
					}
					else
					{
						text2 = "-";
					}
					array6[num7] = text2;
					string[] array7 = array5;
					int num8 = 2;
					num4 = Tools.ceiling((float)spj_CengGao - (float)array[1] - 50f + num3, 10);
					array7[num8] = num4.ToString();
					array5[3] = "/";
					array5[4] = num2.ToString();
					current5.LJ_ShangJie = string.Concat(array5);
				}
			}
			Palettes.main_QiangJiSuan.RefreshProperty();
		}

		private void PaiBanXiuGai_Click(object a, EventArgs b)
		{
			Tools.WorkingDocument.SendStringToExecute("XiuGaiCengGao ", false, false, false);
		}

		/// <summary>
		/// Sets a new floor height on selected block references whose xdata type code is 3. It then
		/// recounts the steel lines inside each affected block definition. When the transaction
		/// finishes, the method calls itself, so it keeps prompting until a selection is not OK.
		/// </summary>
		[Autodesk.AutoCAD.Runtime.CommandMethod("XiuGaiCengGao")]
		public void XiuGaiCengGao()
		{
			string text = "\n选择要修改层高的墙:";
			if (EMenu.Current.CADversion < 25)
			{
				Tools.BoBao_(text);
			}
			PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
			promptSelectionOptions.MessageForAdding = text;
			PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, Tools.SelFilter("Taipei board”"));
			if (selection.Status == PromptStatus.OK)
			{
				Transaction transaction = Tools.WorkingTransaction();
				try
				{
					// Any height below 500 is replaced by 3000. `int.Parse` throws on non-numeric
					// input, and the transaction is disposed without a commit.
					int num = int.Parse(ItemValue);
					bool flag = num >= 500;
					int num2;
					if (flag)
					{
						num2 = num;
					}
					else
					{
						num2 = 3000;
					}
					int num3 = num2;
					SelectionSet value = selection.Value;
					for (int i = 0; i < value.Count; i++)
					{
						DBObject @object = transaction.GetObject(value[i].ObjectId, OpenMode.ForWrite);
						ResultBuffer xdataForApplication = @object.GetXDataForApplication(AutoDraw.AppName);
						if (xdataForApplication != null && (short)xdataForApplication.AsArray()[1].Value == 3)
						{
							BlockReference blockReference = @object as BlockReference;
							if (blockReference != null)
							{
								Q_SPJ q_SPJ = new Q_SPJ(blockReference, xdataForApplication.AsArray());
								if (q_SPJ.BlockRef == null)
								{
									// If the shape object has no block reference yet, it is
									// reopened for write from its stored id, because the block
									// name is needed below.
									q_SPJ.BlockRef = (transaction.GetObject(q_SPJ.BlockRefId, OpenMode.ForWrite) as BlockReference);
								}
								if (num3 != q_SPJ.CengGao)
								{
									q_SPJ.CengGao = num3;
									BlockTable blockTable = BlockTools.WorkingBlockTable(transaction);
									// Lines are edited in the block table record, so every
									// reference to that block name sees the new counts.
									using (IEnumerator<Line> enumerator = (from ObjectId o in (transaction.GetObject(blockTable[q_SPJ.BlockRef.Name], OpenMode.ForWrite) as BlockTableRecord)
									let e = transaction.GetObject(o, OpenMode.ForWrite, false, false) as Entity
									where e is Line
									select e as Line).GetEnumerator())
									{
										while (enumerator.MoveNext())
										{
											Line line = enumerator.Current;
											SteelShape steelShape = new SteelShape(line, line.GetXDataForApplication(AutoDraw.AppName).AsArray());
											int jj = steelShape.JbZj.jj1;
											// The count is the usable height divided by spacing,
											// plus 2.001, minus `Gssr`, truncated. E.g. height
											// 3000, `SPJzb` 100, `jj` 200 and `Gssr` 0 give
											// 2850/200 + 2.001 = 16.251, which becomes 16.
											steelShape.SL = (int)((float)(num3 - q_SPJ.SPJzb - 50) / (float)jj + 2.001 - (double)EMenu.Current.Gssr);
											steelShape.GetLine(false, -1);
										}
									}
									// The xdata is rewritten so the stored `CengGao` matches the
									// new height on later reads.
									q_SPJ.UpdateXData(transaction);
								}
							}
						}
					}
					transaction.Commit();
				}
				finally
				{
					if (transaction != null)
					{
						transaction.Dispose();
					}
				}
				XiuGaiCengGao();
			}
		}
		private void WaiMian_Click(object a, EventArgs b)
		{
			// The value contains "(2)", so `XiuLiJinShuJu` only prompts for a string and then
			// refreshes the palette.
			option = " outer surface (2)";
			Tools.WorkingDocument.SendStringToExecute("XiuLiJinShuJu ", false, false, false);
		}
		private void NeiMian_Click(object a, EventArgs b)
		{
			option = " inner surface (2)";
			Tools.WorkingDocument.SendStringToExecute("XiuLiJinShuJu ", false, false, false);
		}
	}
}
