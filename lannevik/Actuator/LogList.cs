using System;
using System.Drawing;
using lannevik.Sys.Log;

namespace lannevik.Actuator
{
	/// <summary>
	/// A list of log lines (UserLogData): time and message, coloured by level. Workers call Add
	/// and Update from their own threads; both are carried over to the list's thread.
	/// </summary>
	public class LogList : SelectionList
	{
		public LogList()
		{
			ColumnItems.Add(new SelectionListColumnItem { Name = "Timestamp", Text = "Time", Width = "00.00.0000 00:00:00" });
			ColumnItems.Add(new SelectionListColumnItem { Name = "MsgText", Text = "Message", Width = "Message" });
			AutosizeColumn = 1;
		}

		/// <summary>
		/// Adds a line and returns its index. While the list is not suspended it scrolls to it.
		/// </summary>
		public int Add(UserLogData Entry)
		{
			if (InvokeRequired)
			{
				return (int)Invoke(new Func<UserLogData, int>(Add), Entry);
			}
			int index = Add(Entry, LevelColor(Entry.MsgLogLevel), Color.Empty, FontStyle.Regular);
			Entry.ListViewIndex = index;
			if (base.Enabled)
			{
				try
				{
					ScrollIntoView(index);
				}
				catch (ArgumentOutOfRangeException)
				{
					// Mono's EnsureVisible throws while the list is lower than one row.
				}
			}
			return index;
		}

		/// <summary>
		/// Replaces the line at Index, e.g. a progress line rewritten while a copy runs. An index
		/// outside the list is ignored.
		/// </summary>
		public void Update(int Index, UserLogData Entry)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<int, UserLogData>(Update), Index, Entry);
				return;
			}
			if (Index < 0 || Index >= Items.Count)
			{
				return;
			}
			Update<UserLogData>(Index, Entry);
			SetForecolor(Index, LevelColor(Entry.MsgLogLevel));
		}

		/// <summary>
		/// Red for errors, orange for warnings, the list's own colour otherwise.
		/// </summary>
		public Color LevelColor(MsgLogLevel Level)
		{
			if (Level <= MsgLogLevel.Error)
			{
				return Color.Red;
			}
			if (Level == MsgLogLevel.Warning)
			{
				return Color.DarkOrange;
			}
			return ForeColor;
		}
	}
}
