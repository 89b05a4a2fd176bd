using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace CommonWPFLib
{
	public static class WPHelper
	{
		/// <summary>
		/// Every descendant of type T in the visual tree, parents before their children.
		/// </summary>
		public static IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);
				if (child is T found)
					yield return found;
				foreach (var descendant in FindVisualChildren<T>(child))
					yield return descendant;
			}
		}
	}
}
