/*
 * Keeps a bounded history of named actions: Do appends an UndoAction to a linked list and drops
 * the oldest once the limit is reached, while UnDo pops the newest, giving last-in, first-out
 * order.
 */
using System;
using System.Collections.Generic;

namespace UnivUtils.Rollback
{
	public class DoUndo<T>
	{
		LinkedList<UndoAction<T>> actions = new LinkedList<UndoAction<T>>();
		public DoUndo(uint MaxUndo = uint.MaxValue)
		{
			if (MaxUndo == 0) throw new Exception("Undo limit should be greater 0");
			if (MaxUndo < uint.MaxValue) UndoLimit = MaxUndo;
		}

		uint UndoLimit = uint.MaxValue;

		/// <summary>
		/// первый параметр - символьное представление действия; остальные - инструменты для проведения подобных действий 
		/// </summary>
		public void Do(String action, params T[] subjects)
		{
			// With limit 3 and three entries, the oldest is removed before the fourth is added, so
			// the count stays at 3.
			if (actions.Count == UndoLimit) actions.RemoveFirst();
			actions.AddLast(new UndoAction<T>(action, subjects));
		}
		public UndoAction<T> UnDo()
		{
			// An empty history returns null instead of throwing.
			if (actions.Count == 0) return null;
			LinkedListNode<UndoAction<T>> undoA = actions.Last;
			actions.RemoveLast();
			return undoA.Value;
		}
	}


	public class UndoAction<T>
	{
		public string Name;
		public T Subj;
		public List<T> SubjList;

		public UndoAction(string actName, params T[] subjects)
		{
			Name = actName;
			// One subject goes in Subj and several go in SubjList, while none leaves both at
			// default.
			switch (subjects.Length)
			{
				case 1: Subj = subjects[0]; break;
				case 0: break;
				default:
					SubjList = new List<T>(subjects);
					break;
			}
		}
	}
}
