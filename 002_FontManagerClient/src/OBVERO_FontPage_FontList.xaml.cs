/*
 * Handles mouse wheel, keyboard, click and drag events for font list rows, keeping the isSelected
 * flags in ARAP_FontList.dListDisplayedFont in step with the user's gestures. MouseDown applies
 * the selection rule for the current modifier key, and with no modifier it records the anchor in
 * indexLastItem for later Shift ranges. If the clicked row is already selected, MouseDown leaves
 * the selection alone and MouseUp narrows it, unless a drag happened in between. MouseMove starts
 * a copy drag of the selected font ids and maintains booIsDraging, which MouseUp reads.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

using System.Windows.Input;
using System.Windows.Media.Effects;

namespace FontManagerClient
{
	/// <summary>
	/// OBVERO_FontPage_FontList.xaml 的交互逻辑
	/// </summary>
	public partial class OBVERO_FontPage_FontList : ResourceDictionary
	{
		#region === 鼠标事件 ===

		/******************************
		 * 可调用函数：
		 *		ARAP_FontList.DisplayedFontListItem.isSelected
		 ******************************/

		public static int indexLastItem = -1;
		/// <summary>
		/// Set true on any move with the left button pressed and false on a move with it released,
		/// so MouseUp can tell a drag release from a plain click.
		/// </summary>
		static bool booIsDraging = false;

		// 鼠标滚轮
		private void EV_FontList_Panel_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			VirtualizingStackPanel panel = sender as VirtualizingStackPanel;
			// Each wheel event scrolls exactly one line whatever the delta size, and a delta of
			// zero scrolls down.
			if (e.Delta > 0)
				panel.LineUp();
			else
				panel.LineDown();
			// Marked handled so the event does not also scroll any enclosing scroll viewer.
			e.Handled = true;
		}

		// 键盘
		private void EV_FontList_Panel_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl + A 选择全部
			if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.A)
			{
				// Only the flags change here and the key event is not marked handled; the Shift
				// anchor is not moved.
				for (int ii = 0; ii < ARAP_FontList.dListDisplayedFont.Count; ii++)
				{
					ARAP_FontList.dListDisplayedFont[ii].isSelected = true;
				}
			}
		}

		// 鼠标按下 修改选中项目
		private void EV_FontList_Item_MouseDown(object sender, MouseButtonEventArgs e)
		{
			ARAP_FontList.DisplayedFontListItem iDFLI = ((Control)sender).DataContext as ARAP_FontList.DisplayedFontListItem;
			if (iDFLI == null) { return; }

			int indexClickingItem = ARAP_FontList.dListDisplayedFont.IndexOf(iDFLI);

			if (Keyboard.Modifiers == ModifierKeys.None)
			{
				// An already selected row keeps the whole selection so it can be dragged together,
				// and MouseUp collapses it later if no drag occurs.
				if (!iDFLI.isSelected)
				{
					if (iDFLI.intDFLItemType == ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Family)
					{
						// A family click selects every row sharing its indexFamilyInFFL, meaning
						// the family row and its font rows, and clears all other rows.
						for (int ii = 0; ii < ARAP_FontList.dListDisplayedFont.Count; ii++)
							ARAP_FontList.dListDisplayedFont[ii].isSelected = ARAP_FontList.dListDisplayedFont[ii].indexFamilyInFFL == iDFLI.indexFamilyInFFL;
					}
					else if (iDFLI.intDFLItemType == ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Font)
					{
						for (int ii = 0; ii < ARAP_FontList.dListDisplayedFont.Count; ii++)
						{
							ARAP_FontList.dListDisplayedFont[ii].isSelected = ii == indexClickingItem;
						}

					}
				}
				// 记录最后一个选中的项目（等待MouseUp事件）
				indexLastItem = indexClickingItem;

			}
			else if (Keyboard.Modifiers == ModifierKeys.Control) // 检查 Control按下
			{
				// The new state comes from the clicked row, so for a family every row in that
				// family takes that state even if some differed before.
				bool boolNewSelState = !iDFLI.isSelected;
				if (iDFLI.intDFLItemType == ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Family)
				{
					for (int ii = 0; ii < ARAP_FontList.dListDisplayedFont.Count; ii++)
					{
						if (ARAP_FontList.dListDisplayedFont[ii].indexFamilyInFFL == iDFLI.indexFamilyInFFL)
							ARAP_FontList.dListDisplayedFont[ii].isSelected = boolNewSelState;
					}
				}
				else if (iDFLI.intDFLItemType == ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Font)
				{
					iDFLI.isSelected = boolNewSelState;
				}
			}
			else if (Keyboard.Modifiers == ModifierKeys.Shift) // 检查 Shift按下
			{
				// With no anchor yet, the range is just the clicked row.
				if (indexLastItem < 0)
				{
					indexLastItem = indexClickingItem;
				}

				// For example, with an anchor of 7 and a click on 3, rows 3 to 7 become selected
				// and all other rows are cleared.
				int startDisplayedIndex = Math.Min(indexClickingItem, indexLastItem);
				int endDisplayedIndex = Math.Max(indexClickingItem, indexLastItem);

				for (int ii = 0; ii < ARAP_FontList.dListDisplayedFont.Count; ii++)
				{
					bool boolSelThis = false;

					if (ii >= startDisplayedIndex && ii <= endDisplayedIndex)
					{
						if (ARAP_FontList.dListDisplayedFont[ii].intDFLItemType == ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Family)
						{
							// 如果字族已展开，则只有子项目首尾都在待选范围内时才选中
							if (ARAP_FontList.dListDisplayedFont[ii].isExpanded)
							{
								int startChildIndex = ii + 1;
								// The children of an expanded family are taken to be the intTotal
								// rows right after it. For example, a family at row 4 with
								// intTotal 3 has children 5 to 7, so with a range of 2 to 6 the
								// family row stays unselected while rows 5 and 6 are selected.
								int endChildIndex = ii + ARAP_FontList.dListDisplayedFont[ii].intTotal;
								if (startChildIndex >= startDisplayedIndex
									&& startChildIndex <= endDisplayedIndex
									&& endChildIndex >= startDisplayedIndex
									&& endChildIndex <= endDisplayedIndex)
								{
									boolSelThis = true;
								}
								else
								{
									boolSelThis = false;
								}
							}
							else
							{
								// A collapsed family inside the range is selected as one unit.
								boolSelThis = true;
							}

						}
						else if (ARAP_FontList.dListDisplayedFont[ii].intDFLItemType == ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Font)
						{
							boolSelThis = true;
						}
					}
					else
					{
						boolSelThis = false;
					}

					ARAP_FontList.dListDisplayedFont[ii].isSelected = boolSelThis;
				}
			}
		}

		// mouseUp
		private void EV_FontList_Item_MouseUp(object sender, MouseButtonEventArgs e)
		{
			ARAP_FontList.DisplayedFontListItem iDFLI = ((Control)sender).DataContext as ARAP_FontList.DisplayedFontListItem;
			if (iDFLI == null) { return; }

			int indexClickingItem = ARAP_FontList.dListDisplayedFont.IndexOf(iDFLI);

			// 如果因为拖动造成了MouseUp，则不要改变选中项目结构
			// 只在之前的MouseDown事件同时清空其他选中的项目，此处则不重新清除。
			if (Keyboard.Modifiers == ModifierKeys.None && !booIsDraging && iDFLI.isSelected)
			{
				// This runs only on a plain release without a drag, and narrows the kept selection
				// to the clicked family or font. Only the family branch moves the anchor.
				if (iDFLI.intDFLItemType == ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Family)
				{
					for (int ii = 0; ii < ARAP_FontList.dListDisplayedFont.Count; ii++)
						ARAP_FontList.dListDisplayedFont[ii].isSelected = ARAP_FontList.dListDisplayedFont[ii].indexFamilyInFFL == iDFLI.indexFamilyInFFL;

					indexLastItem = indexClickingItem;
				}
				else if (iDFLI.intDFLItemType == ARAP_FontList.DISPLAYED_FONTITEM_TYPE_Font)
				{
					for (int ii = 0; ii < ARAP_FontList.dListDisplayedFont.Count; ii++)
					{
						ARAP_FontList.dListDisplayedFont[ii].isSelected = ii == indexClickingItem;
					}
				}
			}
		}


		// 鼠标移动-拖放
		private void EV_FontList_Item_MouseMove(object sender, MouseEventArgs e)
		{
			Control ctrl = sender as Control;
			// DoDragDrop runs until the drop ends, and its data is the ids of the rows selected at
			// that moment.
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				booIsDraging = true;
				// 生成拖动数据
				List<string> lstFontId = ARAP_FontList.FL_GetFontIdOfSelectedItems();
				// The ids are joined by tabs, and an empty selection gives an empty string.
				string strDataToTarget = string.Join("\t", lstFontId);

				try
				{
					DragDrop.DoDragDrop(ctrl, strDataToTarget, DragDropEffects.Copy);
				}
				catch(Exception ex)
				{
					// After a failure booIsDraging stays true until a move with the left button
					// released resets it.
					ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.WARNI, "UserEvent: Drag failed. ex = " + ex.Message + "\r\n");
					return;
				}
			}
			else if (e.LeftButton == MouseButtonState.Released)
			{
				booIsDraging = false;
			}
		}

		#endregion




	}
}
