/*
 * Shows a FrameworkElement over a ContentControl's content through the WPF adorner layer. Each
 * change of IsAdornerVisible runs the static callback, which finds the control's adorner layer,
 * builds the single ContentAdorner on first need, and adds it to or removes it from that layer.
 * ContentAdorner hosts the element as its only visual child and sizes it to the control's rendered
 * size. If there is no adorner layer yet or AdornerContent is null, the change is dropped until
 * the value changes again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CommonWPFLib
{
	/// <summary>
	/// A ContentControl that shows AdornerContent in an adorner over its content while
	/// IsAdornerVisible is true.
	/// </summary>
	public class AdornedControl : ContentControl
	{
		/// <summary>
		/// Has no change callback, so once the adorner exists it keeps showing the first element.
		/// </summary>
		public static readonly DependencyProperty AdornerContentProperty = DependencyProperty.Register(
			"AdornerContent", typeof(FrameworkElement), typeof(AdornedControl));

		public static readonly DependencyProperty IsAdornerVisibleProperty = DependencyProperty.Register(
			"IsAdornerVisible", typeof(bool), typeof(AdornedControl), new PropertyMetadata(false, OnIsAdornerVisibleChanged));

		public FrameworkElement AdornerContent
		{
			get { return (FrameworkElement)GetValue(AdornerContentProperty); }
			set { SetValue(AdornerContentProperty, value); }
		}

		public bool IsAdornerVisible
		{
			get { return (bool)GetValue(IsAdornerVisibleProperty); }
			set { SetValue(IsAdornerVisibleProperty, value); }
		}

		/// <summary>
		/// Built lazily by the callback and reused for every show and hide.
		/// </summary>
		ContentAdorner adorner;

		static void OnIsAdornerVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (AdornedControl)d;
			// Null when no AdornerDecorator is above the control, as before it is loaded into a
			// window.
			var layer = AdornerLayer.GetAdornerLayer(control);
			if (layer == null || control.AdornerContent == null)
				return;
			// One adorner for the control's life, as its content can have only one visual parent.
			if (control.adorner == null)
				control.adorner = new ContentAdorner(control, control.AdornerContent);
			if ((bool)e.NewValue)
				layer.Add(control.adorner);
			else
				layer.Remove(control.adorner);
		}

		/// <summary>
		/// Lays one element over the whole adorned element.
		/// </summary>
		class ContentAdorner : Adorner
		{
			FrameworkElement child;

			public ContentAdorner(UIElement adorned, FrameworkElement child) : base(adorned)
			{
				this.child = child;
				// Together with VisualChildrenCount and GetVisualChild, this lets WPF render and
				// hit-test the child.
				AddVisualChild(child);
			}

			protected override int VisualChildrenCount
			{
				get { return 1; }
			}

			protected override Visual GetVisualChild(int index)
			{
				return child;
			}

			protected override Size MeasureOverride(Size constraint)
			{
				// Ignores the constraint so the child covers the control exactly, e.g. a 200x50
				// control gives a 200x50 slot.
				child.Measure(AdornedElement.RenderSize);
				return AdornedElement.RenderSize;
			}

			protected override Size ArrangeOverride(Size finalSize)
			{
				child.Arrange(new Rect(finalSize));
				return finalSize;
			}
		}
	}
}
